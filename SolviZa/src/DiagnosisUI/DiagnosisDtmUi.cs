using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Interop.dtmMANAGERSatellite_01;
using Jigfdt.Fdt100;
using SolviZa.DtmIntegration;
using SolviZa.FdtActiveX;
using SolviZa.Theme;
using SydaRio.DtmManager.DtmUi.ViewModel;
using SydaRio.DtmManager.DtmUi.WinFormsControls;
using SolviZa.ParameterizeUI.ProgressControl;
using SolviZa.ParameterizeUI.PositionInfoControl;
using SolviZa.ParameterizeUI.PerformanceControl;
using SolviZa.ParameterizeUI.TimestampControl;
using SolviZa.ParameterizeUI.DatePickerControl;
using SolviZa.DiagnosisUI.MonitorPanel.GraphControl;
using SolviZa.DiagnosisUI.TrendControl;
using SolviZa.DiagnosisUI.TrendGraphControl;
using SolviZa.DiagnosisUI.HistogramControl;
using SolviZa.DiagnosisUI.OnlineSignatureControl;
using SolviZa.DiagnosisUI.OnlineValveSignatureControl;
using SolviZa.DiagnosisUI.OfflineTestParametersControl;
using SolviZa.DiagnosisUI.EventPanel;
using SolviZa.DiagnosisUI.MonitorPanel;
using SolviZa.DiagnosisUI.GenericGraphControl;
using SolviZa.DiagnosisUI.OfflineTestGraphControl;
using SolviZa.Wizard.WizardStepControl;

namespace SolviZa.DiagnosisUI
{
    /// <summary>
    /// This is the main user control class of the FDT ActiveX DTM.
    /// It initializes all involved components of the DTM UI.
    /// </summary>
    [Guid(MyGuid), ComVisible(true), ProgId(MyProgId)]
    public partial class DiagnosisDtmUi : FdtActiveXImpl, IUpdateUI
    {

        #region Constructor

        /// <summary>
        /// Constructor for the user control.
        /// Initializes all components of the DTM UI.
        /// </summary>
        public DiagnosisDtmUi() : base(MyProgId)
        {
            // InitializeComponent sets the size to 755x366 but keeps this 755x450 minimum, so the
            // frame gets scroll bars, because AutoScroll is on.
            InitializeComponent();
            // It is executed before the call to OnInitialize() so no Dtm object (e.g. IBaseServices) is available yet.
            MinimumSize = new Size(755, 450);
        }

        #endregion


        #region Constants

        /// <summary>
        /// Guid of this COM object.
        /// </summary>
        private const string MyGuid = "6CEA233F-4486-49CF-8462-DB979E7A93C6";

        /// <summary>
        /// Programmatic indentifier of this class.
        /// </summary>
        private const string MyProgId = "SolviZa.DiagnosisUI.DiagnosisUi";

        #endregion

        #region Public Properties

