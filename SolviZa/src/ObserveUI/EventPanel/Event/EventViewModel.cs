using SydaRio.DtmManager.DtmUi.ViewModel;

namespace SolviZa.ObserveUI.EventPanel.Event
{
    /// <summary>
    /// A ViewModel represents the data associated with your UI, and external entities with
    /// which it needs to interact.  It does NOT have dependencies on the host, and should be
    /// updatable using completely separate means than the DTM UI that the end user deals with.
    /// </summary>
    public class EventViewModel : ControlViewModel
    {
        private string _event;
        /// <summary>
        /// Every change raises a property change that EventPanelUi parses into grid rows. Setting
        /// the same text again may not raise it.
        /// </summary>
        public string Event
        {
            get { return _event; }
            set { SetProperty(ref _event, value, PropertyNames.Event); }
        }
		
        public static class PropertyNames
        {
            public const string Event = "Event";
        }
    }
}
