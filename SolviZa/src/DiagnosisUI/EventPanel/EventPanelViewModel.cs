using System;
using SydaRio.DtmManager.DtmUi.ViewModel;

namespace SolviZa.DiagnosisUI.EventPanel
{
    public class EventPanelViewModel : ApplicationViewViewModel
    {
        /// <summary>
        /// Gets a time stamp.
        /// </summary>
        /// <param name="updatedTime">Time of the last update.</param>
        /// <param name="totalOperationTime">Total operation time of device.</param>
        /// <param name="eventTime">Event's operation time.</param>
        /// <returns>
        /// update time: Updated time stamp value
        /// </returns>
        public String GetTimeStamp(DateTime updatedTime, int totalOperationTime, int eventTime)
        {
            // An operation time of zero has no estimable date, so a placeholder is shown instead.
            if (eventTime == 0)
            {
                return "--";
            }

            DateTime tempUpdateTime = updatedTime;
            // The event happened (total - event) seconds before the update, e.g. total 7200 and
            // event 3600 give a date one hour before the update time.
            TimeSpan timeSpan = TimeSpan.FromSeconds(totalOperationTime - eventTime);

            tempUpdateTime = tempUpdateTime.Subtract(timeSpan);

            // Formatted with the current culture, so the text differs between machines.
            return tempUpdateTime.ToString();
        }

        /// <summary>
        /// Gets the view model element's root.
        /// The root will be DtmUiViewModel if navigation has been correctly built
        /// </summary>
        /// <value>The grand parent.</value>
        public DtmUiViewModel GrandParent
        {
            // Walks the Parent chain to the top; returns null when the top is not a
            // DtmUiViewModel, and throws if Parent itself is null.
            get {
                var root = Parent;

                while (root.Parent != null)
                {
                    root = root.Parent;
                }

                return root as DtmUiViewModel;
                }
        }
    }

}
