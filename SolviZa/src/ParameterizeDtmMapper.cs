/*
 * Adds this application's custom controls to the shared view-model mapper. The registration
 * override keeps the base registrations and then adds eight pairings. Each pairing ties a control
 * info type and ControlDataInfo to the view model that its mapper builds. The constructor only
 * passes the view model and text resources on to the base.
 */
using SolviZa.DtmIntegration.Mapping;
using SydaRio.DtmManager.DtmUi.ViewModel;
using SolviZa.DtmIntegration.XmlEntities;
using SolviZa.StatusBitControl;
using SolviZa.ParameterizeUI.ProgressControl;
using SolviZa.ParameterizeUI.DatePickerControl;
using SolviZa.ParameterizeUI.TimestampControl;
using SolviZa.Wizard.WizardStepControl;
using SolviZa.ParameterizeUI.PositionInfoControl;
using SolviZa.ParameterizeUI.PerformanceControl;
using SolviZa.ParameterizeUI.SignalModificationControl;

namespace SolviZa
{
    internal class ParameterizeDtmMapper : ViewModelMapper
    {
        public ParameterizeDtmMapper(DtmUiViewModel viewModel, DtmIntegration.TextResources textResources)
            : base(viewModel, textResources)
        {
        }
        
        /// <summary>
        /// This override adds nothing of its own and only calls the base, so the base's application
        /// view registrations stay as they are.
        /// </summary>
        protected override void RegisterApplicationViewMappers()
        {
            base.RegisterApplicationViewMappers();
        }

        protected override void RegisterControlMappers()
        {
            // The base registrations run first, so the built-in mappers are in place before the
            // custom ones below are added.
            base.RegisterControlMappers();
            ControlMappers.AddControlMapper<StatusBitControlInfo, ControlDataInfo, StatusBitControlViewModel>(new StatusBitControlViewModelMapper());
            // The performance and position info mappers are the only two here that receive the
            // text resources.
            ControlMappers.AddControlMapper<PerformanceControlInfo, ControlDataInfo, PerformanceControlViewModel>(new PerformanceControlViewModelMapper(TextResources));
            ControlMappers.AddControlMapper<PositionInfoControlInfo, ControlDataInfo, PositionInfoControlViewModel>(new PositionInfoControlViewModelMapper(TextResources));
            ControlMappers.AddControlMapper<ProgressControlInfo, ControlDataInfo, ProgressControlViewModel>(new ProgressControlMapper());
            ControlMappers.AddControlMapper<DatePickerInfo, ControlDataInfo, DatePickerViewModel>(new DatePickerMapper());
            ControlMappers.AddControlMapper<WizardStepControlInfo, ControlDataInfo, WizardStepControlViewModel>(new WizardStepControlViewModelMapper());
            ControlMappers.AddControlMapper<SignalModificationInfo, ControlDataInfo, SignalModificationViewModel>(new SignalModificationMapper());
            ControlMappers.AddControlMapper<TimestampControlInfo, ControlDataInfo, TimestampControlViewModel>(new TimestampControlViewModelMapper());
        }
    }
}