        /// <summary>
        /// The view model of the DTM UI. This is the context for all data bindings.
        /// </summary>
        public DtmUiViewModel ViewModel
        {
            // The setter is private, and OnPrepareToRelease clears the property to null, which is
            // how other methods detect that the control is torn down.
            get;
            private set;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// This method is called by the DTM to update the user control.
        /// </summary>
        /// <param name="reason">Update reason.</param>
        /// <param name="details">Update details.</param>
        void IUpdateUI.UpdateUI(int reason, object details)
        {
            // switch to a synchronized call into our user control
            UpdateUiArgs args = new UpdateUiArgs(reason, details);
            // The DTM may call UpdateUI from a thread other than the UI thread; posting to the
            // SynchronizationContext moves the work onto the control's thread, and the call
            // returns before the update has run.
            SynchronizationContext.Post(SynchronizedUpdateUi, args);
        }

        #endregion
        
        #region FdtActiveXImpl implementation

        /// <summary>
        /// This is the very first method that is called on the ActiveX UserControl by the Frame.
        /// It creates the view model, the DTM controller and the UI manager and configures all UI areas.
        /// </summary>
        protected override void OnInitialize()
        {
            try
            {
                // initialize log service
                var logService = new LogService();

                // create an initialize the view model
                CreateViewModel(logService);

                // create and initialize the DTM controller
                CreateDtmController();

                // create the UI manager
                string applicationPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                // The UI manager needs the HelpProvider and LogService from the view model, so
                // CreateViewModel must run before this line.
                _uiManager = new UiManager(this, ViewModel.HelpProvider, ViewModel.LogService, applicationPath);

                // Register DTM Communication
                RegisterDtm();

                // RegisterDtm has to run first, because ConfigureStatusArea and
                // ConfigureActionArea read the _dataSetLocked flag it sets. If Dtm is not an
                // IDTMBaseServices the flag stays false.
                if (_dtmController != null)
                {
                    // initialize the log layout with default parameters
                    _dtmController.InitializeLogService(MyProgId);

                    // initialize the log layout
                    _dtmController.InitializeLayoutFromDtm();

                    // prefetch all relevant data for the content views
                    _dtmController.GetAllViewDataFromDtm();

                    // initialize the device info in the UI 
                    _dtmController.UpdateDtmInfo();
                }

                //Configure UI
                ConfigureIdentificationArea();
                // The configure calls use _dtmController without a null check. If controller
                // creation failed they throw, and the catch below only logs the exception.
                ConfigureStatusArea();
                // ConfigureStatusArea must come before this call, because the read-only test here
                // compares StatusArea.UserInfo; a null UserInfo would throw.
                ConfigureActionArea();

                // enter the initial ViewModel data into the controls
                AttachViewModel();

                // associate the views with the specialized view class and the specialized view controls with the control classes
                RegisterViews();

                // register the templates of the specialized view controls
                RegisterViewControls();

                // if no ‘NavigationElement.Children’ were found while parsing the DTM Online column design
                // a default navigation tree will be created  
                _dtmController.ConfigureNavigationTree();

                // select the first available tree node
                SelectFirstNode();
            }
            catch (Exception ex)
            {
                // An exception in CreateViewModel can leave ViewModel null, in which case nothing
                // is logged.
                if (ViewModel != null && ViewModel.LogService != null)
                    ViewModel.LogService.LogMessage(LogLevel.Error, "DiagnosisDtmUi.OnInitialize", ex.ToString());
            }
        }

        /// <summary>
        /// This method is called when the DTM is closing.  It signals that the GUI
        /// (and all references to DTM objects) are about to be released.
        /// </summary>
        protected override void OnPrepareToRelease()
        {
            // OnInitialize swallows every exception, so ViewModel can be set while _dtmController
            // or _uiManager is still null; the ViewModel check alone does not guarantee either of
            // them exists.
            if (ViewModel != null)
            {
                // reset the current view id to signal that the DTM tab is closed
                _dtmController.SendCurrentViewIdToDtm(0.ToString(CultureInfo.InvariantCulture));

                // Bindings are released before the area event handlers are detached and before the
                // UI manager is disposed, so no control reacts to view model changes while
                // teardown is in progress.
                ReleaseViewModel();

                if (ViewModel.ActionArea != null)
                {
                    ViewModel.ActionArea.StandardButtonActivated -= HandleActionAreaStandardButtonActivated;
                    ViewModel.ActionArea.CustomButtonActivated -= HandleActionAreaCustomButtonActivated;
                }

                if (ViewModel.StatusArea != null)
                {
                    ViewModel.StatusArea.PropertyChanged -= HandleStatusAreaPropertyChanged;
                }

                ViewModel.ActionControlClicked -= HandleViewModelActionControlClicked;

                // The UI manager is disposed only after all controls have let go of their view
                // model elements, because it owns the templates those controls were created from.
                _uiManager.Dispose();
                _uiManager = null;
                _dtmController = null;
                // The help handler is detached before ViewModel is cleared, because after the next
                // line the HelpProvider can no longer be reached to unsubscribe.
                ViewModel.HelpProvider.HelpRequest -= HandleHelpRequest;
                ViewModel = null;
            }

            // Unregistration runs even when ViewModel is null, so a UI whose initialization failed
            // part way still deregisters from the DTM.
            UnregisterDtm();
        }

        #endregion

        /// <summary>
        /// Process Windows messages.
        /// </summary>
        /// <param name="m">The Windows message to process.</param>
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);

            // fired when tab page changed in TabControl
            if (m.Msg == 0x21)
            {
                // Message 0x21 is WM_MOUSEACTIVATE. After base processing, focus moves to the
                // first hosted view, and only when the application area holds at least one
                // control.
                if (_advancedApplicationArea.ApplicationArea.Controls.Count > 0)
                {
                    Control c = _advancedApplicationArea.ApplicationArea.Controls[0];
                    if (c != null)
                        c.Focus();
                }
            }
        }

        #region Private Methods

