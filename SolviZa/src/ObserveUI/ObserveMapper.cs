/*
 * Extends the shared view-model mapper for the observe user interface by adding its own
 * registrations on top of the base ones. Each of the two overrides calls the base registration
 * first and then adds its entries. Application views (the monitor and event panels) get mappers
 * that are handed this instance. Each control mapper is keyed by a layout info type, the shared
 * ControlDataInfo data type and the view-model type it produces. The base class decides when these
 * overrides run and how the registered mappers are looked up later.
 */
using SydaRio.DtmManager.DtmUi.ViewModel;
using SolviZa.ParameterizeUI.PerformanceControl;
using SolviZa.ObserveUI.MonitorPanel;
using SolviZa.ObserveUI.MonitorPanel.GraphControl;
using SolviZa.ObserveUI.EventPanel;
using SolviZa.ObserveUI.EventPanel.Event;
using SolviZa.ParameterizeUI.PositionInfoControl;
using SolviZa.Wizard.WizardStepControl;
using SolviZa.ObserveUI.TrendControl;
using SolviZa.ObserveUI.TrendGraphControl;
using SolviZa.ObserveUI.HistogramControl;
using SolviZa.ObserveUI.OnlineSignatureControl;
using SolviZa.ObserveUI.OfflineTestParametersControl;
using SolviZa.ParameterizeUI.ProgressControl;
using SolviZa.ObserveUI.GenericGraphControl;
using SolviZa.ObserveUI.OnlineValveSignatureControl;
using SolviZa.ParameterizeUI.TimestampControl;
using SolviZa.ParameterizeUI;
using SolviZa.ParameterizeUI.StampControl;



namespace SolviZa.ObserveUI
{
    /// <summary>
    /// Holds no state of its own; everything it adds to the base mapper comes from the two
    /// registration overrides.
    /// </summary>
    internal class ObserveMapper : SolviZa.DtmIntegration.Mapping.ViewModelMapper
    {
        /// <summary>
        /// Both arguments go unchanged to the base class; the TextResources read in
        /// RegisterControlMappers is taken back from there.
        /// </summary>
        public ObserveMapper(DtmUiViewModel viewModel, SolviZa.DtmIntegration.TextResources textResources)
            : base(viewModel, textResources)
        { }

        protected override void RegisterApplicationViewMappers() {
            // The base registrations are added before the observe-specific ones, so
            // ApplicationViewMappers ends up holding both sets.
            base.RegisterApplicationViewMappers();
            // The panel mappers are given this instance, while the control mappers below are built
            // without a reference to it.
            this.ApplicationViewMappers.AddApplicationViewMapper<MonitorPanelInfo, MonitorPanelViewModel>(new MonitorPanelMapper(this));
            this.ApplicationViewMappers.AddApplicationViewMapper<EventPanelInfo, EventPanelViewModel>(new EventPanelMapper(this));
        }

        protected override void RegisterControlMappers() {
            // As with the application views, the inherited control mappers are registered before
            // the ones added here.
            base.RegisterControlMappers();
            this.ControlMappers.AddControlMapper<GraphControlInfo, DtmIntegration.XmlEntities.ControlDataInfo, GraphControlViewModel>(new GraphControlMapper());
            this.ControlMappers.AddControlMapper<CurveInfo, DtmIntegration.XmlEntities.ControlDataInfo, CurveViewModel>(new CurveMapper());
            this.ControlMappers.AddControlMapper<EventInfo, DtmIntegration.XmlEntities.ControlDataInfo, EventViewModel>(new EventMapper());
            // Only the performance and position-info mappers receive TextResources; every other
            // control mapper in this list is built with no arguments.
            this.ControlMappers.AddControlMapper<PerformanceControlInfo, DtmIntegration.XmlEntities.ControlDataInfo, PerformanceControlViewModel>(new PerformanceControlViewModelMapper(TextResources));
            this.ControlMappers.AddControlMapper<PositionInfoControlInfo, DtmIntegration.XmlEntities.ControlDataInfo, PositionInfoControlViewModel>(new PositionInfoControlViewModelMapper(TextResources));
            this.ControlMappers.AddControlMapper<TrendInfo, DtmIntegration.XmlEntities.ControlDataInfo, TrendViewModel>(new TrendMapper());
            this.ControlMappers.AddControlMapper<TrendGraphInfo, DtmIntegration.XmlEntities.ControlDataInfo, TrendGraphViewModel>(new TrendGraphMapper());
            this.ControlMappers.AddControlMapper<HistogramInfo, DtmIntegration.XmlEntities.ControlDataInfo, HistogramViewModel>(new HistogramMapper());
            this.ControlMappers.AddControlMapper<OnlineSignatureInfo, DtmIntegration.XmlEntities.ControlDataInfo, OnlineSignatureViewModel>(new OnlineSignatureMapper());
            this.ControlMappers.AddControlMapper<OnlineValveSignatureInfo, DtmIntegration.XmlEntities.ControlDataInfo, OnlineValveSignatureViewModel>(new OnlineValveSignatureMapper());
            this.ControlMappers.AddControlMapper<ProgressControlInfo, DtmIntegration.XmlEntities.ControlDataInfo, ProgressControlViewModel>(new ProgressControlMapper());
            this.ControlMappers.AddControlMapper<WizardStepControlInfo, DtmIntegration.XmlEntities.ControlDataInfo, WizardStepControlViewModel>(new WizardStepControlViewModelMapper());
            this.ControlMappers.AddControlMapper<OfflineTestParametersInfo, DtmIntegration.XmlEntities.ControlDataInfo, OfflineTestParametersViewModel>(new OfflineTestParametersMapper());
            // GenericGraphMapper is itself generic, so its three type arguments are spelled out
            // again and have to match the ones used as the registration key.
            this.ControlMappers.AddControlMapper<GenericGraphInfo, DtmIntegration.XmlEntities.ControlDataInfo, GenericGraphViewModel>(new GenericGraphMapper<GenericGraphInfo, DtmIntegration.XmlEntities.ControlDataInfo, GenericGraphViewModel>());
            this.ControlMappers.AddControlMapper<TimestampControlInfo, DtmIntegration.XmlEntities.ControlDataInfo, TimestampControlViewModel>(new TimestampControlViewModelMapper());
            this.ControlMappers.AddControlMapper<StampInfo, DtmIntegration.XmlEntities.ControlDataInfo, StampViewModel>(new StampMapper());
        }
    }
}
