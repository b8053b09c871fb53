/*
 * Adapts the shared DTM controller to the diagnosis tab. It supplies the tab's item keys, maps
 * view ids to the DTM actions that reload them, builds the offline test wizard, and forwards edits
 * in trend, trend-graph and parameter controls to the DTM as set-value items. After a limit edit
 * it reads the whole data set back from the DTM and feeds it through UpdateUi. Root navigation
 * nodes are split into an online list and an offline list by their connection state, and
 * UpdateControlVisibility swaps the tree between them as the connection changes. A LoadLayout
 * update reloads layout and view data, rebuilds both lists, then reselects the previously shown
 * view.
 */
using System.Collections.Generic;
using SolviZa.DtmIntegration.Mapping;
using SolviZa.DtmIntegration.XmlEntities;
using SolviZa.FdtActiveX;
using SolviZa.Wizard;
using SydaRio.DtmManager.DtmUi.ViewModel;
using SydaRio.DtmManager.DtmUi.WinFormsControls;
using Jigfdt.Fdt100;
using SolviZa.Theme;

namespace SolviZa.DiagnosisUI
{
    using SolviZa.Common;
    using SolviZa.DiagnosisUI.TrendControl;
    using SolviZa.DiagnosisUI.TrendGraphControl;
    using SolviZa.DtmIntegration;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Reflection;

    internal class DiagnosisDtmController : DtmController
    {
        /// <summary>
        /// Roots shown while connected: nodes whose ConnState is Online or None.
        /// ConfigureNavigationTree rebuilds this list on each call.
        /// </summary>
        private List<NavigationElementViewModel> _rootNodesOnline = new List<NavigationElementViewModel>();
        /// <summary>
        /// Roots shown while disconnected: nodes whose ConnState is Offline or None.
        /// </summary>
        private List<NavigationElementViewModel> _rootNodesOffline = new List<NavigationElementViewModel>();

        /// <summary>
        /// These overrides give the base controller the diagnosis tab's own item key strings.
        /// </summary>
        protected override string ItemKeyLayoutDesc
        {
            get { return "LayoutDescriptionDiagnosis"; }
        }

        public override string ItemkeyApply
        {
            get { return "ApplyChangesInDiagnosisTab"; }
        }

        public override string ItemkeyRequestCancel
        {
            get { return "RequestCancelInDiagnosisTab"; }
        }

        public override string ItemkeyRequestClose
        {
            get { return "RequestCloseDiagnosisTab"; }
        }

        public override string ItemkeyDownloadView
        {
            get { return "DownloadViewInDiagnosisTab"; }
        }

        public override string ItemkeyRefresh
        {
            get { return "RefreshDiagnosisView"; }
        }

        public override string ItemKeyViewActivated
        {
            get { return "DiagnosisViewActivated"; }
        }

        /// <summary>
        /// The static view-id strings used as dictionary keys are already set, because static field
        /// initializers run before any instance constructor.
        /// </summary>
        public DiagnosisDtmController(IDtm dtm, DtmUiViewModel viewModel, ViewModelMapper viewModelMapper, TextResources textResources, string invokeId,
                                      AdvancedApplicationArea2 advancedAppArea, ActionArea actionArea)
            : base(dtm, viewModel, viewModelMapper, textResources, invokeId, advancedAppArea, actionArea)
        {
            // NOTE: Offline -> ReadEvents, Premium Online Signature ViewIds are the same as Advanced versions, so action for one is enough.
            // Refresh button is not used to load certain view when view is switched to.
            // ViewIds here must match with DtmActionId SharedEnums.DtmActionId
            RefreshActions = new Dictionary<string, List<SharedEnums.DtmActionId>>()
                                 {
                                     { EventsViewId, new List<SharedEnums.DtmActionId>() { SharedEnums.DtmActionId.ReadEvents } },
                                     { EventsViewIdF, new List<SharedEnums.DtmActionId>() { SharedEnums.DtmActionId.ReadEvents } },
                                     { OnlineSignatureViewIdPremium, new List<SharedEnums.DtmActionId>() { SharedEnums.DtmActionId.ReadPremiumOnlineSignature } },
                                 };

            // NOTE: KEEPING WIZARD STEPS' IDs SOLID!
            ConfigureWizards();
            // The version comes from the assembly that contains this controller and is written to
            // the DTM under the LogTrace item.
            Version version = Assembly.GetExecutingAssembly().GetName().Version;
            SetItemToDtm(LogTrace, "Diagnosis UI rev " + version + " opened.");
        }

