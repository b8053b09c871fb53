namespace SolviZa.DtmIntegration
{
    /// <summary>
    /// Text ids of the Parameterize UI, passed to TranslateText; each names the DefaultStrings id
    /// whose built-in text it shows when the DTM supplies none.
    /// </summary>
    internal static class TextEnum
    {
        public const int ActionStandardButtonOK = DefaultStrings.BTN_TEXT_OK;
        public const int ActionStandardButtonCancel = DefaultStrings.BTN_TEXT_CANCEL;
        public const int ActionStandardButtonApply = DefaultStrings.BTN_TEXT_APPLY;
        public const int CustomButtonRefresh = DefaultStrings.BTN_TEXT_REFRESH;
        /// <summary>
        /// The user whose data set stays read-only, as the Diagnosis UI checks it.
        /// </summary>
        public const int ExpertUser = DefaultStrings.SB_TEXT_OBSERVER;
        public const int IdentificationAreaUiTitleOnline = DefaultStrings.TITLE_ONLINEPARAMETRIZE;
        public const int IdentificationAreaUiTitleOffline = DefaultStrings.TITLE_PARAMETRIZE;
        public const int ResultInformation = DefaultStrings.SB_TIPTEXT_DIAGNOSIS_DEACTIVATED;
        public const int StatusAreaDataSourceOnline = DefaultStrings.SB_TEXT_DEVICE;
        public const int StatusAreaDataSourceOffline = DefaultStrings.SB_TEXT_DATASET;
        public const int StatusAreaDataSourceOfflineConnected = DefaultStrings.SB_TEXT_DEVICE_LOCKED;
        public const int StatusAreaDataSourceOfflineNotConnected = DefaultStrings.SB_TEXT_DATASET_LOCKED;
        public const int StatusAreaParameterStateDifference = DefaultStrings.ICON_TOOLTIP_INSTANCESTATE_NOT_ALLDATALOADED;
        public const int StatusAreaParameterStateError = DefaultStrings.ICON_TOOLTIP_PARAMSTATE_INVALIDVALUE;
        public const int StatusAreaParameterStateSaved = DefaultStrings.ICON_TOOLTIP_PARAMSTATE_DATASETVALUE;
        public const int StatusAreaParameterStatePlausibility = DefaultStrings.ICON_TOOLTIP_PARAMSTATE_INSECUREVALUE;
    }

    /// <summary>
    /// Text ids of the commissioning wizard steps, passed to TranslateText.
    /// </summary>
    internal static class TextId
    {
        public const int MaintenanceParamsActionBarButton = DefaultStrings.WIZ_TEXT_ASSEMBLY;
        public const int WizardDescriptionToDownloadParams = DefaultStrings.WIZ_TEXT_ASSEMBLY_DESC;
        public const int WizardExecuteDescription = DefaultStrings.WIZ_TEXT_IN_PROGRESS;
        public const int MenuTextCalibrate = DefaultStrings.WIZ_TEXT_CALIBRATION;
        public const int WizardDescriptionForCalibration = DefaultStrings.WIZ_TEXT_CALIBRATION_DESC;
        public const int WizardNextSteps = DefaultStrings.WIZ_TEXT_FINISH;
        public const int WizardDescriptionForFinish = DefaultStrings.WIZ_TEXT_FINISH_DESC;
    }

    /// <summary>
    /// Text ids of the ObserveUI offline test wizard, the same texts as the Diagnosis test wizard.
    /// </summary>
    internal static class DtmTextConstants
    {
        internal enum Observe
        {
            OfflineTestPropertyViewTitle = DefaultStrings.WIZ_TEXT_TEST_INPUT,
            OfflineTestPropertyViewDescription = DefaultStrings.WIZ_TEXT_TEST_INPUT_DESC,
            ExecuteOfflineTestViewTitle = DefaultStrings.WIZ_TEXT_TEST_EXECUTE,
            InitializeLabel = DefaultStrings.WIZ_TEXT_TEST_DESC,
            ExecuteButtonLabel = DefaultStrings.WIZ_TEXT_TEST,
            ExecuteDescription = DefaultStrings.WIZ_TEXT_IN_PROGRESS,
            ReadTestDataViewTitle = DefaultStrings.WIZ_TEXT_TEST_RESULTS,
            ReadTestDataViewDescription = DefaultStrings.WIZ_TEXT_TEST_FINISH_DESC,
        }
    }
}
