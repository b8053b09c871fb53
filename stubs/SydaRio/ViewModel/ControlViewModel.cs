// Stand-in for the SydaRio DtmManager UI framework, which is not here; written from its callers in
// SolviZa/VallaZa.

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;

namespace SydaRio.DtmManager.DtmUi.ViewModel
{
    /// <summary>
    /// A control in an application view: its tag, label, state and place in the view.
    /// LocationX/LocationY place it absolutely; when both are 0 the view puts it in the flow,
    /// where NewRow starts a new row.
    /// </summary>
    public class ControlViewModel : ViewModelElement
    {
        private string _tag;
        private string _label;
        private bool _enabled = true;
        private bool _visible = true;
        private bool _readOnly;
        private int _column;
        private int _locationX;
        private int _locationY;
        private bool _newRow = true;

        public string Tag
        {
            get { return _tag; }
            set { SetProperty(ref _tag, value); }
        }

        public string Label
        {
            get { return _label; }
            set { SetProperty(ref _label, value); }
        }

        public bool Enabled
        {
            get { return _enabled; }
            set { SetProperty(ref _enabled, value); }
        }

        public bool Visible
        {
            get { return _visible; }
            set { SetProperty(ref _visible, value); }
        }

        public bool ReadOnly
        {
            get { return _readOnly; }
            set { SetProperty(ref _readOnly, value); }
        }

        public int Column
        {
            get { return _column; }
            set { SetProperty(ref _column, value); }
        }

        public int LocationX
        {
            get { return _locationX; }
            set { SetProperty(ref _locationX, value); }
        }

        public int LocationY
        {
            get { return _locationY; }
            set { SetProperty(ref _locationY, value); }
        }

        public bool NewRow
        {
            get { return _newRow; }
            set { SetProperty(ref _newRow, value); }
        }

        /// <summary>
        /// Reports a click on an action control (button, image) to the root view model.
        /// </summary>
        internal void RaiseActionControlClicked(int actionId)
        {
            DtmUiViewModel root = Root as DtmUiViewModel;
            if (root != null)
            {
                root.OnActionControlClicked(new ActionControlClickedEventArgs(actionId, Tag));
            }
        }
    }

    /// <summary>
    /// A control holding a device parameter: its value as text both ways, unit, state flags and
    /// validation. Valid/ValidatorError follow the Validator whenever the value changes.
    /// </summary>
    public abstract class ParameterControlViewModel : ControlViewModel
    {
        private string _unit;
        private string _tooltip;
        private string _semanticError;
        private bool _modified;
        private bool _refreshing;
        private bool _available = true;
        private bool _enableIconTooltip;
        private int _labelLines = 1;
        private bool _valid = true;
        private string _validatorError = string.Empty;
        private IValidator _validator;

        public string Unit
        {
            get { return _unit; }
            set { SetProperty(ref _unit, value); }
        }

        public string Tooltip
        {
            get { return _tooltip; }
            set { SetProperty(ref _tooltip, value); }
        }

        public string SemanticError
        {
            get { return _semanticError; }
            set { SetProperty(ref _semanticError, value); }
        }

        public bool Modified
        {
            get { return _modified; }
            set
            {
                if (SetProperty(ref _modified, value))
                {
                    NotifyParameterStateInputChanged();
                }
            }
        }

        public bool Refreshing
        {
            get { return _refreshing; }
            set { SetProperty(ref _refreshing, value); }
        }

        public bool Available
        {
            get { return _available; }
            set { SetProperty(ref _available, value); }
        }

        public bool EnableIconTooltip
        {
            get { return _enableIconTooltip; }
            set { SetProperty(ref _enableIconTooltip, value); }
        }

        public int LabelLines
        {
            get { return _labelLines; }
            set { SetProperty(ref _labelLines, value); }
        }

        public bool Valid
        {
            get { return _valid; }
            set
            {
                if (SetProperty(ref _valid, value))
                {
                    NotifyParameterStateInputChanged();
                }
            }
        }

        public string ValidatorError
        {
            get { return _validatorError; }
            set { SetProperty(ref _validatorError, value); }
        }

        public IValidator Validator
        {
            get { return _validator; }
            set
            {
                if (SetProperty(ref _validator, value))
                {
                    Validate();
                }
            }
        }

        /// <summary>Sets the value from its text form (as sent by the DTM).</summary>
        public abstract void ApplyValueFromString(string value);

        /// <summary>Returns the value in its text form (as sent to the DTM).</summary>
        public abstract string ConvertValueToString();

        /// <summary>
        /// Checks the current value with the Validator and sets Valid and ValidatorError; without
        /// a validator every value is valid.
        /// </summary>
        internal void Validate()
        {
            string error = string.Empty;
            bool valid = _validator == null || _validator.Validate(ConvertValueToString(), out error);
            ValidatorError = valid ? string.Empty : error;
            Valid = valid;
        }