        /// <summary>
        /// A change is routed by control type, and controls of neither trend type go to the base
        /// handler. A TrendViewModel property other than HighLimit also reaches the base handler,
        /// unless the same object is also a TrendGraphViewModel.
        /// </summary>
        protected override void OnControlPropertyChanged(ControlViewModel controlViewModel, PropertyChangedEventArgs args)
        {
            TrendViewModel trendControl = controlViewModel as TrendViewModel;
            TrendGraphViewModel trendGraph = controlViewModel as TrendGraphViewModel;

            if (trendControl != null && args.PropertyName == "HighLimit")
            {
                // Key is the set-value prefix, then the limit's own tag from the layout (highLimit),
                // the tag the limit is read back by.
                string key = string.Format("{0}{1}", ItemKeySetValue, trendControl.HighLimitTag);
                // The limit is formatted with Conversion.FloatFormatProvider rather than the
                // current culture, so the string the DTM receives does not depend on the user's
                // locale settings.
                string value = trendControl.HighLimit.ToString(Conversion.FloatFormatProvider);
                if (value != null)
                {
                    SetItemToDtm(key, value);
                    // After the write, the full data set item is read back from the DTM and passed
                    // as UpdateViewData. OnUpdateUi routes that reason to UpdateViewData, so the
                    // view shows the DTM's values rather than only the edited one.
                    UpdateUi(new UpdateUiArgs((int)SharedEnums.DtmUiUpdateReason.UpdateViewData, GetItemFromDtm<string>(ItemkeyDataSet)));
                }
            }
            
            else if (trendGraph != null) // Trending view controls
            {
                // A non-null result marks the property as a limit; a null result means the name is
                // compared with the two non-limit properties below.
                string value = trendGraph.GetValueByLimitName(args.PropertyName);
                
                if (value != null) // Limit value
                {
                    // The property name is the limit's tag (the view model raises each limit under
                    // it), so the key needs no control tag.
                    string key = string.Format("{0}{1}", ItemKeySetValue, args.PropertyName);
                    SetItemToDtm(key, value);
                    UpdateUi(new UpdateUiArgs((int)SharedEnums.DtmUiUpdateReason.UpdateViewData, GetItemFromDtm<string>(ItemkeyDataSet)));
                }

                else if (args.PropertyName == "Trend-Selection") // Param chart selection change
                {
                    // An empty or null selection sends nothing, so the DTM keeps the previous
                    // selection.
                    if (!string.IsNullOrEmpty(trendGraph.Selection))
                    {
                        // Value format: trendWindowTag;paramListId[*], where [*] is optional
                        string newValue = controlViewModel.Tag + ";" + trendGraph.Selection;
                        SetItemToDtm("Trend-Selection", newValue);
                    }
                }
                else if (args.PropertyName == "Pause-Monitoring")
                {
                    // The value is forwarded as given, with no empty check, unlike
                    // Trend-Selection.
                    string newValue = trendGraph.PauseMonitoring;
                    SetItemToDtm("Pause-Monitoring", newValue);
                }
            }

            else
                base.OnControlPropertyChanged(controlViewModel, args);
        }

