using SolviZa.DtmIntegration.Mapping;
using SolviZa.DtmIntegration.XmlEntities;
using SolviZa.ParameterizeUI.TimestampControl;

namespace SolviZa.DiagnosisUI.EventPanel
{
    /// <summary>
    /// Create a context for this layout and a ViewModel for this application
    /// view and map all instances of controls to this ViewModel.
    /// </summary>
    class EventPanelMapper : ApplicationViewDataMapper<EventPanelInfo, EventPanelViewModel>
    {
        /// <summary>
        /// Forwards the view model mapper to the base class, which uses it when mapping the child
        /// controls of this view.
        /// </summary>
        public EventPanelMapper(ViewModelMapper viewModelMapper)
            : base(viewModelMapper)
        {
        }

        public override EventPanelViewModel CreateViewModel(EventPanelInfo layoutInfo, ApplicationAreaInfo applicationAreaInfo)
        {
            // The view id is later parsed as an integer by the panel, and ids above 500 hide the
            // class column, so it must be numeric.
            var viewModel = new EventPanelViewModel()
                                {
                                    ApplicationViewId = layoutInfo.ViewId,
                                    HelpContextId = layoutInfo.HelpContextId,
                                    Label = layoutInfo.Label
                                };

            // Control view models are mapped after the view model exists so they can be attached
            // to it as children.
            MapFdtControls(viewModel, layoutInfo, applicationAreaInfo);
            return viewModel;
        }
    }
}
