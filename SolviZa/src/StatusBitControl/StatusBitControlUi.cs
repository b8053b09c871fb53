using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using SolviZa.Theme;
using SydaRio.DtmManager.DtmUi.WinFormsControls;

namespace SolviZa.StatusBitControl
{
    /// <summary>
    /// A User interface that can be added to any DTM Screen
    /// Should show a lamp that displays status indication
    /// </summary>
    public class StatusBitControlUi : FdtControl, IDtmUiArea<StatusBitControlViewModel>
    {
        #region Private Data

        private StatusBitControlViewModel _viewModel;              // viewModel Information of this control

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox pictureBoxStatus;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructs the status bit control
        /// </summary>
        public StatusBitControlUi()
        {
            InitializeComponent();

            // The lamp image is hidden until the view model reports that the bit is set.
            this.pictureBoxStatus.Visible = false;
        }
        #endregion

        #region Public Methods
        public void ReleaseViewModelElement()
        {
            // Detach from the viewModelElement
            if (_viewModel != null)
            {
                _viewModel.PropertyChanged -= HandleViewModelPropertyChanged;
                _viewModel = null;
            }
        }

        /// <summary>
        /// Attaches the user interface to a viewModelElement
        /// </summary>
        /// <param name="viewModelElement">The viewModel element to attach</param>
        public void AttachViewModelElement(StatusBitControlViewModel viewModelElement)
        {
            ReleaseViewModelElement();

            _viewModel = viewModelElement;
            _viewModel.PropertyChanged += HandleViewModelPropertyChanged;

            // Applies the current BitSet value straight away so the lamp matches the model on
            // attach.
            UpdateProperty(null);
        }

        private void HandleViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateProperty(e.PropertyName);
        }

        private void UpdateProperty(string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName) || propertyName == StatusBitControlViewModel.PropertyNames.BitSet)
            {
                // The lamp only shows or hides the "on" image; there is no separate "off" image.
                this.pictureBoxStatus.Visible = _viewModel.BitSet;
            }
        }

        /// <summary>
        /// The attached view model element
        /// </summary>
        public StatusBitControlViewModel ViewModelElement
        {
            get { return _viewModel; }
        }

        /// <summary>
        /// Change in Layout, set the location of the control based on the ViewModel
        /// This fixes the issue when the wizard has control changes
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLayout(LayoutEventArgs e)
        {
            // A location of (0, 0) is treated as not yet placed. A control deliberately placed at
            // the origin is also moved to the view model's coordinates.
            base.OnLayout(e);
            //Check the Location of the control is at the intial control value of the Control
            if (base.Location.Equals(new Point(0, 0)) && _viewModel != null)
            {
                //Based on the viewModel, set the time the Wizard assigns the view model based on the
                //Control X and Y values
                base.Location = new Point(this._viewModel.LocationX, this._viewModel.LocationY);
            }
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pictureBoxStatus = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxStatus)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBoxStatus
            // 
            this.pictureBoxStatus.Image = global::SolviZa.Properties.Resources.StatusBitOn;
            this.pictureBoxStatus.Location = new System.Drawing.Point(3, 3);
            this.pictureBoxStatus.Name = "pictureBoxStatus";
            this.pictureBoxStatus.Size = new System.Drawing.Size(24, 24);
            this.pictureBoxStatus.TabIndex = 1;
            this.pictureBoxStatus.TabStop = false;
            // 
            // StatusBitControlUi
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pictureBoxStatus);
            this.Enabled = false;
            this.Name = "StatusBitControlUi";
            this.Size = new System.Drawing.Size(30, 30);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxStatus)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
