/*
 * Holds one event control's raw event string and its update timestamp, and raises a change
 * notification through SetProperty when either is assigned. The panel UI rebuilds its grid on the
 * Event notification.
 */
using System;
using SolviZa.DtmIntegration;
using SydaRio.DtmManager.DtmUi.ViewModel;


namespace SolviZa.DiagnosisUI.EventPanel.Event
{
    class EventViewModel : ControlViewModel
    {
        private string _event;
        private string _updateOADate;
        public TextResources TextResources;

        public EventViewModel(TextResources tr)
        {
            this.TextResources = tr;
        }

        public string Event
        {
            get { return _event; }
            set { SetProperty(ref _event, value, PropertyNames.Event); }
        }

        public string UpdateOADate
        {
            get { return _updateOADate; }
            set { SetProperty(ref _updateOADate, value, PropertyNames.UpdateOADate); }
        }
        /// <summary>
        /// Event must keep matching the literal the panel compares against.
        /// </summary>
        public static class PropertyNames
        {
            public const String Event = "Event";
            public const String UpdateOADate = "UpdateOADate";
        }

    }
}
