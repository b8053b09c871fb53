/*
 * Hosts a parameterization user interface as a COM-visible ActiveX control built from WinForms
 * areas bound to a DtmUiViewModel. OnInitialize creates the view model, a
 * ParameterizeDtmController and a UiManager in that order. It then registers with the DTM through
 * IDTMBaseServices, has the controller load layout and view data, configures the identification,
 * status and action areas, binds the areas, registers view and control templates, builds the
 * navigation tree and activates a first node. Button, help, status and view-model events flow back
 * through handlers that call the controller, and host updates posted through IUpdateUI reach it on
 * the UI thread. The _dataSetLocked flag set during registration drives both the read-only state
 * and the data source shown, and OnPrepareToRelease undoes the setup and unregisters.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Jigfdt.Fdt100;
using SolviZa.DtmIntegration;
using SolviZa.FdtActiveX;
using Interop.dtmMANAGERSatellite_01;
using SolviZa.ParameterizeUI;
using SolviZa.Theme;
using SydaRio.DtmManager.DtmUi.ViewModel;
using SydaRio.DtmManager.DtmUi.WinFormsControls;
using SharedEnums;
using SolviZa.ParameterizeUI.DatePickerControl;
using SolviZa.ParameterizeUI.PerformanceControl;
using SolviZa.ParameterizeUI.PositionInfoControl;
using SolviZa.ParameterizeUI.ProgressControl;
using SolviZa.ParameterizeUI.SignalModificationControl;
using SolviZa.Wizard.WizardStepControl;
using Action = System.Action;
using Path = System.IO.Path;
using SolviZa.ParameterizeUI.TimestampControl;
using SolviZa.StatusBitControl;

namespace SolviZa
{
    /// <summary>
    /// COM sees the class under the ProgId and Guid constants below; the same ProgId string also
    /// goes to the base constructor and to the controller's log service initialization.
    /// </summary>
    [ComVisible(true)]
    [ProgId(MyProgId)]
    [Guid(MyGuid)]
    public class ParameterizeDtmUi : FdtActiveXImpl, IUpdateUI
    {
        /// <summary>
        /// Fixed COM class id of this control; changing it gives the control a new COM identity
        /// that hosts must register again.
        /// </summary>
        private const string MyGuid = "351dda5e-8ad3-47b5-be61-733604fface3";
        private const string MyProgId = "SolviZa.ParameterizeDtmUi";

        /// <summary>
        /// Only the WinForms child controls are built here; ViewModel, the controller and the UI
        /// manager stay null until the host triggers OnInitialize.
        /// </summary>
        public ParameterizeDtmUi()
            : base(MyProgId)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Null before OnInitialize and again after OnPrepareToRelease, so every error path checks
        /// it before logging through its LogService.
        /// </summary>
        public DtmUiViewModel ViewModel { get; private set; }

        /// <summary>
        /// The host may call this from a thread other than the UI thread, so the update is posted
        /// to the control's synchronization context instead of running inline.
        /// </summary>
        void IUpdateUI.UpdateUI(int reason, object details)
        {
            // Post returns at once and takes a single state object, so reason and details travel
            // together in an UpdateUiArgs that SynchronizedUpdateUi casts back.
            SynchronizationContext.Post(SynchronizedUpdateUi, new UpdateUiArgs(reason, details));
        }

        /// <summary>
        /// Each step depends on the ones before it; an exception skips all remaining steps and is
        /// only logged, never rethrown to the host.
        /// </summary>
        protected override void OnInitialize()
        {
            try
            {
                // The view model keeps this instance, and every later error path logs through
                // ViewModel.LogService rather than through a local reference.
                var logService = new LogService();

                // CreateDtmController reads ViewModel and its log service, so the view model must
                // exist before the controller is built.
                CreateViewModel(logService);
                CreateDtmController();

                // The UI manager needs the view model's help provider and log service, so it can
                // only be created after CreateViewModel.
                _uiManager = new UiManager(this, ViewModel.HelpProvider, ViewModel.LogService,
                    Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));

                // Registration must run before ConfigureStatusArea and ConfigureActionArea,
                // because both read the locked flag that registration sets.
                RegisterDtm();

                // The configuration calls below read StatusArea.ConnectionState and
                // StatusArea.UserInfo and translate texts through the controller, so these
                // controller calls run before them.
                _dtmController.InitializeLogService(MyProgId);
                _dtmController.InitializeLayoutFromDtm();
                _dtmController.GetAllViewDataFromDtm();
                _dtmController.UpdateDtmInfo();

                ConfigureIdentificationArea();
                ConfigureStatusArea();
                ConfigureActionArea();

                // Areas are attached only after they are configured, so the controls bind to view
                // model elements that already hold their buttons, texts and states.
                AttachViewModel();

                // View templates and control templates are both registered before the navigation
                // tree is configured and a node is activated, so the templates are known when the
                // first view is shown.
                RegisterViews();
                RegisterViewControls();

                (_dtmController as ParameterizeDtmController).ConfigureNavigationTree();

                // The navigation tree has to be configured before a first node can be chosen;
                // otherwise the root list is empty and nothing is activated.
                SelectFirstNode();
            }
            catch (Exception ex)
            {
                // If CreateViewModel itself failed there is no log service, and the exception is
                // dropped without a trace.
                if (ViewModel != null && ViewModel.LogService != null)
                {
                    ViewModel.LogService.LogMessage(LogLevel.Error, "ParameterizeDtmUi.OnInitialize", ex.ToString());
                }
            }
        }

        /// <summary>
        /// Runs only the view-model teardown when a view model exists; a second call after release
        /// finds ViewModel null and only repeats unregistration.
        /// </summary>
        protected override void OnPrepareToRelease()
        {
            if (ViewModel != null)
            {
                // The view id "0" is sent before the view model is released, while the controller
                // still exists.
                _dtmController.SendCurrentViewIdToDtm(0.ToString());
                // ReleaseViewModel unhooks the property-change handlers and detaches all five
                // WinForms areas before the remaining event subscriptions are removed below.
                ReleaseViewModel();
                // Event handlers are removed before the view model is dropped so the view model no
                // longer holds references to this control.
                ViewModel.ActionArea.StandardButtonActivated -= HandleActionAreaStandardButtonActivated;
                ViewModel.ActionArea.CustomButtonActivated -= HandleActionAreaCustomButtonActivated;
                ViewModel.StatusArea.PropertyChanged -= HandleStatusAreaPropertyChanged;
                ViewModel.ActionControlClicked -= HandleViewModelActionControlClicked;

                // The UI manager is disposed while the view model still exists, then the field is
                // cleared so nothing reaches the disposed instance.
                _uiManager.Dispose();
                _uiManager = null;

                // With the controller cleared, updates already posted by UpdateUI find it null in
                // SynchronizedUpdateUi and are dropped instead of reaching a released DTM.
                _dtmController = null;

                // The help handler goes last because clearing ViewModel right after is what marks
                // the control as released for every null check.
                ViewModel.HelpProvider.HelpRequest -= HandleHelpRequest;

                ViewModel = null;
            }

            // Unregistration runs even when initialization failed and no view model was created.
            UnregisterDtm();
        }

        /// <summary>
        /// The help and action-control subscriptions made here are removed again in
        /// OnPrepareToRelease; the two auto flags are set before any navigation tree exists, so
        /// they already apply when the controller builds it.
        /// </summary>
        private void CreateViewModel(LogService logService)
        {
            ViewModel = new DtmUiViewModel();

            ViewModel.LogService = logService;
            ViewModel.HelpProvider.HelpRequest += HandleHelpRequest;

            ViewModel.AutoNavigate = true;
            ViewModel.AutoSetNavigationElementStates = true;

            ViewModel.ActionControlClicked += HandleViewModelActionControlClicked;
        }

        /// <summary>
        /// Mapper and controller share one TextResources instance, so both translate from the same
        /// source; the controller also gets direct references to the application and action area
        /// controls and to InvokeId.
        /// </summary>
        private void CreateDtmController()
        {
            var textResources = new TextResources(Dtm, ViewModel.LogService);
            var mapper = new ParameterizeDtmMapper(ViewModel, textResources);
            _dtmController = new ParameterizeDtmController(Dtm, ViewModel, mapper, textResources, InvokeId,
                _advancedApplicationArea, _actionArea);
        }

        private LogService CreateLogService()
        {
            var logService = new LogService();
            logService.Initialize(LogLevel.Debug, MyProgId);
            return logService;
        }

        /// <summary>
        /// With CheckOnClick the button flips Checked before Click is raised, so the checked state
        /// already is the requested visibility; the hidden toolbar keeps both toggles out of reach
        /// unless it is made visible.
        /// </summary>
        private void _cmdEnableDisableIdentification_Click(object sender, EventArgs e)
        {
            var button = sender as ToolStripButton;
            if (button != null)
            {
                SetIdentificationAreaEnabledState(button.Checked);
            }
        }

        /// <summary>
        /// Same pattern as the identification toggle, but the status area is hidden or shown along
        /// with navigation.
        /// </summary>
        private void _cmdEnableDisableNavigation_Click(object sender, EventArgs e)
        {
            var button = sender as ToolStripButton;
            if (button != null)
            {
                SetNavigationEnabledState(button.Checked);
            }
        }

        /// <summary>
        /// Each area is bound only when its view model element exists, so a null element leaves
        /// that area unbound; the property handlers are hooked last so later element replacements
        /// are rebound automatically.
        /// </summary>
        private void AttachViewModel()
        {
            if (ViewModel == null)
            {
                // Inside OnInitialize this exception is caught and logged, so the areas stay
                // unbound and initialization stops here.
                throw new InvalidOperationException(
                    "The ViewModel property has not been initialized before the call to AttachViewModel().");
            }

            if (ViewModel.ApplicationArea != null)
            {
                _advancedApplicationArea.ApplicationArea.AttachViewModelElement(ViewModel.ApplicationArea);
            }

            if (ViewModel.Navigation != null)
            {
                _advancedApplicationArea.NavigationArea.AttachViewModelElement(ViewModel.Navigation);
            }

            if (ViewModel.ActionArea != null)
            {
                _actionArea.AttachViewModelElement(ViewModel.ActionArea);
            }

            if (ViewModel.StatusArea != null)
            {
                _statusArea.AttachViewModelElement(ViewModel.StatusArea);
            }

            if (ViewModel.IdentificationArea != null)
            {
                _identificationArea.AttachViewModelElement(ViewModel.IdentificationArea);
            }

            ViewModel.PropertyChanged += HandleViewModelPropertyChanged;
            ViewModel.PropertyChanging += HandleViewModelPropertyChanging;
        }

        /// <summary>
        /// Handlers come off first so no rebinding happens while the areas are detached; it is
        /// called from OnPrepareToRelease with ViewModel still set.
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
        /// Builds OK, Cancel and Apply as standard buttons plus one Refresh custom button, all
        /// labelled through the controller's translations. Example: locked, online and a non-expert
        /// user leave all four enabled; locked but offline disables only Refresh; unlocked disables
        /// all four and sets ReadOnly. The locked flag is read here, so RegisterDtm must have run
        /// before this method.
        /// </summary>
        private void ConfigureActionArea()
        {
            var standardButtons = new List<ActionAreaStandardButtonViewModel>();
            var customButtons = new List<ActionAreaCustomButtonViewModel>();

            var buttonOk = new ActionAreaStandardButtonViewModel
            {
                Text = _dtmController.TranslateText(TextEnum.ActionStandardButtonOK),
                ButtonId = StandardActionButtonId.OK
            };
            standardButtons.Add(buttonOk);

            var buttonCancel = new ActionAreaStandardButtonViewModel
            {
                Text = _dtmController.TranslateText(TextEnum.ActionStandardButtonCancel),
                ButtonId = StandardActionButtonId.Cancel
            };
            standardButtons.Add(buttonCancel);

            var buttonApply = new ActionAreaStandardButtonViewModel
            {
                Text = _dtmController.TranslateText(TextEnum.ActionStandardButtonApply),
                ButtonId = StandardActionButtonId.Apply
            };
            standardButtons.Add(buttonApply);

            // Refresh is identified by its State value rather than its text, both in the custom
            // button handler and when the connection state changes.
            var btnRefresh = new ActionAreaCustomButtonViewModel
            {
                Text = _dtmController.TranslateText(TextEnum.CustomButtonRefresh),
                State = DtmController.CustomButtonAction.Refresh,
                Enabled = ViewModel.StatusArea.ConnectionState == SydaRio.DtmManager.DtmUi.ViewModel.ConnectionState.Online
            };
            customButtons.Add(btnRefresh);

            // The device data set counts as writable only when registration returned true and the
            // user is not the expert user; in every other case all standard and custom buttons
            // start disabled and the controller is switched to read-only. The condition is
            // evaluated once here, so a later change of user info does not re-enable the buttons.
            if ((!_dataSetLocked) || ViewModel.StatusArea.UserInfo.Equals(_dtmController.TranslateText(TextEnum.ExpertUser)))
            {
                standardButtons.ForEach(b => b.Enabled = false);
                customButtons.ForEach(b => b.Enabled = false);
                _dtmController.ReadOnly = true;
            }

            // The activation handlers are attached after the button lists are set and removed
            // again in OnPrepareToRelease.
            ViewModel.ActionArea.ShowHelpButton = true;
            ViewModel.ActionArea.SetStandardButtons(standardButtons);
            ViewModel.ActionArea.SetCustomButtons(customButtons);
            ViewModel.ActionArea.StandardButtonActivated += HandleActionAreaStandardButtonActivated;
            ViewModel.ActionArea.CustomButtonActivated += HandleActionAreaCustomButtonActivated;
        }

        /// <summary>
        /// Only the title is set here; HandleStatusAreaPropertyChanged repeats the same online or
        /// offline choice when ConnectionState changes.
        /// </summary>
        private void ConfigureIdentificationArea()
        {
            var uiTitle = ViewModel.StatusArea.ConnectionState == SydaRio.DtmManager.DtmUi.ViewModel.ConnectionState.Online
                ? _dtmController.TranslateText(TextEnum.IdentificationAreaUiTitleOnline)
                : _dtmController.TranslateText(TextEnum.IdentificationAreaUiTitleOffline);
            _identificationArea.SetUiTitle(uiTitle);
        }

        /// <summary>
        /// The diagnosis state is fixed to Ok with a result text, and direct mode is switched off
        /// with an empty text. The PropertyChanged handler is attached before
        /// SetParameterStateTooltiptext runs, so the current state is filled in now and later
        /// ParameterState or ConnectionState changes update the texts.
        /// </summary>
        private void ConfigureStatusArea()
        {
            ConfigureDataSource();

            ViewModel.StatusArea.DeviceDiagnosisStateVisible = true;
            ViewModel.StatusArea.DeviceDiagnosisState = DeviceDiagnosisState.Ok;
            ViewModel.StatusArea.DeviceDiagnosisStateText = _dtmController.TranslateText(TextEnum.ResultInformation);
            ViewModel.StatusArea.DirectMode = false;
            ViewModel.StatusArea.DirectModeText = string.Empty;
            ViewModel.AutoSetStatusAreaState = true;

            ViewModel.StatusArea.PropertyChanged += HandleStatusAreaPropertyChanged;

            SetParameterStateTooltiptext();
            ViewModel.StatusArea.UserInfoVisible = true;
        }

        /// <summary>
        /// Online versus offline chooses between two data sources; whether the data set is locked
        /// chooses the pair. Locked online shows the device, locked offline the offline data set,
        /// and unlocked shows offline data with or without a connected parent.
        /// </summary>
        private void ConfigureDataSource()
        {
            var isOnline = ViewModel.StatusArea.ConnectionState == SydaRio.DtmManager.DtmUi.ViewModel.ConnectionState.Online;
            // Example: an unlocked data set while online gives OfflineDtmParentDtmConnected with
            // the offline-connected text, while a locked one offline gives OfflineDtm with the
            // offline text.
            if (_dataSetLocked)
            {
                ViewModel.StatusArea.DataSource = isOnline
                    ? SydaRio.DtmManager.DtmUi.ViewModel.DataSource.Dtm
                    : SydaRio.DtmManager.DtmUi.ViewModel.DataSource.OfflineDtm;
                ViewModel.StatusArea.DataSourceText = isOnline
                    ? _dtmController.TranslateText(TextEnum.StatusAreaDataSourceOnline)
                    : _dtmController.TranslateText(TextEnum.StatusAreaDataSourceOffline);
            }
            else
            {
                ViewModel.StatusArea.DataSource = isOnline
                    ? SydaRio.DtmManager.DtmUi.ViewModel.DataSource.OfflineDtmParentDtmConnected
                    : SydaRio.DtmManager.DtmUi.ViewModel.DataSource.OfflineDtmNoDtmParent;
                ViewModel.StatusArea.DataSourceText = isOnline
                    ? _dtmController.TranslateText(TextEnum.StatusAreaDataSourceOfflineConnected)
                    : _dtmController.TranslateText(TextEnum.StatusAreaDataSourceOfflineNotConnected);
            }
        }

        /// <summary>
        /// Registers this control with the DTM under its ProgId and InvokeId; when Dtm does not
        /// implement IDTMBaseServices nothing is registered and _dataSetLocked stays false.
        /// </summary>
        private void RegisterDtm()
        {
            var activeXControlRegistration = Dtm as IDTMBaseServices;
            if (activeXControlRegistration != null)
            {
                try
                {
                    // The return value of the registration decides whether this UI owns the data
                    // set; it drives both the read-only state in ConfigureActionArea and the data
                    // source shown in ConfigureDataSource. If registration throws, the flag keeps
                    // its default of false and the UI stays read-only.
                    _dataSetLocked = activeXControlRegistration
                        .RegisterActiveXControl(ProgId, InvokeId, this, true);
                }
                catch (Exception ex)
                {
                    // During OnInitialize the view model already exists at this point, so
                    // registration failures are logged.
                    if (ViewModel != null && ViewModel.LogService != null)
                    {
                        ViewModel.LogService.LogMessage(LogLevel.Error, "ParameterizeDtmUi.RegisterDtm", ex.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Maps each control view model type to the WinForms control that renders it: first the
        /// library's standard controls, then this project's own status bit, performance, position,
        /// progress, date, signal, wizard step and timestamp controls. A control view model type
        /// without an entry here has no template registered in the UI manager.
        /// </summary>
        private void RegisterViewControls()
        {
            _uiManager.RegisterControlTemplate<TextControlViewModel, FdtTextControl2>(
                new WinFormsControlTemplate<TextControlViewModel, FdtTextControl2>());
            _uiManager.RegisterControlTemplate<ComboBoxControlViewModel, FdtComboBoxControl2>(
                new WinFormsControlTemplate<ComboBoxControlViewModel, FdtComboBoxControl2>());
            _uiManager.RegisterControlTemplate<StaticTextControlViewModel, FdtStaticTextControl>(
                new WinFormsControlTemplate<StaticTextControlViewModel, FdtStaticTextControl>());
            _uiManager.RegisterControlTemplate<CaptionControlViewModel, FdtCaptionControl2>(
                new WinFormsControlTemplate<CaptionControlViewModel, FdtCaptionControl2>());
            _uiManager.RegisterControlTemplate<BitEnumeratedControlViewModel, FdtBitEnumeratedControl>(
                new WinFormsControlTemplate<BitEnumeratedControlViewModel, FdtBitEnumeratedControl>());
            _uiManager.RegisterControlTemplate<ImageControlViewModel, FdtImageControl>(
                new WinFormsControlTemplate<ImageControlViewModel, FdtImageControl>());
            _uiManager.RegisterControlTemplate<OptionControlViewModel, FdtOptionControl>(
                new WinFormsControlTemplate<OptionControlViewModel, FdtOptionControl>());
            _uiManager.RegisterControlTemplate<PackedAsciiControlViewModel, FdtPackedAsciiControl2>(
                new WinFormsControlTemplate<PackedAsciiControlViewModel, FdtPackedAsciiControl2>());
            _uiManager.RegisterControlTemplate<ButtonControlViewModel, FdtButtonControl2>(
                new WinFormsControlTemplate<ButtonControlViewModel, FdtButtonControl2>());
            _uiManager.RegisterControlTemplate<IpAddressControlViewModel, FdtIpAddressControl>(
                new WinFormsControlTemplate<IpAddressControlViewModel, FdtIpAddressControl>());

            _uiManager.RegisterControlTemplate<StatusBitControlViewModel, StatusBitControlUi>(
                new WinFormsControlTemplate<StatusBitControlViewModel, StatusBitControlUi>());
            _uiManager.RegisterControlTemplate<PerformanceControlViewModel, PerformanceControlUi>(
                new WinFormsControlTemplate<PerformanceControlViewModel, PerformanceControlUi>());
            _uiManager.RegisterControlTemplate<PositionInfoControlViewModel, PositionInfoControlUi>(
                new WinFormsControlTemplate<PositionInfoControlViewModel, PositionInfoControlUi>());
            _uiManager.RegisterControlTemplate<ProgressControlViewModel, ProgressControlUi>(
                new WinFormsControlTemplate<ProgressControlViewModel, ProgressControlUi>());
            _uiManager.RegisterControlTemplate<DatePickerViewModel, DatePickerUi>(
                new WinFormsControlTemplate<DatePickerViewModel, DatePickerUi>());
            _uiManager.RegisterControlTemplate<SignalModificationViewModel, SignalModificationUi>(
                new WinFormsControlTemplate<SignalModificationViewModel, SignalModificationUi>());
            _uiManager.RegisterControlTemplate<WizardStepControlViewModel, WizardStepControlUi>(
                new WinFormsControlTemplate<WizardStepControlViewModel, WizardStepControlUi>());
            _uiManager.RegisterControlTemplate<TimestampControlViewModel, TimestampControlUi>(
                new WinFormsControlTemplate<TimestampControlViewModel, TimestampControlUi>());
        }

        /// <summary>
        /// Only two application view layouts get templates here, a plain one and a tabbed one.
        /// </summary>
        private void RegisterViews()
        {
            _uiManager.RegisterApplicationViewTemplate<GenericApplicationViewViewModel, GenericApplicationView>(
                new WinFormsApplicationViewTemplate<GenericApplicationViewViewModel, GenericApplicationView>());
            _uiManager
                .RegisterApplicationViewTemplate<GenericTabbedApplicationViewViewModel, GenericTabbedApplicationView>(
                    new WinFormsApplicationViewTemplate<GenericTabbedApplicationViewViewModel, GenericTabbedApplicationView>());
        }

        /// <summary>
        /// Only visibility is changed; the area stays attached to its view model.
        /// </summary>
        private void SetIdentificationAreaEnabledState(bool enabled)
        {
            _identificationArea.Visible = enabled;
        }

        /// <summary>
        /// The status area is hidden together with the navigation area.
        /// </summary>
        private void SetNavigationEnabledState(bool enabled)
        {
            _advancedApplicationArea.NavigationAreaVisible = enabled;
            _statusArea.Visible = enabled;
        }

        /// <summary>
        /// Picks the first node, in tree order across root elements, that has an application view,
        /// searching depth first. If no node has a view, the first root element is activated
        /// instead; with no roots nothing is activated, but the navigation area still receives
        /// focus.
        /// </summary>
        private void SelectFirstNode()
        {
            // firstVisible only ever holds the first root element, not a descendant, and serves as
            // the fallback when no node in any tree has a view.
            NavigationElementViewModel firstActive = null;
            NavigationElementViewModel firstVisible = null;
            if (ViewModel.Navigation != null && ViewModel.Navigation.RootElements.Count > 0)
            {
                foreach (var element in ViewModel.Navigation.RootElements)
                {
                    if (firstVisible == null)
                    {
                        firstVisible = element;
                    }
                    // Example: roots A with no view and no children, then B whose child B1 has a
                    // view; A becomes firstVisible, the first pass returns null, the second
                    // returns B1, the loop stops and B1 is activated.
                    firstActive = GetFirstNodeWithView(element);
                    if (firstActive != null)
                    {
                        break;
                    }
                }
            }
            if (firstActive != null)
            {
                firstActive.Activate();
            }
            else if (firstVisible != null)
            {
                firstVisible.Activate();
            }

            // The navigation area receives focus in every case, even when no node was activated.
            _advancedApplicationArea.NavigationArea.Focus();
        }

        /// <summary>
        /// Depth-first search returning the first element with a non-empty view id; a parent with
        /// its own view wins over its children, and null input yields null.
        /// </summary>
        private NavigationElementViewModel GetFirstNodeWithView(NavigationElementViewModel navigationElement)
        {
            if (navigationElement == null)
            {
                return null;
            }

            if (!string.IsNullOrEmpty(navigationElement.ApplicationViewId))
            {
                return navigationElement;
            }

            // Children are searched in ChildItems order; a subtree without any view returns null
            // and the next sibling is tried. Example: A without a view, with child A1 without a
            // view and child A2 with one, returns A2.
            foreach (var childElement in navigationElement.ChildItems)
            {
                var result = GetFirstNodeWithView(childElement);
                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }

        #region Action handler

        /// <summary>
        /// Runs on the UI thread; after release the controller is null and late updates are
        /// dropped. Exceptions are logged and not rethrown back into the message loop.
        /// </summary>
        private void SynchronizedUpdateUi(object args)
        {
            // The cast holds because UpdateUI is the only caller and always posts an UpdateUiArgs.
            var uiArgs = (UpdateUiArgs)args;
            if (_dtmController != null)
            {
                try
                {
                    _dtmController.UpdateUi(uiArgs);
                }
                catch (Exception ex)
                {
                    if (ViewModel != null && ViewModel.LogService != null)
                    {
                        ViewModel.LogService.LogMessage(LogLevel.Error, "ParameterizeDtmUi.SynchronizedUpdateUi",
                            ex.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Called from OnPrepareToRelease whether or not registration succeeded; the same InvokeId
        /// used in RegisterDtm identifies the registration to remove.
        /// </summary>
        private void UnregisterDtm()
        {
            var activeXControlRegistration = Dtm as IDTMBaseServices;
            if (activeXControlRegistration != null)
            {
                activeXControlRegistration.UnregisterActiveXControl(InvokeId, true);
            }
        }

        /// <summary>
        /// CreateDtmController stores a ParameterizeDtmController, which is why this cast holds.
        /// Each action gets the current view id so the controller works on the view on screen;
        /// button ids without a case do nothing.
        /// </summary>
        private void HandleActionAreaStandardButtonActivated(object sender, StandardButtonActivatedEventArgs e)
        {
            var dtmController = (ParameterizeDtmController)_dtmController;
            switch (e.Id)
            {
                case StandardActionButtonId.Apply:
                    dtmController.ApplyChanges(ViewModel.ApplicationArea.CurrentViewId);
                    break;
                case StandardActionButtonId.Cancel:
                    dtmController.CancelChanges(ViewModel.ApplicationArea.CurrentViewId);
                    break;
                case StandardActionButtonId.OK:
                    dtmController.OnOk(ViewModel.ApplicationArea.CurrentViewId);
                    break;
            }
        }

        private void HandleActionAreaCustomButtonActivated(object sender, CustomButtonActivatedEventArgs e)
        {
            // The custom button state holds the action enum value; only Refresh is handled and any
            // other value is ignored.
            var action = e.State as DtmController.CustomButtonAction?;
            switch (action)
            {
                case DtmController.CustomButtonAction.Refresh:
                    _dtmController.OnRefresh(ViewModel.ApplicationArea.CurrentViewId);
                    break;
            }
        }

        private void HandleHelpRequest(object sender, OnlineHelpRequestedEventArgs e)
        {
            // Help opens only when private dialogs are enabled and a context id is given; the help
            // file is expected next to this assembly.
            if (ViewModel.PrivateDialogEnabled && e.HelpContextId != null)
            {
                Help.ShowHelp(this, Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\NDX DTM Help.chm", HelpNavigator.Topic, e.HelpContextId);
            }
        }

        /// <summary>
        /// Only two status properties matter here: ParameterState refreshes the tooltip text, and
        /// ConnectionState repeats the online-dependent parts of the initial setup, namely data
        /// source, Refresh enabled state and identification title.
        /// </summary>
        private void HandleStatusAreaPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ParameterState")
            {
                SetParameterStateTooltiptext();
            }
            else if (e.PropertyName == "ConnectionState")
            {
                ConfigureDataSource();
                var isConnected = ViewModel.StatusArea.ConnectionState == SydaRio.DtmManager.DtmUi.ViewModel.ConnectionState.Online;
                foreach (var cb in ViewModel.ActionArea.CustomButtons)
                {
                    // State is a boxed CustomButtonAction, so object Equals compares enum values;
                    // custom buttons with any other state keep their enabled state.
                    if (!Equals(DtmController.CustomButtonAction.Refresh, cb.State))
                    {
                        continue;
                    }

                    cb.Enabled = isConnected;
                }
                _identificationArea.SetUiTitle(isConnected
                    ? _dtmController.TranslateText(TextEnum.IdentificationAreaUiTitleOnline)
                    : _dtmController.TranslateText(TextEnum.IdentificationAreaUiTitleOffline));
            }
        }

        /// <summary>
        /// Unknown or unset parameter states show an empty tooltip text rather than a stale one.
        /// </summary>
        private void SetParameterStateTooltiptext()
        {
            switch (ViewModel.StatusArea.ParameterState)
            {
                case ParameterState.Difference:
                    ViewModel.StatusArea.ParameterStateText =
                        _dtmController.TranslateText(TextEnum.StatusAreaParameterStateDifference);
                    break;
                case ParameterState.Error:
                    ViewModel.StatusArea.ParameterStateText =
                        _dtmController.TranslateText(TextEnum.StatusAreaParameterStateError);
                    break;
                case ParameterState.Saved:
                    ViewModel.StatusArea.ParameterStateText =
                        _dtmController.TranslateText(TextEnum.StatusAreaParameterStateSaved);
                    break;
                case ParameterState.Plausibility:
                    ViewModel.StatusArea.ParameterStateText =
                        _dtmController.TranslateText(TextEnum.StatusAreaParameterStatePlausibility);
                    break;
                default:
                    ViewModel.StatusArea.ParameterStateText = string.Empty;
                    break;
            }
        }

        private void HandleViewModelActionControlClicked(object sender, ActionControlClickedEventArgs e)
        {
            // The view model's numeric action id is cast directly to DtmActionId, so both sides
            // must use the same numbering; the literal "Action" is passed through as the second
            // argument.
            _dtmController.SendAction((DtmActionId)e.ActionId, "Action");
        }

        /// <summary>
        /// Each branch attaches whatever element the view model holds after the change, completing
        /// the release done in HandleViewModelPropertyChanging.
        /// </summary>
        private void HandleViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // An empty or null property name means every area is re-attached, following the usual
            // PropertyChanged convention for "all properties changed".
            var updateAll = String.IsNullOrEmpty(e.PropertyName);

            if (updateAll || e.PropertyName == "ApplicationArea")
            {
                _advancedApplicationArea.ApplicationArea.AttachViewModelElement(ViewModel.ApplicationArea);
            }

            if (updateAll || e.PropertyName == "Navigation")
            {
                _advancedApplicationArea.NavigationArea.AttachViewModelElement(ViewModel.Navigation);
            }

            if (updateAll || e.PropertyName == "ActionArea")
            {
                _actionArea.AttachViewModelElement(ViewModel.ActionArea);
            }

            if (updateAll || e.PropertyName == "StatusArea")
            {
                _statusArea.AttachViewModelElement(ViewModel.StatusArea);
            }
        }

        /// <summary>
        /// Paired with HandleViewModelPropertyChanged: the old element is released before a
        /// property is replaced, and the new one is attached afterwards.
        /// </summary>
        private void HandleViewModelPropertyChanging(object sender, ViewModelElementPropertyChangingEventArgs e)
        {
            var releaseAll = String.IsNullOrEmpty(e.PropertyName);

            if (releaseAll || e.PropertyName == "ApplicationArea")
            {
                _advancedApplicationArea.ApplicationArea.ReleaseViewModelElement();
            }

            if (releaseAll || e.PropertyName == "Navigation")
            {
                _advancedApplicationArea.NavigationArea.ReleaseViewModelElement();
            }

            if (releaseAll || e.PropertyName == "ActionArea")
            {
                _actionArea.ReleaseViewModelElement();
            }

            if (releaseAll || e.PropertyName == "StatusArea")
            {
                _statusArea.ReleaseViewModelElement();
            }
        }

        #endregion

        #region Assembly scaling

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);

            // When the host changes the font, the application area is forced back to the fixed
            // theme font at 8.25 points and rescaled by font; the name check avoids reapplying it
            // when the theme font is already in use.
            if (Font.Name != "Maven Pro Regular")
            {
                // Only the application area gets this font; the identification, action and status
                // areas keep the font they inherit from this control.
                _advancedApplicationArea.Font = new System.Drawing.Font("Maven Pro Regular", 8.25f,
                    FontStyle.Regular);
                _advancedApplicationArea.AutoScaleMode = AutoScaleMode.Font;
            }
        }

        #endregion

        #region MyRegion

        /// <summary>
        /// The base implementation disposes the child controls through the Controls collection, so
        /// only the designer component container is disposed here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_components != null) _components.Dispose();
            }
            base.Dispose(disposing);
        }

        private IContainer _components;
        private IdentificationArea2 _identificationArea;
        private ToolStrip _toolStrip;
        private StatusArea _statusArea;
        private ActionArea _actionArea;
        private AdvancedApplicationArea2 _advancedApplicationArea;
        private ToolStripButton _cmdEnableDisableNavigation;
        private ToolStripButton _cmdEnableDisableIdentification;
        /// <summary>
        /// Set only in RegisterDtm; false means this UI does not hold the data set, so all action
        /// buttons start disabled and the controller runs read-only.
        /// </summary>
        private bool _dataSetLocked;
        /// <summary>
        /// Declared as the base DtmController; code that needs Apply, Cancel, OK or navigation tree
        /// setup casts it to ParameterizeDtmController.
        /// </summary>
        private DtmController _dtmController;
        /// <summary>
        /// Holds the view and control templates; created in OnInitialize and disposed and cleared
        /// in OnPrepareToRelease.
        /// </summary>
        private UiManager _uiManager;

        /// <summary>
        /// Designer layout: the identification area is docked at the top, the application area
        /// fills the rest, and the action and status areas are docked at the bottom. The toolbar
        /// holding the two visibility toggles is present but hidden. The fill area is added first;
        /// WinForms docks the last-added controls first, so the docked areas take their space
        /// before the fill area gets what remains.
        /// </summary>
        private void InitializeComponent()
        {
            this._toolStrip = new System.Windows.Forms.ToolStrip();
            this._cmdEnableDisableIdentification = new System.Windows.Forms.ToolStripButton();
            this._cmdEnableDisableNavigation = new System.Windows.Forms.ToolStripButton();
            this._advancedApplicationArea = new SolviZa.Theme.AdvancedApplicationArea2();
            this._actionArea = new SydaRio.DtmManager.DtmUi.WinFormsControls.ActionArea();
            this._statusArea = new SydaRio.DtmManager.DtmUi.WinFormsControls.StatusArea();
            this._identificationArea = new SolviZa.Theme.IdentificationArea2();
            this._toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // _toolStrip
            // 
            this._toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this._toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._cmdEnableDisableIdentification,
            this._cmdEnableDisableNavigation});
            this._toolStrip.Location = new System.Drawing.Point(0, 83);
            this._toolStrip.Name = "_toolStrip";
            this._toolStrip.Padding = new System.Windows.Forms.Padding(0);
            this._toolStrip.Size = new System.Drawing.Size(755, 25);
            this._toolStrip.TabIndex = 1;
            this._toolStrip.Visible = false;
            // 
            // _cmdEnableDisableIdentification
            // 
            this._cmdEnableDisableIdentification.Checked = true;
            this._cmdEnableDisableIdentification.CheckOnClick = true;
            this._cmdEnableDisableIdentification.CheckState = System.Windows.Forms.CheckState.Checked;
            this._cmdEnableDisableIdentification.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._cmdEnableDisableIdentification.Image = ((System.Drawing.Image)(ToolbarResources.IdentificationArea));
            this._cmdEnableDisableIdentification.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this._cmdEnableDisableIdentification.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._cmdEnableDisableIdentification.Name = "_cmdEnableDisableIdentification";
            this._cmdEnableDisableIdentification.Size = new System.Drawing.Size(23, 22);
            this._cmdEnableDisableIdentification.Text = "Enable/Disable Identification area";
            this._cmdEnableDisableIdentification.ToolTipText = "Enable/Disable Identification area";
            this._cmdEnableDisableIdentification.Click += new System.EventHandler(this._cmdEnableDisableIdentification_Click);
            // 
            // _cmdEnableDisableNavigation
            // 
            this._cmdEnableDisableNavigation.Checked = true;
            this._cmdEnableDisableNavigation.CheckOnClick = true;
            this._cmdEnableDisableNavigation.CheckState = System.Windows.Forms.CheckState.Checked;
            this._cmdEnableDisableNavigation.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._cmdEnableDisableNavigation.Image = ((System.Drawing.Image)(ToolbarResources.NavigationArea));
            this._cmdEnableDisableNavigation.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this._cmdEnableDisableNavigation.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._cmdEnableDisableNavigation.Name = "_cmdEnableDisableNavigation";
            this._cmdEnableDisableNavigation.Size = new System.Drawing.Size(23, 22);
            this._cmdEnableDisableNavigation.Text = "Enable/Disable Navigation area";
            this._cmdEnableDisableNavigation.ToolTipText = "Enable/Disable Navigation area";
            this._cmdEnableDisableNavigation.Click += new System.EventHandler(this._cmdEnableDisableNavigation_Click);
            // 
            // _advancedApplicationArea
            // 
            this._advancedApplicationArea.Dock = System.Windows.Forms.DockStyle.Fill;
            this._advancedApplicationArea.Location = new System.Drawing.Point(0, 83);
            this._advancedApplicationArea.Name = "_advancedApplicationArea";
            this._advancedApplicationArea.NavigationAreaVisible = true;
            this._advancedApplicationArea.Size = new System.Drawing.Size(755, 210);
            this._advancedApplicationArea.TabIndex = 2;
            // 
            // _actionArea
            // 
            this._actionArea.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._actionArea.Location = new System.Drawing.Point(0, 293);
            this._actionArea.Name = "_actionArea";
            this._actionArea.Size = new System.Drawing.Size(755, 48);
            this._actionArea.TabIndex = 3;
            // 
            // _statusArea
            // 
            this._statusArea.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._statusArea.Location = new System.Drawing.Point(0, 341);
            this._statusArea.Name = "_statusArea";
            this._statusArea.Size = new System.Drawing.Size(755, 25);
            this._statusArea.TabIndex = 4;
            this._statusArea.TabStop = false;
            // 
            // _identificationArea
            // 
            this._identificationArea.BackColor = System.Drawing.SystemColors.Window;
            this._identificationArea.Dock = System.Windows.Forms.DockStyle.Top;
            this._identificationArea.DtmSpecificArea = null;
            this._identificationArea.Location = new System.Drawing.Point(0, 0);
            this._identificationArea.Name = "_identificationArea";
            this._identificationArea.Size = new System.Drawing.Size(755, 83);
            this._identificationArea.TabIndex = 0;
            this._identificationArea.TabStop = false;
            this._identificationArea.TextColor = System.Drawing.SystemColors.ControlText;
            // 
            // ParameterizeDtmUi
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this._advancedApplicationArea);
            this.Controls.Add(this._actionArea);
            this.Controls.Add(this._statusArea);
            this.Controls.Add(this._toolStrip);
            this.Controls.Add(this._identificationArea);
            this.Name = "ParameterizeDtmUi";
            this.Size = new System.Drawing.Size(755, 366);
            this._toolStrip.ResumeLayout(false);
            this._toolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
