/*
 * Extends the shared view-model mapper with the diagnosis screens by registering which mapper
 * turns each panel or control description into its view model. Both overrides keep the base
 * class's registrations and then add the diagnosis pairs. Each pair is keyed by an info type, plus
 * ControlDataInfo for controls, and names the view-model type it yields. Mappers that produce
 * display text receive the inherited TextResources, while the two panel mappers receive this
 * mapper instance itself.
 */
using SydaRio.DtmManager.DtmUi.ViewModel;
using SolviZa.DiagnosisUI.EventPanel;
using SolviZa.DiagnosisUI.EventPanel.Event;
using SolviZa.DiagnosisUI.GenericGraphControl;
using SolviZa.DiagnosisUI.HistogramControl;
using SolviZa.DiagnosisUI.MonitorPanel;
using SolviZa.DiagnosisUI.MonitorPanel.GraphControl;
using SolviZa.DiagnosisUI.OfflineTestGraphControl;
using SolviZa.DiagnosisUI.OfflineTestParametersControl;
using SolviZa.DiagnosisUI.OnlineSignatureControl;
using SolviZa.DiagnosisUI.OnlineValveSignatureControl;
using SolviZa.DiagnosisUI.TrendControl;
using SolviZa.DiagnosisUI.TrendGraphControl;
using SolviZa.DtmIntegration;
using SolviZa.DtmIntegration.Mapping;
using SolviZa.DtmIntegration.XmlEntities;
using SolviZa.ParameterizeUI.DatePickerControl;
using SolviZa.ParameterizeUI.PerformanceControl;
using SolviZa.ParameterizeUI.PositionInfoControl;
using SolviZa.ParameterizeUI.ProgressControl;
using SolviZa.ParameterizeUI.TimestampControl;
using SolviZa.Wizard.WizardStepControl;

namespace SolviZa.DiagnosisUI
{
    internal class DiagnosisDtmMapper : ViewModelMapper
    {
        /// <summary>
        /// Passes both arguments unchanged to the base; the TextResources property used by the
        /// registrations below is inherited from there.
        /// </summary>
        public DiagnosisDtmMapper(DtmUiViewModel viewModel, TextResources textResources) : base(viewModel, textResources)
        {
        }

        protected override void RegisterApplicationViewMappers()
        {
            // Runs first so the generic application-view mappers are registered before the
            // diagnosis panels; leaving it out would drop the base registrations.
            base.RegisterApplicationViewMappers();

            // Panel mappers get this mapper rather than text resources, tying them to the same
            // instance that holds the control registrations.
            ApplicationViewMappers.AddApplicationViewMapper<MonitorPanelInfo, MonitorPanelViewModel>(new MonitorPanelMapper(this));
            ApplicationViewMappers.AddApplicationViewMapper<EventPanelInfo, EventPanelViewModel>(new EventPanelMapper(this));
        }

        protected override void RegisterControlMappers()
        {
            // Same order as above: base control mappers first, then the diagnosis and
            // parameterization controls.
            base.RegisterControlMappers();

            // The graph and its curves have separate registrations, one mapper for the graph
            // control and one for each curve.
            ControlMappers.AddControlMapper<GraphControlInfo, ControlDataInfo, GraphControlViewModel>(new GraphControlMapper());
            ControlMappers.AddControlMapper<CurveInfo, ControlDataInfo, CurveViewModel>(new CurveMapper());

            // Events get the text resources, the same as the other mappers that are given
            // TextResources below.
            ControlMappers.AddControlMapper<EventInfo, ControlDataInfo, EventViewModel>(new EventMapper(TextResources));

            ControlMappers.AddControlMapper<PerformanceControlInfo, ControlDataInfo, PerformanceControlViewModel>(new PerformanceControlViewModelMapper(TextResources));
            ControlMappers.AddControlMapper<PositionInfoControlInfo, ControlDataInfo, PositionInfoControlViewModel>(new PositionInfoControlViewModelMapper(TextResources));
            ControlMappers.AddControlMapper<TrendInfo, ControlDataInfo, TrendViewModel>(new TrendMapper());
            ControlMappers.AddControlMapper<TrendGraphInfo, ControlDataInfo, TrendGraphViewModel>(new TrendGraphMapper());
            ControlMappers.AddControlMapper<HistogramInfo, ControlDataInfo, HistogramViewModel>(new HistogramMapper());
            ControlMappers.AddControlMapper<OnlineSignatureInfo, ControlDataInfo, OnlineSignatureViewModel>(new OnlineSignatureMapper());
            ControlMappers.AddControlMapper<OnlineValveSignatureInfo, ControlDataInfo, OnlineValveSignatureViewModel>(new OnlineValveSignatureMapper());
            ControlMappers.AddControlMapper<ProgressControlInfo, ControlDataInfo, ProgressControlViewModel>(new ProgressControlMapper());
            ControlMappers.AddControlMapper<WizardStepControlInfo, ControlDataInfo, WizardStepControlViewModel>(new WizardStepControlViewModelMapper());
            ControlMappers.AddControlMapper<OfflineTestParametersInfo, ControlDataInfo, OfflineTestParametersViewModel>(new OfflineTestParametersMapper(TextResources));
            // The generic graph mapper is created with the same three type arguments as its
            // registration key.
            ControlMappers.AddControlMapper<GenericGraphInfo, ControlDataInfo, GenericGraphViewModel>(new GenericGraphMapper<GenericGraphInfo, ControlDataInfo, GenericGraphViewModel>());
            ControlMappers.AddControlMapper<OfflineTestGraphInfo, ControlDataInfo, OfflineTestGraphViewModel>(new OfflineTestGraphMapper(TextResources));

            // The timestamp and date-picker controls from the parameterization UI are registered
            // here too, with mappers built without arguments.
            ControlMappers.AddControlMapper<TimestampControlInfo, ControlDataInfo, TimestampControlViewModel>(new TimestampControlViewModelMapper());
            ControlMappers.AddControlMapper<DatePickerInfo, ControlDataInfo, DatePickerViewModel>(new DatePickerMapper());
        }
    }
}
