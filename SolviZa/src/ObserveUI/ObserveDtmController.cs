/*
 * Drives the observe views of the DTM user interface by tying view ids to DTM actions and by
 * pushing edits made in controls back into the DTM. The constructor fills three action tables for
 * navigation, refresh and apply, then builds the offline-test wizard. Edits flow the same way each
 * time: a value is written with SetItemToDtm under a key built from a prefix and a tag, and the
 * data set read back with GetItemFromDtm is fed to UpdateUi as an UpdateViewData request.
 * OnUpdateUi handles that request, and layout reloads, only after the base declines them.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Jigfdt.Fdt100;
using SolviZa.Common;
using SolviZa.DtmIntegration;
using SolviZa.DtmIntegration.Mapping;
using SolviZa.FdtActiveX;
using SolviZa.ObserveUI.OfflineTestParametersControl;
using SolviZa.ObserveUI.TrendControl;
using SolviZa.ObserveUI.TrendGraphControl;
using SolviZa.Theme;
using SolviZa.Wizard;
using static SolviZa.Wizard.WizardActionHandler;
using SydaRio.DtmManager.DtmUi.ViewModel;
using SydaRio.DtmManager.DtmUi.WinFormsControls;
using SharedEnums;
namespace SolviZa.ObserveUI
{
    internal class ObserveDtmController:DtmController
    {
        /// <summary>
        /// View ids are string keys that are matched in the action tables below and in the wizard
        /// steps.
        /// </summary>
        private const string PerformanceViewId = "8";
 
        /// <summary>
        /// Public, and used as the view id of the first offline-test wizard step.
        /// </summary>
        public const string TestWizardViewId = "41";
        private const string TestResultsViewId = "5";

        private const string TrendViewId = "3";
        private const string NewTrendId0 = "31";
        private const string NewTrendId1 = "32";
        private const string NewTrendId2 = "33";
        private const string NewTrendId3 = "34";
        private const string NewTrendId4 = "35";
        private const string NewTrendId5 = "36";
        private const string NewTrendId7 = "38";
        private const string NewTrendId8 = "39";
        private const string NewTrendId9 = "310";
        private const string NewTrendId10 = "311";
        private const string NewTrendId11 = "312";
        private const string NewTrendId12 = "313";

        private const string CountersViewId = "9";
        private const string EventsViewId = "2";
        private const string HistogramViewId = "6";
        private const string OnlineSignatureViewId = "7";

        protected override string ItemKeyLayoutDesc => "LayoutDescriptionObserve";

        public ObserveDtmController(IDtm dtm, DtmUiViewModel viewModel, ViewModelMapper viewModelMapper, TextResources textResources, string invokeId, Theme.AdvancedApplicationArea2 advancedAppArea, ActionArea actionArea)
            : base(dtm, viewModel, viewModelMapper, textResources, invokeId, advancedAppArea, actionArea)
        {
            // Keyed by view id; each entry lists the DTM actions tied to navigating to that view.
            // The online signature view also appears in ApplyActions with the same read action.
            NavigationActions = new Dictionary<string, List<DtmActionId>>
            {
                {TrendViewId, new List<DtmActionId> {DtmActionId.ReadTrends}},
                {NewTrendId0, new List<DtmActionId> {DtmActionId.ReadNewTrend0}},
                {NewTrendId1, new List<DtmActionId> {DtmActionId.ReadNewTrend1}},
                {NewTrendId2, new List<DtmActionId> {DtmActionId.ReadNewTrend2}},
                {NewTrendId3, new List<DtmActionId> {DtmActionId.ReadNewTrend3}},
                {NewTrendId4, new List<DtmActionId> {DtmActionId.ReadNewTrend4}},
                {NewTrendId5, new List<DtmActionId> {DtmActionId.ReadNewTrend5}},
                { NewTrendId7, new List< DtmActionId > { DtmActionId.ReadNewTrend7 } },
                { NewTrendId8, new List< DtmActionId > { DtmActionId.ReadNewTrend8 } },
                { NewTrendId9, new List< DtmActionId > { DtmActionId.ReadNewTrend9 } },
                { NewTrendId10, new List< DtmActionId > { DtmActionId.ReadNewTrend10 } },
                { NewTrendId11, new List< DtmActionId > { DtmActionId.ReadNewTrend11 } },
                { NewTrendId12, new List< DtmActionId > { DtmActionId.ReadNewTrend12 } },
                {CountersViewId, new List<DtmActionId> {DtmActionId.ReadCounters}},
                {EventsViewId, new List<DtmActionId> {DtmActionId.ReadEvents}},
                {HistogramViewId, new List<DtmActionId> {DtmActionId.ReadHistogram}},
                {OnlineSignatureViewId, new List<DtmActionId> {DtmActionId.ReadOnlineSignature}}
            };

            // Only the performance view has a refresh action.
            RefreshActions = new Dictionary<string, List<DtmActionId>>
            {
                {PerformanceViewId, new List<DtmActionId> {DtmActionId.ReadPerformanceData}}
            };

            ApplyActions = new Dictionary<string, List<DtmActionId>>
            {
                {OnlineSignatureViewId, new List<DtmActionId> {DtmActionId.ReadOnlineSignature}}
            };

            // Runs last, after the action tables are set, and adds the offline-test wizard to the
            // controller's wizard list.
            ConfigureWizards();
        }

        protected override void OnControlPropertyChanged(ControlViewModel controlViewModel, PropertyChangedEventArgs args)
        {

            // Each cast yields null for any other control type, so at most one of the first two
            // branches can match.
            TrendViewModel trendViewModel = controlViewModel as TrendViewModel;
            TrendGraphViewModel trendGraphViewModel = controlViewModel as TrendGraphViewModel;
            if (trendViewModel != null && args.PropertyName == nameof(TrendViewModel.HighLimit))
            {
                // The key is ItemKeySetValue followed by the control tag and the property name.
                // For example, tag "trendA" gives ItemKeySetValue + "trendAHighLimit".
                var key = string.Format("{0}{1}", ItemKeySetValue, controlViewModel.Tag + args.PropertyName);
                // Formatted with the shared float format provider so the DTM receives one number
                // format whatever the UI culture.
                string value = trendViewModel.HighLimit.ToString(Conversion.FloatFormatProvider);
                if (value != null)
                {
                    SetItemToDtm(key, value);
                    // Reads the data set back from the DTM and applies it, so the view shows what
                    // the DTM holds after the write.
                    UpdateUi(new UpdateUiArgs((int)DtmUiUpdateReason.UpdateViewData, GetItemFromDtm<string>(ItemkeyDataSet)));
                }
            }
            else if (trendGraphViewModel != null)
            {
                // On this view model, HighLimit and LowLimit are strings compared against the
                // changed property name. The values come from HighLimitValue and LowLimitValue,
                // and the key uses the property name without the control tag.
                if (args.PropertyName == trendGraphViewModel.HighLimit)
                {
                    var key = string.Format("{0}{1}", ItemKeySetValue, args.PropertyName);
                    SetItemToDtm(key, trendGraphViewModel.HighLimitValue);
                    UpdateUi(new UpdateUiArgs((int)DtmUiUpdateReason.UpdateViewData, GetItemFromDtm<string>(ItemkeyDataSet)));
                }
                else if (args.PropertyName == trendGraphViewModel.LowLimit)
                {
                    var key = string.Format("{0}{1}", ItemKeySetValue, args.PropertyName);
                    SetItemToDtm(key, trendGraphViewModel.LowLimitValue);
                    UpdateUi(new UpdateUiArgs((int)DtmUiUpdateReason.UpdateViewData, GetItemFromDtm<string>(ItemkeyDataSet)));
                }
                else if (args.PropertyName == "Trend-Selection")
                {
                    // The selection is written as tag, delimiter, selection under the fixed item
                    // "Trend-Selection". No UI refresh follows this write.
                    string selectionStr = controlViewModel.Tag + ItemKeyDelimiter + trendGraphViewModel.Selection;
                    SetItemToDtm("Trend-Selection", selectionStr);
                }
            }
            else
            {
                // Only controls that are neither trend nor trend-graph view models reach the base.
                // A trend-graph property outside the three cases above is dropped.
                base.OnControlPropertyChanged(controlViewModel, args);
            }

            // Checked after and independently of the branches above, for any control whose
            // property is named "parameters".
            if (args.PropertyName == "parameters")
            {
                OfflineTestParametersViewModel offlineTestParametersViewModel = controlViewModel as OfflineTestParametersViewModel;
                // TestType is parsed as an integer index into TestData.
                OfflineTestConfiguration offlineTestConfiguration = offlineTestParametersViewModel.TestData[int.Parse(offlineTestParametersViewModel.TestType)];
                // A file name is kept only when the template is "3" and the selected configuration
                // has one; otherwise the empty string is sent, which clears the file.
                string newFilename = offlineTestParametersViewModel.Template == "3"
                                     && offlineTestConfiguration != null
                                     && offlineTestConfiguration.FileName != null
                                                                                  ? offlineTestConfiguration.FileName
                                                                                  : "";
                var key = $"{ItemKeySetValue}{"offlineTestFile"}";
                SetItemToDtm(key, newFilename);

                // Builds a one-control ViewData fragment that sets the label of the
                // offlineTestFile control to the chosen name and marks it enabled, unmodified and
                // local, so only the UI is updated from it.
                string viewDataUpdate = "<ViewData>" +
                    $"<ControlData tag='offlineTestFile' label='{newFilename}' enabled='1' modified='0' local='1'>" +
                    "</ControlData></ViewData>";

                UpdateViewData(viewDataUpdate);
            }
        }

        protected override void OnControlValueChanged(ParameterControlViewModel parameterControlViewModel)
        {
            // Invalid input is neither written to the DTM nor triggers a refresh.
            if (parameterControlViewModel.Valid)
            {
                var key = $"{ItemKeySetValue}{parameterControlViewModel.Tag}";
                SetItemToDtm(key, parameterControlViewModel.ConvertValueToString());

                // Choosing the offline-test template also switches the browse button. It is
                // enabled only when private dialogs are allowed and the template is "3" or "4";
                // for example, "4" with PrivateDialogEnabled true gives "1", and "2" gives "0".
                if (parameterControlViewModel.Tag == "offlineTestTemplate")
                {
                    string browseEnabled = ViewModel.PrivateDialogEnabled
                        && (parameterControlViewModel.ConvertValueToString() == "3" || parameterControlViewModel.ConvertValueToString() == "4")
                        ? "1" : "0";
                    // Attribute keys are ItemKeySetAttribute, the control tag, the delimiter and
                    // the attribute name.
                    key = string.Format("{0}{1}{2}{3}", ItemKeySetAttribute, "browseTemplate", ItemKeyDelimiter, "enabled");
                    SetItemToDtm(key, browseEnabled);
                }

                // One refresh covers both the value write and the attribute write above.
                UpdateUi(new UpdateUiArgs((int)DtmUiUpdateReason.UpdateViewData, GetItemFromDtm<string>(ItemkeyDataSet)));
            }
        }

        protected override void OnNavigationElementActivated(NavigationElementActivatedEventArgs e)
        {
            base.OnNavigationElementActivated(e);
        }

        protected override bool OnUpdateUi(UpdateUiArgs args)
        {
            // Reasons the base handles are never processed again here.
            if (base.OnUpdateUi(args))
            {
                return true; // already handled by parent
            }

            if (args.Reason == (int)DtmUiUpdateReason.UpdateViewData)
            {
                if (args.Details != null && args.Details is string)
                {
                    UpdateViewData(args.Details.ToString());
                }
                // Reported as handled even when Details is null or not a string, in which case
                // nothing is updated.
                return true; // handled
            }

            if (args.Reason == (int)DtmUiUpdateReason.LoadLayout)
            {
                // The current view id is captured before the layout is reloaded, because reloading
                // rebuilds the application views.
                var currentViewId = ViewModel.ApplicationArea.CurrentViewId;
                GetLayoutFromDtm();
                RestoreView(currentViewId);
                return true; // handled
            }

            return false; // not handled
        }

        /// <summary>
        /// Keeps the user on the same view after a layout reload if a view with that id still
        /// exists. Otherwise it activates the first root navigation element, and it does nothing
        /// when there are no root elements.
        /// </summary>
        private void RestoreView(string currentViewId)
        {
            bool found = false;
            foreach (ApplicationViewBaseViewModel appViewModel in ViewModel.ApplicationArea.ApplicationViews)
            {
                if (appViewModel.ApplicationViewId == currentViewId)
                {
                    ViewModel.ApplicationArea.CurrentViewId = currentViewId;
                    found = true;
                    break;
                }
            }

            if (!found && ViewModel.Navigation.RootElements.Count > 0)
            {
                // The view we were viewing has disappeared. Navigate to first view in List 
                NavigationElementViewModel firstElement = ViewModel.Navigation.RootElements[0];
                if (firstElement != null)
                {
                    firstElement.Activate();
                }
            }
        }

        public void InitMonitoring()
        {
            // Sends the Monitor action through the generic action item key.
            SendAction(DtmActionId.Monitor, ItemkeyAction);
        }

#region Private Methods

        private void ConfigureWizards()
        {
            // Three steps: the test property view with no action, the execute view that runs
            // OfflineTest, and the view that runs ReadOfflineTest. The step texts are translated
            // once, at construction.
            List<WizardStep> offlineTestPropertySteps = new List<WizardStep>
            {
                new WizardStep{ViewId = TestWizardViewId, ActionId = DtmActionId.NoAction, Name = TranslateText((int)DtmTextConstants.Observe.OfflineTestPropertyViewTitle), Description = TranslateText((int)DtmTextConstants.Observe.OfflineTestPropertyViewDescription) },
                new WizardStep{ViewId = "42", ActionId = DtmActionId.OfflineTest, Name = TranslateText((int)DtmTextConstants.Observe.ExecuteOfflineTestViewTitle),Description = TranslateText((int)DtmTextConstants.Observe.InitializeLabel)+" "+TranslateText((int)DtmTextConstants.Observe.ExecuteButtonLabel), ExecuteDescription=string.Format(TranslateText((int)DtmTextConstants.Observe.ExecuteDescription), TranslateText((int)DtmTextConstants.Observe.ExecuteButtonLabel)) },
                new WizardStep{ViewId = "43", ActionId = DtmActionId.ReadOfflineTest, Name = TranslateText((int)DtmTextConstants.Observe.ReadTestDataViewTitle), Description = TranslateText((int)DtmTextConstants.Observe.ReadTestDataViewDescription) }
            };

            // The wizard handler also receives the test results view id.
            _wizards.Add(new WizardActionHandler(this, offlineTestPropertySteps, TestResultsViewId));
        }
#endregion
    }
}