        /// <summary>
        /// This method creates and initializes the view model.
        /// </summary>
        /// <param name="logService">The log service instance of this DTM.</param>
        private void CreateViewModel(LogService logService)
        {
            // initialize the ViewModel
            ViewModel = new DtmUiViewModel();
            ViewModel.LogService = logService;
            ViewModel.HelpProvider.HelpRequest += HandleHelpRequest;
            ViewModel.AutoNavigate = true;
            ViewModel.AutoSetNavigationElementStates = true;
            ViewModel.ActionControlClicked += HandleViewModelActionControlClicked;
        }

        /// <summary>
        /// This method creates and initializes the UI DTM Controller.
        /// </summary>
        private void CreateDtmController()
        {
            // initialize the text resource manager
            TextResources textResources = new TextResources(Dtm, ViewModel.LogService);

            // initialize the object responsible for mapping the DTM values to ViewModel values
            DiagnosisDtmMapper dtmMapper = new DiagnosisDtmMapper(ViewModel, textResources);

            // initialize the DTM controller class
            _dtmController = new DiagnosisDtmController(Dtm, ViewModel, dtmMapper, textResources, InvokeId, _advancedApplicationArea, _actionArea);
            // A static copy of the last created controller is kept, so a second instance of this
            // UI replaces it.
            _dtmController_static = _dtmController;
        }

        private LogService CreateLogService()
        {
            LogService logService = new LogService();
            // The log file is written to the user's temp directory at Debug level.
            logService.Initialize(LogLevel.Debug, "SolviZa.DiagnosisUI.DiagnosisUi.log", Path.GetTempPath());
            return logService;
        }

        #region Cmd_Clicks to Switch areas on and off
        private void _cmdEnableDisableIdentification_Click(object sender, EventArgs e)
        {
            ToolStripButton cmdButton = sender as ToolStripButton;
            if (cmdButton != null)
            {
                SetIdentificationAreaEnabledState(cmdButton.Checked);
            }
        }
        private void _cmdEnableDisableNavigation_Click(object sender, EventArgs e)
        {
            ToolStripButton cmdButton = sender as ToolStripButton;
            if (cmdButton != null)
            {
                SetNavigationEnabledState(cmdButton.Checked);
            }
        }
        #endregion

        /// <summary>
        /// This method attaches the UI elements to the view model data.
        /// </summary>
        private void AttachViewModel()
        {
            if (ViewModel == null)
            {
                // AttachViewModel must run after CreateViewModel; otherwise this fails fast
                // instead of leaving the areas unbound.
                throw new InvalidOperationException("The ViewModel property has not been initialized before the call to AttachViewModel().");
            }

            if (ViewModel.ApplicationArea != null)
                _advancedApplicationArea.ApplicationArea.AttachViewModelElement(ViewModel.ApplicationArea);
            if (ViewModel.Navigation != null)
                _advancedApplicationArea.NavigationArea.AttachViewModelElement(ViewModel.Navigation);
            if (ViewModel.ActionArea != null)
                _actionArea.AttachViewModelElement(ViewModel.ActionArea);
            if (ViewModel.StatusArea != null)
                _statusArea.AttachViewModelElement(ViewModel.StatusArea);
            if (ViewModel.IdentificationArea != null)
                _identificationArea.AttachViewModelElement(ViewModel.IdentificationArea);

            // These handlers rebind the areas whenever the view model replaces one of them;
            // ReleaseViewModel detaches them again.
            ViewModel.PropertyChanged += HandleViewModelPropertyChanged;
            ViewModel.PropertyChanging += HandleViewModelPropertyChanging;
        }

        /// <summary>
        /// This method releases the view model and unregisters all event handlers.
        /// </summary>
        private void ReleaseViewModel()
        {
            ViewModel.PropertyChanged -= HandleViewModelPropertyChanged;
            ViewModel.PropertyChanging -= HandleViewModelPropertyChanging;
            _identificationArea.ReleaseViewModelElement();
            _actionArea.ReleaseViewModelElement();
            _statusArea.ReleaseViewModelElement();
            _advancedApplicationArea.NavigationArea.ReleaseViewModelElement();
            _advancedApplicationArea.ApplicationArea.ReleaseViewModelElement();
        }

