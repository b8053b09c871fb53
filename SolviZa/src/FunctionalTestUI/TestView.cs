/*
 * A COM-visible ActiveX control that hosts a DTM user interface driven by a DtmUiViewModel.
 * OnInitialize builds the view model and a TestDtmController, creates a UiManager, and registers
 * the control with the DTM through IDTMBaseServices. It then configures the status and action
 * areas, binds the view-model elements to the area controls created by the designer code, and
 * registers the view and control templates before updating DTM info and activating a navigation
 * node. UI update notifications arrive through IUpdateUI and are posted to the control's
 * synchronization context before reaching the controller. OnPrepareToRelease detaches the bindings
 * and event subscriptions and unregisters the control from the DTM.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Jigfdt.Fdt100;

using Interop.dtmMANAGERSatellite_01;

using SydaRio.DtmManager.DtmUi.ViewModel;
using SydaRio.DtmManager.DtmUi.WinFormsControls;


using SolviZa.DtmIntegration;
using SolviZa.FdtActiveX;

namespace SolviZa.FunctionalTestUI
{
  /// <summary>
  /// A very simple Test UI using the new Theme and View Model
  /// infrastructure.
  /// </summary>
  [Guid(MyGuid)]
  [ProgId(MyProgId)]
  [ComVisible(true)]
  public class TestView : FdtActiveXImpl, IUpdateUI
  {
    #region Constant Fields

    /// <summary>
    /// COM class identity used by the Guid attribute; changing it changes how the control is
    /// registered and created through COM.
    /// </summary>
    private const string MyGuid = "D158D406-A3DC-411B-8E67-DF0511D596E6";
    /// <summary>
    /// Used by the ProgId attribute, passed to the base constructor and given to the controller's
    /// log service initialization.
    /// </summary>
    private const string MyProgId = "SolviZa.FunctionalTestUI.TestView";

    #endregion

    #region Instance Fields

    /// <summary>
    /// Holds the result of RegisterActiveXControl and is read by ConfigureStatusArea to choose
    /// between Cached and Device as the data source. It stays false when the DTM lacks
    /// IDTMBaseServices or registration throws, so the status area then shows Device.
    /// </summary>
    private bool _dataSetLocked;
    /// <summary>
    /// Always created as a TestDtmController, which the button and action handlers cast back to. It
    /// is set to null on release, so update callbacks posted late find no controller and do
    /// nothing.
    /// </summary>
    private DtmController _dtmController;

    /// <summary>
    /// Created in OnInitialize once the view model exists, and disposed and cleared in
    /// OnPrepareToRelease.
    /// </summary>
    private UiManager _uiManager;

    #endregion
    #region WindowsForms designer variables

    /// <summary>
    /// Dispose releases this container only when disposing and the field is not null.
    /// </summary>
    private System.ComponentModel.IContainer _components;

    #endregion
    #region Constructor

    /// <summary>
    /// Constructor. Registers the ActiveX Component.
    /// </summary>
    public TestView()
      : base( MyProgId )
    {
      // Creates the four area controls, which OnInitialize and the handlers use through their
      // fields.
      InitializeComponent();
    }

    #endregion Constructor

    #region Public Properties

    /// <summary>
    /// The <see cref="DtmUiViewModel"/> storing the complete model
    /// of the DTM User Interface.
    /// </summary>
    public DtmUiViewModel ViewModel { get; private set; }

    #endregion Public Properties

    #region Interface Implementation of IUpdateUI

    /// <summary>
    /// Post queues the call and returns without waiting, so the update may run after
    /// OnPrepareToRelease; SynchronizedUpdateUi guards against that by checking the controller. The
    /// reason and details are packed into one UpdateUiArgs because Post carries a single state
    /// object.
    /// </summary>
    void IUpdateUI.UpdateUI( int reason, object details )
    {
      // The IUpdateUI.UpdateUI method can be called from various different
      // threads; the call to this method needs to marshalled to the thread
      // on which this UserControl was created (normally the application's
      // main thread).
      SynchronizationContext.Post( SynchronizedUpdateUi, new UpdateUiArgs( reason, details ) );
    }

    #endregion Interface Implementation of IUpdateUI

    #region Overridden Methods

    /// <summary>
    /// The steps run in a fixed order: view model, controller, UiManager, DTM registration, layout
    /// and areas, view-model binding, template registration, DTM info, then node selection. Several
    /// later steps read state that an earlier step sets.
    /// </summary>
    protected override void OnInitialize()
    {
      // Any exception skips the remaining steps and is only logged, not rethrown, so the control
      // can stay partly initialized.
      try
      {
        // Handed straight to the view model; the controller's InitializeLogService call further
        // down runs with MyProgId.
        var logService = new LogService();

        // Must run first, because CreateDtmController and the UiManager constructor both read
        // ViewModel.
        CreateViewModel( logService );

        CreateDtmController();

        // The UiManager receives this control, the view model's help provider and log service, and
        // the directory that contains the executing assembly.
        _uiManager = new UiManager( this, ViewModel.HelpProvider, ViewModel.LogService,
                                    System.IO.Path.GetDirectoryName( Assembly.GetExecutingAssembly().Location ) );

        // Registration has to precede ConfigureStatusArea, which reads the _dataSetLocked flag
        // that this call sets.
        RegisterDtm();

        _dtmController.InitializeLogService( MyProgId );

        _dtmController.InitializeLayoutFromDtm();
        // Both area configurations call TranslateText on the controller, so they must come after
        // CreateDtmController.
        ConfigureStatusArea();
        ConfigureActionArea();

        AttachViewModel();

        // View templates and then control templates are registered with the UiManager before the
        // DTM info update below.
        RegisterViews();
        RegisterViewControls();

        // The call to UpdateDtmInfo() MUST always come after the call
        // to AttachViewModelElement() for all relevant elements.
        _dtmController.UpdateDtmInfo();

        // Runs last so that the navigation elements bound above are available to pick from.
        SelectFirstNode();
      }
      catch ( Exception e )
      {
        // The check is needed because the exception may come from creating the view model itself,
        // before a log service exists.
        if ( ViewModel != null && ViewModel.LogService != null )
        {
          ViewModel.LogService.LogMessage( LogLevel.ErrorNoEntryDisabled, "TestView.OnInitialize", e.ToString() );
        }
      }
    }

    /// <summary>
    /// Tear-down roughly mirrors OnInitialize: it releases the bindings and removes each handler
    /// added in CreateViewModel, ConfigureActionArea and ConfigureStatusArea before dropping the
    /// view model.
    /// </summary>
    protected override void OnPrepareToRelease()
    {
      if ( ViewModel != null )
      {
        // Releases the controls' bindings and the PropertyChanged and PropertyChanging handlers
        // before the individual event handlers are removed below.
        ReleaseViewModel();

        ViewModel.ActionArea.StandardButtonActivated -= HandleActionAreaStandardButtonActivated;

        ViewModel.StatusArea.PropertyChanged -= HandleStatusAreaPropertyChanged;

        ViewModel.ActionControlClicked -= HandleViewModelActionControlClicked;

        _uiManager.Dispose();
        _uiManager = null;
        // Clearing the controller turns any still-queued SynchronizedUpdateUi call into a no-op.
        _dtmController = null;

        ViewModel.HelpProvider.HelpRequest -= HandleHelpRequest;

        ViewModel = null;
      }

      // Runs even when ViewModel is null, for example after OnInitialize failed early, so the DTM
      // registration is still removed.
      UnregisterDtm();
    }

    /// <summary>
    /// After normal processing, a mouse activation of the control moves focus to the first control
    /// hosted in the application area. Clicking anywhere on the control therefore gives keyboard
    /// input to the current view, and nothing happens when the area is empty.
    /// </summary>
    protected override void WndProc( ref Message m )
    {
      base.WndProc( ref m );

      if ( m.Msg == 0x21 && // WM_MOUSEACTIVATE
           _advancedApplicationArea.ApplicationArea.Controls.Count > 0 )
      {
        var view = _advancedApplicationArea.ApplicationArea.Controls[0];
        if ( view != null )
        {
          view.Focus();
        }
      }
    }

    #endregion Overridden Methods

    #region Test Methods

    /// <summary>
    /// The checked state of the sending ToolStripButton decides whether the identification area is
    /// visible. Senders of any other type are ignored.
    /// </summary>
    void _cmdEnableDisableIdentification_Click( object sender, EventArgs e )
    {
      var button = sender as ToolStripButton;
      if ( button != null )
      {
        SetIdentificationAreaEnabledState( button.Checked );
      }
    }

    /// <summary>
    /// The checked state of the sending ToolStripButton hides or shows both the navigation area and
    /// the status area.
    /// </summary>
    void _cmdEnableDisableNavigation_Click( object sender, EventArgs e )
    {
      var button = sender as ToolStripButton;
      if ( button != null )
      {
        SetNavigationEnabledState( button.Checked );
      }
    }

    #endregion Test Methods

    #region Private Methods

    /// <summary>
    /// The HelpRequest and ActionControlClicked subscriptions made here are removed again in
    /// OnPrepareToRelease.
    /// </summary>
    private void CreateViewModel( LogService logService )
    {
      ViewModel = new DtmUiViewModel();
      ViewModel.LogService = logService;

      ViewModel.HelpProvider.HelpRequest += HandleHelpRequest;

      ViewModel.AutoNavigate = true;
      ViewModel.AutoSetNavigationElementStates = true;
      ViewModel.ActionControlClicked += HandleViewModelActionControlClicked;
    }

    private void CreateDtmController()
    {
      // One TextResources instance is shared by the mapper and the controller, so both translate
      // text from the same source.
      var textResources = new TextResources( Dtm, ViewModel.LogService );
      var mapper = new TestViewModelMapper( ViewModel, textResources );
      // The controller also receives the invoke id and the application and action area controls,
      // so it needs InitializeComponent to have run.
      _dtmController = new TestDtmController( Dtm, ViewModel, mapper, textResources, InvokeId,
                                             _advancedApplicationArea, _actionArea );
    }

    /// <summary>
    /// Returns a new log service initialized at WarningDebugEnabled level under MyProgId.
    /// </summary>
    private LogService CreateLogService()
    {
      LogService logService = new LogService();
      logService.Initialize( LogLevel.WarningDebugEnabled, MyProgId );

      return logService;
    }

    /// <summary>
    /// Attaches to the IdentificationViewModel to allow the identification
    /// area to be managed by the ViewModel.
    /// </summary>
    private void AttachViewModel()
    {
      // Guards against being called before CreateViewModel; OnInitialize calls it only after the
      // view model exists.
      if ( ViewModel == null )
      {
        throw new InvalidOperationException( "The ViewModel property has not been initialized before the call to " +
                                             "AttachViewModel()." );
      }

      // Each area is bound only when its view-model element exists, so a null element leaves the
      // matching control unbound.
      if ( ViewModel.ApplicationArea != null )
      {
        _advancedApplicationArea.ApplicationArea.AttachViewModelElement( ViewModel.ApplicationArea );
      }

      if ( ViewModel.Navigation != null )
      {
        _advancedApplicationArea.NavigationArea.AttachViewModelElement( ViewModel.Navigation );
      }

      if ( ViewModel.ActionArea != null )
      {
        _actionArea.AttachViewModelElement( ViewModel.ActionArea );
      }

      if ( ViewModel.StatusArea != null )
      {
        _statusArea.AttachViewModelElement( ViewModel.StatusArea );
      }

      if ( ViewModel.IdentificationArea != null )
      {
        _identificationArea.AttachViewModelElement( ViewModel.IdentificationArea );
      }

      // PropertyChanging releases a control's old element and PropertyChanged binds the new one,
      // so the application, navigation, action and status controls follow when those view-model
      // properties are replaced.
      ViewModel.PropertyChanged += HandleViewModelPropertyChanged;

      ViewModel.PropertyChanging += HandleViewModelPropertyChanging;
    }

    /// <summary>
    /// Unsubscribes first so that no replacement notification can re-bind a control while all five
    /// areas are being released.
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
    /// Sets up a single Close standard button with translated text, shows the help button and
    /// subscribes the handler that forwards button ids to the controller.
    /// </summary>
    private void ConfigureActionArea()
    {
      var standardButtons = new List<ActionAreaStandardButtonViewModel>();

      var standardButtonVm = new ActionAreaStandardButtonViewModel
                             {
                               Text = _dtmController.TranslateText( DefaultStrings.BTN_TEXT_CLOSE ),
                               ButtonId = StandardActionButtonId.Close
                             };
      standardButtons.Add( standardButtonVm );

      ViewModel.ActionArea.ShowHelpButton = true;
      ViewModel.ActionArea.SetStandardButtons( standardButtons );
      ViewModel.ActionArea.StandardButtonActivated += HandleActionAreaStandardButtonActivated;
    }

    private void ConfigureStatusArea()
    {
      // The numeric values passed to TranslateText here and in SetParameterStateTooltiptext are
      // text ids resolved by the controller.
      if ( _dataSetLocked )
      {
        ViewModel.StatusArea.DataSource = DataSource.Cached;
        ViewModel.StatusArea.DataSourceText = _dtmController.TranslateText( 10 );
      }
      else
      {
        ViewModel.StatusArea.DataSource = DataSource.Device;
        ViewModel.StatusArea.DataSourceText = _dtmController.TranslateText( 11 );
      }

      ViewModel.StatusArea.DeviceDiagnosisStateVisible = true;
      ViewModel.StatusArea.DeviceDiagnosisState = DeviceDiagnosisState.Device;
      ViewModel.StatusArea.DeviceDiagnosisStateText = _dtmController.TranslateText( DefaultStrings.SB_TIPTEXT_DIAGNOSIS_DEACTIVATED );

      // Direct mode is switched off and its text is cleared.
      ViewModel.StatusArea.DirectMode = false;
      ViewModel.StatusArea.DirectModeText = string.Empty;

      ViewModel.AutoSetStatusAreaState = true;

      // Subscribes before setting the initial text, so the parameter-state text is filled in now
      // and refreshed on each later ParameterState change.
      ViewModel.StatusArea.PropertyChanged += HandleStatusAreaPropertyChanged;
      SetParameterStateTooltiptext();

      ViewModel.StatusArea.UserInfoVisible = true;
    }

    /// <summary>
    /// Stores the DTM's return value in _dataSetLocked. Registration is skipped when the DTM object
    /// does not implement IDTMBaseServices, and a thrown exception is logged and leaves the flag
    /// false.
    /// </summary>
    private void RegisterDtm()
    {
      IDTMBaseServices dtmBaseServices = Dtm as IDTMBaseServices;

      if ( dtmBaseServices != null )
      {
        try
        {
          _dataSetLocked = dtmBaseServices.RegisterActiveXControl( ProgId, InvokeId, this, true );
        }
        catch ( Exception e )
        {
          if ( ViewModel != null && ViewModel.LogService != null )
          {
            ViewModel.LogService.LogMessage( LogLevel.ErrorNoEntryDisabled, "TestView.RegisterDtm", e.ToString() );
          }
        }
      }
    }

    /// <summary>
    /// Each template maps a view-model type to the WinForms control that renders it; several use
    /// the Theme variants of the controls.
    /// </summary>
    private void RegisterViewControls()
    {
      _uiManager.RegisterControlTemplate<TextControlViewModel, Theme.FdtTextControlMultiline>(
        new WinFormsControlTemplate<TextControlViewModel, Theme.FdtTextControlMultiline>() );
      _uiManager.RegisterControlTemplate<ComboBoxControlViewModel, Theme.FdtComboBoxControl2>(
        new WinFormsControlTemplate<ComboBoxControlViewModel, Theme.FdtComboBoxControl2>() );
      _uiManager.RegisterControlTemplate<StaticTextControlViewModel, FdtStaticTextControl>(
        new WinFormsControlTemplate<StaticTextControlViewModel, FdtStaticTextControl>() );
      _uiManager.RegisterControlTemplate<CaptionControlViewModel, FdtCaptionControl>(
        new WinFormsControlTemplate<CaptionControlViewModel, FdtCaptionControl>() );
      _uiManager.RegisterControlTemplate<BitEnumeratedControlViewModel, FdtBitEnumeratedControl>(
        new WinFormsControlTemplate<BitEnumeratedControlViewModel, FdtBitEnumeratedControl>() );
      _uiManager.RegisterControlTemplate<ImageControlViewModel, FdtImageControl>(
        new WinFormsControlTemplate<ImageControlViewModel, FdtImageControl>() );
      _uiManager.RegisterControlTemplate<OptionControlViewModel, FdtOptionControl>(
        new WinFormsControlTemplate<OptionControlViewModel, FdtOptionControl>() );
      _uiManager.RegisterControlTemplate<PackedAsciiControlViewModel, Theme.FdtPackedAsciiControl2>(
        new WinFormsControlTemplate<PackedAsciiControlViewModel, Theme.FdtPackedAsciiControl2>() );
      _uiManager.RegisterControlTemplate<ButtonControlViewModel, Theme.FdtButtonControl2>(
        new WinFormsControlTemplate<ButtonControlViewModel, Theme.FdtButtonControl2>() );
      _uiManager.RegisterControlTemplate<IpAddressControlViewModel, FdtIpAddressControl>(
        new WinFormsControlTemplate<IpAddressControlViewModel, FdtIpAddressControl>() );
    }

    /// <summary>
    /// Registers plain and tabbed application views so that view models of those types are shown
    /// with the matching control.
    /// </summary>
    private void RegisterViews()
    {
      _uiManager.RegisterApplicationViewTemplate<GenericApplicationViewViewModel, GenericApplicationView>(
        new WinFormsApplicationViewTemplate<GenericApplicationViewViewModel, GenericApplicationView>() );
      _uiManager.RegisterApplicationViewTemplate<GenericTabbedApplicationViewViewModel, GenericTabbedApplicationView>(
        new WinFormsApplicationViewTemplate<GenericTabbedApplicationViewViewModel, GenericTabbedApplicationView>() );
    }

    private void SetIdentificationAreaEnabledState( bool enabled )
    {
      _identificationArea.Visible = enabled;
    }

    /// <summary>
    /// Navigation and status area visibility are switched together.
    /// </summary>
    private void SetNavigationEnabledState( bool enabled )
    {
      _advancedApplicationArea.NavigationAreaVisible = enabled;

      _statusArea.Visible = enabled;
    }

    /// <summary>
    /// Looks through the root elements in order for the first element that has a view, then
    /// activates it, falling back to the first root. For example, if root A has no view anywhere
    /// below it and root B has a child with a view, that child is activated. If no element has a
    /// view, A is activated. Focus moves to the navigation area in every case, even when nothing
    /// was activated.
    /// </summary>
    private void SelectFirstNode()
    {
      NavigationElementViewModel firstNodeWithView = null;
      NavigationElementViewModel first = null;
      if ( ViewModel.Navigation != null && ViewModel.Navigation.RootElements.Count > 0 )
      {
        foreach ( NavigationElementViewModel root in ViewModel.Navigation.RootElements )
        {
          if ( first == null )
          {
            first = root;
          }
          firstNodeWithView = GetFirstNodeWithView( root );
          if ( firstNodeWithView != null )
          {
            break;
          }
        }
      }

      if ( firstNodeWithView != null )
      {
        firstNodeWithView.Activate();
      }
      else if ( first != null )
      {
        first.Activate();
      }

      _advancedApplicationArea.NavigationArea.Focus();
    }

    /// <summary>
    /// Depth-first, pre-order search: an element counts as having a view when its ApplicationViewId
    /// is non-empty, and it is returned before any of its children are examined. Null input returns
    /// null.
    /// </summary>
    private NavigationElementViewModel GetFirstNodeWithView( NavigationElementViewModel navigationElement )
    {
      if ( navigationElement == null )
      {
        return null;
      }

      if ( !string.IsNullOrEmpty( navigationElement.ApplicationViewId ) )
      {
        return navigationElement;
      }

      foreach ( NavigationElementViewModel child in navigationElement.ChildItems )
      {
        NavigationElementViewModel firstNodeWithView = GetFirstNodeWithView( child );
        if ( firstNodeWithView != null )
        {
          return firstNodeWithView;
        }
      }
      return null;
    }

    /// <summary>
    /// Activates the first element whose view id matches. When no element matches, nothing is
    /// activated but focus still moves to the navigation area.
    /// </summary>
    private void SelectNode( string viewId )
    {
      NavigationElementViewModel[] nodes = ViewModel.Navigation.FindElementsByViewId( viewId );
      if ( nodes != null && nodes.Length > 0 )
      {
        nodes[0].Activate();
      }

      _advancedApplicationArea.NavigationArea.Focus();
    }

    /// <summary>
    /// Runs on the control's synchronization context. Controller exceptions are logged rather than
    /// propagated.
    /// </summary>
    private void SynchronizedUpdateUi( object args )
    {
      UpdateUiArgs uiArgs = (UpdateUiArgs)args;

      if ( _dtmController != null )
      {
        try
        {
          _dtmController.UpdateUi( uiArgs );
        }
        catch ( Exception e )
        {
          if ( ViewModel != null && ViewModel.LogService != null )
          {
            ViewModel.LogService.LogMessage( LogLevel.ErrorNoEntryDisabled, "TestView.SynchronizedUpdateUi", e.ToString() );
          }
        }
      }
    }

    /// <summary>
    /// Mirrors RegisterDtm and does nothing when the DTM object does not implement
    /// IDTMBaseServices.
    /// </summary>
    private void UnregisterDtm()
    {
      IDTMBaseServices dtmBaseServices = Dtm as IDTMBaseServices;

      if ( dtmBaseServices != null )
      {
        dtmBaseServices.UnregisterActiveXControl( InvokeId, true );
      }
    }

    [SuppressMessage( "Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.Windows.Forms.Help.ShowHelp(System.Windows.Forms.Control,System.String,System.Windows.Forms.HelpNavigator,System.Object)" )]
    private void HandleActionAreaStandardButtonActivated( object sender, StandardButtonActivatedEventArgs e )
    {
      // The cast relies on CreateDtmController always creating a TestDtmController. Ids not listed
      // in the switch are ignored.
      TestDtmController dtmController = (TestDtmController)_dtmController;
      switch ( e.Id )
      {
        case StandardActionButtonId.Ok:
          dtmController.OnOk();
          break;
        case StandardActionButtonId.Cancel:
          dtmController.CancelChanges();
          break;
        case StandardActionButtonId.Apply:
          dtmController.ApplyChanges();
          break;
        case StandardActionButtonId.Close:
          dtmController.OnClose();
          break;
      }
    }

    /// <summary>
    /// Help is shown only when private dialogs are enabled and a context id is given. The file path
    /// is the assembly directory plus a fixed .chm name, and the topic is the id with ".htm"
    /// appended, so id "abc" opens topic "abc.htm".
    /// </summary>
    private void HandleHelpRequest( object sender, OnlineHelpRequestedEventArgs e )
    {
      if ( ViewModel.PrivateDialogEnabled && e.HelpContextId != null )
      {
        Help.ShowHelp( this, System.IO.Path.GetDirectoryName( Assembly.GetExecutingAssembly().Location ) + "\\NDX DTM Help.chm", HelpNavigator.Topic, e.HelpContextId + ".htm" );
      }
    }

    /// <summary>
    /// Only a ParameterState change refreshes the text; other status-area property changes are
    /// ignored.
    /// </summary>
    private void HandleStatusAreaPropertyChanged( object sender, System.ComponentModel.PropertyChangedEventArgs e )
    {
      if ( e.PropertyName == "ParameterState" )
      {
        SetParameterStateTooltiptext();
      }
    }

    /// <summary>
    /// Four parameter states map to translated text ids, and any other state clears the text.
    /// </summary>
    private void SetParameterStateTooltiptext()
    {
      switch ( ViewModel.StatusArea.ParameterState )
      {
        case ParameterState.CheckPara:
          ViewModel.StatusArea.ParameterStateText = _dtmController.TranslateText( 28 );
          break;
        case ParameterState.EditedPara:
          ViewModel.StatusArea.ParameterStateText = _dtmController.TranslateText( 35 );
          break;
        case ParameterState.InvalidPara:
          ViewModel.StatusArea.ParameterStateText = _dtmController.TranslateText( 39 );
          break;
        case ParameterState.NvInconsistent:
          ViewModel.StatusArea.ParameterStateText = _dtmController.TranslateText( 38 );
          break;

        default:
          ViewModel.StatusArea.ParameterStateText = string.Empty;
          break;
      }
    }

    /// <summary>
    /// Dispatches on the clicked control's tag string. Matching is case-sensitive and exact, and
    /// unknown tags are only logged.
    /// </summary>
    private void HandleViewModelActionControlClicked( object sender, ActionControlClickedEventArgs e )
    {
      switch ( e.Tag )
      {
        case "testUpload":
          _dtmController.SendAction(SharedEnums.DtmActionId.UploadAll, "Action");
          break;

        case "testDownload":
          (_dtmController as TestDtmController).SetItemValue( "hartTag", "TESTTAG" );
          _dtmController.SendAction( SharedEnums.DtmActionId.DownloadAll, "Action" );
          break;

        case "testCalibrate":
          _dtmController.SendAction( SharedEnums.DtmActionId.Calibrate, "Action" );
          break;

        case "testMonitor":
          _dtmController.SendAction( SharedEnums.DtmActionId.Monitor, "Action" );
          break;

        case "setValue":
          (_dtmController as TestDtmController).SetItemValueFromControls();
          break;

        case "testApply":
          _dtmController.ApplyChanges();
          break;

        default:
          if ( ViewModel != null && ViewModel.LogService != null )
          {
            ViewModel.LogService.LogMessage( LogLevel.ErrorNoEntryDisabled, "TestView.HandleViewModelActionControlClicked", "Undefined Tag: " + e.Tag );
          }
          break;
      }
    }

    /// <summary>
    /// A null or empty property name is treated as all properties having changed, so all four areas
    /// are re-bound. For example, "Navigation" re-binds only the navigation area.
    /// </summary>
    private void HandleViewModelPropertyChanged( object sender, System.ComponentModel.PropertyChangedEventArgs e )
    {
      bool doHandle = string.IsNullOrEmpty( e.PropertyName );

      if ( doHandle || e.PropertyName == "ApplicationArea" )
      {
        _advancedApplicationArea.ApplicationArea.AttachViewModelElement( ViewModel.ApplicationArea );
      }

      if ( doHandle || e.PropertyName == "Navigation" )
      {
        _advancedApplicationArea.NavigationArea.AttachViewModelElement( ViewModel.Navigation );
      }

      if ( doHandle || e.PropertyName == "ActionArea" )
      {
        _actionArea.AttachViewModelElement( ViewModel.ActionArea );
      }

      if ( doHandle || e.PropertyName == "StatusArea" )
      {
        _statusArea.AttachViewModelElement( ViewModel.StatusArea );
      }
    }

    /// <summary>
    /// Raised before the property changes, so each matching control releases the element that is
    /// about to be replaced. An empty name releases all four areas.
    /// </summary>
    private void HandleViewModelPropertyChanging( object sender, ViewModelElementPropertyChangingEventArgs e )
    {
      bool doHandle = string.IsNullOrEmpty( e.PropertyName );

      if ( doHandle || e.PropertyName == "ApplicationArea" )
      {
        _advancedApplicationArea.ApplicationArea.ReleaseViewModelElement();
      }

      if ( doHandle || e.PropertyName == "Navigation" )
      {
        _advancedApplicationArea.NavigationArea.ReleaseViewModelElement();
      }

      if ( doHandle || e.PropertyName == "ActionArea" )
      {
        _actionArea.ReleaseViewModelElement();
      }

      if ( doHandle || e.PropertyName == "StatusArea" )
      {
        _statusArea.ReleaseViewModelElement();
      }
    }
    #endregion Private Methods
    #region IDisposable
    /// <summary>
    /// Disposes the component container and then lets the base class release the rest of the
    /// control.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (_components != null))
      {
        _components.Dispose();
      }
      base.Dispose(disposing);
    }
    #endregion
    #region Windows Form Designer generated code

    /// <summary>
    /// The four area controls are created and docked in InitializeComponent: identification at the
    /// top, action and status at the bottom, and the application area filling the rest.
    /// </summary>
    private SolviZa.Theme.IdentificationArea2 _identificationArea;
    private StatusArea _statusArea;
    private ActionArea _actionArea;
    private SolviZa.Theme.AdvancedApplicationArea2 _advancedApplicationArea;

    /// <summary>
    /// This method is required for Windows Forms designer support.
    /// Do not change the method contents inside the source code editor. The Forms designer might
    /// not be able to load this method if it was changed manually.
    /// </summary>
    private void InitializeComponent()
    {
      _advancedApplicationArea = new Theme.AdvancedApplicationArea2();      
      _actionArea = new ActionArea();
      _statusArea = new StatusArea();
      _identificationArea = new Theme.IdentificationArea2();
      this.SuspendLayout();
      //
      // _advancedApplicationArea
      //
      _advancedApplicationArea.Dock = DockStyle.Fill;
      _advancedApplicationArea.Location = new System.Drawing.Point(0, 83);
      _advancedApplicationArea.Name = "_advancedApplicationArea";
      _advancedApplicationArea.NavigationAreaVisible = false;
      _advancedApplicationArea.Size = new System.Drawing.Size(755, 210);
      _advancedApplicationArea.TabIndex = 2;
      //
      // _actionArea
      //
      _actionArea.Dock = DockStyle.Bottom;
      _actionArea.Location = new System.Drawing.Point(0, 293);
      _actionArea.Name = "_actionArea";
      _actionArea.Size = new System.Drawing.Size(755, 48);
      _actionArea.TabIndex = 3;
      //
      // _statusArea
      //
      _statusArea.Dock = DockStyle.Bottom;
      _statusArea.Location = new System.Drawing.Point(0, 341);
      _statusArea.Name = "_statusArea";
      _statusArea.Size = new System.Drawing.Size(755, 25);
      _statusArea.TabIndex = 4;      
      _statusArea.TabStop = false;
      //
      // _identificationArea
      //
      _identificationArea.BackColor = System.Drawing.SystemColors.Window;
      _identificationArea.Dock = DockStyle.Top;
      _identificationArea.DtmSpecificArea = null;
      _identificationArea.Location = new System.Drawing.Point(0, 0);
      _identificationArea.Name = "_identificationArea";
      _identificationArea.Size = new System.Drawing.Size(755, 83);
      _identificationArea.TabIndex = 0;
      _identificationArea.TabStop = false;
      _identificationArea.TextColor = System.Drawing.SystemColors.ControlText;
      //
      // TestView
      //
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.BackColor = System.Drawing.SystemColors.Control;
      this.Controls.Add(_advancedApplicationArea);
      this.Controls.Add(_actionArea);
      this.Controls.Add(_statusArea);
      this.Controls.Add(_identificationArea);
      this.Name = "TestView";      
      this.Size = new System.Drawing.Size(755, 366);
      this.ResumeLayout(false);
    }
    #endregion Windows Form Designer generated code
  }
}
