/*
 * Numeric ids of the diagnosis views; the values are explicit and not contiguous, so none can be
 * computed from its neighbours.
 */
namespace SharedEnums
{
    internal enum DiagnosisViewIds
    {
        NoneViewIdDiagnosis = 0,
        MonitoringViewId = 1,
        EventsViewId = 2,
        TrendViewId = 3,
        /// <summary>
        /// NewTrendIdN is the digit 3 written before N+1, so NewTrendId9 is 310, not 40.
        /// </summary>
        NewTrendId0 = 31,
        NewTrendId1 = 32,
        NewTrendId2 = 33,
        NewTrendId3 = 34,
        NewTrendId4 = 35,
        NewTrendId5 = 36,
        NewTrendId7 = 38,
        NewTrendId8 = 39,
        NewTrendId9 = 310,
        NewTrendId10 = 311,
        NewTrendId11 = 312,
        NewTrendId12 = 313,
        TestResultsViewId = 5,
        HistogramViewId = 6,
        OnlineSignatureViewIdAdvanced = 71,
        OnlineSignatureViewIdPremium = 72,
        PerformanceViewId2 = 8,
        CountersViewId = 9,
        TestWizardViewId = 41,
        TestWizardViewId2 = 42,
        TestWizardViewId3 = 43,
        EventsViewIdF = 502,
    }
}
