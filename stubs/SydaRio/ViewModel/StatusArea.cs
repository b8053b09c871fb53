// Stand-in for the SydaRio DtmManager UI framework, which is not here; written from its callers in
// SolviZa/VallaZa.

namespace SydaRio.DtmManager.DtmUi.ViewModel
{
    /// <summary>
    /// Connection state of the DTM. Where callers spell one state two ways, one member carries
    /// both names, so that what one caller writes another reads:
    /// Connected = Online (the mapper writes Online, the controllers read Connected);
    /// PhysicallyUnavailable = Offline (written at start with the "Offline" text, and written as
    /// Offline by the mapper); ConnectedOnline = Online (the unjoined MyDtmController);
    /// BatchMode = GoingOffline (the mapper writes GoingOffline where the controllers read
    /// BatchMode, the state before the DTM is offline).
    /// </summary>
    public enum ConnectionState
    {
        Offline,
        PhysicallyUnavailable = Offline,
        Online,
        Connected = Online,
        ConnectedOnline = Online,
        GoingOnline,
        GoingOffline,
        BatchMode = GoingOffline,
        Aborted,
        ConnectedOfflineOnly,
    }

    /// <summary>
    /// Where the shown data come from. The three UIs use their own names; DiagnosisDtmUi and
    /// TestView set the same cases with the same texts (10 locked, 11 not locked), so
    /// Passive = Cached and Active = Device.
    /// </summary>
    public enum DataSource
    {
        Passive,
        Cached = Passive,
        Active,
        Device = Active,
        Dtm,
        OfflineDtm,
        OfflineDtmParentDtmConnected,
        OfflineDtmNoDtmParent,
    }

    /// <summary>
    /// Diagnosis state shown in the status area; DiagnosisDtmUi writes Ok and TestView Device for
    /// the same case (text 18).
    /// </summary>
    public enum DeviceDiagnosisState
    {
        Ok,
        Device = Ok,
    }

    public enum InstanceDataSetState
    {
        Allright,
        Modified,
    }

    /// <summary>
    /// State of the parameters shown in the status area, kept by DtmUiViewModel when
    /// AutoSetStatusAreaState is on (Saved, Difference or Error). The three UIs read it under
    /// their own names; names meaning the same state share one member.
    /// </summary>
    public enum ParameterState
    {
        DeviceParameterizeUnkown,
        Saved,
        DeviceParameterized = Saved,
        Difference,
        DeviceParameterizedModified = Difference,
        EditedPara = Difference,
        Error,
        InvalidPara = Error,
        Plausibility,
        CheckPara = Plausibility,
        DeviceNotParameterized,
        NvInconsistent,
    }

    /// <summary>
    /// The status bar: connection, data source, diagnosis, data set and parameter states, user.
    /// </summary>
    public class StatusAreaViewModel : ViewModelElement
    {
        private ConnectionState _connectionState;
        private string _connectionStateText;
        private bool _communicationInProgress;
        private string _communicationInProgressText;
        private DataSource _dataSource;
        private string _dataSourceText;
        private DeviceDiagnosisState _deviceDiagnosisState;
        private string _deviceDiagnosisStateText;
        private bool _deviceDiagnosisStateVisible;
        private bool _directMode;
        private string _directModeText;
        private InstanceDataSetState _instanceDataSetState;
        private string _instanceDataSetStateText;
        private ParameterState _parameterState;
        private string _parameterStateText;
        private string _userInfo;
        private bool _userInfoVisible;

        public StatusAreaViewModel()
        {
        }

        public ConnectionState ConnectionState
        {
            get { return _connectionState; }
            set { SetProperty(ref _connectionState, value); }
        }

        public string ConnectionStateText
        {
            get { return _connectionStateText; }
            set { SetProperty(ref _connectionStateText, value); }
        }

        public bool CommunicationInProgress
        {
            get { return _communicationInProgress; }
            set { SetProperty(ref _communicationInProgress, value); }
        }

        public string CommunicationInProgressText
        {
            get { return _communicationInProgressText; }
            set { SetProperty(ref _communicationInProgressText, value); }
        }

        public DataSource DataSource
        {
            get { return _dataSource; }
            set { SetProperty(ref _dataSource, value); }
        }

        public string DataSourceText
        {
            get { return _dataSourceText; }
            set { SetProperty(ref _dataSourceText, value); }
        }

        public DeviceDiagnosisState DeviceDiagnosisState
        {
            get { return _deviceDiagnosisState; }
            set { SetProperty(ref _deviceDiagnosisState, value); }
        }

        public string DeviceDiagnosisStateText
        {
            get { return _deviceDiagnosisStateText; }
            set { SetProperty(ref _deviceDiagnosisStateText, value); }
        }

        public bool DeviceDiagnosisStateVisible
        {
            get { return _deviceDiagnosisStateVisible; }
            set { SetProperty(ref _deviceDiagnosisStateVisible, value); }
        }

        public bool DirectMode
        {
            get { return _directMode; }
            set { SetProperty(ref _directMode, value); }
        }

        public string DirectModeText
        {
            get { return _directModeText; }
            set { SetProperty(ref _directModeText, value); }
        }

        public InstanceDataSetState InstanceDataSetState
        {
            get { return _instanceDataSetState; }
            set { SetProperty(ref _instanceDataSetState, value); }
        }

        public string InstanceDataSetStateText
        {
            get { return _instanceDataSetStateText; }
            set { SetProperty(ref _instanceDataSetStateText, value); }
        }

        public ParameterState ParameterState
        {
            get { return _parameterState; }
            set { SetProperty(ref _parameterState, value); }
        }

        public string ParameterStateText
        {
            get { return _parameterStateText; }
            set { SetProperty(ref _parameterStateText, value); }
        }

        public string UserInfo
        {
            get { return _userInfo; }
            set { SetProperty(ref _userInfo, value); }
        }

        public bool UserInfoVisible
        {
            get { return _userInfoVisible; }
            set { SetProperty(ref _userInfoVisible, value); }
        }
    }

    /// <summary>The device name and type shown at the top of the DTM UI.</summary>
    public class IdentificationAreaViewModel : ViewModelElement
    {
        private string _deviceName;
        private string _deviceType;

        public IdentificationAreaViewModel()
        {
        }

        public string DeviceName
        {
            get { return _deviceName; }
            set { SetProperty(ref _deviceName, value); }
        }

        public string DeviceType
        {
            get { return _deviceType; }
            set { SetProperty(ref _deviceType, value); }
        }
    }
}
