// Stand-in for the SydaRio DtmManager UI framework, which is not here; written from its callers in
// SolviZa/VallaZa.

using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using SydaRio.DtmManager.DtmUi.ViewModel;

namespace SydaRio.DtmManager.DtmUi.WinFormsControls
{
    /// <summary>
    /// A push button ("_button", filling the control) for a ButtonControlViewModel: the label is
    /// its text, a click goes to the view model.
    /// </summary>
    public class FdtButtonControl : FdtControl, IDtmUiArea<ButtonControlViewModel>
    {
        private readonly Button _button;

        public FdtButtonControl()
        {
            _button = new Button { Name = "_button", Dock = DockStyle.Fill, UseVisualStyleBackColor = true };
            Controls.Add(_button);
            Size = new Size(110, 28);
            _button.Click += HandleButtonClick;
        }

        public ButtonControlViewModel ViewModelElement
        {
            get { return BoundViewModelElement as ButtonControlViewModel; }
        }

        public void ReleaseViewModelElement()
        {
            UnbindViewModelElement();
        }

        public void AttachViewModelElement(ButtonControlViewModel viewModelElement)
        {
            BindViewModelElement(viewModelElement);
        }

        private void HandleButtonClick(object sender, EventArgs e)
        {
            ButtonControlViewModel viewModel = BoundViewModelElement as ButtonControlViewModel;
            if (viewModel != null)
            {
                viewModel.Click();
            }
        }

        internal override void ShowViewModelProperty(string propertyName)
        {
            base.ShowViewModelProperty(propertyName);
            ButtonControlViewModel viewModel = BoundViewModelElement as ButtonControlViewModel;
            if (viewModel == null)
            {
                return;
            }
            bool all = string.IsNullOrEmpty(propertyName);
            if (all || propertyName == "Label")
            {
                _button.Text = viewModel.Label ?? string.Empty;
            }
            if (all || propertyName == "Enabled" || propertyName == "ReadOnly")
            {
                _button.Enabled = viewModel.Enabled && !viewModel.ReadOnly;
            }
            if (all || propertyName == "Tooltip")
            {
                Tooltip = viewModel.Tooltip;
            }
        }

