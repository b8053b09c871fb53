/*
 * Extends the base view-model mapper so that, after the base registrations, eight
 * application-specific control kinds are each bound to a mapper. Each mapper is keyed by the
 * control's layout info type, the shared ControlDataInfo data type and the view model it produces.
 * The constructor only forwards the view model and text resources to the base, and those text
 * resources are later handed to the performance and position-info mappers.
 */
using SolviZa.DtmIntegration;
using SolviZa.DtmIntegration.Mapping;
using SolviZa.ParameterizeUI.ProgressControl;
using SolviZa.ParameterizeUI.SignalModificationControl;
using SolviZa.ParameterizeUI.StampControl;
using SolviZa.ParameterizeUI.TimestampControl;
using SolviZa.ParameterizeUI.PositionInfoControl;
using SydaRio.DtmManager.DtmUi.ViewModel;
using SolviZa.DtmIntegration.XmlEntities;
using SolviZa.ParameterizeUI.PerformanceControl;
using SolviZa.StatusBitControl;
using SolviZa.Wizard.WizardStepControl;

namespace SolviZa
{
    internal class MyViewModelMapper : ViewModelMapper
    {     public MyViewModelMapper(DtmUiViewModel viewModel, TextResources textResources) :    base(viewModel, textResources)
        {}

        /// <summary>
        /// Adds no application views of its own; only the base registrations take effect.
        /// </summary>
        protected override void RegisterApplicationViewMappers()
        {
            base.RegisterApplicationViewMappers();
        }

        protected override void RegisterControlMappers()
        {
            // Base mappers are registered first, and the application controls are added on top of
            // that same collection.
            base.RegisterControlMappers();
            ControlMappers.AddControlMapper<StatusBitControlInfo, ControlDataInfo, StatusBitControlViewModel>(
                new StatusBitControlViewModelMapper());
            ControlMappers.AddControlMapper<PerformanceControlInfo, ControlDataInfo, PerformanceControlViewModel>(
                new PerformanceControlViewModelMapper(TextResources));
            ControlMappers.AddControlMapper<PositionInfoControlInfo, ControlDataInfo, PositionInfoControlViewModel>(
                new PositionInfoControlViewModelMapper(TextResources));
            ControlMappers.AddControlMapper<ProgressControlInfo, ControlDataInfo, ProgressControlViewModel>(
                new ProgressControlMapper());
            ControlMappers.AddControlMapper<StampInfo, ControlDataInfo, StampViewModel>(
                new StampMapper());
            ControlMappers.AddControlMapper<WizardStepControlInfo, ControlDataInfo, WizardStepControlViewModel>(
                new WizardStepControlViewModelMapper());
            ControlMappers.AddControlMapper<SignalModificationInfo, ControlDataInfo, SignalModificationViewModel>(
                new SignalModificationMapper());
            ControlMappers.AddControlMapper<TimestampControlInfo, ControlDataInfo, TimestampControlViewModel>(
                new TimestampControlViewModelMapper());
        }
    }
}
