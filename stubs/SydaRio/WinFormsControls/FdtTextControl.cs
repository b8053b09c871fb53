// Stand-in for the SydaRio DtmManager UI framework, which is not here; written from its callers in
// SolviZa/VallaZa.

using System;
using System.Drawing;
using System.Windows.Forms;
using SydaRio.DtmManager.DtmUi.ViewModel;

namespace SydaRio.DtmManager.DtmUi.WinFormsControls
{
    /// <summary>
    /// Label, text box, state icon and unit for a TextControlViewModel. Typed text is written to
    /// the view model's Value when the user presses Enter or leaves the text box; view model
    /// changes are shown at once. The state icon shows "!" for an invalid value (tooltip: the
    /// validator error) and "*" for a modified one.
    /// </summary>
    public class FdtTextControl : FdtControl, IDtmUiArea<TextControlViewModel>
    {
        internal const int DefaultValueWidth = 140;

        private readonly Label _label;
        private readonly TextBox _textBox;
        private readonly Label _stateIcon;
        private readonly Label _unit;
        private readonly ToolTip _stateToolTip = new ToolTip();
        private bool _showingViewModel;
        private bool _editPending;

        public FdtTextControl()
        {
            _label = new Label { Name = "_label", AutoSize = false, TextAlign = ContentAlignment.MiddleLeft };
            _textBox = new TextBox { Name = "_textBox" };
            _stateIcon = new Label { Name = "_stateIcon", AutoSize = false, Size = new Size(14, 20), TextAlign = ContentAlignment.MiddleCenter, ForeColor = Color.Red };
            _unit = new Label { Name = "_unit", AutoSize = false, TextAlign = ContentAlignment.MiddleLeft };
            Controls.Add(_label);
            Controls.Add(_textBox);
            Controls.Add(_stateIcon);
            Controls.Add(_unit);
            _textBox.TextChanged += HandleTextBoxTextChanged;
            _textBox.KeyPress += HandleTextBoxKeyPress;
            _textBox.KeyDown += HandleTextBoxKeyDown;
            _textBox.Leave += HandleTextBoxLeave;
            ArrangeChildren();
        }

        protected TextBox TextControl
        {
            get { return _textBox; }
        }

        protected Label LabelControl
        {
            get { return _label; }
        }

        protected Control StateIconControl
        {
            get { return _stateIcon; }
        }

        public TextControlViewModel ViewModelElement
        {
            get { return BoundViewModelElement as TextControlViewModel; }
        }

        public void ReleaseViewModelElement()
        {
            UnbindViewModelElement();
        }

        public void AttachViewModelElement(TextControlViewModel viewModelElement)
        {
            BindViewModelElement(viewModelElement);
        }

        /// <summary>
        /// Called after each change of the text by the user. Returning true accepts the text: it
        /// is written to the view model on Enter or when the text box is left.
        /// </summary>
        protected virtual bool HandleTextChanged()
        {
            return true;
        }

        /// <summary>
        /// Called for each key typed into the text box; setting e.Handled drops the key.
        /// </summary>
        protected virtual void HandleKeyPress(KeyPressEventArgs e)
        {
        }

        private void HandleTextBoxTextChanged(object sender, EventArgs e)
        {
            if (_showingViewModel)
            {
                return;
            }
            if (HandleTextChanged())
            {
                _editPending = true;
            }
        }

        private void HandleTextBoxKeyPress(object sender, KeyPressEventArgs e)
        {
            HandleKeyPress(e);
        }

