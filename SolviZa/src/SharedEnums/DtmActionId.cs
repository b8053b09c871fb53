/*
 * Ids of the actions a DTM can be asked to run, each given an explicit value so its number stays
 * fixed.
 */
namespace SharedEnums
{
    internal enum DtmActionId
    {
        /// <summary>
        /// NoAction is 0, the default value of an unset DtmActionId.
        /// </summary>
        NoAction = 0,
        DownloadAll = 1,
        UploadAll = 2,
        Calibrate = 3,
        SendCommand = 4,
        Cancel = 5,
        Monitor = 6,
        DownloadViewParameters = 7,
        ReadEvents = 8,
        ReadMoreEvents = 9,
        ReadPositionInfo = 10,
        ReadPerformanceData = 11,
        ReadPremiumOnlineSignature = 15,
        ReadOfflineTest = 16,
        OfflineTest = 20,
        ResetDiagnostics = 21,
        LoadOnlineSignatureFromDatabase = 22,
        LoadOfflineTestFromDatabase = 23,
        RefreshOfflineTestsFromDatabase = 24,
        LoadSSTrendFromDatabase = 25,
        LoadHistogramFromDatabase = 26,
        ReadSelectedOnlineSignature = 27,
        TrendZoom = 28,
        SendFWtoDevice = 41,
        CancelSendFWToDevice = 42,
        StartFwUpgrade = 43,
        InitializeFWLoad = 44,
        BrowseFwFile = 45,
        ReadFFVariable = 46,
        WriteFFVariable = 47,
        RefreshParameterizeView = 64,
        RefreshDiagnosisView = 65,
        /// <summary>
        /// Read actions named only by the unjoined MyDtmController and ObserveDtmController, numbered
        /// after the last action so that no existing value moves.
        /// </summary>
        ReadDeviceInfo = 66,
        ReadStatusConfiguration = 67,
        ReadTrends = 68,
        /// <summary>
        /// ReadNewTrendN is 69 plus N, so ReadNewTrend7 is 76, unlike the trend numbering in
        /// DiagnosisViewIds.
        /// </summary>
        ReadNewTrend0 = 69,
        ReadNewTrend1 = 70,
        ReadNewTrend2 = 71,
        ReadNewTrend3 = 72,
        ReadNewTrend4 = 73,
        ReadNewTrend5 = 74,
        ReadNewTrend7 = 76,
        ReadNewTrend8 = 77,
        ReadNewTrend9 = 78,
        ReadNewTrend10 = 79,
        ReadNewTrend11 = 80,
        ReadNewTrend12 = 81,
        ReadCounters = 82,
        ReadHistogram = 83,
        ReadOnlineSignature = 84,
    }
}