        /// <summary>
        /// This method adds the action buttons to the action area.
        /// </summary>
        private void ConfigureActionArea()
        {
            // create a button for each standard action button
            List<ActionAreaStandardButtonViewModel> standardButtons = new List<ActionAreaStandardButtonViewModel>();

            //Apply changes button
            ActionAreaStandardButtonViewModel applyButton = new ActionAreaStandardButtonViewModel()
            {
                Text = _dtmController.TranslateText(DefaultStrings.BTN_TEXT_APPLY),
                ButtonId = StandardActionButtonId.Apply,
            };
            standardButtons.Add(applyButton);

            //close DTM
            ActionAreaStandardButtonViewModel closeButton = new ActionAreaStandardButtonViewModel()
            {
                Text = _dtmController.TranslateText(DefaultStrings.BTN_TEXT_CLOSE),
                ButtonId = StandardActionButtonId.Close,
            };
            standardButtons.Add(closeButton);

            // create custom buttons for the Action Area
            List<ActionAreaCustomButtonViewModel> customButtons = new List<ActionAreaCustomButtonViewModel>();

            // Refresh data
            ActionAreaCustomButtonViewModel refreshButton = new ActionAreaCustomButtonViewModel()
            {
                Text = _dtmController.TranslateText(DefaultStrings.BTN_TEXT_REFRESH),
                State = DtmController.CustomButtonAction.Refresh,
                Enabled = true
            };
            customButtons.Add(refreshButton);

            // disable all buttons and switch to read-only mode depending on the data set lock and the user information
            if (!_dataSetLocked || ViewModel.StatusArea.UserInfo.Equals(_dtmController.TranslateText(DefaultStrings.SB_TEXT_OBSERVER)))
            {
                // Only Enabled is changed here; the buttons are still added to the action area
                // below.
                standardButtons.ForEach(b => b.Enabled = false);
                customButtons.ForEach(b => b.Enabled = false);
                _dtmController.ReadOnly = true;
            }

            // update the ViewModels
            ViewModel.ActionArea.ShowHelpButton = true;
            ViewModel.ActionArea.SetStandardButtons(standardButtons);
            ViewModel.ActionArea.SetCustomButtons(customButtons);
            // These subscriptions are matched by the unsubscriptions in OnPrepareToRelease;
            // running this method twice would register the handlers twice.
            ViewModel.ActionArea.StandardButtonActivated += HandleActionAreaStandardButtonActivated;
            ViewModel.ActionArea.CustomButtonActivated += HandleActionAreaCustomButtonActivated;
        }

        /// <summary>
        /// This method configures the identification area.
        /// </summary>
        private void ConfigureIdentificationArea()
        {
            // set the custom title for the Dtm
            _identificationArea.SetUiTitle(_dtmController.TranslateText(DefaultStrings.TITLE_DIAGNOSIS));
        }

        /// <summary>
        /// This method configures the status area.
        /// </summary>
        private void ConfigureStatusArea()
        {
            // set the default values of the status area, which are overwritten if the DTM is connected
            if (_dataSetLocked)
            {
                // The default data source follows the registration result, and the DTM overwrites
                // it once it is connected.
                ViewModel.StatusArea.DataSource = DataSource.Passive;
                ViewModel.StatusArea.DataSourceText = _dtmController.TranslateText(10);
            }
            else
            {
                ViewModel.StatusArea.DataSource = DataSource.Active;
                ViewModel.StatusArea.DataSourceText = _dtmController.TranslateText(11);
            }

            ViewModel.StatusArea.DeviceDiagnosisStateVisible = true;
            ViewModel.StatusArea.DeviceDiagnosisState = DeviceDiagnosisState.Ok;
            ViewModel.StatusArea.DeviceDiagnosisStateText = _dtmController.TranslateText(DefaultStrings.SB_TIPTEXT_DIAGNOSIS_DEACTIVATED);

            // by default the status area displays device parameter state
            ViewModel.StatusArea.DirectMode = false;
            ViewModel.StatusArea.DirectModeText = string.Empty;

            // update all other values of the status area automatically
            ViewModel.AutoSetStatusAreaState = true;
            ViewModel.StatusArea.PropertyChanged += HandleStatusAreaPropertyChanged;

            // display tooltip info for the parameter state
            SetParameterStateTooltiptext();

            // show the user information
            ViewModel.StatusArea.UserInfoVisible = true;
        }

        /// <summary>
        /// This method registers the ActiveX control to the FDT DTM or if not available as active tool.
        /// </summary>
        private void RegisterDtm()
        {
            IDTMBaseServices dtmBase = Dtm as IDTMBaseServices;
            if (dtmBase != null)
            {
                try
                {
                    // The last argument asks the DTM for a data set lock, and the return value is
                    // kept as _dataSetLocked. If the call throws, the flag stays false and the UI
                    // later falls back to read-only.
                    _dataSetLocked = dtmBase.RegisterActiveXControl(ProgId, InvokeId, this, true);
                }
                catch (Exception e)
                {
                    if (ViewModel != null && ViewModel.LogService != null)
                        ViewModel.LogService.LogMessage(LogLevel.Error, "DiagnosisDtmUi.RegisterDtm", e.ToString());
                }
            }
        }

