/*
 * Builds the monitor panel's view model from its layout entry. The view id, help context and label
 * are copied first, then the base class's MapFdtControls fills in the panel's controls using the
 * application area info.
 */
using SydaRio.DtmManager.DtmUi.ViewModel;

using SolviZa.DtmIntegration.Mapping;
using SolviZa.DtmIntegration.XmlEntities;
using SolviZa.DtmIntegration;

namespace SolviZa.ObserveUI.MonitorPanel
{
    class MonitorPanelMapper : ApplicationViewDataMapper<MonitorPanelInfo, MonitorPanelViewModel>
    {
        /// <summary>
        /// The ViewModelMapper is passed straight to the base class.
        /// </summary>
        public MonitorPanelMapper(ViewModelMapper viewModelMapper)
            : base(viewModelMapper)
        {
        }

        #region Implementation of abstract ApplicationViewDataMapper<MonitorPanelInfo, MonitorPanelViewModel>

        public override MonitorPanelViewModel CreateViewModel(MonitorPanelInfo layoutInfo, ApplicationAreaInfo applicationAreaInfo)
        {
            MonitorPanelViewModel viewModel = 
                new MonitorPanelViewModel 
                {
                    ApplicationViewId = layoutInfo.ViewId,
                    HelpContextId = layoutInfo.HelpContextId,
                    Label = layoutInfo.Label
                };

            MapFdtControls(viewModel, layoutInfo, applicationAreaInfo);

            return viewModel;
        }

        #endregion
    }
}
