// Stand-in for the SydaRio DtmManager UI framework, which is not here; written from its callers in
// SolviZa/VallaZa.

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SydaRio.DtmManager.DtmUi.ViewModel;

namespace SydaRio.DtmManager.DtmUi.WinFormsControls
{
    /// <summary>
    /// The action area: custom buttons (ActionAreaButton) from the left, standard buttons and Help
    /// from the right, all direct children of the area. A press goes to the ActionAreaViewModel.
    /// </summary>
    public class ActionArea : UserControl
    {
        private const int Inset = 8;
        private const int Spacing = 6;
        private const int ButtonWidth = 90;
        private const int ButtonHeight = 28;

        private readonly List<Button> _buttons = new List<Button>();
        private readonly Dictionary<ActionAreaButtonViewModel, Button> _buttonsByViewModel = new Dictionary<ActionAreaButtonViewModel, Button>();
        private ActionAreaViewModel _viewModel;

        public ActionArea()
        {
        }

        public void AttachViewModelElement(ActionAreaViewModel viewModelElement)
        {
            ReleaseViewModelElement();
            _viewModel = viewModelElement;
            if (_viewModel == null)
            {
                return;
            }
            _viewModel.PropertyChanged += HandleViewModelPropertyChanged;
            BuildButtons();
        }

        public void ReleaseViewModelElement()
        {
            if (_viewModel != null)
            {
                _viewModel.PropertyChanged -= HandleViewModelPropertyChanged;
                _viewModel = null;
            }
            ClearButtons();
        }

        private void HandleViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ClearButtons();
            BuildButtons();
        }