        /// <summary>
        /// This method registers the templates associated with the control view models.
        /// </summary>
        private void RegisterViewControls()
        {
            // Every control view model type that a view can contain needs a template registered
            // here; an unregistered type has no WinForms control to render it.
            _uiManager.RegisterControlTemplate<TextControlViewModel, FdtTextControl2>(new WinFormsControlTemplate<TextControlViewModel, FdtTextControl2>());
            _uiManager.RegisterControlTemplate<ComboBoxControlViewModel, FdtComboBoxControl2>(new WinFormsControlTemplate<ComboBoxControlViewModel, FdtComboBoxControl2>());
            _uiManager.RegisterControlTemplate<StaticTextControlViewModel, FdtStaticTextControl>(new WinFormsControlTemplate<StaticTextControlViewModel, FdtStaticTextControl>());
            _uiManager.RegisterControlTemplate<CaptionControlViewModel, SydaRio.DtmManager.DtmUi.WinFormsControls.FdtCaptionControl>(new WinFormsControlTemplate<CaptionControlViewModel, SydaRio.DtmManager.DtmUi.WinFormsControls.FdtCaptionControl>());
            _uiManager.RegisterControlTemplate<BitEnumeratedControlViewModel, FdtBitEnumeratedControl>(new WinFormsControlTemplate<BitEnumeratedControlViewModel, FdtBitEnumeratedControl>());
            _uiManager.RegisterControlTemplate<ImageControlViewModel, FdtImageControl>(new WinFormsControlTemplate<ImageControlViewModel, FdtImageControl>());
            _uiManager.RegisterControlTemplate<OptionControlViewModel, FdtOptionControl>(new WinFormsControlTemplate<OptionControlViewModel, FdtOptionControl>());
            _uiManager.RegisterControlTemplate<PackedAsciiControlViewModel, FdtPackedAsciiControl2>(new WinFormsControlTemplate<PackedAsciiControlViewModel, FdtPackedAsciiControl2>());
            _uiManager.RegisterControlTemplate<ButtonControlViewModel, FdtButtonControl2>(new WinFormsControlTemplate<ButtonControlViewModel, FdtButtonControl2>());
            _uiManager.RegisterControlTemplate<IpAddressControlViewModel, FdtIpAddressControl>(new WinFormsControlTemplate<IpAddressControlViewModel, FdtIpAddressControl>());

            _uiManager.RegisterControlTemplate<PositionInfoControlViewModel, PositionInfoControlUi> (new WinFormsControlTemplate<PositionInfoControlViewModel, PositionInfoControlUi>());
            _uiManager.RegisterControlTemplate<PerformanceControlViewModel, PerformanceControlUi>(new WinFormsControlTemplate<PerformanceControlViewModel, PerformanceControlUi>());
            _uiManager.RegisterControlTemplate<TimestampControlViewModel, TimestampControlUi>(new WinFormsControlTemplate<TimestampControlViewModel, TimestampControlUi>());
            _uiManager.RegisterControlTemplate<DatePickerViewModel, DatePickerUi>(new WinFormsControlTemplate<DatePickerViewModel, DatePickerUi>());
            _uiManager.RegisterControlTemplate<GraphControlViewModel, GraphControlUi>(new WinFormsControlTemplate<GraphControlViewModel, GraphControlUi>());
            _uiManager.RegisterControlTemplate<TrendViewModel, TrendUi>(new WinFormsControlTemplate<TrendViewModel, TrendUi>());
            _uiManager.RegisterControlTemplate<TrendGraphViewModel, TrendGraphUi>(new WinFormsControlTemplate<TrendGraphViewModel, TrendGraphUi>());
            _uiManager.RegisterControlTemplate<HistogramViewModel, HistogramUi>(new WinFormsControlTemplate<HistogramViewModel, HistogramUi>());
            _uiManager.RegisterControlTemplate<OnlineSignatureViewModel, OnlineSignatureUi>(new WinFormsControlTemplate<OnlineSignatureViewModel, OnlineSignatureUi>());
            _uiManager.RegisterControlTemplate<OnlineValveSignatureViewModel, OnlineValveSignatureUi>(new WinFormsControlTemplate<OnlineValveSignatureViewModel, OnlineValveSignatureUi>());
            _uiManager.RegisterControlTemplate<ProgressControlViewModel, ProgressControlUi>(new WinFormsControlTemplate<ProgressControlViewModel, ProgressControlUi>());
            _uiManager.RegisterControlTemplate<WizardStepControlViewModel, WizardStepControlUi>(new WinFormsControlTemplate<WizardStepControlViewModel, WizardStepControlUi>());
            _uiManager.RegisterControlTemplate<OfflineTestParametersViewModel, OfflineTestParametersUi>(new WinFormsControlTemplate<OfflineTestParametersViewModel, OfflineTestParametersUi>());
            // One generic graph control is closed over two different view model types, so each
            // combination gets its own registration.
            _uiManager.RegisterControlTemplate<GenericGraphViewModel, GenericGraphUi<GenericGraphViewModel>>(new WinFormsControlTemplate<GenericGraphViewModel, GenericGraphUi<GenericGraphViewModel>>());
            _uiManager.RegisterControlTemplate<OfflineTestGraphViewModel, GenericGraphUi<OfflineTestGraphViewModel>>(new WinFormsControlTemplate<OfflineTestGraphViewModel, GenericGraphUi<OfflineTestGraphViewModel>>());
        }

