/*
 * Shows a view model's date in a Windows Forms date picker, with the text control hidden, and
 * keeps the picker and the model in step. Model changes arrive through PropertyChanged.
 * MyUpdateProperty writes FireEstimate into the picker while _updatingProperties is set, so the
 * ValueChanged handler ignores those writes. A date the user picks goes the other way: it becomes
 * an hour count relative to TimeSyncDevice, stored in DoubleValue and as an invariant-culture
 * Value string. Dispose removes both subscriptions.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using SydaRio.DtmManager.DtmUi.WinFormsControls;

namespace SolviZa.ParameterizeUI.DatePickerControl
{
    class DatePickerUi : FdtTextControl, IDtmUiArea<DatePickerViewModel>
    {
        #region Construction

        public DatePickerUi()
        {
            InitializeComponent();
            _dateTimePicker.Format = DateTimePickerFormat.Short;
            Font = new System.Drawing.Font("Maven Pro Light", 10F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            MinimumSize = new System.Drawing.Size(_dateTimePicker.Left + _dateTimePicker.Width,
                _dateTimePicker.Top + _dateTimePicker.Height);
            TextControl.Visible = false;
            // This text shows only while CheckDisableStatus has set the format to Custom, so a
            // dash replaces the date.
            _dateTimePicker.CustomFormat = " - ";
        }

        public void AttachViewModelElement(DatePickerViewModel viewModelElement)
        {
            base.AttachViewModelElement(viewModelElement);
            // A null property name refreshes every property, and it runs before subscribing so the
            // picker starts from the model's current state.
            MyUpdateProperty(null);
            ViewModelElement.PropertyChanged += HandleViewModelPropertyChanged;
        }

        void HandleViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            MyUpdateProperty(e.PropertyName);
        }

        /// <summary>
        /// With a linked tag set, the picker shows the dash while DoubleValue equals
        /// LinkedDoubleValue and a short date otherwise; without a linked tag the format is left as
        /// it is.
        /// </summary>
        void CheckDisableStatus()
        {
            if (string.IsNullOrEmpty(ViewModelElement.LinkedTag))
                return;
            if (ViewModelElement.DoubleValue == ViewModelElement.LinkedDoubleValue)
                _dateTimePicker.Format = DateTimePickerFormat.Custom;
            else
                _dateTimePicker.Format = DateTimePickerFormat.Short;
        }

        void MyUpdateProperty(string propertyName)
        {
            _updatingProperties = true;
            bool updateAll = string.IsNullOrEmpty(propertyName);
            // Setting the picker's Value throws ArgumentOutOfRangeException for dates outside its
            // MinDate and MaxDate; such an update is dropped, and the later branches of this call
            // are skipped.
            try
            {
                if (updateAll || propertyName == DatePickerViewModel.PropertyNames.DoubleValue)
                {
                    _dateTimePicker.Value = ViewModelElement.FireEstimate;
                    CheckDisableStatus();
                }
                if (updateAll || propertyName == DatePickerViewModel.PropertyNames.TimeSyncDevice
                    || propertyName == DatePickerViewModel.PropertyNames.TimeSyncCalendar)
                    _dateTimePicker.Value = ViewModelElement.FireEstimate;
                // Enabled has no constant in PropertyNames, so its literal name is compared.
                if (updateAll || propertyName == "Enabled")
                    _dateTimePicker.Enabled = ViewModelElement.Enabled;
                if (updateAll || propertyName == DatePickerViewModel.PropertyNames.LinkedDoubleValue)
                    CheckDisableStatus();
            }
            catch (ArgumentOutOfRangeException) { }
            _updatingProperties = false;
        }

        new public DatePickerViewModel ViewModelElement
        {
            get
            {
                // Yields null when the attached element is not a DatePickerViewModel, which
                // OnLayout and Dispose check for.
                return base.ViewModelElement as DatePickerViewModel;
            }
        }

        #endregion

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);

            // A location of (0, 0) is taken as not yet placed, and the position stored in the view
            // model is applied.
            if (Location.Equals(new System.Drawing.Point(0,0)) && ViewModelElement != null)
            {
                Location = new System.Drawing.Point(ViewModelElement.LocationX, ViewModelElement.LocationY);
            }
            if (_dateTimePicker != null && TextControl != null)
            {
                _dateTimePicker.Left = TextControl.Left - Theme.DTMControlPaint.borderWidth - Theme.DTMControlPaint.borderRounding;     //So that the control go behind the rounded border
            }
        }

        void dateTimePicker_ValueChanged(object sender, EventArgs e)
        {
            if (_updatingProperties)
                return;
            // Only calendar days count: with TimeSyncCalendar on day D and TimeSyncDevice 1000,
            // picking D + 2 gives 48 hours and DoubleValue 1048, whatever time of day either
            // holds.
            TimeSpan diffFromCurrent = _dateTimePicker.Value.Date - ViewModelElement.TimeSyncCalendar.Date;
            ViewModelElement.DoubleValue = ViewModelElement.TimeSyncDevice + diffFromCurrent.TotalHours;
            string invariantCultureString = ViewModelElement.DoubleValue.ToString(CultureInfo.InvariantCulture);
            // Value is written only when its invariant-culture text differs, so 1048 is stored as
            // "1048" in any user culture.
            if (ViewModelElement.Value != invariantCultureString)
                ViewModelElement.Value = invariantCultureString;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            if (!IsDisposed && Font != null)
            {
                Font.Dispose();
                Font = null;
            }
            if (_dateTimePicker != null)
            {
                _dateTimePicker.ValueChanged -= dateTimePicker_ValueChanged;
            }
            // Both subscriptions are removed before the view model is released, so no later model
            // change reaches this disposed control.
            if (ViewModelElement != null)
            {
                ViewModelElement.PropertyChanged -= HandleViewModelPropertyChanged;
                ReleaseViewModelElement();
            }
            base.Dispose(disposing);
        }

        #region Windows Forms Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        void InitializeComponent()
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
            // DatePickerUi
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._dateTimePicker);
            this.Name = "DatePickerUi";
            this.Size = new System.Drawing.Size(524, 26);
            this.Controls.SetChildIndex(this._dateTimePicker, 0);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Set while model values are pushed into the picker, so dateTimePicker_ValueChanged does
        /// not write them back as a user edit.
        /// </summary>
        bool _updatingProperties;
        System.ComponentModel.IContainer components;
        System.Windows.Forms.DateTimePicker _dateTimePicker;
    }
}
