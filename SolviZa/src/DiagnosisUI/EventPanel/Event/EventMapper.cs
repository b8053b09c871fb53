/*
 * Builds an event view model per layout entry and fills it from control data. The shared text
 * resources go to the model so the panel can translate headers and event texts.
 */
using System;
using System.Xml;
using SolviZa.DtmIntegration;
using SolviZa.DtmIntegration.Mapping;
using SolviZa.DtmIntegration.XmlEntities;


namespace SolviZa.DiagnosisUI.EventPanel.Event
{
    class EventMapper : ViewModelControlMapper<EventInfo, ControlDataInfo, EventViewModel>
    {
        TextResources TextResources;

        public EventMapper(TextResources tr)
        {
            this.TextResources = tr;
        }

        public override EventViewModel CreateViewModel(EventInfo layoutInfo)
        {
            var model = new EventViewModel(this.TextResources);
            MapLayoutAttributes(model, layoutInfo);
            
            return model;
        }

        public override void MapControlData(ControlDataInfo controlDataInfo, EventViewModel controlViewModel)
        {
            controlDataInfo.EnsureXAttributesExist();
            base.MapControlData(controlDataInfo, controlViewModel);
            // Exact, case-sensitive name match; with no such attribute Find returns null, and the
            // panel then uses the current time instead.
            string updateOADate = Array.Find(controlDataInfo.XAttributes,
                delegate(XmlAttribute attr)
                {
                    return attr.Name.Equals("updateOADate");

                })?.Value;

            // Set before Event, because the panel rebuilds its grid when Event changes and reads
            // UpdateOADate at that moment.
            controlViewModel.UpdateOADate = updateOADate;
            controlViewModel.Event = controlDataInfo.Value;

            if (controlDataInfo.Tag == "events")
            {
                controlViewModel.UpdateOADate = updateOADate;
                controlViewModel.Event = controlDataInfo.Value;
            }
        }
    }

}
