/*
 * Navigation element view model that adds a connection state. Setting it raises change
 * notification through SetProperty. PropertyNames hides the base class's nested class and adds the
 * ConnState name.
 */
using SolviZa.DtmIntegration.XmlEntities;

namespace SydaRio.DtmManager.DtmUi.ViewModel
{
    public class MyNavigationElementViewModel : NavigationElementViewModel
    {
        private EntryInfo.ConnStateType _connState;
        /// <summary>
        /// ParameterizeDtmController reads this to sort root elements into online and offline
        /// lists.
        /// </summary>
        public EntryInfo.ConnStateType ConnState
        {
            get { return _connState; }
            set { SetProperty(ref _connState, value, nameof(ConnState)); }
        }

        public MyNavigationElementViewModel() : base()
        { }

        public new static class PropertyNames
        {
            public const string ApplicationViewId = "ApplicationViewId";
            public const string ChildItems = "ChildItems";
            public const string Label = "Label";
            public const string State = "State";
            public const string ConnState = "ConnState";
        }
    }
}