        private void HandleButtonViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ActionAreaButtonViewModel viewModel = (ActionAreaButtonViewModel)sender;
            Button button;
            if (_buttonsByViewModel.TryGetValue(viewModel, out button))
            {
                button.Text = viewModel.Text ?? string.Empty;
                button.Enabled = viewModel.Enabled;
            }
        }

        private void BuildButtons()
        {
            int top = Math.Max(0, (Height - ButtonHeight) / 2);
            int left = Inset;
            foreach (ActionAreaCustomButtonViewModel custom in _viewModel.CustomButtons)
            {
                ActionAreaButton button = new ActionAreaButton(custom);
                AddButton(button, custom, new Point(left, top), AnchorStyles.Top | AnchorStyles.Left);
                left += button.Width + Spacing;
            }
            int right = Width - Inset;
            if (_viewModel.ShowHelpButton)
            {
                Button help = new Button { Text = "?", Size = new Size(ButtonHeight, ButtonHeight), UseVisualStyleBackColor = true };
                help.Click += HandleHelpClick;
                right -= help.Width;
                help.Location = new Point(right, top);
                help.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                _buttons.Add(help);
                Controls.Add(help);
                right -= Spacing;
            }
            List<ActionAreaStandardButtonViewModel> standard = new List<ActionAreaStandardButtonViewModel>(_viewModel.StandardButtons);
            standard.Reverse();
            foreach (ActionAreaStandardButtonViewModel viewModel in standard)
            {
                Button button = new Button { Size = new Size(ButtonWidth, ButtonHeight), UseVisualStyleBackColor = true };
                right -= button.Width;
                AddButton(button, viewModel, new Point(right, top), AnchorStyles.Top | AnchorStyles.Right);
                right -= Spacing;
            }
        }

        private void AddButton(Button button, ActionAreaButtonViewModel viewModel, Point location, AnchorStyles anchor)
        {
            button.Size = new Size(ButtonWidth, ButtonHeight);
            button.Location = location;
            button.Anchor = anchor;
            button.Tag = viewModel;
            button.Text = viewModel.Text ?? string.Empty;
            button.Enabled = viewModel.Enabled;
            button.Click += HandleButtonClick;
            viewModel.PropertyChanged += HandleButtonViewModelPropertyChanged;
            _buttonsByViewModel[viewModel] = button;
            _buttons.Add(button);
            Controls.Add(button);
        }

        private void ClearButtons()
        {
            foreach (KeyValuePair<ActionAreaButtonViewModel, Button> pair in _buttonsByViewModel)
            {
                pair.Key.PropertyChanged -= HandleButtonViewModelPropertyChanged;
            }
            _buttonsByViewModel.Clear();
            foreach (Button button in _buttons)
            {
                button.Click -= HandleButtonClick;
                button.Click -= HandleHelpClick;
                Controls.Remove(button);
                button.Dispose();
            }
            _buttons.Clear();
        }

        private void HandleButtonClick(object sender, EventArgs e)
        {
            ActionAreaButtonViewModel viewModel = ((Button)sender).Tag as ActionAreaButtonViewModel;
            if (_viewModel != null && viewModel != null)
            {
                _viewModel.Activate(viewModel);
            }
        }

        private void HandleHelpClick(object sender, EventArgs e)
        {
            if (_viewModel != null)
            {
                _viewModel.RequestHelp();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ReleaseViewModelElement();
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>A custom button of the action area.</summary>
    public class ActionAreaButton : Button
    {
        private readonly ActionAreaButtonViewModel _viewModelElement;

        internal ActionAreaButton(ActionAreaButtonViewModel viewModelElement)
        {
            _viewModelElement = viewModelElement;
            UseVisualStyleBackColor = true;
        }

        public ActionAreaButtonViewModel ViewModelElement
        {
            get { return _viewModelElement; }
        }
    }

    /// <summary>
    /// The status bar: one text per state of the StatusAreaViewModel, in a row.
    /// </summary>
    public class StatusArea : UserControl
    {
        private readonly FlowLayoutPanel _panel;
        private readonly Label _connectionState;
        private readonly Label _communication;
        private readonly Label _dataSource;
        private readonly Label _deviceDiagnosisState;
        private readonly Label _instanceDataSetState;
        private readonly Label _parameterState;
        private readonly Label _directMode;
        private readonly Label _userInfo;
        private StatusAreaViewModel _viewModel;

        public StatusArea()
        {
            _panel = new FlowLayoutPanel { Name = "_panel", Dock = DockStyle.Fill, WrapContents = false, FlowDirection = FlowDirection.LeftToRight };
            _connectionState = NewLabel("_connectionStateLabel");
            _communication = NewLabel("_communicationLabel");
            _dataSource = NewLabel("_dataSourceLabel");
            _deviceDiagnosisState = NewLabel("_deviceDiagnosisStateLabel");
            _instanceDataSetState = NewLabel("_instanceDataSetStateLabel");
            _parameterState = NewLabel("_parameterStateLabel");
            _directMode = NewLabel("_directModeLabel");
            _userInfo = NewLabel("_userInfoLabel");
            Controls.Add(_panel);
        }

        private Label NewLabel(string name)
        {
            Label label = new Label { Name = name, AutoSize = true, Margin = new Padding(4, 5, 12, 0) };
            _panel.Controls.Add(label);
            return label;
        }

        public void AttachViewModelElement(StatusAreaViewModel viewModelElement)
        {
            ReleaseViewModelElement();
            _viewModel = viewModelElement;
            if (_viewModel != null)
            {
                _viewModel.PropertyChanged += HandleViewModelPropertyChanged;
            }
            ShowState();
        }

        public void ReleaseViewModelElement()
        {
            if (_viewModel != null)
            {
                _viewModel.PropertyChanged -= HandleViewModelPropertyChanged;
                _viewModel = null;
            }
            ShowState();
        }

        private void HandleViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ShowState();
        }

        private void ShowState()
        {
            StatusAreaViewModel vm = _viewModel;
            Show(_connectionState, vm != null, vm == null ? null : vm.ConnectionStateText);
            Show(_communication, vm != null && vm.CommunicationInProgress, vm == null ? null : vm.CommunicationInProgressText);
            Show(_dataSource, vm != null, vm == null ? null : vm.DataSourceText);
            Show(_deviceDiagnosisState, vm != null && vm.DeviceDiagnosisStateVisible, vm == null ? null : vm.DeviceDiagnosisStateText);
            Show(_instanceDataSetState, vm != null, vm == null ? null : vm.InstanceDataSetStateText);
            Show(_parameterState, vm != null && !vm.DirectMode, vm == null ? null : vm.ParameterStateText);
            Show(_directMode, vm != null && vm.DirectMode, vm == null ? null : vm.DirectModeText);
            Show(_userInfo, vm != null && vm.UserInfoVisible, vm == null ? null : vm.UserInfo);
        }

        private static void Show(Label label, bool visible, string text)
        {
            label.Text = text ?? string.Empty;
            label.Visible = visible && !string.IsNullOrEmpty(text);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ReleaseViewModelElement();
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// The identification area: device picture ("_devicePictureBox"), device name
    /// ("_deviceNameLabel"), device type ("_deviceDescriptionLabel"), a line over the DTM-specific
    /// area ("_dtmSpecificLineLabel") and the company logo on the right.
    /// </summary>
    public class IdentificationArea : UserControl
    {
        private readonly PictureBox _devicePictureBox;
        private readonly Label _deviceNameLabel;
        private readonly Label _deviceDescriptionLabel;
        private readonly Label _dtmSpecificLineLabel;
        private readonly PictureBox _companyLogoPictureBox;
        private Control _dtmSpecificArea;
        private IdentificationAreaViewModel _viewModel;

        public IdentificationArea()
        {
            SuspendLayout();
            Size = new Size(755, 83);
            _devicePictureBox = new PictureBox { Name = "_devicePictureBox", Location = new Point(8, 6), Size = new Size(70, 70), SizeMode = PictureBoxSizeMode.Zoom };
            _deviceNameLabel = new Label { Name = "_deviceNameLabel", Location = new Point(90, 8), Size = new Size(300, 20), AutoSize = false };
            _deviceDescriptionLabel = new Label { Name = "_deviceDescriptionLabel", Location = new Point(90, 30), Size = new Size(300, 16), AutoSize = false };
            _dtmSpecificLineLabel = new Label { Name = "_dtmSpecificLineLabel", Location = new Point(90, 50), Size = new Size(300, 2), BorderStyle = BorderStyle.Fixed3D, Visible = false };
            _companyLogoPictureBox = new PictureBox { Name = "_companyLogoPictureBox", Size = new Size(120, 60), SizeMode = PictureBoxSizeMode.Zoom, Anchor = AnchorStyles.Top | AnchorStyles.Right };
            _companyLogoPictureBox.Location = new Point(Width - _companyLogoPictureBox.Width - 8, 8);
            Controls.Add(_devicePictureBox);
            Controls.Add(_deviceNameLabel);
            Controls.Add(_deviceDescriptionLabel);
            Controls.Add(_dtmSpecificLineLabel);
            Controls.Add(_companyLogoPictureBox);
            ResumeLayout(false);
        }

        public Image DevicePicture
        {
            get { return _devicePictureBox.Image; }
            set { _devicePictureBox.Image = value; }
        }

        public Image CompanyLogo
        {
            get { return _companyLogoPictureBox.Image; }
            set { _companyLogoPictureBox.Image = value; }
        }

        public Color TextColor
        {
            get { return _deviceNameLabel.ForeColor; }
            set
            {
                _deviceNameLabel.ForeColor = value;
                _deviceDescriptionLabel.ForeColor = value;
            }
        }

        /// <summary>A DTM-specific control shown under the device texts, with a line above it.</summary>
        public Control DtmSpecificArea
        {
            get { return _dtmSpecificArea; }
            set
            {
                if (_dtmSpecificArea != null)
                {
                    Controls.Remove(_dtmSpecificArea);
                }
                _dtmSpecificArea = value;
                if (_dtmSpecificArea != null)
                {
                    _dtmSpecificArea.Location = new Point(_dtmSpecificLineLabel.Left, _dtmSpecificLineLabel.Bottom + 2);
                    Controls.Add(_dtmSpecificArea);
                }
                _dtmSpecificLineLabel.Visible = _dtmSpecificArea != null;
            }
        }

        public void AttachViewModelElement(IdentificationAreaViewModel viewModelElement)
        {
            ReleaseViewModelElement();
            _viewModel = viewModelElement;
            if (_viewModel != null)
            {
                _viewModel.PropertyChanged += HandleViewModelPropertyChanged;
            }
            ShowDevice();
        }

        public void ReleaseViewModelElement()
        {
            if (_viewModel != null)
            {
                _viewModel.PropertyChanged -= HandleViewModelPropertyChanged;
                _viewModel = null;
            }
        }

        private void HandleViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ShowDevice();
        }

        private void ShowDevice()
        {
            _deviceNameLabel.Text = _viewModel != null ? _viewModel.DeviceName ?? string.Empty : string.Empty;
            _deviceDescriptionLabel.Text = _viewModel != null ? _viewModel.DeviceType ?? string.Empty : string.Empty;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ReleaseViewModelElement();
            }
            base.Dispose(disposing);
        }
    }
}