        /// <summary>
        /// Send diagnosis parameter change to FW side. Note, only valid value sendings must be send from here.
        /// </summary>
        /// <param name="parameterControlViewModel">ParameterControlViewModel</param>
        protected override void OnControlValueChanged(ParameterControlViewModel parameterControlViewModel)
        {
            // Note: this function is called after every input value so make sure not to send unnecessary stuff to FW.
            if (parameterControlViewModel.Valid)
            {
                // Example: a control tagged "P1" writes under ItemKeySetValue followed by "P1".
                // Because invalid input is dropped, the DTM holds the last valid value until the
                // input becomes valid again.
                string key = string.Format("{0}{1}", ItemKeySetValue, parameterControlViewModel.Tag);
                string newValue = parameterControlViewModel.ConvertValueToString();
                SetItemToDtm(key, newValue);
            }
        }

        /// <summary>
        /// Reads the roots currently in the navigation tree, so it must run after the layout has
        /// been loaded; OnUpdateUi calls it right after GetLayoutFromDtm.
        /// </summary>
        public void ConfigureNavigationTree()
        {
            _rootNodesOffline.Clear();
            _rootNodesOnline.Clear();

            foreach (var rootNode in ViewModel.Navigation.RootElements)
            {
                var node = rootNode as MyNavigationElementViewModel;
                // A None node goes into both lists; a node with any other ConnState goes into
                // neither and disappears from the tree.
                if (node.ConnState == EntryInfo.ConnStateType.None)
                {
                    _rootNodesOffline.Add(node);
                    _rootNodesOnline.Add(node);
                }
                else if (node.ConnState == EntryInfo.ConnStateType.Online)
                    _rootNodesOnline.Add(node);
                else if (node.ConnState == EntryInfo.ConnStateType.Offline)
                    _rootNodesOffline.Add(node);
            }

            // The tree is switched at once to the list that matches the current status-area
            // connection state.
            var connected = ViewModel.StatusArea.ConnectionState == ConnectionState.Connected;
            UpdateControlVisibility(connected);
        }

        protected override void UpdateControlVisibility(bool connected)
        {
            List<NavigationElementViewModel> rootNodes = connected ? _rootNodesOnline : _rootNodesOffline;

            // The tree is replaced only if the count or any label at the same position differs, so
            // a repeat call with an unchanged state keeps the user's active node. Example: an
            // online list of 3 roots against a shown tree of 2 marks it changed.
            bool navigationTreeChanged = rootNodes.Count != ViewModel.Navigation.RootElements.Count;
            if (!navigationTreeChanged)
            {
                for (int i = 0; i < rootNodes.Count; i++)
                {
                    if (ViewModel.Navigation.RootElements[i].Label != rootNodes[i].Label)
                    {
                        navigationTreeChanged = true;
                        break;
                    }
                }
            }

            if (navigationTreeChanged)
            {
                ViewModel.Navigation.SetRootElements(rootNodes);
                // After a replacement the first root becomes active, which requires the chosen
                // list to hold at least one node.
                ViewModel.Navigation.RootElements[0].Activate();
                _advancedAppArea.NavigationArea.Focus();
            }

            // When connected the navigation area is always visible; offline it is visible only
            // with two or more roots, so a single offline root hides it.
            _advancedAppArea.NavigationAreaVisible = connected || (rootNodes.Count > 1);

            // Online-only controls are enabled only while connected, and offline-only controls
            // only while disconnected.
            foreach (var r in _onlineControlViewModels) { r.Enabled = connected; }
            foreach (var r in _offlineControlViewModels) { r.Enabled = !connected; }
        }

        protected override void OnNavigationElementActivated(NavigationElementActivatedEventArgs e)
        {
            base.OnNavigationElementActivated(e);
        }