        /// <summary>
        /// This method registers the templates associated with the view view models.
        /// </summary>
        private void RegisterViews()
        {
            // RegisterViews runs before RegisterViewControls in OnInitialize.
            _uiManager.RegisterApplicationViewTemplate<GenericApplicationViewViewModel, GenericApplicationView>(new WinFormsApplicationViewTemplate<GenericApplicationViewViewModel, GenericApplicationView>());
            _uiManager.RegisterApplicationViewTemplate<GenericTabbedApplicationViewViewModel, GenericTabbedApplicationView>(new WinFormsApplicationViewTemplate<GenericTabbedApplicationViewViewModel, GenericTabbedApplicationView>());
            _uiManager.RegisterApplicationViewTemplate<EventPanelViewModel, EventPanelUi>(new WinFormsApplicationViewTemplate<EventPanelViewModel, EventPanelUi>());
            _uiManager.RegisterApplicationViewTemplate<MonitorPanelViewModel, MonitorPanelUi>(new WinFormsApplicationViewTemplate<MonitorPanelViewModel, MonitorPanelUi>());
        }

        /// <summary>
        /// This method sets the enabled state of the identification area.
        /// </summary>
        /// <param name="enabled">Turns the display of the identification area on or off.</param>
        private void SetIdentificationAreaEnabledState(bool enabled)
        {
            _identificationArea.Visible = enabled;
        }

        /// <summary>
        /// This method sets the enabled state of the navigation area.
        /// </summary>
        /// <param name="enabled">Turns the display of the navigation area on or off.</param>
        private void SetNavigationEnabledState(bool enabled)
        {
            _advancedApplicationArea.NavigationAreaVisible = enabled;
            // Hiding the navigation area also hides the status area.
            _statusArea.Visible = enabled;
        }

        /// <summary>
        /// This method takes care of the initial node selection via TreeView.SelectNode, 
        /// which will invoke the callback mechanism for the TreeView.AfterSelect event.
        /// </summary>
        private void SelectFirstNode()
        {
            NavigationElementViewModel firstElement = null;
            NavigationElementViewModel firstRootElement = null;

            // With no navigation or an empty root list, nothing is activated, but the navigation
            // area still receives focus.
            if (ViewModel.Navigation != null && ViewModel.Navigation.RootElements.Count > 0)
            {
                // if at least one root tree node exists, search for the first node with a valid ViewModel
                // otherwise select the first root node
                foreach (var rootElement in ViewModel.Navigation.RootElements)
                {
                    if (firstRootElement == null)
                        firstRootElement = rootElement;

                    // The search is depth-first in tree order. Example: roots A (no view, child A1
                    // with a view) and B (with a view) select A1, because A is searched before B.
                    firstElement = GetFirstNodeWithView(rootElement);

                    if (firstElement != null)
                        break;
                }
            }

            if (firstElement != null)
                firstElement.Activate();
            else if (firstRootElement != null)
                firstRootElement.Activate();

            _advancedApplicationArea.NavigationArea.Focus();
        }

