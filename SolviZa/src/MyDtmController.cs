using Jigfdt.Fdt100;
using SolviZa.DtmIntegration;
using SolviZa.DtmIntegration.Mapping;
using SolviZa.FdtActiveX;
using SolviZa.ParameterizeUI.PositionInfoControl;
using SolviZa.Theme;
using SolviZa.Wizard;
using SydaRio.DtmManager.DtmUi.ViewModel;
using SydaRio.DtmManager.DtmUi.WinFormsControls;
using SharedEnums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace SolviZa
{
    internal class MyDtmController : DtmController
    {
        //-------------------------------------------------------------
        //  View IDs
        //-------------------------------------------------------------
        private const string PerformanceViewId = "1";
        private const string StatusViewId = "2";
        private const string AllParametersViewId = "3";
        private const string InfoViewId = "4";

        protected override string ItemKeyLayoutDesc { get { return "LayoutDescription"; } }

        //-------------------------------------------------------------
        //  _rootNodesOnline & _rootNodesOffline - Multilingual root
        //  node configuration for HART DD (navigation tree).
        //  Root nodes are configured different for offline and online
        //  than the configuration received from DTM.
        //-------------------------------------------------------------
        private List<NavigationElementViewModel> _rootNodesOnline = new List<NavigationElementViewModel>();
        private List<NavigationElementViewModel> _rootNodesOffline = new List<NavigationElementViewModel>();

        //-------------------------------------------------------------
        //  _offlineViewIds - Control views that are visible also
        //  offline.
        //-------------------------------------------------------------
        private string[] _offlineViewIds = { StatusViewId, AllParametersViewId, InfoViewId };

        //-------------------------------------------------------------
        //  MyDtmController - Constructor.
        //
        //  Configure DTM layout actions.
        //-------------------------------------------------------------
        public MyDtmController(IDtm dtm, DtmUiViewModel viewModel, ViewModelMapper viewModelMapper, TextResources textResources, string invokeId, AdvancedApplicationArea2 advancedAppArea, ActionArea actionArea)
            : base(dtm, viewModel, viewModelMapper, textResources, invokeId, advancedAppArea, actionArea)
        {
            // Configure navigation view related actions
            NavigationActions = new Dictionary<string, List<DtmActionId>>()
            {
                {AllParametersViewId, new List<DtmActionId>() {DtmActionId.UploadAll}},
                {InfoViewId, new List<DtmActionId>() {DtmActionId.ReadDeviceInfo}},
                {StatusViewId, new List<DtmActionId>() {DtmActionId.ReadStatusConfiguration}},
            };

            // Configure refresh actions
            RefreshActions = new Dictionary<string, List<DtmActionId>>()
            {
                {PerformanceViewId, new List<DtmActionId>() {DtmActionId.ReadPerformanceData}},
            };

            ConfigureWizards();
        }

        //-------------------------------------------------------------
        //  OnControlValueChanged - changes value to parameter object when user changes value in user interface.
        //-------------------------------------------------------------
        protected override void OnControlValueChanged(ParameterControlViewModel parameterControlViewModel)
        {
            // Invalid input is never sent to the driver and never triggers a UI refresh, so the
            // device keeps its last valid value.
            if (parameterControlViewModel.Valid)
            {
                // HART DD request tag contains index to parameter and parameterField (IndexAndField)

                string ddIndexTag = string.Format("{0}{1}", ItemKeySetValue, parameterControlViewModel.Tag);
                string ddParameterValue = parameterControlViewModel.ConvertValueToString();

                SetItemToDtm(ddIndexTag, ddParameterValue);                               // Send parameter change request to Hart DD
                // The whole data set is read back after each write and passed as a partial update.
                // This refreshes values in place without switching views.
                UpdateUi(new UpdateUiArgs(UpdateUiArgs.REASON_UPDATE_PARTIAL_VALUES, GetItemFromDtm<string>(ItemkeyDataSet)));
            }
        }

        protected override void OnNavigationElementActivated(NavigationElementActivatedEventArgs e)
        {
            base.OnNavigationElementActivated(e);
        }

        //-------------------------------------------------------------
        //  RemoveNavigationAction - During download from scratch, this method is used to 
        //  remove upload action from AllParameters view (view that 
        //  is desabled untill download is done, and user has new 
        //  version of Hart DD downloaded) and add it to refresh action
        //  collection so that for demo purposes, 
        //  all parameters are updated if user activates the view.
        //-------------------------------------------------------------
        public void RemoveNavigationAction(DtmActionId actionId)
        {
            if (actionId == DtmActionId.UploadAll)
                if (NavigationActions.ContainsKey(AllParametersViewId))
                {
                    // Dictionary.Add throws if AllParametersViewId is already a refresh action.
                    // The ContainsKey guard above only checks the navigation side, so this is safe
                    // only while the two dictionaries never hold the same key. The upload action
                    // moves rather than copies, so a second call does nothing.
                    RefreshActions.Add(AllParametersViewId, NavigationActions[AllParametersViewId]);
                    NavigationActions.Remove(AllParametersViewId);
                }
        }

        //-------------------------------------------------------------
        //  ConfigureNavigationTree - It is possible to configure navgation
        //      root nodes for online and offline different. Assign
        //      root elements to _rootNodesOnline and 
        //      _rootNodesOffline lists, that are used to determine
        //      which is needed by current connection state.
        //-------------------------------------------------------------
        public void ConfigureNavigationTree()
        {
            // The root lists are filled from the view model only once. Later calls reuse that
            // first snapshot even if the navigation tree is rebuilt, so a layout reload does not
            // change which nodes show online or offline.
            if (_rootNodesOnline.Count == 0)
            {
                _rootNodesOnline.AddRange(ViewModel.Navigation.RootElements);
                // Offline roots are picked from the online list by ApplicationViewId, so they are
                // the same element objects. Only ids in _offlineViewIds survive, and the
                // performance view is always dropped offline.
                _rootNodesOffline.AddRange(_rootNodesOnline.FindAll(d => _offlineViewIds.Contains(d.ApplicationViewId)));
            }

            UpdateControlVisibility();
        }

        private void UpdateControlVisibility()
        {
            // ConnectedOfflineOnly counts as online here, so that state keeps the full tree and
            // visible position info controls.
            bool isOnline = ViewModel.StatusArea.ConnectionState == ConnectionState.ConnectedOnline ||
                            ViewModel.StatusArea.ConnectionState == ConnectionState.ConnectedOfflineOnly;

            // Uses the cached lists, so ConfigureNavigationTree must have run first. Until then
            // both lists are empty and no root node is shown.
            List<NavigationElementViewModel> rootNodes = isOnline ? _rootNodesOnline : _rootNodesOffline;

            // Set appropriate root elements for view model
            if (rootNodes.Count != ViewModel.Navigation.RootElements.Count)
            {
                // If number of root elements is not the same the configuration needs to be updated.
                ViewModel.Navigation.SetRootElements(rootNodes);
                // Only runs when the count changes, so the online and offline lists must differ in
                // size for a switch to show. If every online root node is also an offline view,
                // the lists match and the tree is never replaced. Indexing [0] assumes the chosen
                // list is not empty.
                ViewModel.Navigation.RootElements[0].Activate();

                // Prevent focus changes due to changing navigation buttons
                _advancedAppArea.NavigationArea.Focus();
            }

            // Set area visibility
            _advancedAppArea.NavigationAreaVisible = isOnline || rootNodes.Count > 1;

            // Set visiblaility to position info control
            var posInfoControls = ViewModel.ApplicationArea.FindControlsByTag(SolviZa.DtmIntegration.DtmController.PositionInfoTag);
            if (posInfoControls != null)
            {
                foreach (var item in posInfoControls)
                {
                    (item as PositionInfoControlViewModel).Visible = isOnline;
                }
            }
        }

        protected override bool OnUpdateUi(UpdateUiArgs args)
        {
            // The visibility switch runs before the base handler and does not return, so the base
            // class still sees connection-state changes.
            if (args.Reason == UpdateUiArgs.REASON_CONNECTION_STATE_CHANGED)
            {
                // Set navigation tree configuration according to connection state
                UpdateControlVisibility();
            }

            // The base class gets the first chance at every reason. The partial-value and restore
            // branches below run only when it returns false.
            if (base.OnUpdateUi(args))
                return true;

            // NOTE:
            //      In cases where there is a risk that UI is forced to change the view from user interactions (ASL button menus,
            //      view restore from FDT, etc...) unexpectedly, use the following way handle UpdateUiArgs reason for partial update
            //      event:
            if (args.Reason == UpdateUiArgs.REASON_UPDATE_PARTIAL_VALUES)
            {
                // A non-string or null detail is dropped, but the reason is still reported as
                // handled, so no other handler sees it.
                if (args.Details != null && args.Details is string)
                {
                    UpdateViewData(args.Details.ToString());   // UpdateViewData may NOT cause jumping from one view to another
                }
                return true;
            }

            if (args.Reason == UpdateUiArgs.REASON_VIEW_RESTORE_FROM_DTM)
            {
                // Takes long, refreshes everything.
                // 
                // restore user view after full refresh
                string currentViewId = ViewModel.ApplicationArea.CurrentViewId;
                // The current view id has to be read before GetLayoutFromDtm, because the full
                // reload can change the current view. RestoreView then puts it back, or falls back
                // to the first root node.
                GetLayoutFromDtm();             // update ALL from FDT
                RestoreView(currentViewId);     // prevent unexpected view changes
                return true;
            }

            return false;
        }

        private void RestoreView(string currentViewId)
        {
            bool isViewIdAvailable = false;

            foreach (ApplicationViewBaseViewModel item in ViewModel.ApplicationArea.ApplicationViews)
            {
                // checks if old viewId is available
                if (item.ApplicationViewId == currentViewId)
                {
                    ViewModel.ApplicationArea.CurrentViewId = currentViewId;
                    isViewIdAvailable = true;
                    break;
                }
            }
            // if old viewId is lost, get new valid view
            if (!isViewIdAvailable && ViewModel.Navigation.RootElements.Count > 0)
                ViewModel.Navigation.RootElements[0]?.Activate();
        }

        //-------------------------------------------------------------
        //  ConfigureWizards - Guid click on image button starts wizard.
        //      In this case start wizard button's ApplicationViewElementResourceTag is set
        //      to be "Wizard", hence start wizard is called. Guid press would normally init
        //      the wizard with a button press, but the button is defined as Image button, not
        //      text button. The wizard can also be manually activated with activation of text button.
        //-------------------------------------------------------------
        private void ConfigureWizards()
        {
            var wizardSteps = new List<WizardActionHandler.WizardStep>()
            {
                new WizardActionHandler.WizardStep() {
                    ViewId = "41", 
                    ActionId = DtmActionId.DownloadAll, 
                    Name = TranslateText(DefaultStrings.WIZ_TEXT_ASSEMBLY), 
                    Description = TranslateText(DefaultStrings.WIZ_TEXT_ASSEMBLY_DESC), 
                    ExecuteDescription = string.Format(TranslateText(DefaultStrings.WIZ_TEXT_IN_PROGRESS), TranslateText(DefaultStrings.WIZ_TEXT_ASSEMBLY))
                },
                new WizardActionHandler.WizardStep() {
                    ViewId = "42", 
                    ActionId = DtmActionId.Calibrate, 
                    Name = TranslateText(DefaultStrings.WIZ_TEXT_CALIBRATION), 
                    Description = string.Format("{0} {1}", TranslateText(DefaultStrings.WIZ_TEXT_CALIBRATION_DESC), TranslateText(63)),
                    ExecuteDescription = string.Format(TranslateText(DefaultStrings.WIZ_TEXT_IN_PROGRESS), TranslateText(DefaultStrings.WIZ_TEXT_CALIBRATION))
                },
                new WizardActionHandler.WizardStep() {
                    ViewId = "43", 
                    ActionId = DtmActionId.NoAction, 
                    Name = TranslateText(DefaultStrings.WIZ_TEXT_FINISH), 
                    Description = TranslateText(DefaultStrings.WIZ_TEXT_FINISH_DESC), 
                }
            };

            // Returns to the performance view after the last step. That view is hidden offline, so
            // the return target only exists while online.
            _wizards.Add(new WizardActionHandler(this, wizardSteps, "") { ReturnViewId = PerformanceViewId });   // wizardId = "" only works with top level wizard
        }
    }
}
