using System;
using SydaRio.DtmManager.DtmUi.ViewModel;

namespace SolviZa.ObserveUI.EventPanel
{
    // A ViewModel represents the data associated with your UI, and external entities with
    // which it needs to interact.  It does NOT have dependencies on the host, and should be
    // updatable using completely separate means than the DTM UI that the end user deals with.
    public class EventPanelViewModel : ApplicationViewViewModel
    {
        /// <summary>
        /// Estimates when an event happened by going back from now by total operating time minus
        /// event time, both in seconds. With 10000 and 6400 the result is one hour before now. An
        /// event time of 0 gives "--".
        /// </summary>
        public string GetTimeStamp(int totaloperationtime, int eventtime)
        {
            if(eventtime==0)
                return "--";

            DateTime eventTimeStamp = DateTime.Now;
            TimeSpan timepassed = TimeSpan.FromSeconds(totaloperationtime - eventtime);
            eventTimeStamp = eventTimeStamp.Subtract(timepassed);

            // Uses the current culture's date and time format.
            return eventTimeStamp.ToString();
        }

        /// <summary>
        /// Retrieves the DTM UI view model by traversing to the highest parent in the tree
        /// </summary>
        public DtmUiViewModel GrandParent
        {
            get
            { 
                ViewModelElement element = Parent;
                while (element.Parent != null)
                    element = element.Parent;
                return element as DtmUiViewModel;

            }

        }
    }
}
