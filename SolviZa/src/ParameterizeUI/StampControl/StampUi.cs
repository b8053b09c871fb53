/*
 * Shows a stamp control as a date picker instead of text. The limit value is an hour count offset
 * from the latest measurement, and the picker shows the date the limit is reached. View-model
 * changes are copied into the picker by MyUpdateProperty, and user changes in the picker are
 * converted back into a limit value in dateTimePicker_ValueChanged. The _updatingProperties flag
 * keeps the first direction from triggering the second.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SolviZa.Theme;
using SydaRio.DtmManager.DtmUi.ViewModel;
using SydaRio.DtmManager.DtmUi.WinFormsControls;

namespace SolviZa.ParameterizeUI.StampControl
{
    internal class StampUi : FdtTextControl, IDtmUiArea<StampViewModel>, IDtmUiArea
    {
        /// <summary>
        /// Set while the picker is changed from the view model, so dateTimePicker_ValueChanged does
        /// not write the value straight back.
        /// </summary>
        private bool _updatingProperties;
        private System.ComponentModel.IContainer components;
        private DateTimePicker _dateTimePicker;

        public StampUi()
        {
            InitializeComponent();
            _dateTimePicker.Format = DateTimePickerFormat.Short;

            Font = new Font("Aeonik Light", 10);

            AutoScaleMode = AutoScaleMode.Font;
            // The minimum size is set so the picker always stays inside the control.
            MinimumSize = new Size(_dateTimePicker.Left + _dateTimePicker.Width, _dateTimePicker.Top + _dateTimePicker.Height);
            // Text is displayed with the pickers date formatting
            TextControl.Visible = false;
            // Shown only when CheckDisableStatus switches the picker to the Custom format, giving
            // a dash instead of a date.
            _dateTimePicker.CustomFormat = " - ";
        }

        public void AttachViewModelElement(StampViewModel viewModelElement)
        {
            base.AttachViewModelElement(viewModelElement);
            // A null name refreshes every property before the handler is subscribed, so the picker
            // starts in step with the model.
            MyUpdateProperty(null);
            ViewModelElement.PropertyChanged += HandleViewModelPropertyChanged;
        }

        private void HandleViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Update the value everytime we recieve anything from the the DTM
            MyUpdateProperty(e.PropertyName);
        }

        private void CheckDisableStatus()
        {
            // Without a paired tag, the picker keeps whatever format it has.
            if (string.IsNullOrEmpty(ViewModelElement.PairedTag))
                return;

            // When the limit equals the paired limit, the picker shows the dash format; otherwise
            // it shows a short date.
            if (ViewModelElement.LimitValue == ViewModelElement.PairedLimitValue)
            {
                _dateTimePicker.Format = DateTimePickerFormat.Custom;
            }
            else
            {
                _dateTimePicker.Format = DateTimePickerFormat.Short;
            }
        }

        private void MyUpdateProperty(string propertyName)
        {
            _updatingProperties = true;
            bool updateAll = string.IsNullOrEmpty(propertyName);

            try
            {
                if (updateAll || propertyName == nameof(StampViewModel.LimitValue))
                {
                    // Limit and measurement changes both move the picker to the recomputed
                    // FireEstimate.
                    _dateTimePicker.Value = ViewModelElement.FireEstimate;
                    CheckDisableStatus();
                }

                // The time stamp haven't been initialized with the most recent measurement value
                if (updateAll || propertyName == nameof(StampViewModel.MeasurementValue))
                {
                    _dateTimePicker.Value = ViewModelElement.FireEstimate;
                }

                if(updateAll || propertyName == nameof(ViewModelElement.Enabled))
                {
                    //Prevent user from messing with control when "measuring"
                    _dateTimePicker.Enabled = ViewModelElement.Enabled;
                }

                if(updateAll || propertyName== nameof(StampViewModel.PairedLimitValue))
                {
                    CheckDisableStatus();
                }
            }
            catch (ArgumentOutOfRangeException)
            {
            }
            _updatingProperties = false;
        }

        public StampViewModel ViewModelElement => base.ViewModelElement as StampViewModel;

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);

            // A control still at the origin is moved to the position stored in its view model.
            if (Location.Equals(new Point(0, 0)) && ViewModelElement != null)
            {
                Location = new Point(ViewModelElement.LocationX, ViewModelElement.LocationY);
            }

            if (_dateTimePicker != null && TextControl != null)
            {
                // The picker is aligned with the hidden text control, offset by the border width
                // and rounding used when painting.
                _dateTimePicker.Left = TextControl.Left - DTMControlPaint.borderWidth - DTMControlPaint.borderRounding;
            }
        }

        private void dateTimePicker_ValueChanged(object sender, EventArgs e)
        {

            if (!_updatingProperties && ViewModelElement != null)
            {
                // Only the dates are compared, so the time of day in the stamp is dropped. For
                // example, a measurement of 1000 h stamped on day D and a pick of D+2 gives 48 h,
                // so the limit becomes 1048.
                TimeSpan timeDiff = _dateTimePicker.Value.Date - ViewModelElement.MeasurementStamp.Date;
                ViewModelElement.LimitValue = ViewModelElement.MeasurementValue + timeDiff.TotalHours;
                // The value is written with the invariant culture and set only when it differs,
                // which avoids a change notification that changes nothing.
                string limitValueString = ViewModelElement.LimitValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
                if (ViewModelElement.Value != limitValueString)
                {
                    ViewModelElement.Value = limitValueString;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            // The control's font is disposed and cleared while the control is still undisposed.
            if (!IsDisposed && Font != null)
            {
                Font.Dispose();
                Font = null;
            }

            if (_dateTimePicker != null)
            {
                _dateTimePicker.ValueChanged -= dateTimePicker_ValueChanged;
            }

            // Unsubscribes before releasing the model, so a released model no longer calls back
            // into this control.
            if (ViewModelElement != null)
            {
                ViewModelElement.PropertyChanged -= HandleViewModelPropertyChanged;

                ReleaseViewModelElement();
            }

            base.Dispose(disposing);
        }

        #region Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._dateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.SuspendLayout();
            // 
            // _dateTimePicker
            // 
            this._dateTimePicker.Location = new System.Drawing.Point(221, 0);
            this._dateTimePicker.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._dateTimePicker.Name = "_dateTimePicker";
            this._dateTimePicker.Size = new System.Drawing.Size(145, 23);
            this._dateTimePicker.TabIndex = 0;
            this._dateTimePicker.ValueChanged += new System.EventHandler(this.dateTimePicker_ValueChanged);
            // 
            // StampUi
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._dateTimePicker);
            this.Name = "StampUi";
            this.Size = new System.Drawing.Size(524, 26);
            this.Controls.SetChildIndex(this._dateTimePicker, 0);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