        // Update data by DTM's update notification value.
        protected override bool OnUpdateUi(UpdateUiArgs args)
        {
            // The base controller gets the first chance; a true result means it handled the update
            // and nothing more is done here.
            if (base.OnUpdateUi(args))
                return true;

            if (args.Reason == (Int32)SharedEnums.DtmUiUpdateReason.UpdateViewData)
            {
                // Details that are not a string are ignored, but the update still counts as
                // handled.
                if (args.Details != null && args.Details is string)
                    UpdateViewData(args.Details.ToString());
                return true;
            }
            if (args.Reason == (int)SharedEnums.DtmUiUpdateReason.LoadLayout)// platform config updated-> platform changed
            {
                // The current view id is captured before the layout is reloaded so that
                // RestoreView can reselect it afterwards.
                string currentViewId = ViewModel.ApplicationArea.CurrentViewId;
                GetLayoutFromDtm();
                GetAllViewDataFromDtm();
                // The online and offline lists are rebuilt from the new layout's roots before the
                // view is restored, because restoring may activate a root node.
                ConfigureNavigationTree();

                RestoreView(currentViewId);
                return true;
            }
            // Any other reason is reported as unhandled.
            return false;
        }

        /// <summary>
        /// If a view with the given id still exists it is made current; otherwise the first root
        /// node, if there is one, is activated so some view is shown.
        /// </summary>
        private void RestoreView(string currentViewId)
        {
            bool found = false;

            foreach (ApplicationViewBaseViewModel viewModel in ViewModel.ApplicationArea.ApplicationViews) // Find view with currentViewId.
            {
                if (viewModel.ApplicationViewId == currentViewId)
                {
                    ViewModel.ApplicationArea.CurrentViewId = currentViewId; // Select view with currentViewId since it should be still shown, since no view change.
                    found = true;
                    break;
                }
            }

            // An empty tree leaves the selection as it is.
            if (found == false && ViewModel.Navigation.RootElements.Count > 0)
            {
                NavigationElementViewModel node = ViewModel.Navigation.RootElements[0];
                if (node != null)
                    node.Activate();
            }
        }

        #region Wizards

        // NOTE: IdViews must match with SharedEnums.DiagnosisViewIds
        // NOTE: Wizrad StepIds must match with SharedEnums.DtmActionId 
        private void ConfigureWizards()
        {
            // The three steps run in order: enter input (no DTM action), execute OfflineTest, then
            // ReadOfflineTest. Each step pairs its view with the action of the same number, and
            // TestResultsViewId is given to the handler with the step list.
            var testWizardSteps = new List<WizardActionHandler.WizardStep>()
                                      {
                                          new WizardActionHandler.WizardStep
                                              {
                                                  // The first step only collects input, so it triggers
                                                  // no DTM action.
                                                  ViewId = TestWizardViewId,
                                                  ActionId = SharedEnums.DtmActionId.NoAction,
                                                  Name = TranslateText(DtmIntegration.DefaultStrings.WIZ_TEXT_TEST_INPUT),
                                                  Description = TranslateText(DtmIntegration.DefaultStrings.WIZ_TEXT_TEST_INPUT_DESC)
                                              },
                                          new WizardActionHandler.WizardStep
                                              {
                                                  ViewId = TestWizardViewId2,
                                                  ActionId = SharedEnums.DtmActionId.OfflineTest,
                                                  Name = TranslateText(DtmIntegration.DefaultStrings.WIZ_TEXT_TEST_EXECUTE),
                                                  Description = TranslateText(DtmIntegration.DefaultStrings.WIZ_TEXT_TEST_DESC) + " " + TranslateText("valveMomementWarning"),
                                                  ExecuteDescription = string.Format(TranslateText(DtmIntegration.DefaultStrings.WIZ_TEXT_IN_PROGRESS), TranslateText(DtmIntegration.DefaultStrings.WIZ_TEXT_TEST))
                                              },
                                          new WizardActionHandler.WizardStep
                                              {
                                                  ViewId = TestWizardViewId3,
                                                  ActionId = SharedEnums.DtmActionId.ReadOfflineTest,
                                                  Name = TranslateText(DtmIntegration.DefaultStrings.WIZ_TEXT_TEST_RESULTS),
                                                  Description = TranslateText(DtmIntegration.DefaultStrings.WIZ_TEXT_TEST_FINISH_DESC)
                                              },
                                      };
           // The handler is stored in the inherited _wizards list together with the controller it
           // reports to.
           _wizards.Add(new WizardActionHandler(this, testWizardSteps, TestResultsViewId));
        }