        private void HandleTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter && !_textBox.Multiline)
            {
                CommitEdit();
            }
        }

        private void HandleTextBoxLeave(object sender, EventArgs e)
        {
            CommitEdit();
        }

        private void CommitEdit()
        {
            if (!_editPending)
            {
                return;
            }
            _editPending = false;
            TextControlViewModel viewModel = BoundViewModelElement as TextControlViewModel;
            if (viewModel != null && !_textBox.ReadOnly)
            {
                viewModel.Value = _textBox.Text;
            }
        }

        internal override void ShowViewModelProperty(string propertyName)
        {
            base.ShowViewModelProperty(propertyName);
            TextControlViewModel viewModel = BoundViewModelElement as TextControlViewModel;
            if (viewModel == null)
            {
                return;
            }
            bool all = string.IsNullOrEmpty(propertyName);
            _showingViewModel = true;
            try
            {
                if (all || propertyName == "Label")
                {
                    _label.Text = viewModel.Label ?? string.Empty;
                }
                if (all || propertyName == "Unit")
                {
                    _unit.Text = viewModel.Unit ?? string.Empty;
                }
                if (all || propertyName == "Value")
                {
                    string text = viewModel.Value ?? string.Empty;
                    if (_textBox.Text != text)
                    {
                        _textBox.Text = text;
                    }
                    _editPending = false;
                }
                if (all || propertyName == "Enabled")
                {
                    _textBox.Enabled = viewModel.Enabled;
                }
                if (all || propertyName == "ReadOnly")
                {
                    _textBox.ReadOnly = viewModel.ReadOnly;
                }
                if (all || propertyName == "StringLength")
                {
                    _textBox.MaxLength = viewModel.StringLength > 0 ? viewModel.StringLength : 32767;
                }
                if (all || propertyName == "Valid" || propertyName == "ValidatorError" || propertyName == "Modified"
                    || propertyName == "EnableIconTooltip")
                {
                    ShowState(viewModel);
                }
                if (all || propertyName == "ControlWidth" || propertyName == "ControlHeight" || propertyName == "AutoSize")
                {
                    ArrangeChildren();
                }
            }
            finally
            {
                _showingViewModel = false;
            }
        }

        private void ShowState(TextControlViewModel viewModel)
        {
            if (!viewModel.Valid)
            {
                _stateIcon.Text = "!";
                _stateToolTip.SetToolTip(_stateIcon, viewModel.ValidatorError ?? string.Empty);
            }
            else
            {
                _stateIcon.Text = viewModel.Modified ? "*" : string.Empty;
                _stateToolTip.SetToolTip(_stateIcon, string.Empty);
            }
        }

        internal override int PreferredLabelWidth
        {
            get { return TextRenderer.MeasureText(_label.Text, _label.Font).Width + Gap; }
        }

        private Size ValueSize
        {
            get
            {
                TextControlViewModel viewModel = BoundViewModelElement as TextControlViewModel;
                int width = DefaultValueWidth;
                int height = _textBox.PreferredHeight;
                if (viewModel != null)
                {
                    if (viewModel.ControlWidth > 0)
                    {
                        width = viewModel.ControlWidth;
                    }
                    else if (viewModel.AutoSize)
                    {
                        width = Math.Max(width, TextRenderer.MeasureText(_textBox.Text, _textBox.Font).Width + 10);
                    }
                    if (viewModel.ControlHeight > 0)
                    {
                        height = viewModel.ControlHeight;
                    }
                }
                if (_textBox.Multiline && (viewModel == null || viewModel.ControlHeight <= 0))
                {
                    height = Math.Max(height, Math.Max(Height, 60));
                }
                return new Size(width, height);
            }
        }

        internal override Size PreferredControlSize
        {
            get
            {
                Size value = ValueSize;
                int unitWidth = Math.Max(40, TextRenderer.MeasureText(_unit.Text, _unit.Font).Width + Gap);
                int width = LabelWidth + Gap + value.Width + Gap + _stateIcon.Width + Gap + unitWidth;
                int height = Math.Max(LabelHeight(_label), value.Height);
                return new Size(width, height);
            }
        }

        internal override void LayoutChildren()
        {
            if (_label == null)
            {
                return;
            }
            Size value = ValueSize;
            int labelWidth = LabelWidth;
            _label.SetBounds(0, 0, labelWidth, LabelHeight(_label));
            _textBox.SetBounds(labelWidth + Gap, 0, value.Width, value.Height);
            _stateIcon.SetBounds(_textBox.Right + Gap, 0, _stateIcon.Width, Math.Min(20, Math.Max(value.Height, 16)));
            int unitLeft = _stateIcon.Right + Gap;
            _unit.SetBounds(unitLeft, 0, Math.Max(40, Width - unitLeft), _label.Height);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _textBox.TextChanged -= HandleTextBoxTextChanged;
                _textBox.KeyPress -= HandleTextBoxKeyPress;
                _textBox.KeyDown -= HandleTextBoxKeyDown;
                _textBox.Leave -= HandleTextBoxLeave;
                _stateToolTip.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// A text control for packed ASCII: lower case letters are typed as upper case and characters
    /// outside the packed-ASCII set (space to underscore) are dropped.
    /// </summary>
    public class FdtPackedAsciiControl : FdtTextControl, IDtmUiArea<PackedAsciiControlViewModel>
    {
        public FdtPackedAsciiControl()
        {
        }

        PackedAsciiControlViewModel IDtmUiArea<PackedAsciiControlViewModel>.ViewModelElement
        {
            get { return BoundViewModelElement as PackedAsciiControlViewModel; }
        }

        public void AttachViewModelElement(PackedAsciiControlViewModel viewModelElement)
        {
            BindViewModelElement(viewModelElement);
        }

        protected override void HandleKeyPress(KeyPressEventArgs e)
        {
            char c = char.ToUpperInvariant(e.KeyChar);
            if (c < ' ' || c > '_')
            {
                e.Handled = true;
                return;
            }
            e.KeyChar = c;
        }
    }
}