        /// <summary>
        /// This method returns the first tree element with a valid associated ViewModel.
        /// </summary>
        /// <param name="navigationElement">The current level to search for a ViewModel</param>
        /// <returns>The first tree node element with a valid ViewModel or null if the tree is empty.</returns>
        private NavigationElementViewModel GetFirstNodeWithView(NavigationElementViewModel navigationElement)
        {
            // search method for the first tree node with an associated viewmodel
            if (navigationElement == null)
                return null;

            // A node counts as having a view when its ApplicationViewId is neither null nor empty.
            if (!string.IsNullOrEmpty(navigationElement.ApplicationViewId))
                return navigationElement;

            foreach (var child in navigationElement.ChildItems)
            {
                NavigationElementViewModel firstChild = GetFirstNodeWithView(child);
                if (firstChild != null)
                    return firstChild;
            }

            return null;
        }

        /// <summary>
        /// This method is called by the DTM to update the user control.
        /// </summary>
        /// <param name="state">Update arguments.</param>
        private void SynchronizedUpdateUi(object state)
        {
            // The state is always an UpdateUiArgs posted by UpdateUI. If the controller has
            // already been released on close, the update is dropped.
            UpdateUiArgs args = (UpdateUiArgs)state;
            if (_dtmController != null)
            {
                try
                {
                    _dtmController.UpdateUi(args);
                }
                catch (Exception e)
                {
                    if (ViewModel != null && ViewModel.LogService != null)
                        ViewModel.LogService.LogMessage(LogLevel.Error, "DiagnosisDtmUi.SynchronizedUpdateUi", e.ToString());
                }
            }
        }

