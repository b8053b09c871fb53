// Stand-in for the SydaRio DtmManager UI framework, which is not here; written from its callers in
// SolviZa/VallaZa.

using System;
using System.Linq;

namespace SydaRio.DtmManager.DtmUi.ViewModel
{
    /// <summary>
    /// Root view model of a DTM UI: the areas, the help provider and the log service.
    /// Replacing an area raises PropertyChanging, then PropertyChanged, with the property name.
    /// AutoNavigate: activating a navigation element shows its view (CurrentViewId).
    /// AutoSetStatusAreaState: StatusArea.ParameterState follows the parameter controls
    /// (Error when one is invalid, else Difference when one is modified, else Saved).
    /// </summary>
    public class DtmUiViewModel : ViewModelElement
    {
        private readonly OnlineHelpProviderViewModel _helpProvider = new OnlineHelpProviderViewModel();
        private ApplicationAreaViewModel _applicationArea;
        private NavigationViewModel _navigation;
        private ActionAreaViewModel _actionArea;
        private StatusAreaViewModel _statusArea;
        private IdentificationAreaViewModel _identificationArea;
        private LogService _logService;
        private bool _autoNavigate;
        private bool _autoSetNavigationElementStates;
        private bool _autoSetStatusAreaState;
        private bool _privateDialogEnabled;

        public DtmUiViewModel()
        {
        }

        /// <summary>Raised when a button or image control in a view is clicked.</summary>
        public event EventHandler<ActionControlClickedEventArgs> ActionControlClicked;

        public OnlineHelpProviderViewModel HelpProvider
        {
            get { return _helpProvider; }
        }

        public ApplicationAreaViewModel ApplicationArea
        {
            get { return _applicationArea; }
            set
            {
                if (SetChildProperty(ref _applicationArea, value))
                {
                    OnParameterStateInputChanged();
                }
            }
        }

        public NavigationViewModel Navigation
        {
            get { return _navigation; }
            set { SetChildProperty(ref _navigation, value); }
        }

        public ActionAreaViewModel ActionArea
        {
            get { return _actionArea; }
            set { SetChildProperty(ref _actionArea, value); }
        }

        public StatusAreaViewModel StatusArea
        {
            get { return _statusArea; }
            set
            {
                if (SetChildProperty(ref _statusArea, value))
                {
                    OnParameterStateInputChanged();
                }
            }
        }

        public IdentificationAreaViewModel IdentificationArea
        {
            get { return _identificationArea; }
            set { SetChildProperty(ref _identificationArea, value); }
        }

        public LogService LogService
        {
            get { return _logService; }
            set { SetProperty(ref _logService, value); }
        }

        public bool AutoNavigate
        {
            get { return _autoNavigate; }
            set { SetProperty(ref _autoNavigate, value); }
        }

        /// <summary>
        /// Kept for the callers; the navigation elements of this stand-in have no state of their
        /// own to set.
        /// </summary>
        public bool AutoSetNavigationElementStates
        {
            get { return _autoSetNavigationElementStates; }
            set { SetProperty(ref _autoSetNavigationElementStates, value); }
        }

        public bool AutoSetStatusAreaState
        {
            get { return _autoSetStatusAreaState; }
            set
            {
                if (SetProperty(ref _autoSetStatusAreaState, value))
                {
                    OnParameterStateInputChanged();
                }
            }
        }

        public bool PrivateDialogEnabled
        {
            get { return _privateDialogEnabled; }
            set { SetProperty(ref _privateDialogEnabled, value); }
        }

        internal void OnActionControlClicked(ActionControlClickedEventArgs e)
        {
            EventHandler<ActionControlClickedEventArgs> handler = ActionControlClicked;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        internal void OnNavigationElementActivated(NavigationElementViewModel element)
        {
            if (_autoNavigate && _applicationArea != null && !string.IsNullOrEmpty(element.ApplicationViewId))
            {
                _applicationArea.CurrentViewId = element.ApplicationViewId;
            }
        }

        /// <summary>Asks for help on the view shown (its HelpContextId, null when it has none).</summary>
        internal void RequestHelpForCurrentView()
        {
            string helpContextId = null;
            if (_applicationArea != null)
            {
                ApplicationViewBaseViewModel view = _applicationArea.CurrentView;
                if (view != null)
                {
                    helpContextId = view.HelpContextId;
                }
            }
            _helpProvider.RequestHelp(helpContextId);
        }

        /// <summary>A parameter control's Modified or Valid changed, or the controls changed.</summary>
        internal void OnParameterStateInputChanged()
        {
            if (!_autoSetStatusAreaState || _statusArea == null)
            {
                return;
            }
            ParameterControlViewModel[] parameters = _applicationArea == null
                ? new ParameterControlViewModel[0]
                : _applicationArea.AllControls().OfType<ParameterControlViewModel>().ToArray();
            if (parameters.Any(p => !p.Valid))
            {
                _statusArea.ParameterState = ParameterState.Error;
            }
            else if (parameters.Any(p => p.Modified))
            {
                _statusArea.ParameterState = ParameterState.Difference;
            }
            else
            {
                _statusArea.ParameterState = ParameterState.Saved;
            }
        }
    }

    /// <summary>Raises HelpRequest when the user asks for help.</summary>
    public class OnlineHelpProviderViewModel
    {
        public event EventHandler<OnlineHelpRequestedEventArgs> HelpRequest;

        internal void RequestHelp(string helpContextId)
        {
            EventHandler<OnlineHelpRequestedEventArgs> handler = HelpRequest;
            if (handler != null)
            {
                handler(this, new OnlineHelpRequestedEventArgs(helpContextId));
            }
        }
    }

    public class OnlineHelpRequestedEventArgs : EventArgs
    {
        public OnlineHelpRequestedEventArgs(string helpContextId)
        {
            HelpContextId = helpContextId;
        }

        public string HelpContextId { get; private set; }
    }
}
