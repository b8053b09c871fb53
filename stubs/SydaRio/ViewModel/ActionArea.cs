// Stand-in for the SydaRio DtmManager UI framework, which is not here; written from its callers in
// SolviZa/VallaZa.

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace SydaRio.DtmManager.DtmUi.ViewModel
{
    /// <summary>
    /// The standard buttons of the action area. OK and Ok are one button spelled two ways by the
    /// callers (ParameterizeDtmUi writes OK, DiagnosisDtmUi and TestView read Ok).
    /// </summary>
    public enum StandardActionButtonId
    {
        OK,
        Ok = OK,
        Cancel,
        Apply,
        Close,
    }

    /// <summary>A button of the action area.</summary>
    public class ActionAreaButtonViewModel : ViewModelElement
    {
        private string _text;
        private bool _enabled = true;

        public string Text
        {
            get { return _text; }
            set { SetProperty(ref _text, value); }
        }

        public bool Enabled
        {
            get { return _enabled; }
            set { SetProperty(ref _enabled, value); }
        }
    }

    public class ActionAreaStandardButtonViewModel : ActionAreaButtonViewModel
    {
        private StandardActionButtonId _buttonId;

        public ActionAreaStandardButtonViewModel()
        {
        }

        public StandardActionButtonId ButtonId
        {
            get { return _buttonId; }
            set { SetProperty(ref _buttonId, value); }
        }
    }

    /// <summary>A DTM-specific button; State is handed back when it is pressed.</summary>
    public class ActionAreaCustomButtonViewModel : ActionAreaButtonViewModel
    {
        private object _state;

        public ActionAreaCustomButtonViewModel()
        {
        }

        public object State
        {
            get { return _state; }
            set { SetProperty(ref _state, value); }
        }
    }

    /// <summary>
    /// The buttons at the bottom of the DTM UI: custom buttons, standard buttons and Help.
    /// </summary>
    public class ActionAreaViewModel : ViewModelElement
    {
        private ReadOnlyCollection<ActionAreaStandardButtonViewModel> _standardButtons = new List<ActionAreaStandardButtonViewModel>().AsReadOnly();
        private ReadOnlyCollection<ActionAreaCustomButtonViewModel> _customButtons = new List<ActionAreaCustomButtonViewModel>().AsReadOnly();
        private bool _showHelpButton;

        public ActionAreaViewModel()
        {
        }

        public event EventHandler<StandardButtonActivatedEventArgs> StandardButtonActivated;

        public event EventHandler<CustomButtonActivatedEventArgs> CustomButtonActivated;

        public ReadOnlyCollection<ActionAreaStandardButtonViewModel> StandardButtons
        {
            get { return _standardButtons; }
        }

        public ReadOnlyCollection<ActionAreaCustomButtonViewModel> CustomButtons
        {
            get { return _customButtons; }
        }

        public bool ShowHelpButton
        {
            get { return _showHelpButton; }
            set { SetProperty(ref _showHelpButton, value); }
        }

        public void SetStandardButtons(IEnumerable<ActionAreaStandardButtonViewModel> buttons)
        {
            _standardButtons = Adopt(buttons);
            InvokePropertyChanged("StandardButtons");
        }

        public void SetCustomButtons(IEnumerable<ActionAreaCustomButtonViewModel> buttons)
        {
            _customButtons = Adopt(buttons);
            InvokePropertyChanged("CustomButtons");
        }

        /// <summary>Called by the action area when a button is pressed; disabled buttons do nothing.</summary>
        internal void Activate(ActionAreaButtonViewModel button)
        {
            if (button == null || !button.Enabled)
            {
                return;
            }
            ActionAreaStandardButtonViewModel standard = button as ActionAreaStandardButtonViewModel;
            if (standard != null)
            {
                EventHandler<StandardButtonActivatedEventArgs> handler = StandardButtonActivated;
                if (handler != null)
                {
                    handler(this, new StandardButtonActivatedEventArgs(standard.ButtonId));
                }
                return;
            }
            ActionAreaCustomButtonViewModel custom = button as ActionAreaCustomButtonViewModel;
            if (custom != null)
            {
                EventHandler<CustomButtonActivatedEventArgs> handler = CustomButtonActivated;
                if (handler != null)
                {
                    handler(this, new CustomButtonActivatedEventArgs(custom.State));
                }
            }
        }

        /// <summary>
        /// Called by the action area's Help button: the root asks for help on the current view.
        /// </summary>
        internal void RequestHelp()
        {
            DtmUiViewModel root = Root as DtmUiViewModel;
            if (root != null)
            {
                root.RequestHelpForCurrentView();
            }
        }
    }

    public class StandardButtonActivatedEventArgs : EventArgs
    {
        public StandardButtonActivatedEventArgs(StandardActionButtonId id)
        {
            Id = id;
        }

        public StandardActionButtonId Id { get; private set; }
    }

    public class CustomButtonActivatedEventArgs : EventArgs
    {
        public CustomButtonActivatedEventArgs(object state)
        {
            State = state;
        }

        public object State { get; private set; }
    }
}
