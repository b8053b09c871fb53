/*
 * Connects a parameterize-tab DTM to its view model: control edits go to the DTM as set-value
 * items, and DTM update requests reload the layout and data. The constructor sets up the
 * commissioning wizard and logs the UI revision. On a layout load, ConfigureNavigationTree sorts
 * the root navigation elements into online and offline lists by connection state.
 * UpdateControlVisibility then shows the list that matches the connection, so it depends on those
 * lists being filled first.
 */
using Jigfdt.Fdt100;
using SolviZa.DtmIntegration;
using SolviZa.DtmIntegration.Mapping;
using SolviZa.DtmIntegration.XmlEntities;
using SolviZa.FdtActiveX;
using SolviZa.Theme;
using SolviZa.Wizard;
using SydaRio.DtmManager.DtmUi.ViewModel;
using SydaRio.DtmManager.DtmUi.WinFormsControls;
using SharedEnums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace SolviZa
{
    /// <summary>
    /// Handles communication between FDT DTM and DtmUiViewModel.
    /// </summary>
    internal class ParameterizeDtmController : DtmController
    {

        #region items from dtm item-db

        /// <summary>
        /// These overrides give the base controller the item names used for the parameterize tab.
        /// </summary>
        protected override string ItemKeyLayoutDesc => "LayoutDescriptionParameterize";
        public override string ItemkeyApply => "ApplyChangesInParameterizeTab";
        public override string ItemkeyRequestCancel => "RequestCancelInParameterizeTab";
        public override string ItemkeyRequestClose => "RequestCloseParameterizeTab";
        public override string ItemkeyDownloadView => "DownloadViewInParameterizeTab";
        public override string ItemkeyRefresh => "RefreshParameterizeView";
        public override string ItemKeyViewActivated => "ParameterizeViewActivated";

        #endregion


        #region private member fields

        /// <summary>
        /// Each view id is the enum member's integer value as a decimal string, because view ids
        /// are compared as strings; a member with value 12 would give "12".
        /// </summary>
        private static readonly string PerformanceViewId = ((int)ParameterizeViewIds.PerformanceViewId).ToString();
        private static readonly string StatusViewId1 = ((int)ParameterizeViewIds.StatusViewId1).ToString();
        private static readonly string StatusViewId3 = ((int)ParameterizeViewIds.StatusViewId3).ToString();
        private static readonly string AllParametersViewId = ((int)ParameterizeViewIds.AllParametersViewId).ToString();
        private static readonly string InfoViewId = ((int)ParameterizeViewIds.InfoViewId).ToString();
        private static readonly string CommissioningWizardViewId1 = ((int)ParameterizeViewIds.CommissioningWizardViewId1).ToString();
        private static readonly string CommissioningWizardViewId2 = ((int)ParameterizeViewIds.CommissioningWizardViewId2).ToString();
        private static readonly string CommissioningWizardViewId3 = ((int)ParameterizeViewIds.CommissioningWizardViewId3).ToString();
        private static readonly string FwDownloadViewId = ((int)ParameterizeViewIds.FwDownloadViewId).ToString();
        private static readonly string ServiceParametersViewId = ((int)ParameterizeViewIds.ServiceParametersViewId).ToString();

        /// <summary>
        /// Root elements shown while connected and while disconnected; an element with ConnState
        /// None goes in both lists.
        /// </summary>
        private readonly List<NavigationElementViewModel> _rootNodesOnline = new List<NavigationElementViewModel>();
        private readonly List<NavigationElementViewModel> _rootNodesOffline = new List<NavigationElementViewModel>();

        #endregion


        #region constructor

        public ParameterizeDtmController(IDtm dtm, DtmUiViewModel viewModel, ViewModelMapper viewModelMapper,
            TextResources textResources, string invokeId, AdvancedApplicationArea2 advancedAppArea,
            ActionArea actionArea)
            : base(dtm, viewModel, viewModelMapper, textResources, invokeId, advancedAppArea, actionArea)
        {
            // Starts empty, and this class adds no entries.
            RefreshActions = new Dictionary<string, List<DtmActionId>>();

            // Runs after the base constructor, so the text resources used by TranslateText are
            // already passed in.
            ConfigureWizards();

            // The executing assembly's version is sent to the DTM trace item, so each log records
            // which UI revision was opened.
            var assemblyVer = Assembly.GetExecutingAssembly().GetName().Version;
            SetItemToDtm(LogTrace, "Parameterize UI rev " + assemblyVer + " opened.");
        }

        #endregion


        #region public methods

        protected override void OnControlValueChanged(ParameterControlViewModel parameterControlViewModel)
        {
            // Invalid input is not written to the DTM and nothing else is done with it.
            if (parameterControlViewModel.Valid)
            {
                // The key is the set-value prefix followed by the control's tag; a prefix "Set"
                // and tag "P7" would give "SetP7".
                var itemkey = $"{ItemKeySetValue}{parameterControlViewModel.Tag}";
                var svalue = parameterControlViewModel.ConvertValueToString();
                SetItemToDtm(itemkey, svalue);
            }
        }

        protected override void OnNavigationElementActivated(NavigationElementActivatedEventArgs e)
        {
            base.OnNavigationElementActivated(e);
        }

        public void RemoveNavigationAction(DtmActionId actionId)
        {
        }

        public void ConfigureNavigationTree()
        {
            
            // Cleared first so that repeated layout loads do not add duplicate entries.
            _rootNodesOffline.Clear();
            _rootNodesOnline.Clear();

            foreach (var element in ViewModel.Navigation.RootElements)
            {
                // Every root element must be a MyNavigationElementViewModel; otherwise the as-cast
                // gives null and reading ConnState throws. An element with any other ConnState
                // goes in neither list.
                var navElement = element as MyNavigationElementViewModel;
                if (navElement.ConnState == EntryInfo.ConnStateType.None)
                {
                    _rootNodesOffline.Add(navElement);
                    _rootNodesOnline.Add(navElement);
                }
                else if (navElement.ConnState == EntryInfo.ConnStateType.Online)
                {
                    _rootNodesOnline.Add(navElement);
                }
                else if (navElement.ConnState == EntryInfo.ConnStateType.Offline)
                {
                    _rootNodesOffline.Add(navElement);
                }
            }

            // The new lists are applied at once for the current connection state.
            var connected = ViewModel.StatusArea.ConnectionState == ConnectionState.Connected;
            UpdateControlVisibility(connected);
        }

        protected override void UpdateControlVisibility(bool connected)
        {
            var rootElements = connected ? _rootNodesOnline : _rootNodesOffline;

            // The tree is reset only if the count or any label, compared in order, differs. For
            // example, an online list [A,B,C] against a shown [A,C] triggers a reset, while
            // identical labels keep the current selection.
            var refreshUi = rootElements.Count != ViewModel.Navigation.RootElements.Count;
            if (!refreshUi)
            {
                for (var i = 0; i < rootElements.Count; i++)
                {
                    if (ViewModel.Navigation.RootElements[i].Label != rootElements[i].Label)
                    {
                        refreshUi = true;
                        break;
                    }
                }
            }

            if (refreshUi)
            {
                ViewModel.Navigation.SetRootElements(rootElements);
                // Activating index 0 needs the chosen list to be non-empty.
                ViewModel.Navigation.RootElements[0].Activate();
                _advancedAppArea.NavigationArea.Focus();
            }

            // The navigation area is hidden only when disconnected with at most one offline root
            // element.
            _advancedAppArea.NavigationAreaVisible = connected || rootElements.Count > 1;

            // Online-only controls are enabled only while connected, and offline-only controls
            // only while disconnected.
            foreach (var cvm in _onlineControlViewModels)
                cvm.Enabled = connected;

            foreach (var cvm in _offlineControlViewModels)
                cvm.Enabled = !connected;

        }

        protected override bool OnUpdateUi(UpdateUiArgs args)
        {
            // A true result means the update was handled, so the base class's handling takes
            // priority.
            if (base.OnUpdateUi(args))
                return true;

            if (args.Reason == (int)SharedEnums.DtmUiUpdateReason.UpdateViewData)
            {
                // Details that are not a string are ignored, but the update is still reported as
                // handled.
                if (args.Details != null && args.Details is string)
                {
                    UpdateViewData(args.Details.ToString());
                }

                return true;
            }

            if (args.Reason == (int)SharedEnums.DtmUiUpdateReason.LoadLayout)
            {
                // The current view id is saved before the reload so the user's view can be
                // reselected afterwards.
                string currentViewId = ViewModel.ApplicationArea.CurrentViewId;

                // The order matters: the layout builds the views and root elements that the data
                // load, the navigation tree and RestoreView then use.
                GetLayoutFromDtm();
                GetAllViewDataFromDtm();
                ConfigureNavigationTree();

                RestoreView(currentViewId);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Reselects the saved view if a view with that id still exists. Otherwise it activates the
        /// first root element, and if there are none it does nothing.
        /// </summary>
        private void RestoreView(string currentViewId)
        {
            bool viewRestored = false;
            foreach (var view in ViewModel.ApplicationArea.ApplicationViews)
            {
                if (view.ApplicationViewId == currentViewId)
                {
                    ViewModel.ApplicationArea.CurrentViewId = currentViewId;
                    viewRestored = true;
                    break;
                }
            }

            if (!viewRestored)
            {
                if ((ViewModel.Navigation.RootElements.Count > 0) &&
                    (ViewModel.Navigation.RootElements[0] is NavigationElementViewModel root))
                {
                    root.Activate();
                }
            }
        }

        #endregion


        #region private methods

        private void ConfigureWizards()
        {
            // Three steps: download parameters, calibrate, and a final step with NoAction and no
            // execute text. Each ExecuteDescription puts its step's name into the shared template.
            var stepsCommissioning = new List<WizardActionHandler.WizardStep>()
            {
                new WizardActionHandler.WizardStep()
                {
                    ViewId = CommissioningWizardViewId1,
                    ActionId = DtmActionId.DownloadViewParameters,
                    Name = TranslateText(TextId.MaintenanceParamsActionBarButton),
                    Description = TranslateText(TextId.WizardDescriptionToDownloadParams),
                    ExecuteDescription = string.Format(TranslateText(TextId.WizardExecuteDescription), TranslateText(TextId.MaintenanceParamsActionBarButton))
                },
                new WizardActionHandler.WizardStep()
                {
                    ViewId = CommissioningWizardViewId2,
                    ActionId = DtmActionId.Calibrate,
                    Name = TranslateText(TextId.MenuTextCalibrate),
                    Description = TranslateText(TextId.WizardDescriptionForCalibration) + " " + TranslateText("valveMomementWarning"),
                    ExecuteDescription = string.Format(TranslateText(TextId.WizardExecuteDescription), TranslateText(TextId.MenuTextCalibrate))
                },
                new WizardActionHandler.WizardStep()
                {
                    ViewId = CommissioningWizardViewId3,
                    ActionId = DtmActionId.NoAction,
                    Name = TranslateText(TextId.WizardNextSteps),
                    Description = TranslateText(TextId.WizardDescriptionForFinish)
                }
            };
            // When the wizard ends it returns to the performance view.
            _wizards.Add(new WizardActionHandler(this, stepsCommissioning, "") { ReturnViewId = PerformanceViewId });
        }

        #endregion


    }
}
