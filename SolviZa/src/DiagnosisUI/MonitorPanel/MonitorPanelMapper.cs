/*
 * Builds a MonitorPanelViewModel from the monitor panel's layout description and the application
 * area it belongs to. It copies the view id, help context id and label into a new view model. It
 * then passes the view model, the layout and the area to MapFdtControls from the base mapper.
 */
using SolviZa.DtmIntegration.Mapping;
using SolviZa.DtmIntegration.XmlEntities;

namespace SolviZa.DiagnosisUI.MonitorPanel
{
    class MonitorPanelMapper : ApplicationViewDataMapper<MonitorPanelInfo, MonitorPanelViewModel>
    {
        public MonitorPanelMapper(ViewModelMapper viewModelMapper)
            : base(viewModelMapper)
        {
        }

        public override MonitorPanelViewModel CreateViewModel(MonitorPanelInfo layoutInfo, ApplicationAreaInfo applicationAreaInfo)
        {
            MonitorPanelViewModel viewModel = new MonitorPanelViewModel
                                                                  {
                                                                      ApplicationViewId = layoutInfo.ViewId,
                                                                      HelpContextId = layoutInfo.HelpContextId,
                                                                      Label = layoutInfo.Label
                                                                  };
            MapFdtControls(viewModel, layoutInfo, applicationAreaInfo);

            return viewModel;
        }
    }
}