        /// <summary>
        /// Each view id here is its DiagnosisViewIds member's integer value written as a decimal
        /// string; for example, a member value of 12 gives "12". This is the form used for
        /// RefreshActions keys and wizard step view ids.
        /// </summary>
        private static readonly string PerformanceViewId2 = ((Int32)SharedEnums.DiagnosisViewIds.PerformanceViewId2).ToString();
        /// <summary>
        /// Wizard steps
        /// </summary>
        public static readonly string TestWizardViewId = ((Int32)SharedEnums.DiagnosisViewIds.TestWizardViewId).ToString();
        private static readonly string TestWizardViewId2 = ((Int32)SharedEnums.DiagnosisViewIds.TestWizardViewId2).ToString();
        private static readonly string TestWizardViewId3 = ((Int32)SharedEnums.DiagnosisViewIds.TestWizardViewId3).ToString();

        /// <summary>
        /// Results view id.
        /// </summary>
        private static readonly string TestResultsViewId = ((Int32)SharedEnums.DiagnosisViewIds.TestResultsViewId).ToString();

        #region Views
        private static readonly string TrendViewId = ((Int32)SharedEnums.DiagnosisViewIds.TrendViewId).ToString();
        private static readonly string NewTrendId0 = ((Int32)SharedEnums.DiagnosisViewIds.NewTrendId0).ToString();
        private static readonly string NewTrendId1 = ((Int32)SharedEnums.DiagnosisViewIds.NewTrendId1).ToString();
        private static readonly string NewTrendId2 = ((Int32)SharedEnums.DiagnosisViewIds.NewTrendId2).ToString();
        private static readonly string NewTrendId3 = ((Int32)SharedEnums.DiagnosisViewIds.NewTrendId3).ToString();
        private static readonly string NewTrendId4 = ((Int32)SharedEnums.DiagnosisViewIds.NewTrendId4).ToString();
        private static readonly string NewTrendId5 = ((Int32)SharedEnums.DiagnosisViewIds.NewTrendId5).ToString();
        private static readonly string NewTrendId7 = ((Int32)SharedEnums.DiagnosisViewIds.NewTrendId7).ToString();
        private static readonly string NewTrendId8 = ((Int32)SharedEnums.DiagnosisViewIds.NewTrendId8).ToString();
        private static readonly string NewTrendId9 = ((Int32)SharedEnums.DiagnosisViewIds.NewTrendId9).ToString();
        private static readonly string NewTrendId10 = ((Int32)SharedEnums.DiagnosisViewIds.NewTrendId10).ToString();
        private static readonly string NewTrendId11 = ((Int32)SharedEnums.DiagnosisViewIds.NewTrendId11).ToString();
        private static readonly string NewTrendId12 = ((Int32)SharedEnums.DiagnosisViewIds.NewTrendId12).ToString();

        private static readonly string CountersViewId = ((Int32)SharedEnums.DiagnosisViewIds.CountersViewId).ToString();
        /// <summary>
        /// EventsViewId and EventsViewIdF both map to ReadEvents in the constructor's
        /// RefreshActions.
        /// </summary>
        private static readonly string EventsViewId = ((Int32)SharedEnums.DiagnosisViewIds.EventsViewId).ToString();
        private static readonly string EventsViewIdF = ((Int32)SharedEnums.DiagnosisViewIds.EventsViewIdF).ToString();
        private static readonly string HistogramViewId = ((Int32)SharedEnums.DiagnosisViewIds.HistogramViewId).ToString();
        private static readonly string OnlineSignatureViewIdAdvanced = ((Int32)SharedEnums.DiagnosisViewIds.OnlineSignatureViewIdAdvanced).ToString();
        private static readonly string OnlineSignatureViewIdPremium = ((Int32)SharedEnums.DiagnosisViewIds.OnlineSignatureViewIdPremium).ToString();
        #endregion Views
        #endregion Wizards
    }
}
