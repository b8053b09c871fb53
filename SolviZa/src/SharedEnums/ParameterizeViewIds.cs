/*
 * Numeric ids of the parameterization views. StatusViewId3 (201), the wizard pages 41 to 43 and
 * ServiceParametersViewId (100) lie outside the 0 to 5 run.
 */
namespace SharedEnums
{
    internal enum ParameterizeViewIds
    {
        NoneViewIdParameterize = 0,
        PerformanceViewId = 1,
        StatusViewId1 = 2,
        StatusViewId3 = 201,
        AllParametersViewId = 3,
        InfoViewId = 4,
        CommissioningWizardViewId1 = 41,
        CommissioningWizardViewId2 = 42,
        CommissioningWizardViewId3 = 43,
        FwDownloadViewId = 5,
        ServiceParametersViewId = 100,
    }
}
