// Stand-in for the SydaRio DtmManager UI framework, which is not here; written from its callers in
// SolviZa/VallaZa.

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SydaRio.DtmManager.DtmUi.ViewModel;

namespace SydaRio.DtmManager.DtmUi.WinFormsControls
{
    /// <summary>
    /// Label, drop-down list ("_comboBox") and unit for a ComboBoxControlViewModel. The list shows
    /// the choice captions; picking one writes its tag to the view model's Value.
    /// </summary>
    public class FdtComboBoxControl : FdtControl, IDtmUiArea<ComboBoxControlViewModel>
    {
        private readonly Label _label;
        private readonly ComboBox _comboBox;
        private readonly Label _unit;
        private bool _showingViewModel;

        public FdtComboBoxControl()
        {
            _label = new Label { Name = "_label", AutoSize = false, TextAlign = ContentAlignment.MiddleLeft };
            _comboBox = new ComboBox { Name = "_comboBox", DropDownStyle = ComboBoxStyle.DropDownList, Width = FdtTextControl.DefaultValueWidth };
            _unit = new Label { Name = "_unit", AutoSize = false, TextAlign = ContentAlignment.MiddleLeft };
            Controls.Add(_label);
            Controls.Add(_comboBox);
            Controls.Add(_unit);
            _comboBox.SelectedIndexChanged += HandleSelectedIndexChanged;
            ArrangeChildren();
        }

        public ComboBoxControlViewModel ViewModelElement
        {
            get { return BoundViewModelElement as ComboBoxControlViewModel; }
        }

        public void ReleaseViewModelElement()
        {
            UnbindViewModelElement();
        }

        public void AttachViewModelElement(ComboBoxControlViewModel viewModelElement)
        {
            BindViewModelElement(viewModelElement);
        }

        private void HandleSelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBoxControlViewModel viewModel = BoundViewModelElement as ComboBoxControlViewModel;
            if (_showingViewModel || viewModel == null)
            {
                return;
            }
            int index = _comboBox.SelectedIndex;
            if (index >= 0 && index < viewModel.Choices.Count)
            {
                viewModel.Value = viewModel.Choices[index].Tag;
            }
        }

