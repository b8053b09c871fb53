using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using Interop.dtmMANAGERSatellite_01;
using Jigfdt.Fdt100;
using SolviZa.DtmIntegration.Mapping;
using SolviZa.DtmIntegration.XmlEntities;
using SolviZa.Exceptions;
using SolviZa.FdtActiveX;
using SolviZa.ParameterizeUI.PositionInfoControl;
using SolviZa.Theme;
using SolviZa.Wizard;
using SydaRio.DtmManager.DtmUi.ViewModel;
using SydaRio.DtmManager.DtmUi.WinFormsControls;
using SharedEnums;
using Constants = SolviZa.Theme.Constants;

namespace SolviZa.DtmIntegration
{
    /// <summary>
    /// Handles integration between DTM and DTM UI processing.
    /// </summary>
    internal class DtmController
    {
        #region Protected Constants

        /// <summary>
        /// Key of DTM item to send cancel command to.
        /// </summary>
        protected const string ItemkeyCancel = "CancelChanges";

        /// <summary>
        /// Key of DTM item to send apply command to.
        /// </summary>
        public virtual string ItemkeyApply
        {
            get
            {
                return "ApplyChanges";
            }
        }

        /// <summary>
        /// Key of DTM item to send request cancel command to.
        /// </summary>
        public virtual string ItemkeyRequestCancel
        {
            get
            {
                return "RequestCancel";
            }
        }

        /// <summary>
        /// Key of DTM item to send request close command to.
        /// </summary>
        public virtual string ItemkeyRequestClose
        {
            get
            {
                return "RequestClose";
            }
        }

        /// <summary>
        /// Key of DTM item to send download view command to.
        /// </summary>
        public virtual string ItemkeyDownloadView
        {
            get
            {
                return "DownloadView";
            }
        }

        /// <summary>
        /// Key of DTM item to send refresh data command to.
        /// </summary>
        public virtual string ItemkeyRefresh
        {
            get
            {
                return "RefreshView";
            }
        }

        /// <summary>
        /// Key of DTM item to send active view to.
        /// </summary>
        public virtual string ItemKeyViewActivated
        {
            get
            {
                return "ViewActivated";
            }
        }

        /// <summary>
        /// Key of DTM item containing the complete data set.
        /// </summary>
        protected const string ItemkeyDataSet = "CompleteDataSet";

        /// <summary>
        /// Key of DTM item containing the log configuration.
        /// </summary>
        protected const string ItemKeyLogConfig = "LogConfiguration";

        /// <summary>
        /// Key of DTM item containing layout description.
        /// </summary>
        protected virtual string ItemKeyLayoutDesc
        {
            get
            {
                return "LayoutDescription";
            }
        }

        /// <summary>
        /// Key of DTM item to set actions in.
        /// </summary>
        protected const string ItemkeyAction = "Action";

        /// <summary>
        /// Item key tag for setting a value.
        /// </summary>
        protected const string ItemKeySetValue = "SetValue::";

        /// <summary>
        /// Item key tag for getting a value.
        /// </summary>
        public const string ItemKeyGetValue = "GetValue::";

        /// <summary>
        /// Item key tag for setting an attribute.
        /// </summary>
        protected const string ItemKeySetAttribute = "SetAttribute::";

        /// <summary>
        /// Character sequence for separating item keys.
        /// </summary>
        protected const string ItemKeyDelimiter = "::";

        /// <summary>
        /// Position Info tag
        /// </summary>
        protected const string PositionInfoTag = "positionInfo";

        /// <summary>
        /// Log messages type keys
        /// </summary>
        protected const string LogTrace = "logTrace";
        protected const string LogInfo = "logInfo";

        #endregion

        #region Private attributes

        /// <summary>
        /// Text resources.
        /// </summary>
        private readonly TextResources _textResources;

        /// <summary>
        /// Temporary instance of the applications advanced navigation area.
        /// </summary>
        protected AdvancedApplicationArea2 _advancedAppArea;

        /// <summary>
        /// Temporary instance of the applications action area.
        /// </summary>
        protected ActionArea _actionArea;
        #endregion

        #region Protected attributes

        /// <summary>
        ///  List of wizards at DTM level.
        /// </summary>
        protected List<WizardActionHandler> _wizards = new List<WizardActionHandler>();

        /// <summary>
        /// List of control view models for which the visibility depends on the dtm's online connection status.
        /// </summary>
        protected List<ControlViewModel> _onlineControlViewModels = new List<ControlViewModel>();

        /// <summary>
        /// List of control view models for which the visibility depends on the dtm's non-online connection status.
        /// </summary>
        protected List<ControlViewModel> _offlineControlViewModels = new List<ControlViewModel>();

        /// <summary>
        /// List of the view ids that are refreshable (at DTM level)
        /// </summary>
        protected List<string> _refreshableViewIds = new List<string>();

        /// <summary>
        /// List of the view ids in which the apply button should be disabled (at DTM level)
        /// </summary>
        protected List<string> _applyDisabledViewIds = new List<string>();

        #endregion

