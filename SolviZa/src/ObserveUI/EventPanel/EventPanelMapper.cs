using SolviZa.DtmIntegration.Mapping;
using SolviZa.DtmIntegration.XmlEntities;
using SydaRio.DtmManager.DtmUi.ViewModel;

namespace SolviZa.ObserveUI.EventPanel
{
    // A mapper converts data from the XXXInfo class to the XXXViewModel class, and maps both
    // layout and data.  If your layout contains a GenericViewInfo (as most will), you can
    // subclass ApplicationViewDataMapper to get the majority of your mapping completed with no work.
    // Most of the mapping boilerplate is provided for you by ApplicationViewDataMapper.

    internal class EventPanelMapper : ApplicationViewDataMapper<EventPanelInfo, EventPanelViewModel>
    {
        #region Ctor

        public EventPanelMapper(ViewModelMapper viewModelMapper)
            : base(viewModelMapper)
        {
        }
        #endregion

        #region Overrides

        public override EventPanelViewModel CreateViewModel(EventPanelInfo layoutInfo, ApplicationAreaInfo applicationAreaInfo)
        {
            // The view id, help context and label come straight from the layout.
            EventPanelViewModel viewModel = new EventPanelViewModel
            {
                ApplicationViewId = layoutInfo.ViewId,
                HelpContextId = layoutInfo.HelpContextId,
                Label = layoutInfo.Label
            };

            // Maps the child controls that EventPanelUi later finds by Tag.
            MapFdtControls(viewModel, layoutInfo, applicationAreaInfo);

            return viewModel;
        }
        #endregion
    }
}
