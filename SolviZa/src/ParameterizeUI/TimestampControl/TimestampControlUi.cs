/*
 * Shows a view model's Timestamp text in one label and places the control at the view model's
 * coordinates. AttachViewModelElement subscribes to PropertyChanged and fills the label at once.
 * Later notifications named "Timestamp", or with a null or empty name, refresh it.
 * ReleaseViewModelElement unsubscribes and clears the reference, so attaching again is allowed.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using SydaRio.DtmManager.DtmUi.ViewModel;
using SydaRio.DtmManager.DtmUi.WinFormsControls;

namespace SolviZa.ParameterizeUI.TimestampControl
{
    public class TimestampControlUi : FdtControl, IDtmUiArea<TimestampControlViewModel>
    {
        private TimestampControlViewModel _viewModel;

        public TimestampControlUi()
        {
            InitializeComponent();
        }

        public void ReleaseViewModelElement()
        {
            if (_viewModel != null)
            {
                _viewModel.PropertyChanged -= this.HandleViewModelPropertyChanged;
                _viewModel = null;
            }
        }

        public void AttachViewModelElement(TimestampControlViewModel viewModelElement)
        {
            // Detaching first keeps the handler from being subscribed twice or staying on a
            // previous view model.
            ReleaseViewModelElement();

            _viewModel = viewModelElement;

            _viewModel.PropertyChanged += this.HandleViewModelPropertyChanged;

            // A null name counts as "all properties", so the label shows the current value without
            // waiting for an event.
            UpdateProperty(null);
        }

        private void HandleViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            UpdateProperty(e.PropertyName);
        }

        private void UpdateProperty(string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName) || propertyName == "Timestamp")
                lblTimestamp.Text = _viewModel.Timestamp;
        }

        public TimestampControlViewModel ViewModelElement { get => _viewModel; }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            // Only a control still at the origin is moved, so a location set elsewhere is kept.
            // For example, at (0,0) with LocationX 120 and LocationY 40, it moves to (120,40).
            if (this.Location.Equals(new Point(0, 0)) && _viewModel != null)
                this.Location = new Point(_viewModel.LocationX, _viewModel.LocationY);
        }

        #region Designer

        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label lblTimestamp;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblTimestamp = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblTimestamp
            // 
            this.lblTimestamp.AutoSize = true;
            this.lblTimestamp.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTimestamp.Location = new System.Drawing.Point(0, 0);
            this.lblTimestamp.Margin = new System.Windows.Forms.Padding(0);
            this.lblTimestamp.MaximumSize = new System.Drawing.Size(400, 120);
            this.lblTimestamp.Name = "lblTimestamp";
            this.lblTimestamp.Size = new System.Drawing.Size(58, 14);
            this.lblTimestamp.TabIndex = 0;
            this.lblTimestamp.Text = "Timestamp";
            // 
            // TimestampControlUi
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.lblTimestamp);
            this.DoubleBuffered = true;
            this.Name = "TimestampControlUi";
            this.Size = new System.Drawing.Size(400, 24);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #endregion

    }
}
