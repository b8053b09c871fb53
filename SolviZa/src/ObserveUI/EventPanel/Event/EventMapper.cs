using SolviZa.DtmIntegration.Mapping;
using SolviZa.DtmIntegration.XmlEntities;

namespace SolviZa.ObserveUI.EventPanel.Event
{
    /// <summary>
    /// A mapper converts data from the XXXInfo class to the XXXViewModel class, and maps both
    /// layout and data.  If your control contains a ControlDataInfo (as most will), you can
    /// subclass ViewModelControlMapper to get most of your data mapping completed with no work.
    /// </summary>
    internal class EventMapper : ViewModelControlMapper<EventInfo, ControlDataInfo, EventViewModel>
    {
        #region Overrides

        public override EventViewModel CreateViewModel(EventInfo layoutInfo)
        {
            EventViewModel viewModel = new EventViewModel();
            MapLayoutAttributes(viewModel, layoutInfo);

            return viewModel;
        }

        /// <summary>
        /// Copies the control value text into Event so that EventPanelUi can parse it.
        /// </summary>
        public override void MapControlData(ControlDataInfo controlDataInfo,
            EventViewModel controlViewModel)
        {
            base.MapControlData(controlDataInfo, controlViewModel);

              controlViewModel.Event = controlDataInfo.Value;

               // The base assignment above already sets Event for every tag, so this adds nothing
               // for "events".
               if (controlDataInfo.Tag == "events")
               controlViewModel.Event = controlDataInfo.Value;
            

        }
        #endregion
    }
}