        #region Constructor

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="dtm">The dtm integrating with SydaRio.DtmManager.DtmUi.</param>
        /// <param name="viewModel">The viewModel controlling SydaRio.DtmManager.DtmUi.</param>
        /// <param name="viewModelMapper">The mapper to use for mapping view data and layout.</param>
        /// <param name="textResources">The text resources to be used.</param>
        /// <param name="invokeId">DTM invoke id.</param>
        /// <param name="advancedAppArea">Advanced application area.</param>
        /// <param name="actionArea">Action area</param>
        public DtmController(IDtm dtm, DtmUiViewModel viewModel, ViewModelMapper viewModelMapper, TextResources textResources, string invokeId, AdvancedApplicationArea2 advancedAppArea, ActionArea actionArea)
        {
            Dtm = dtm;
            InvokeId = invokeId;
            _textResources = textResources;
            ViewModel = viewModel;
            ViewModelMapper = viewModelMapper;
            _advancedAppArea = advancedAppArea;
            _actionArea = actionArea;

            // Link events.
            this.ViewModel.PropertyChanged += this.HandleViewModelPropertyChanged;
            this.ViewModel.PropertyChanging += this.HandleViewModelPropertyChanging;
            this.ReadOnly = false;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the actual Dtm instance.
        /// </summary>
        public IDtm Dtm { get; private set; }

        /// <summary>
        /// Gets the view model controlling the appearance of this UserControl.
        /// </summary>
        public DtmUiViewModel ViewModel { get; private set; }

        /// <summary>
        /// Gets the ViewModelMapper creating the view model form DTM Xml.
        /// </summary>
        protected ViewModelMapper ViewModelMapper { get; private set; }

        /// <summary>
        /// True if a dtm update of the UI is in progress. In that case, no setItem operations may be performed.
        /// </summary>
        protected bool UpdatingFromDtm { get; set; }

        /// <summary>
        /// Gets the DTM invoke id.
        /// </summary>
        public string InvokeId { get; private set; }

        /// <summary>
        /// Dictionary with refresh action for each view.
        /// </summary>
        protected Dictionary<string, List<DtmActionId>> RefreshActions { get; set; }

        /// <summary>
        /// Dictionaries with the navigation and apply actions for each view.
        /// </summary>
        protected Dictionary<string, List<DtmActionId>> NavigationActions { get; set; }
        protected Dictionary<string, List<DtmActionId>> ApplyActions { get; set; }

        /// <summary>
        /// Gets or sets a boolean value that indicates whether the user can change the data.
        /// </summary>
        public bool ReadOnly { get; set; }

        #endregion

        #region Public methods

        /// <summary>
        /// Sets the connection state view model properties for all controls which are related to connection state.
        /// </summary>
        public void UpdateDtmInfo()
        {
            IDTMBaseServices dtmSatellite = Dtm as IDTMBaseServices;
            if (dtmSatellite == null)
            {
                return;
            }

            DtmInfo info;
            try
            {
                string infoXml = dtmSatellite.GetDTMInfo();
                var deserializer = new XmlEntityDeserializer();
                info = deserializer.ReadDtmStatusInfo(infoXml);
            }
            catch (Exception e)
            {
                if (this.ViewModel != null && this.ViewModel.LogService != null)
                {
                    this.ViewModel.LogService.LogMessage(LogLevel.Error, "DtmController.UpdateDtmInfo", e.ToString());
                }
                return;
            }


            ViewModelMapper.MapDtmStatusInfo(info);
        }

        /// <summary>
        /// Initializes the Ui layout.
        /// </summary>
        public void InitializeLayoutFromDtm()
        {
            ViewModel.IdentificationArea = new IdentificationAreaViewModel();

            ViewModel.StatusArea = new StatusAreaViewModel
            {
                ConnectionState = ConnectionState.PhysicallyUnavailable,
                ConnectionStateText = this._textResources.TranslateText(DefaultStrings.SB_TEXT_DISCONNECTED) // Offline as default. Later updated from DTM
            };
            ViewModel.ActionArea = new ActionAreaViewModel();

            // Get the layout from the Dtm.
            GetLayoutFromDtm();
        }

        /// <summary>
        /// Initializes the log service.
        /// </summary>
        /// <param name="logFileName">Log file name.</param>
        /// <remarks>Get the log configuration from the dtm, initializes log file and log service.</remarks>
        public void InitializeLogService(string logFileName)
        {
            // Get log configuration form dtm.
            string logConfigurationXml;
            string log_directory = "";
            LogLevel logLevel = LogLevel.Warning;

            try
            {
                // The flag suppresses echoing control changes back to the DTM while the GetItem
                // call runs. The finally block clears it even when the call throws.
                this.UpdatingFromDtm = true;
                logConfigurationXml = this.GetItemFromDtm<string>(ItemKeyLogConfig);
            }
            finally
            {
                this.UpdatingFromDtm = false;
            }

            if (!string.IsNullOrEmpty(logConfigurationXml))
            {
                var deserializer = new XmlEntityDeserializer();
                try
                {
                    LogConfigurationInfo logConfigurationInfo = deserializer.ReadLogConfigInfo(logConfigurationXml);
                    // When LogFile has no directory part, GetDirectoryName returns an empty string
                    // or null, and the temp path is used below.
                    log_directory = Path.GetDirectoryName(logConfigurationInfo.LogFile);

                    // A numeric level is used for the service. An unparsable level keeps the
                    // default of Warning.
                    int level;
                    if (int.TryParse(logConfigurationInfo.LogLevel, out level))
                    {
                        logLevel = (LogLevel)level;
                    }
                }
                catch (InvalidOperationException)
                {
                    // ignore and continue with the default values defined in code
                }
            }


            // Temp is the fallback when the DTM returns no configuration, the XML does not
            // deserialize, or the path has no directory.
            if (string.IsNullOrEmpty(log_directory))
            {
                log_directory = Path.GetTempPath();
            }

            // Inits the log service
            ((LogService)ViewModel.LogService).Initialize(logLevel, logFileName, log_directory);
            // The DTM receives the chosen directory through the logTrace item, so its own log
            // records where the UI log is written.
            this.SetItemToDtm(LogTrace, "Initialized UI log using path '" + log_directory + "'");
            this.ViewModel.LogService.LogMessage(LogLevel.Trace, "InitializeLogService", "Log file initialized.");
        }

        /// <summary>
        /// Translates the text represented by the stated text ID into the user selected language.
        /// </summary>
        /// <param name="textId">ID of the text to translate.</param>
        /// <returns>Translated text.</returns>
        public virtual string TranslateText(int textId)
        {
            return _textResources.TranslateText(textId);
        }

        /// <summary>
        /// Translates the text represented by the stated text ID into the user selected language.
        /// </summary>
        /// <param name="key">Key of the text to translate.</param>
        /// <returns>Translated text.</returns>
        public virtual string TranslateText(string key)
        {
            return _textResources.TranslateText(key);
        }

        #endregion

        /// <summary>
        /// Updates the UI's data and connection state in response to a dtm request.
        /// </summary>
        /// <param name="args">Arguments describing the update event.</param>
        public void UpdateUi(UpdateUiArgs args)
        {
            try
            {
                this.UpdatingFromDtm = true;
                this.OnUpdateUi(args);
            }
            finally
            {
                this.UpdatingFromDtm = false;
            }
        }

        /// <summary>
        /// Updates all the UI's data from the DTM.
        /// </summary>
        /// <param name="viewDataXml">Xml containing the view data.</param>
        public virtual void UpdateViewData(string viewDataXml)
        {
            var deserializer = new XmlEntityDeserializer();

            ViewDataInfo viewData;
            try
            {
                viewData = deserializer.ReadViewDataInfo(viewDataXml);
            }
            catch (InvalidOperationException e)
            {
                if (this.ViewModel != null && this.ViewModel.LogService != null)
                {
                    this.ViewModel.LogService.LogMessage(LogLevel.Error, "DtmController.UpdateViewData", e.ToString());
                }
                throw new InvalidControlDataXmlException(e);
            }

            if ((viewData == null) || (viewData.ControlData == null))
            {
                return;
            }

            // Update information of controls.
            if (this.ViewModel.ApplicationArea != null)
            {
                this.ViewModelMapper.MapControlData(viewData.ControlData);
            }
        }

        /// <summary>
        /// Sends the ApplyChanges action to the DTM and initiates data update from the DTM.
        /// </summary>
        /// <remarks>Must only be called if the UI's data was modified.</remarks>
        public virtual void ApplyChanges()
        {
            this.ApplyChanges(string.Empty);
        }

        /// <summary>
        /// Sends the ApplyChanges action to the DTM and initiates data update from the DTM.
        /// </summary>
        /// <param name="viewId">The view id.</param>
        /// <remarks>Must only be called if the UI's data was modified.</remarks>
        public virtual void ApplyChanges(string viewId)
        {
            // An empty viewId applies all views; the parameterless overload passes string.Empty.
            this.SetItemToDtm(ItemkeyApply, viewId);
            // After the DTM applies the changes, the full data set is read back so the UI shows
            // the values the DTM actually accepted. The 100 is passed as the UpdateUiArgs reason,
            // and OnUpdateUi here only acts on reasons 1 and 101.
            this.UpdateUi(new UpdateUiArgs((int)DtmUiUpdateReason.UpdateViewData, this.GetItemFromDtm<string>(ItemkeyDataSet)));
        }

        /// <summary>
        /// Sends the CancelChanges action to the DTM.
        /// </summary>
        public virtual void CancelChanges()
        {
            // Changes are discarded first, and then the DTM is asked to close the UI. A failed
            // close is only logged at Info level.
            this.SetItemToDtm(ItemkeyCancel, string.Empty);
            IDTMBaseServices dtmSatellite = Dtm as IDTMBaseServices;
            if (dtmSatellite != null)
            {
                try
                {
                    dtmSatellite.CloseRequest(InvokeId);
                }
                catch (Exception e)
                {
                    if (this.ViewModel != null && this.ViewModel.LogService != null)
                    {
                        this.ViewModel.LogService.LogMessage(LogLevel.Info, "DtmController.CancelChanges", e.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Sends the RequestCancel action to the DTM.
        /// </summary>
        /// <param name="viewId">The view id.</param>
        public virtual void CancelChanges(string viewId)
        {
            // Cancel goes ahead only when the DTM accepts RequestCancel for this view. A false
            // result, a missing IDTMBaseServices or an exception leaves the view open with nothing
            // discarded.
            if (!this.RequestCancel(viewId))
            {
                return;
            }

            this.SetItemToDtm(ItemkeyCancel, viewId);
            IDTMBaseServices dtmSatellite = Dtm as IDTMBaseServices;
            if (dtmSatellite != null)
            {
                try
                {
                    dtmSatellite.CloseRequest(InvokeId);
                }
                catch (Exception e)
                {
                    if (this.ViewModel != null && this.ViewModel.LogService != null)
                    {
                        this.ViewModel.LogService.LogMessage(LogLevel.Info, "DtmController.CancelChanges", e.ToString());
                    }
                }
            }
        }

        public virtual void OnOk(string viewId)
        {
            // Closing happens only when the DTM accepts RequestClose for the view. Unlike the
            // parameterless OnOk, no ApplyChanges item is sent here.
            if (!this.RequestCloseView(viewId))
            {
                return;
            }

            IDTMBaseServices dtmSatellite = Dtm as IDTMBaseServices;
            if (dtmSatellite != null)
            {
                try
                {
                    dtmSatellite.CloseRequest(InvokeId);
                }
                catch (Exception e)
                {
                    if (this.ViewModel != null && this.ViewModel.LogService != null)
                    {
                        this.ViewModel.LogService.LogMessage(LogLevel.Info, "DtmController.OnOk", e.ToString());
                    }
                }
            }
        }

        public virtual void OnOk()
        {
            // An empty view id applies the changes of all views before the DTM is asked to close
            // the UI.
            this.SetItemToDtm(ItemkeyApply, string.Empty);
            IDTMBaseServices dtmSatellite = Dtm as IDTMBaseServices;
            if (dtmSatellite != null)
            {
                try
                {
                    dtmSatellite.CloseRequest(InvokeId);
                }
                catch (Exception e)
                {
                    if (this.ViewModel != null && this.ViewModel.LogService != null)
                    {
                        this.ViewModel.LogService.LogMessage(LogLevel.Info, "DtmController.OnOk", e.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Sends the CloseRequest action to the DTM
        /// </summary>
        public virtual void OnClose()
        {
            IDTMBaseServices dtmSatellite = Dtm as IDTMBaseServices;
            if (dtmSatellite != null)
            {
                try
                {
                    dtmSatellite.CloseRequest(InvokeId);
                }
                catch (Exception e)
                {
                    if (this.ViewModel != null && this.ViewModel.LogService != null)
                    {
                        this.ViewModel.LogService.LogMessage(LogLevel.Info, "DtmController.OnClose", e.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Sends the value of the refresh item and adds the necessary actions if necessary
        /// </summary>
        /// <param name="key">Key of view to refresh</param>
        public virtual void OnRefresh(string key)
        {
            // A view can be refreshed in two ways that add up: the RefreshView item, when the
            // layout marked it refreshable, and any DtmActionIds registered for the key in
            // RefreshActions. A key in neither does nothing.
            if (_refreshableViewIds.Contains(key))
            {
                this.SetItemToDtm(ItemkeyRefresh, key);
            }

            if (RefreshActions != null && RefreshActions.ContainsKey(key))
            {
                // Each action sent here also triggers a full data-set reload in SendAction, so a
                // view with N refresh actions reloads N times.
                RefreshActions[key].ForEach(d => SendAction(d));
            }
        }

        /// <summary>
        /// Sends an action item to the DTM.
        /// </summary>
        /// <param name="actionId">Action to send.</param>
        /// <param name="itemKey">The key of the item to send the action id into.</param>
        /// <returns>True if the action could be sent, false otherwise.</returns>
        public bool SendAction(DtmActionId actionId, string itemKey = ItemkeyAction)
        {
            bool result = false;

            // DownloadViewParameters is sent as a DownloadView item carrying the current view id,
            // not as an Action item, and no data reload follows it.
            if (actionId == DtmActionId.DownloadViewParameters)
            {
                result = this.SetItemToDtm(ItemkeyDownloadView, this.ViewModel.ApplicationArea.CurrentViewId);
            }
            else
            {
                result = this.SetItemToDtm(itemKey, actionId);

                // The reload runs even when SetItem failed, so the UI always shows the DTM's
                // current data after an action.
                this.UpdateUi(new UpdateUiArgs((int)DtmUiUpdateReason.UpdateViewData, this.GetItemFromDtm<string>(ItemkeyDataSet)));
            }

            return result;
        }

        /// <summary>
        /// Gets item from the Dtm using the given <paramref name="itemKey"/>.
        /// </summary>
        /// <param name="itemKey">The item key.</param>
        /// <typeparam name="TExpectedResultType">The expected result type. An error is reported in the log file if the result has another type.</typeparam>
        /// <returns>The item from the Dtm, if available; else null.</returns>
        protected TExpectedResultType GetItemFromDtm<TExpectedResultType>(string itemKey)
            where TExpectedResultType : class
        {
            object result = this.GetItemFromDtm(itemKey);
            if (result == null)
            {
                if (this.ViewModel != null && this.ViewModel.LogService != null)
                {
                    this.ViewModel.LogService.LogMessage(LogLevel.Warning, "DtmController.GetItemFromDtm", "The DTM did not respond to a GetItem request with the key " + itemKey);
                }
                return null;
            }

            // A mismatched type is only logged, and the "as" cast below then returns null. Callers
            // cannot tell this case from a missing item.
            if (!typeof(TExpectedResultType).IsAssignableFrom(result.GetType()))
            {
                if (this.ViewModel != null && this.ViewModel.LogService != null)
                {
                    string message = "The DTM responded to a GetItem request with the key " + itemKey + " but the result has an unexpected data type.";
                    this.ViewModel.LogService.LogMessage(LogLevel.Warning, "DtmController.GetItemFromDtm", message);
                }
            }

            return result as TExpectedResultType;
        }

        /// <summary>
        /// Gets the current layout description from the DTM and reconstructs the ViewModels.
        /// </summary>
        protected virtual void GetLayoutFromDtm()
        {
            try
            {
                this.UpdatingFromDtm = true;

                string layoutXml = this.GetItemFromDtm<string>(ItemKeyLayoutDesc);

                // A missing or empty layout leaves the existing navigation and application view
                // models in place. The finally block still clears the flag.
                if (string.IsNullOrEmpty(layoutXml))
                {
                    return;
                }

                var deserializer = new XmlEntityDeserializer();

                UiLayoutDescriptionInfo info;
                try
                {
                    info = deserializer.ReadUiLayoutDescriptionInfo(layoutXml);
                }
                catch (InvalidOperationException e)
                {
                    if (this.ViewModel != null && this.ViewModel.LogService != null)
                    {
                        this.ViewModel.LogService.LogMessage(LogLevel.Error, "DtmController.GetLayoutFromDtm", e.ToString());
                    }
                    throw new InvalidLayoutXmlException(e);
                }

                if (info.NavigationArea != null)
                {
                    // The navigation view model is created before the view attributes are
                    // collected. The collected lists come only from the layout XML and replace
                    // earlier entries.
                    this.ViewModelMapper.CreateNavigationViewModel(info.NavigationArea);

                    this.CollectCustomizedViewAttributes(info.NavigationArea);
                }

                if (info.ApplicationArea != null)
                {
                    // CreateApplicationAreaViewModel must run first, because
                    // CollectConnStateControls looks up the controls by tag in the ApplicationArea
                    // it creates.
                    this.ViewModelMapper.CreateApplicationAreaViewModel(info.ApplicationArea);

                    this.CollectConnStateControls(info.ApplicationArea);
                }
            }
            finally
            {
                this.UpdatingFromDtm = false;
            }
        }

        /// <summary>
        /// Collects the lists of view ids for which the refresh and diabled at DTM level attributes must be enabled
        /// </summary>
        /// <param name="navigationAreaInfo">The navigation area info.</param>
        private void CollectCustomizedViewAttributes(NavigationAreaInfo navigationAreaInfo)
        {
            this._refreshableViewIds.Clear();
            this._applyDisabledViewIds.Clear();

            foreach (EntryInfo navigationEntry in navigationAreaInfo.Entries)
            {
                if (navigationEntry.Refresh)
                {
                    // A view can be in both lists. Entries with duplicate view ids are added
                    // again, which has no effect on the later Contains checks.
                    this._refreshableViewIds.Add(navigationEntry.AssignedApplicationViewId);
                }
                if (navigationEntry.DisableApply)
                {
                    this._applyDisabledViewIds.Add(navigationEntry.AssignedApplicationViewId);
                }
            }
        }

        /// <summary>
        /// Collects the controls for the given connection states.
        /// </summary>
        /// <param name="applicationAreaInfo">The ApplicationAreaInfo.</param>
        private void CollectConnStateControls(ApplicationAreaInfo applicationAreaInfo)
        {
            // HashSets remove duplicate tags across views. Each tag is searched only once, and
            // FindControlsByTag returns every matching control.
            HashSet<string> onlineTags = new HashSet<string>();
            HashSet<string> offlineTags = new HashSet<string>();

            foreach (ViewLayoutInfo viewLayoutInfo in applicationAreaInfo.ApplicationViews)
            {
                foreach (FdtControlInfo controlInfo in (viewLayoutInfo as GenericViewInfo)?.FdtControls ?? new FdtControlInfo[0])
                {
                    // Controls whose ConnState is neither Online nor Offline are in neither list,
                    // so connection changes do not affect them.
                    if (controlInfo.ConnState == EntryInfo.ConnStateType.Online)
                    {
                        onlineTags.Add(controlInfo.Tag);
                    }
                    else if (controlInfo.ConnState == EntryInfo.ConnStateType.Offline)
                    {
                        offlineTags.Add(controlInfo.Tag);
                    }
                }
            }

            this._onlineControlViewModels.Clear();
            this._offlineControlViewModels.Clear();

            foreach (string tag in onlineTags)
            {
                this._onlineControlViewModels.AddRange(this.ViewModel.ApplicationArea.FindControlsByTag(tag));
            }

            foreach (string tag in offlineTags)
            {
                this._offlineControlViewModels.AddRange(this.ViewModel.ApplicationArea.FindControlsByTag(tag));
            }
        }

        /// <summary>
        /// Gets the view data from the Dtm.
        /// </summary>
        public void GetAllViewDataFromDtm()
        {
            // The previous flag is restored here instead of being cleared, so a call made during
            // an outer update, such as OnUpdateUi, leaves UpdatingFromDtm set when this call
            // returns.
            bool previousUpdate = UpdatingFromDtm;
            UpdatingFromDtm = true;
            try
            {
                string viewDataStr = this.GetItemFromDtm<string>(ItemkeyDataSet);

                try
                {
                    // An empty or missing data set leaves the current control values as they are.
                    // Malformed XML is logged below and not passed to the caller.
                    if (!string.IsNullOrEmpty(viewDataStr))
                    {
                        this.UpdateViewData(viewDataStr);
                    }
                }
                catch (InvalidControlDataXmlException e)
                {
                    if (this.ViewModel != null && this.ViewModel.LogService != null)
                    {
                        this.ViewModel.LogService.LogMessage(LogLevel.Error, "DtmController.GetAllViewDataFromDtm", e.ToString());
                    }
                }
            }
            finally
            {
                this.UpdatingFromDtm = previousUpdate;
            }
        }

        /// <summary>
        /// Handles property changes of ViewModels (before model to dtm data transfer).
        /// </summary>
        /// <param name="controlViewModel">Control view model affected by the property change.</param>
        /// <param name="args">Change description.</param>
        protected virtual void OnControlPropertyChanged(ControlViewModel controlViewModel, PropertyChangedEventArgs args)
        {
            // An action control that raises a change named "Action" sends its DtmActionId, and
            // then it stops there, so the value path below does not also run.
            if (args.PropertyName == ItemkeyAction && controlViewModel is IMimelixDtmAction)
            {
                this.SendAction(((IMimelixDtmAction)controlViewModel).Action);
                return;
            }

            if (controlViewModel is IMimelixControlProperties
                && MimelixControlViewModel.ControlAttributes.Contains(args.PropertyName))
            {
                // The key has the form SetAttribute::<tag>::<property>. For example, tag "T1" and
                // property "Visible" give "SetAttribute::T1::Visible".
                string itemKey = string.Format("{0}{1}{2}{3}", ItemKeySetAttribute, controlViewModel.Tag, ItemKeyDelimiter, args.PropertyName);
                string attribute = ((IMimelixControlProperties)controlViewModel).GetPropertyValue(args.PropertyName);
                // A null attribute value falls through to the value path below instead of being
                // sent.
                if (attribute != null)
                {
                    this.SetItemToDtm(itemKey, attribute);
                    return;
                }
            }

            MimelixControlViewModel mimelixControlViewModel = controlViewModel as MimelixControlViewModel;
            if (mimelixControlViewModel != null)
            {
                string propertyTag = mimelixControlViewModel.GetPropertyTag(args.PropertyName);
                string propertyValue = ((IMimelixControlProperties)mimelixControlViewModel).GetPropertyValue(args.PropertyName);
                if (propertyTag != null && propertyValue != null)
                {
                    // The value is written with "SetValue::<tag>" and read back at once with
                    // "GetValue::<tag>", so the control shows the value the DTM stored, which may
                    // differ from what the user typed.
                    string itemKey = string.Format("{0}{1}", ItemKeySetValue, propertyTag);
                    this.SetItemToDtm(itemKey, propertyValue);

                    itemKey = string.Format("{0}{1}", ItemKeyGetValue, propertyTag);
                    // The untyped GetItemFromDtm is used here, so a reply that is not a string is
                    // passed to UpdateUi unchanged, and a missing reply is passed as null.
                    this.UpdateUi(new UpdateUiArgs((int)DtmUiUpdateReason.UpdateViewData, this.GetItemFromDtm(itemKey)));
                    return;
                }
            }
        }

        /// <summary>
        /// Handles the ValueChanged event of parameter controls.
        /// </summary>
        /// <param name="parameterControlViewModel">The parameter control view model.</param>
        protected virtual void OnControlValueChanged(ParameterControlViewModel parameterControlViewModel)
        {
        }

        /// <summary>
        /// Handles the element activated event of the navigation area.
        /// </summary>
        /// <param name="e">Description of the event.</param>
        protected virtual void OnNavigationElementActivated(NavigationElementActivatedEventArgs e)
        {
        }

        /// <summary>
        /// Updates the visibility of controls depending on the connection state of the Dtm.
        /// </summary>
        /// <param name="connected">True if the Dtm is connected, i.e. the online connection state controls must be visible; False otherwise.</param>
        protected virtual void UpdateControlVisibility(bool connected)
        {
        }

        /// <summary>
        /// Handles the OnUpdateUi event from the dtm.
        /// </summary>
        /// <param name="args">Describes the arguments.</param>
        /// <returns>True if a connection state change was handled.</returns>
        protected virtual bool OnUpdateUi(UpdateUiArgs args)
        {
            // Reason 1 is a connection-state change, and Details is expected to be DtmInfo XML. If
            // Details is not a string, the change is still reported as handled.
            if (args.Reason == Constants.UpdateReason.DtmStatusChanged)
            {
                // Connection state change.
                var deserializer = new XmlEntityDeserializer();
                if (args.Details != null && (args.Details is string))
                {
                    // The old state is saved before mapping, because MapDtmStatusInfo overwrites
                    // StatusArea.ConnectionState.
                    ConnectionState oldConnectionState = this.ViewModel.StatusArea.ConnectionState;

                    DtmInfo info = deserializer.ReadDtmStatusInfo(args.Details.ToString());

                    this.ViewModelMapper.MapDtmStatusInfo(info);

                    ConnectionState statusUpdate = this.ViewModel.StatusArea.ConnectionState;
                    if (statusUpdate.Equals(ConnectionState.Connected))
                    {
                        this.UpdateControlVisibility(true);
                    }

                    // Online-only controls are hidden only on a change from BatchMode to
                    // PhysicallyUnavailable; other drops in the connection leave their visibility
                    // as it is.
                    if (statusUpdate.Equals(ConnectionState.PhysicallyUnavailable)
                        && oldConnectionState.Equals(ConnectionState.BatchMode))
                    {
                        this.UpdateControlVisibility(false);
                    }
                }


                return true;
            }

            // Reason 101 carries a NotificationInfo XML. It goes to every positionInfo control and
            // to the first active wizard only. This path returns false.
            if (args.Reason == (int)DtmUiUpdateReason.Notify)//OnGetNotification for Wizard
            {
                var deserializer = new XmlEntityDeserializer();

                NotificationInfo notificationInfo = deserializer.ReadNotificationInfo(args.Details.ToString());

                var positionInfoControls = ViewModel.ApplicationArea.FindControlsByTag(PositionInfoTag);
                if (positionInfoControls != null)
                {
                    foreach (var positionInfoControl in positionInfoControls)
                    {
                        (positionInfoControl as PositionInfoControlViewModel).Notification = notificationInfo;
                    }
                }

                foreach (WizardActionHandler wizard in _wizards)
                {
                    //first wizard that is active will receive the notification
                    if (wizard.Active)
                    {
                        // DtmActionId and DtmActionEvent from the notification are cast directly
                        // to the enums, so values outside their ranges are not checked.
                        wizard.HandleActionEvent((DtmActionId)notificationInfo.DtmActionId, (DtmActionEvent)notificationInfo.DtmActionEvent, notificationInfo.Details);
                        break;
                    }

                }
            }

            return false;
        }


        /// <summary>
        /// Sends data to the DTM.
        /// </summary>
        /// <param name="itemKey">Key of the item.</param>
        /// <param name="value">Value of the item.</param>
        /// <returns>True if operation succeeded, false otherwise.</returns>
        /// <remarks>Note that an exception is thrown if the key or value is missing.</remarks>
        protected bool SetItemToDtm(string itemKey, object value)
        {
            // An empty key is rejected with ArgumentNullException as well as a null key. The value
            // may not be null, but it may be an empty string.
            if (string.IsNullOrEmpty(itemKey))
            {
                throw new ArgumentNullException("itemKey");
            }
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            IDTMBaseServices dtmSatellite = Dtm as IDTMBaseServices;
            if (dtmSatellite == null)
            {
                return false;
            }

            try
            {
                // Exceptions from the DTM are logged and reported as false, so callers only see
                // success or failure.
                return dtmSatellite.SetItem(itemKey, value);
            }
            catch (Exception e)
            {
                if (this.ViewModel != null && this.ViewModel.LogService != null)
                {
                    this.ViewModel.LogService.LogMessage(LogLevel.Warning, "DtmController.SetItemToDtm", e.ToString());
                }
            }

            return false;
        }

        /// <summary>
        /// Send request close to DTM
        /// </summary>
        /// <param name="viewId">The id of the wizard app view ("OK" was pressed)</param>
        /// <returns>True if operation succeeded, false otherwise.</returns>
        protected bool RequestCloseView(string viewId)
        {
            bool result = false;
            IDTMBaseServices dtmSatellite = Dtm as IDTMBaseServices;

            try
            {
                // The short-circuit "&&" skips SetItem when the DTM does not expose
                // IDTMBaseServices, and the result stays false.
                result = dtmSatellite != null && dtmSatellite.SetItem(ItemkeyRequestClose, viewId);
            }
            catch (Exception e)
            {
                ViewModel?.LogService?.LogMessage(LogLevel.Warning, "DtmController.SetItemToDtm", e.ToString());
            }

            return result;
        }
        /// <summary>
        /// Send request cancel to DTM
        /// </summary>
        /// <param name="viewId">The id of the wizard app view ("Cancel" was pressed)</param>
        /// <returns>True if operation succeeded, false otherwise.</returns>
        protected bool RequestCancel(string viewId)
        {
            bool result = false;
            IDTMBaseServices dtmSatellite = Dtm as IDTMBaseServices;
            try
            {
                result = dtmSatellite != null && dtmSatellite.SetItem(ItemkeyRequestCancel, viewId);

            }
            catch (Exception e)
            {
                ViewModel?.LogService?.LogMessage(LogLevel.Warning, "DtmController.SetItemToDtm", e.ToString());
            }

            return result;
        }
        /// <summary>
        /// Connects or disconnects to all event of the ViewModels.
        /// </summary>
        /// <param name="connect">True to connect, False to disconnect.</param>
        private void ConnectToValueChangedEvents(bool connect)
        {
            // This requires ApplicationArea to be non-null. The PropertyChanging path checks for
            // that, but the PropertyChanged path does not.
            ConnectToValueChangedEvents(this.ViewModel.ApplicationArea.ApplicationViews, connect);
        }

        /// <summary>
        /// Connects or disconnects to the event of all controls representend by the <paramref name="applicationViews"/>.
        /// </summary>
        /// <param name="applicationViews">Application Views containing the controls.</param>
        /// <param name="connect">True to connect, False to disconnect.</param>
        private void ConnectToValueChangedEvents(IEnumerable<ApplicationViewBaseViewModel> applicationViews, bool connect)
        {
            foreach (var applicationView in applicationViews)
            {
                var applicationViewViewModel = applicationView as ApplicationViewViewModel;
                if (applicationViewViewModel != null)
                {
                    foreach (ControlViewModel control in applicationViewViewModel.Controls)
                    {
                        if (connect)
                        {
                            control.PropertyChanged += this.HandleControlPropertyChanged;
                        }
                        else
                        {
                            control.PropertyChanged -= this.HandleControlPropertyChanged;
                        }
                    }

                    continue;
                }

                var tabbedApplicationViewViewModel = applicationView as TabbedApplicationViewViewModel;
                if (tabbedApplicationViewViewModel != null)
                {
                    // Handle child views. The recursion reaches controls in tabbed views nested to any
                    // depth.
                    this.ConnectToValueChangedEvents(tabbedApplicationViewViewModel.ApplicationViews, connect);
                }
            }
        }

        /// <summary>
        /// Gets an item from the DTM.
        /// </summary>
        /// <param name="itemKey">DTM key of the item to retrieve.</param>
        /// <returns>The item from the DTM.</returns>
        public object GetItemFromDtm(string itemKey)
        {
            var dtmSatellite = this.Dtm as IDTMBaseServices;
            if (dtmSatellite == null)
            {
                return null;
            }

            try
            {
                return dtmSatellite.GetItem(itemKey);
            }
            catch (Exception e)
            {
                if (this.ViewModel != null && this.ViewModel.LogService != null)
                {
                    this.ViewModel.LogService.LogMessage(LogLevel.Warning, "DtmController.GetItemFromDtm", e.ToString());
                }
            }

            return null;
        }

        #region Event handlers

        /// <summary>
        /// Handles changes of properties of the DataModel.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="args">Event arguments.</param>
        protected virtual void HandleControlPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // While the UI is being filled from the DTM, value changes are not echoed back with
            // SetItem, which would write acquired values straight back to the DTM. Attribute
            // changes of IMimelixControlProperties controls are the one exception and are still
            // forwarded during an update.
            if (this.UpdatingFromDtm && !(sender is IMimelixControlProperties && (MimelixControlViewModel.ControlAttributes.Contains(args.PropertyName))))
            {
                // Do not forward OnChange of fields due to acquired values.
                return;
            }

            if ((args.PropertyName == "Value") && (sender is ParameterControlViewModel))
            {
                ParameterControlViewModel parameterControlViewModel = (ParameterControlViewModel)sender;
                this.OnControlValueChanged(parameterControlViewModel);
            }
            else if (args.PropertyName != "Parent" && sender is ControlViewModel)
            {
                // Only handle property changes of controls, except the Parent property.
                ControlViewModel controlViewModel = (ControlViewModel)sender;
                this.OnControlPropertyChanged(controlViewModel, args);
            }
        }

        private void ManageWizardsOnElementActivated(string viewId)
        {
            foreach (WizardActionHandler wizard in _wizards)
            {
                // An inactive wizard is started when its main view is opened. Its wizard buttons
                // are then moved right, and the Refresh button takes the position of the first
                // wizard button.
                if (!wizard.Active && viewId == wizard.MainViewId)
                {
                    wizard.ActivateWizard();
                    int left = 0;
                    foreach (var item in _actionArea.Controls)
                    {
                        if (item is ActionAreaButton)
                        {
                            ActionAreaButton btn = (ActionAreaButton)item;
                            ActionAreaCustomButtonViewModel buttonVM = btn.ViewModelElement as ActionAreaCustomButtonViewModel;
                            // Buttons whose ViewModelElement is not an
                            // ActionAreaCustomButtonViewModel give a null buttonVM, and reading
                            // State then throws.
                            if (buttonVM.State is WizardActionHandler.WizardButtonAction)
                            {
                                if (left == 0)
                                {
                                    left = btn.Left;
                                }

                                // The shift is 80 pixels divided by the scale factor plus the
                                // width of the navigation area. For example, with a scale factor
                                // of 1 and a navigation width of 200, the button moves 280 pixels
                                // right.
                                btn.Left += (int)(80 / Theme.Constants.ScaleFactor()) + _advancedAppArea.NavigationArea.Width;

                            }
                            else if (CustomButtonAction.Refresh.Equals(buttonVM.State) && left > 0)
                            {
                                // "left > 0" means Refresh is only moved after a wizard button has
                                // been seen earlier in the Controls order. A wizard button at Left
                                // 0 cannot set it.
                                btn.Left = left;
                            }
                        }
                    }
                    return;
                }
                else if (wizard.IsWizardAppId(viewId))
                {
                    // Going back to the wizard's main view enables all navigation nodes again. Its
                    // other views enable only the main view's node.
                    if (viewId == wizard.MainViewId)
                    {
                        _advancedAppArea.EnableAllNavigationNodes();
                    }
                    else
                    {
                        for (int i = 0; i < ViewModel.Navigation.RootElements.Count; i++)
                        {
                            if (ViewModel.Navigation.RootElements[i].ApplicationViewId == wizard.MainViewId)
                            {
                                // This assumes that NavigationArea.Nodes have the same order and
                                // indexes as Navigation.RootElements.
                                _advancedAppArea.EnableOneNavigationNode(_advancedAppArea.NavigationArea.Nodes[i], true);
                            }
                        }
                    }
                    return;
                }
            }
            // otherwise deactivate all active wizards
            foreach (WizardActionHandler wizard in _wizards)
            {
                wizard.ReturnViewId = ViewModel.ApplicationArea.CurrentViewId;
                if (wizard.Active)
                {
                    wizard.DeactivateWizard();
                    _advancedAppArea.EnableAllNavigationNodes();
                }
            }
        }

        private void ManageButtonsOnElementActivated(string viewId)
        {
            //toggle some buttons that can be generic
            if (ViewModel.ActionArea.CustomButtons != null)
            {
                foreach (ActionAreaCustomButtonViewModel custombtn in ViewModel.ActionArea.CustomButtons)
                {
                    if (CustomButtonAction.Refresh.Equals(custombtn.State))
                    {
                        if (this._refreshableViewIds.Contains(viewId))
                        {
                            // A Refresh button is enabled only while the device is Connected.
                            // Otherwise a view needs either the layout's refresh flag or an entry
                            // in RefreshActions.
                            custombtn.Enabled = (this.ViewModel.StatusArea.ConnectionState == ConnectionState.Connected);
                        }
                        else
                        {
                            custombtn.Enabled = (this.RefreshActions != null && this.RefreshActions.ContainsKey(viewId) && this.ViewModel.StatusArea.ConnectionState == ConnectionState.Connected);
                        }
                    }
                }
            }

            //disable apply button for exception views
            if (ViewModel.ActionArea.StandardButtons != null)
            {
                foreach (ActionAreaStandardButtonViewModel stdBtn in ViewModel.ActionArea.StandardButtons)
                {
                    if (stdBtn.ButtonId == StandardActionButtonId.Apply)
                    {
                        // Apply is enabled again on every view that is not listed, so the flag is
                        // worked out again at each activation rather than kept from earlier ones.
                        stdBtn.Enabled = !this._applyDisabledViewIds.Contains(viewId);
                    }
                }
            }
        }

        public void SendCurrentViewIdToDtm(string viewId)
        {
            this.SetItemToDtm(ItemKeyViewActivated, viewId);
        }

        /// <summary>
        /// Handles the element activated event from the shared navigation area.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event arguments.</param>
        private void HandleNavigationElementActivated(object sender, NavigationElementActivatedEventArgs e)
        {
            //if there any wizards that are currently active and ether belong or control one current view?
            ManageWizardsOnElementActivated(e.NavigationElement.ApplicationViewId);

            //toggle some buttons that can be generic
            ManageButtonsOnElementActivated(e.NavigationElement.ApplicationViewId);

            //send current view to dtm
            this.SendCurrentViewIdToDtm(e.NavigationElement.ApplicationViewId);

            // The subclass hook runs last, after the wizards, the buttons and the DTM have seen
            // the newly activated view.
            this.OnNavigationElementActivated(e);
        }

        /// <summary>
        /// Handles the PropertyChanged event from the ViewModel.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event arguments.</param>
        private void HandleViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A PropertyChanged event with a null or empty name means every property may have
            // changed, so both the control subscriptions and the navigation subscription are
            // rebuilt.
            bool propertyChangedForAllProperties = string.IsNullOrEmpty(e.PropertyName);
            if (propertyChangedForAllProperties || e.PropertyName == "ApplicationArea")
            {
                // This subscribes every control of every view, including the child views inside
                // tabbed views, to HandleControlPropertyChanged.
                ConnectToValueChangedEvents(true);
            }

            if (propertyChangedForAllProperties || e.PropertyName == "Navigation")
            {
                // The matching unsubscription happens in HandleViewModelPropertyChanging. Without
                // it, each replacement of Navigation would add another handler to the same object.
                this.ViewModel.Navigation.NavigationElementActivated += this.HandleNavigationElementActivated;
            }
        }

        /// <summary>
        /// Handles the PropertyChanging event from the ViewModel.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event arguments.</param>
        private void HandleViewModelPropertyChanging(object sender, ViewModelElementPropertyChangingEventArgs e)
        {
            // This mirrors HandleViewModelPropertyChanged. Handlers are detached from the old
            // ApplicationArea and Navigation before they are replaced, so the old controls stop
            // calling back into this controller and no handler is attached twice.
            bool propertyChangingForAllProperties = string.IsNullOrEmpty(e.PropertyName);
            if (propertyChangingForAllProperties || e.PropertyName == "ApplicationArea")
            {
                if (this.ViewModel.ApplicationArea != null)
                {
                    ConnectToValueChangedEvents(false);
                }
            }

            if (propertyChangingForAllProperties || e.PropertyName == "Navigation")
            {
                if (this.ViewModel.Navigation != null)
                {
                    this.ViewModel.Navigation.NavigationElementActivated -= this.HandleNavigationElementActivated;
                }
            }
        }

        /// <summary>
        /// The custom button state used to recognise the generic Refresh button in the action area.
        /// </summary>
        public enum CustomButtonAction
        {
            Refresh
        }

        #endregion
    }
}