        /// <summary>
        /// This method unregisters the ActiveX control at the FDT DTM.
        /// </summary>
        private void UnregisterDtm()
        {
            IDTMBaseServices dtmBase = Dtm as IDTMBaseServices;
            if (dtmBase != null)
            {
                // The invoke id passed here must be the same one used in RegisterActiveXControl.
                dtmBase.UnregisterActiveXControl(InvokeId, true);
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// This method is called when the user clicks one of the action area standard buttons.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Arguments of the event.</param>
        private void HandleActionAreaStandardButtonActivated(object sender, StandardButtonActivatedEventArgs e)
        {
            // The controller is not checked for null; this handler is attached only after the
            // controller exists and is detached before it is cleared.
            DiagnosisDtmController controller = _dtmController;

            // Only Apply and Close buttons are created; the Cancel and Ok cases apply only if
            // other standard buttons are configured.
            switch (e.Id)
            {
                case StandardActionButtonId.Apply:
                    controller.ApplyChanges(ViewModel.ApplicationArea.CurrentViewId);
                    break;
                case StandardActionButtonId.Cancel:
                    controller.CancelChanges(ViewModel.ApplicationArea.CurrentViewId);
                    break;
                case StandardActionButtonId.Ok:
                    controller.OnOk(ViewModel.ApplicationArea.CurrentViewId);
                    break;
                case StandardActionButtonId.Close:
                    controller.OnClose();
                    break;
            }
        }

        /// <summary>
        /// This method is called when the user clicks one of the action area custom buttons.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Arguments of the event.</param>
        private void HandleActionAreaCustomButtonActivated(object sender, CustomButtonActivatedEventArgs e)
        {
            // The type test guards the unboxing below against a State of any other type.
            if (e.State is DtmController.CustomButtonAction)
            {
                switch ((DtmController.CustomButtonAction)e.State)
                {
                    case DtmController.CustomButtonAction.Refresh:
                        _dtmController.OnRefresh(ViewModel.ApplicationArea.CurrentViewId);
                        break;
                }
            }
        }

        /// <summary>
        /// This method is called when a Help button is clicked
        /// and the view model requests startup of the tool's help system.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Online Help arguments.</param>
        private void HandleHelpRequest(object sender, OnlineHelpRequestedEventArgs e)
        {
            // Help is shown only when private dialogs are enabled and a context id is supplied;
            // the .chm file is expected next to the executing assembly.
            if (ViewModel.PrivateDialogEnabled && e.HelpContextId != null)
            {
                Help.ShowHelp(this, Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\NDX DTM Help.chm", HelpNavigator.Topic, e.HelpContextId);
            }
        }

        /// <summary>
        /// This method is called when property values of the status area ViewModel change.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Arguments of the property changed event.</param>
        private void HandleStatusAreaPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ParameterState")
            {
                SetParameterStateTooltiptext();
                return;
            }

            if (e.PropertyName == "ConnectionState")
            {
                // Only the Refresh button follows the connection state; other custom buttons keep
                // their current Enabled value.
                bool enable = ViewModel.StatusArea.ConnectionState == ConnectionState.Connected;
                foreach (ActionAreaCustomButtonViewModel customButton in ViewModel.ActionArea.CustomButtons)
                {
                    if (DtmController.CustomButtonAction.Refresh.Equals(customButton.State))
                    {
                        customButton.Enabled = enable;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the tooltiptext of the parameter state.
        /// </summary>
        private void SetParameterStateTooltiptext()
        {
           switch (ViewModel.StatusArea.ParameterState)
            {
                case ParameterState.DeviceNotParameterized:
                    ViewModel.StatusArea.ParameterStateText = _dtmController.TranslateText(28);
                    break;

                case ParameterState.DeviceParameterized:
                    ViewModel.StatusArea.ParameterStateText = _dtmController.TranslateText(35);
                    break;

                case ParameterState.DeviceParameterizedModified:
                    ViewModel.StatusArea.ParameterStateText = _dtmController.TranslateText(39);
                    break;

                case ParameterState.DeviceParameterizeUnkown:
                    ViewModel.StatusArea.ParameterStateText = _dtmController.TranslateText(38);
                    break;

                default:
                    ViewModel.StatusArea.ParameterStateText = string.Empty;
                    break;
            }
        }

        /// <summary>
        /// This method is called when an action control view model associated with 
        /// this DTM is performing an action.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Arguments of the ActionControlClicked event.</param>
        private void HandleViewModelActionControlClicked(object sender, ActionControlClickedEventArgs e)
        {
            // Action id 0 is handled locally and does nothing unless the tag matches; any other id
            // is cast to DtmActionId and forwarded to the DTM.
            if (e.ActionId == 0)
            {
                // The string comparison is by reference, because Tag is compared with == and its
                // static type is not shown; if Tag is typed as object, an equal string that is a
                // different instance will not match.
                if (e.Tag == "testReExecute")
                {
                    var navigationElement = _dtmController.ViewModel.Navigation.FindElementsByViewId(DiagnosisDtmController.TestWizardViewId);
                    // If several elements show the test wizard view, the first one is activated.
                    if (navigationElement != null && navigationElement.Length > 0)
                    {
                        navigationElement[0].Activate();
                    }
                }
            }
            else
            {
                _dtmController.SendAction((SharedEnums.DtmActionId)e.ActionId, "Action");
            }
        }

        private void HandleViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // An empty or null property name means that all properties changed, so every area is
            // rebound.
            bool changeAll = string.IsNullOrEmpty(e.PropertyName);

            if (changeAll || e.PropertyName == "ApplicationArea")
                _advancedApplicationArea.ApplicationArea.AttachViewModelElement(ViewModel.ApplicationArea);
            if (changeAll || e.PropertyName == "Navigation")
                _advancedApplicationArea.NavigationArea.AttachViewModelElement(ViewModel.Navigation);
            if (changeAll || e.PropertyName == "ActionArea")
                _actionArea.AttachViewModelElement(ViewModel.ActionArea);
            if (changeAll || e.PropertyName == "StatusArea")
                _statusArea.AttachViewModelElement(ViewModel.StatusArea);
        }

        private void HandleViewModelPropertyChanging(object sender, ViewModelElementPropertyChangingEventArgs e)
        {
            // This mirrors HandleViewModelPropertyChanged: the old element is released before the
            // replacement is attached.
            bool changeAll = string.IsNullOrEmpty(e.PropertyName);

            if (changeAll || e.PropertyName == "ApplicationArea")
                _advancedApplicationArea.ApplicationArea.ReleaseViewModelElement();
            if (changeAll || e.PropertyName == "Navigation")
                _advancedApplicationArea.NavigationArea.ReleaseViewModelElement();
            if (changeAll || e.PropertyName == "ActionArea")
                _actionArea.ReleaseViewModelElement();
            if (changeAll || e.PropertyName == "StatusArea")
                _statusArea.ReleaseViewModelElement();
        }

        #endregion

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            // After base handling, the inner areas are forced to this font whenever the control's
            // font differs from it. Each change allocates new Font objects that are never
            // disposed.
            if (Font.Name != "Maven Pro Regular" || Font.Size != 8.25f)
            {
                _advancedApplicationArea.Font = new Font("Maven Pro Regular", 8.25f);
                _identificationArea.Font = new Font("Maven Pro Regular", 8.25f);
            }
        }
    }
}