        internal override void ShowViewModelProperty(string propertyName)
        {
            base.ShowViewModelProperty(propertyName);
            ComboBoxControlViewModel viewModel = BoundViewModelElement as ComboBoxControlViewModel;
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
                if (all || propertyName == "Choices")
                {
                    _comboBox.Items.Clear();
                    foreach (ChoiceViewModel choice in viewModel.Choices)
                    {
                        _comboBox.Items.Add(choice.Caption ?? string.Empty);
                    }
                }
                if (all || propertyName == "Choices" || propertyName == "Value")
                {
                    int index = -1;
                    for (int i = 0; i < viewModel.Choices.Count; i++)
                    {
                        if (viewModel.Choices[i].Tag == viewModel.Value)
                        {
                            index = i;
                            break;
                        }
                    }
                    _comboBox.SelectedIndex = index;
                }
                if (all || propertyName == "Enabled" || propertyName == "ReadOnly")
                {
                    _comboBox.Enabled = viewModel.Enabled && !viewModel.ReadOnly;
                }
                if (all || propertyName == "ControlWidth")
                {
                    ArrangeChildren();
                }
            }
            finally
            {
                _showingViewModel = false;
            }
        }

        internal override int PreferredLabelWidth
        {
            get { return TextRenderer.MeasureText(_label.Text, _label.Font).Width + Gap; }
        }

        private int ValueWidth
        {
            get
            {
                ComboBoxControlViewModel viewModel = BoundViewModelElement as ComboBoxControlViewModel;
                return viewModel != null && viewModel.ControlWidth > 0 ? viewModel.ControlWidth : FdtTextControl.DefaultValueWidth;
            }
        }

        internal override Size PreferredControlSize
        {
            get
            {
                int width = LabelWidth + Gap + ValueWidth + Gap + Math.Max(40, TextRenderer.MeasureText(_unit.Text, _unit.Font).Width + Gap);
                return new Size(width, Math.Max(LabelHeight(_label), _comboBox.Height + 4));
            }
        }

        internal override void LayoutChildren()
        {
            if (_label == null)
            {
                return;
            }
            int labelWidth = LabelWidth;
            _label.SetBounds(0, 0, labelWidth, LabelHeight(_label));
            _comboBox.SetBounds(labelWidth + Gap, _comboBox.Top, ValueWidth, _comboBox.Height);
            int unitLeft = _comboBox.Right + Gap;
            _unit.SetBounds(unitLeft, 0, Math.Max(40, Width - unitLeft), _label.Height);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _comboBox.SelectedIndexChanged -= HandleSelectedIndexChanged;
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Label and one option button per choice for an OptionControlViewModel; the checked option's
    /// tag is the Value.
    /// </summary>
    public class FdtOptionControl : FdtControl, IDtmUiArea<OptionControlViewModel>
    {
        private readonly Label _label;
        private readonly FlowLayoutPanel _options;
        private readonly List<RadioButton> _buttons = new List<RadioButton>();
        private bool _showingViewModel;

        public FdtOptionControl()
        {
            _label = new Label { Name = "_label", AutoSize = false, TextAlign = ContentAlignment.MiddleLeft };
            _options = new FlowLayoutPanel { Name = "_options", AutoSize = true, FlowDirection = FlowDirection.LeftToRight, WrapContents = false };
            Controls.Add(_label);
            Controls.Add(_options);
            ArrangeChildren();
        }

        public OptionControlViewModel ViewModelElement
        {
            get { return BoundViewModelElement as OptionControlViewModel; }
        }

        public void ReleaseViewModelElement()
        {
            UnbindViewModelElement();
        }

        public void AttachViewModelElement(OptionControlViewModel viewModelElement)
        {
            BindViewModelElement(viewModelElement);
        }

        private void HandleCheckedChanged(object sender, EventArgs e)
        {
            OptionControlViewModel viewModel = BoundViewModelElement as OptionControlViewModel;
            RadioButton button = (RadioButton)sender;
            if (_showingViewModel || viewModel == null || !button.Checked)
            {
                return;
            }
            viewModel.Value = (string)button.Tag;
        }

        internal override void ShowViewModelProperty(string propertyName)
        {
            base.ShowViewModelProperty(propertyName);
            OptionControlViewModel viewModel = BoundViewModelElement as OptionControlViewModel;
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
                if (all || propertyName == "Choices")
                {
                    ClearButtons();
                    foreach (ChoiceViewModel choice in viewModel.Choices)
                    {
                        RadioButton button = new RadioButton { Text = choice.Caption ?? string.Empty, Tag = choice.Tag, AutoSize = true };
                        button.CheckedChanged += HandleCheckedChanged;
                        _buttons.Add(button);
                        _options.Controls.Add(button);
                    }
                    ArrangeChildren();
                }
                if (all || propertyName == "Choices" || propertyName == "Value")
                {
                    foreach (RadioButton button in _buttons)
                    {
                        button.Checked = (string)button.Tag == viewModel.Value;
                    }
                }
                if (all || propertyName == "Enabled" || propertyName == "ReadOnly")
                {
                    _options.Enabled = viewModel.Enabled && !viewModel.ReadOnly;
                }
            }
            finally
            {
                _showingViewModel = false;
            }
        }

        private void ClearButtons()
        {
            foreach (RadioButton button in _buttons)
            {
                button.CheckedChanged -= HandleCheckedChanged;
                _options.Controls.Remove(button);
                button.Dispose();
            }
            _buttons.Clear();
        }

        internal override int PreferredLabelWidth
        {
            get { return TextRenderer.MeasureText(_label.Text, _label.Font).Width + Gap; }
        }

        internal override Size PreferredControlSize
        {
            get
            {
                Size options = _options.GetPreferredSize(Size.Empty);
                return new Size(LabelWidth + Gap + options.Width, Math.Max(LabelHeight(_label), options.Height));
            }
        }

        internal override void LayoutChildren()
        {
            if (_label == null)
            {
                return;
            }
            int labelWidth = LabelWidth;
            _label.SetBounds(0, 0, labelWidth, LabelHeight(_label));
            _options.Location = new Point(labelWidth + Gap, 0);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ClearButtons();
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Label and one check box per bit for a BitEnumeratedControlViewModel; Value is the mask of
    /// the checked bits.
    /// </summary>
    public class FdtBitEnumeratedControl : FdtControl, IDtmUiArea<BitEnumeratedControlViewModel>
    {
        private readonly Label _label;
        private readonly FlowLayoutPanel _bits;
        private readonly List<CheckBox> _checkBoxes = new List<CheckBox>();
        private readonly ToolTip _bitToolTip = new ToolTip();
        private bool _showingViewModel;

        public FdtBitEnumeratedControl()
        {
            _label = new Label { Name = "_label", AutoSize = false, TextAlign = ContentAlignment.TopLeft };
            _bits = new FlowLayoutPanel { Name = "_bits", AutoSize = true, FlowDirection = FlowDirection.TopDown, WrapContents = false };
            Controls.Add(_label);
            Controls.Add(_bits);
            ArrangeChildren();
        }

        public BitEnumeratedControlViewModel ViewModelElement
        {
            get { return BoundViewModelElement as BitEnumeratedControlViewModel; }
        }

        public void ReleaseViewModelElement()
        {
            UnbindViewModelElement();
        }

        public void AttachViewModelElement(BitEnumeratedControlViewModel viewModelElement)
        {
            BindViewModelElement(viewModelElement);
        }

        private void HandleCheckedChanged(object sender, EventArgs e)
        {
            BitEnumeratedControlViewModel viewModel = BoundViewModelElement as BitEnumeratedControlViewModel;
            if (_showingViewModel || viewModel == null)
            {
                return;
            }
            long mask = viewModel.Value;
            foreach (CheckBox box in _checkBoxes)
            {
                long bit = (long)box.Tag;
                mask = box.Checked ? mask | bit : mask & ~bit;
            }
            viewModel.Value = mask;
        }

        internal override void ShowViewModelProperty(string propertyName)
        {
            base.ShowViewModelProperty(propertyName);
            BitEnumeratedControlViewModel viewModel = BoundViewModelElement as BitEnumeratedControlViewModel;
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
                if (all || propertyName == "BitEnumerators")
                {
                    ClearCheckBoxes();
                    foreach (BitEnumeratorViewModel bit in viewModel.BitEnumerators)
                    {
                        CheckBox box = new CheckBox { Text = bit.Label ?? string.Empty, Tag = bit.Value, AutoSize = true };
                        _bitToolTip.SetToolTip(box, bit.Tooltip ?? string.Empty);
                        box.CheckedChanged += HandleCheckedChanged;
                        _checkBoxes.Add(box);
                        _bits.Controls.Add(box);
                    }
                    ArrangeChildren();
                }
                if (all || propertyName == "BitEnumerators" || propertyName == "Value")
                {
                    foreach (CheckBox box in _checkBoxes)
                    {
                        long bit = (long)box.Tag;
                        box.Checked = bit != 0 && (viewModel.Value & bit) == bit;
                    }
                }
                if (all || propertyName == "Enabled" || propertyName == "ReadOnly")
                {
                    _bits.Enabled = viewModel.Enabled && !viewModel.ReadOnly;
                }
            }
            finally
            {
                _showingViewModel = false;
            }
        }

        private void ClearCheckBoxes()
        {
            foreach (CheckBox box in _checkBoxes)
            {
                box.CheckedChanged -= HandleCheckedChanged;
                _bits.Controls.Remove(box);
                box.Dispose();
            }
            _checkBoxes.Clear();
        }

        internal override int PreferredLabelWidth
        {
            get { return TextRenderer.MeasureText(_label.Text, _label.Font).Width + Gap; }
        }

        internal override Size PreferredControlSize
        {
            get
            {
                Size bits = _bits.GetPreferredSize(Size.Empty);
                return new Size(LabelWidth + Gap + bits.Width, Math.Max(LabelHeight(_label), bits.Height));
            }
        }

        internal override void LayoutChildren()
        {
            if (_label == null)
            {
                return;
            }
            int labelWidth = LabelWidth;
            _label.SetBounds(0, 0, labelWidth, LabelHeight(_label));
            _bits.Location = new Point(labelWidth + Gap, 0);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ClearCheckBoxes();
                _bitToolTip.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