        private void NotifyParameterStateInputChanged()
        {
            DtmUiViewModel root = Root as DtmUiViewModel;
            if (root != null)
            {
                root.OnParameterStateInputChanged();
            }
        }
    }

    /// <summary>
    /// A parameter control with a typed value. The text form uses the invariant culture.
    /// </summary>
    public class TypedParameterControlViewModel<T> : ParameterControlViewModel
    {
        private T _value;

        /// <summary>
        /// Setting a new value validates it first, then raises PropertyChanged("Value"), so a
        /// listener of Value already sees the matching Valid.
        /// </summary>
        public T Value
        {
            get { return _value; }
            set
            {
                if (EqualityComparer<T>.Default.Equals(_value, value))
                {
                    return;
                }
                _value = value;
                Validate();
                InvokePropertyChanged("Value");
            }
        }

        public override void ApplyValueFromString(string value)
        {
            T converted;
            string error;
            if (TryConvertFromString(value, out converted, out error))
            {
                Value = converted;
            }
            else
            {
                ValidatorError = error;
                Valid = false;
            }
        }

        public override string ConvertValueToString()
        {
            object value = _value;
            if (value == null)
            {
                return string.Empty;
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private static bool TryConvertFromString(string text, out T value, out string error)
        {
            value = default(T);
            error = string.Empty;
            if (typeof(T) == typeof(string))
            {
                value = (T)(object)text;
                return true;
            }
            try
            {
                Type type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
                if (string.IsNullOrEmpty(text))
                {
                    return true;
                }
                object converted = type.IsEnum
                    ? Enum.Parse(type, text, true)
                    : Convert.ChangeType(text.Trim(), type, CultureInfo.InvariantCulture);
                value = (T)converted;
                return true;
            }
            catch (Exception e)
            {
                if (!(e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException))
                {
                    throw;
                }
                error = string.Format(CultureInfo.InvariantCulture, "'{0}' is not a valid {1} value.", text, typeof(T).Name);
                return false;
            }
        }
    }

    /// <summary>A text parameter (text box).</summary>
    public class TextControlViewModel : TypedParameterControlViewModel<string>
    {
        private int _stringLength;
        private bool _autoSize;
        private int _controlWidth;
        private int _controlHeight;

        public TextControlViewModel()
        {
        }

        /// <summary>Maximum number of characters; 0 means no limit.</summary>
        public int StringLength
        {
            get { return _stringLength; }
            set { SetProperty(ref _stringLength, value); }
        }

        public bool AutoSize
        {
            get { return _autoSize; }
            set { SetProperty(ref _autoSize, value); }
        }

        /// <summary>Width of the text box; 0 means the default.</summary>
        public int ControlWidth
        {
            get { return _controlWidth; }
            set { SetProperty(ref _controlWidth, value); }
        }

        /// <summary>Height of the text box; 0 means the default.</summary>
        public int ControlHeight
        {
            get { return _controlHeight; }
            set { SetProperty(ref _controlHeight, value); }
        }
    }

    /// <summary>A packed-ASCII text parameter (upper case letters, digits and some signs).</summary>
    public class PackedAsciiControlViewModel : TextControlViewModel
    {
        public PackedAsciiControlViewModel()
        {
        }
    }

    /// <summary>
    /// One entry of a choice list: the caption shown and the tag stored as the value.
    /// </summary>
    public class ChoiceViewModel
    {
        public string Caption { get; set; }

        public string Tag { get; set; }
    }

    /// <summary>
    /// A parameter chosen from a list; Value holds the Tag of the chosen ChoiceViewModel.
    /// </summary>
    public class ComboBoxControlViewModel : TypedParameterControlViewModel<string>
    {
        private ReadOnlyCollection<ChoiceViewModel> _choices = new List<ChoiceViewModel>().AsReadOnly();
        private int _controlWidth;

        public ComboBoxControlViewModel()
        {
        }

        internal ReadOnlyCollection<ChoiceViewModel> Choices
        {
            get { return _choices; }
        }

        /// <summary>Width of the list box; 0 means the default.</summary>
        public int ControlWidth
        {
            get { return _controlWidth; }
            set { SetProperty(ref _controlWidth, value); }
        }

        public void SetChoices(IEnumerable<ChoiceViewModel> choices)
        {
            _choices = new List<ChoiceViewModel>(choices ?? new ChoiceViewModel[0]).AsReadOnly();
            InvokePropertyChanged("Choices");
        }
    }

    /// <summary>
    /// A parameter chosen with option buttons; Value holds the Tag of the chosen ChoiceViewModel.
    /// </summary>
    public class OptionControlViewModel : TypedParameterControlViewModel<string>
    {
        private ReadOnlyCollection<ChoiceViewModel> _choices = new List<ChoiceViewModel>().AsReadOnly();

        public OptionControlViewModel()
        {
        }

        internal ReadOnlyCollection<ChoiceViewModel> Choices
        {
            get { return _choices; }
        }

        public void SetChoices(IEnumerable<ChoiceViewModel> choices)
        {
            _choices = new List<ChoiceViewModel>(choices ?? new ChoiceViewModel[0]).AsReadOnly();
            InvokePropertyChanged("Choices");
        }
    }

    /// <summary>One bit of a bit-enumerated parameter.</summary>
    public class BitEnumeratorViewModel
    {
        public string Label { get; set; }

        public string Tooltip { get; set; }

        /// <summary>The bit mask of this entry.</summary>
        public long Value { get; set; }
    }

    /// <summary>
    /// A parameter made of bits; Value is the combined mask of the set bits.
    /// </summary>
    public class BitEnumeratedControlViewModel : TypedParameterControlViewModel<long>
    {
        private ReadOnlyCollection<BitEnumeratorViewModel> _bitEnumerators = new List<BitEnumeratorViewModel>().AsReadOnly();

        public BitEnumeratedControlViewModel()
        {
        }

        internal ReadOnlyCollection<BitEnumeratorViewModel> BitEnumerators
        {
            get { return _bitEnumerators; }
        }

        public void SetBitEnumerators(IEnumerable<BitEnumeratorViewModel> items)
        {
            _bitEnumerators = new List<BitEnumeratorViewModel>(items ?? new BitEnumeratorViewModel[0]).AsReadOnly();
            InvokePropertyChanged("BitEnumerators");
        }
    }

    /// <summary>An IP address parameter, kept as its dotted text.</summary>
    public class IpAddressControlViewModel : TypedParameterControlViewModel<string>
    {
        public IpAddressControlViewModel()
        {
        }
    }

    /// <summary>
    /// A push button. A click raises Clicked and the root's ActionControlClicked with ActionId
    /// and Tag.
    /// </summary>
    public class ButtonControlViewModel : ControlViewModel
    {
        private int _actionId;
        private string _tooltip;

        public ButtonControlViewModel()
        {
        }

        public event EventHandler<ActionControlClickedEventArgs> Clicked;

        public int ActionId
        {
            get { return _actionId; }
            set { SetProperty(ref _actionId, value); }
        }

        public string Tooltip
        {
            get { return _tooltip; }
            set { SetProperty(ref _tooltip, value); }
        }

        /// <summary>Called by the button control when the user clicks it.</summary>
        internal void Click()
        {
            EventHandler<ActionControlClickedEventArgs> handler = Clicked;
            if (handler != null)
            {
                handler(this, new ActionControlClickedEventArgs(ActionId, Tag));
            }
            RaiseActionControlClicked(ActionId);
        }
    }

    /// <summary>A text shown as it is (Label holds the text).</summary>
    public class StaticTextControlViewModel : ControlViewModel
    {
        private int _controlWidth;
        private int _controlHeight;
        private int _labelLines = 1;

        public StaticTextControlViewModel()
        {
        }

        public int ControlWidth
        {
            get { return _controlWidth; }
            set { SetProperty(ref _controlWidth, value); }
        }

        public int ControlHeight
        {
            get { return _controlHeight; }
            set { SetProperty(ref _controlHeight, value); }
        }

        public int LabelLines
        {
            get { return _labelLines; }
            set { SetProperty(ref _labelLines, value); }
        }
    }

    /// <summary>A caption (heading) over a group of controls; Label holds the text.</summary>
    public class CaptionControlViewModel : ControlViewModel
    {
        private int _controlWidth;
        private int _controlHeight;

        public CaptionControlViewModel()
        {
        }

        public int ControlWidth
        {
            get { return _controlWidth; }
            set { SetProperty(ref _controlWidth, value); }
        }

        public int ControlHeight
        {
            get { return _controlHeight; }
            set { SetProperty(ref _controlHeight, value); }
        }
    }

    /// <summary>
    /// An image from a file (ImagePath). A click raises the root's ActionControlClicked.
    /// </summary>
    public class ImageControlViewModel : ControlViewModel
    {
        private int _actionId;
        private int _width;
        private int _height;
        private string _imagePath;
        private string _resourceId;

        public ImageControlViewModel()
        {
        }

        public int ActionId
        {
            get { return _actionId; }
            set { SetProperty(ref _actionId, value); }
        }

        public int Width
        {
            get { return _width; }
            set { SetProperty(ref _width, value); }
        }

        public int Height
        {
            get { return _height; }
            set { SetProperty(ref _height, value); }
        }

        public string ImagePath
        {
            get { return _imagePath; }
            set { SetProperty(ref _imagePath, value); }
        }

        public string ResourceId
        {
            get { return _resourceId; }
            set { SetProperty(ref _resourceId, value); }
        }

        /// <summary>Called by the image control when the user clicks it.</summary>
        internal void Click()
        {
            RaiseActionControlClicked(ActionId);
        }
    }

    public class ActionControlClickedEventArgs : EventArgs
    {
        public ActionControlClickedEventArgs(int actionId, string tag)
        {
            ActionId = actionId;
            Tag = tag;
        }

        public int ActionId { get; private set; }

        public string Tag { get; private set; }
    }
}