        internal override Size PreferredControlSize
        {
            get
            {
                Size text = TextRenderer.MeasureText(_button.Text, _button.Font);
                return new Size(Math.Max(Width, text.Width + 24), Math.Max(Height, text.Height + 10));
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _button.Click -= HandleButtonClick;
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>A caption ("_label", bold) for a CaptionControlViewModel.</summary>
    public class FdtCaptionControl : FdtControl, IDtmUiArea<CaptionControlViewModel>
    {
        private readonly Label _label;

        public FdtCaptionControl()
        {
            _label = new Label { Name = "_label", Dock = DockStyle.Fill, AutoSize = false, TextAlign = ContentAlignment.MiddleLeft };
            _label.Font = new Font(_label.Font, FontStyle.Bold);
            Controls.Add(_label);
        }

        public CaptionControlViewModel ViewModelElement
        {
            get { return BoundViewModelElement as CaptionControlViewModel; }
        }

        public void ReleaseViewModelElement()
        {
            UnbindViewModelElement();
        }

        public void AttachViewModelElement(CaptionControlViewModel viewModelElement)
        {
            BindViewModelElement(viewModelElement);
        }

        internal override void ShowViewModelProperty(string propertyName)
        {
            base.ShowViewModelProperty(propertyName);
            CaptionControlViewModel viewModel = BoundViewModelElement as CaptionControlViewModel;
            if (viewModel == null)
            {
                return;
            }
            bool all = string.IsNullOrEmpty(propertyName);
            if (all || propertyName == "Label")
            {
                _label.Text = viewModel.Label ?? string.Empty;
            }
            if (all || propertyName == "Enabled")
            {
                _label.Enabled = viewModel.Enabled;
            }
        }

        internal override Size PreferredControlSize
        {
            get
            {
                CaptionControlViewModel viewModel = BoundViewModelElement as CaptionControlViewModel;
                Size text = TextRenderer.MeasureText(_label.Text, _label.Font);
                int width = viewModel != null && viewModel.ControlWidth > 0 ? viewModel.ControlWidth : text.Width + 8;
                int height = viewModel != null && viewModel.ControlHeight > 0 ? viewModel.ControlHeight : text.Height + 6;
                return new Size(width, height);
            }
        }
    }

    /// <summary>A text shown as it is ("_label") for a StaticTextControlViewModel.</summary>
    public class FdtStaticTextControl : FdtControl, IDtmUiArea<StaticTextControlViewModel>
    {
        private readonly Label _label;

        public FdtStaticTextControl()
        {
            _label = new Label { Name = "_label", Dock = DockStyle.Fill, AutoSize = false, TextAlign = ContentAlignment.TopLeft };
            Controls.Add(_label);
        }

        public StaticTextControlViewModel ViewModelElement
        {
            get { return BoundViewModelElement as StaticTextControlViewModel; }
        }

        public void ReleaseViewModelElement()
        {
            UnbindViewModelElement();
        }

        public void AttachViewModelElement(StaticTextControlViewModel viewModelElement)
        {
            BindViewModelElement(viewModelElement);
        }

        internal override void ShowViewModelProperty(string propertyName)
        {
            base.ShowViewModelProperty(propertyName);
            StaticTextControlViewModel viewModel = BoundViewModelElement as StaticTextControlViewModel;
            if (viewModel == null)
            {
                return;
            }
            bool all = string.IsNullOrEmpty(propertyName);
            if (all || propertyName == "Label")
            {
                _label.Text = viewModel.Label ?? string.Empty;
            }
            if (all || propertyName == "Enabled")
            {
                _label.Enabled = viewModel.Enabled;
            }
        }

        internal override Size PreferredControlSize
        {
            get
            {
                StaticTextControlViewModel viewModel = BoundViewModelElement as StaticTextControlViewModel;
                int lines = viewModel != null ? Math.Max(1, viewModel.LabelLines) : 1;
                Size text = TextRenderer.MeasureText(_label.Text, _label.Font);
                int width = viewModel != null && viewModel.ControlWidth > 0 ? viewModel.ControlWidth : Math.Max(text.Width + 8, 2 * DefaultLabelWidth);
                int height = viewModel != null && viewModel.ControlHeight > 0 ? viewModel.ControlHeight : Math.Max(text.Height, _label.Font.Height * lines) + 6;
                return new Size(width, height);
            }
        }
    }

    /// <summary>
    /// An image read from the view model's ImagePath (blank when the file is missing); a click goes
    /// to the view model.
    /// </summary>
    public class FdtImageControl : FdtControl, IDtmUiArea<ImageControlViewModel>
    {
        private readonly PictureBox _pictureBox;

        public FdtImageControl()
        {
            _pictureBox = new PictureBox { Name = "_pictureBox", Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.Zoom };
            Controls.Add(_pictureBox);
            _pictureBox.Click += HandlePictureClick;
        }

        /// <summary>Folder against which a relative ImagePath is read (the UiManager's application path).</summary>
        internal string BasePath { get; set; }

        public ImageControlViewModel ViewModelElement
        {
            get { return BoundViewModelElement as ImageControlViewModel; }
        }

        public void ReleaseViewModelElement()
        {
            UnbindViewModelElement();
        }

        public void AttachViewModelElement(ImageControlViewModel viewModelElement)
        {
            BindViewModelElement(viewModelElement);
        }

        private void HandlePictureClick(object sender, EventArgs e)
        {
            ImageControlViewModel viewModel = BoundViewModelElement as ImageControlViewModel;
            if (viewModel != null && viewModel.Enabled)
            {
                viewModel.Click();
            }
        }

        internal override void ShowViewModelProperty(string propertyName)
        {
            base.ShowViewModelProperty(propertyName);
            ImageControlViewModel viewModel = BoundViewModelElement as ImageControlViewModel;
            if (viewModel == null)
            {
                return;
            }
            bool all = string.IsNullOrEmpty(propertyName);
            if (all || propertyName == "ImagePath")
            {
                ShowImage(viewModel.ImagePath);
            }
            if (all || propertyName == "ActionId" || propertyName == "Enabled")
            {
                _pictureBox.Cursor = viewModel.ActionId != 0 && viewModel.Enabled ? Cursors.Hand : Cursors.Default;
            }
        }

        private void ShowImage(string path)
        {
            Image old = _pictureBox.Image;
            _pictureBox.Image = null;
            if (old != null)
            {
                old.Dispose();
            }
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
            string file = path.Replace('\\', Path.DirectorySeparatorChar);
            if (!Path.IsPathRooted(file) && !string.IsNullOrEmpty(BasePath))
            {
                file = Path.Combine(BasePath, file);
            }
            if (File.Exists(path))
            {
                file = path;
            }
            if (!File.Exists(file))
            {
                return;
            }
            try
            {
                using (FileStream stream = File.OpenRead(file))
                using (Image image = Image.FromStream(stream))
                {
                    _pictureBox.Image = new Bitmap(image);
                }
            }
            catch (ArgumentException)
            {
                // Not an image: the control stays blank.
            }
        }

        internal override Size PreferredControlSize
        {
            get
            {
                ImageControlViewModel viewModel = BoundViewModelElement as ImageControlViewModel;
                if (viewModel != null && viewModel.Width > 0 && viewModel.Height > 0)
                {
                    return new Size(viewModel.Width, viewModel.Height);
                }
                return _pictureBox.Image != null ? _pictureBox.Image.Size : new Size(32, 32);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _pictureBox.Click -= HandlePictureClick;
                if (_pictureBox.Image != null)
                {
                    _pictureBox.Image.Dispose();
                    _pictureBox.Image = null;
                }
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Label, text box and unit for an IpAddressControlViewModel; the typed address is written to
    /// Value on Enter or when the box is left.
    /// </summary>
    public class FdtIpAddressControl : FdtControl, IDtmUiArea<IpAddressControlViewModel>
    {
        private readonly Label _label;
        private readonly TextBox _textBox;
        private readonly Label _unit;
        private bool _showingViewModel;
        private bool _editPending;

        public FdtIpAddressControl()
        {
            _label = new Label { Name = "_label", AutoSize = false, TextAlign = ContentAlignment.MiddleLeft };
            _textBox = new TextBox { Name = "_textBox", MaxLength = 15 };
            _unit = new Label { Name = "_unit", AutoSize = false, TextAlign = ContentAlignment.MiddleLeft };
            Controls.Add(_label);
            Controls.Add(_textBox);
            Controls.Add(_unit);
            _textBox.TextChanged += HandleTextChanged;
            _textBox.KeyDown += HandleKeyDown;
            _textBox.Leave += HandleLeave;
            ArrangeChildren();
        }

        public IpAddressControlViewModel ViewModelElement
        {
            get { return BoundViewModelElement as IpAddressControlViewModel; }
        }

        public void ReleaseViewModelElement()
        {
            UnbindViewModelElement();
        }

        public void AttachViewModelElement(IpAddressControlViewModel viewModelElement)
        {
            BindViewModelElement(viewModelElement);
        }

        private void HandleTextChanged(object sender, EventArgs e)
        {
            if (!_showingViewModel)
            {
                _editPending = true;
            }
        }

        private void HandleKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                CommitEdit();
            }
        }

        private void HandleLeave(object sender, EventArgs e)
        {
            CommitEdit();
        }

        private void CommitEdit()
        {
            IpAddressControlViewModel viewModel = BoundViewModelElement as IpAddressControlViewModel;
            if (_editPending && viewModel != null && !_textBox.ReadOnly)
            {
                _editPending = false;
                viewModel.Value = _textBox.Text;
            }
        }

        internal override void ShowViewModelProperty(string propertyName)
        {
            base.ShowViewModelProperty(propertyName);
            IpAddressControlViewModel viewModel = BoundViewModelElement as IpAddressControlViewModel;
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
                    _textBox.Text = viewModel.Value ?? string.Empty;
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

        internal override Size PreferredControlSize
        {
            get
            {
                int width = LabelWidth + Gap + FdtTextControl.DefaultValueWidth + Gap + Math.Max(40, TextRenderer.MeasureText(_unit.Text, _unit.Font).Width + Gap);
                return new Size(width, Math.Max(LabelHeight(_label), _textBox.PreferredHeight));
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
            _textBox.SetBounds(labelWidth + Gap, 0, FdtTextControl.DefaultValueWidth, _textBox.PreferredHeight);
            int unitLeft = _textBox.Right + Gap;
            _unit.SetBounds(unitLeft, 0, Math.Max(40, Width - unitLeft), _label.Height);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _textBox.TextChanged -= HandleTextChanged;
                _textBox.KeyDown -= HandleKeyDown;
                _textBox.Leave -= HandleLeave;
            }
            base.Dispose(disposing);
        }
    }
}
