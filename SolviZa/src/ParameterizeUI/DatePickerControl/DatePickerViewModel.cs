/*
 * Holds a date as an hour count, DoubleValue, together with a synchronisation pair: TimeSyncDevice
 * is the hour count read at the moment TimeSyncCalendar was taken. FireEstimate turns the current
 * hour count into a calendar time by offsetting TimeSyncCalendar by the hours that have passed
 * since the sync. Each setter goes through SetProperty, and PropertyNames supplies the names the
 * UI compares in its PropertyChanged handler.
 */
using System;
using SydaRio.DtmManager.DtmUi.ViewModel;

namespace SolviZa.ParameterizeUI.DatePickerControl
{
    public class DatePickerViewModel : TextControlViewModel
    {
        private double _doubleValue;
        /// <summary>
        /// Datetimepicker datetime in hours since timeSyncCalendar
        /// </summary>
        public double DoubleValue
        {
            get { return _doubleValue; }
            set { SetProperty(ref _doubleValue, value); }
        }

        private double _linkedDoubleValue;
        /// <summary>
        /// Datetimepicker datetime in hours since timeSyncCalendar
        /// </summary>
        public double LinkedDoubleValue
        {
            get { return _linkedDoubleValue; }
            set { SetProperty(ref _linkedDoubleValue, value); }
        }
        private string _timeSyncSource;

        public string LinkedTag
        {
            get { return _linkedTag; }
            set { SetProperty(ref _linkedTag, value); }
        }
        public string TimeSyncSource
        {
            get
            {
                return _timeSyncSource;
            }
            set
            {
                SetProperty(ref _timeSyncSource, value);
            }
        }
        private double _timeSyncDevice;
        /// <summary>
        /// _timeSyncDevice = DoubleValue at point when _timeSyncCalendar is acquired.
        /// </summary>
        public double TimeSyncDevice
        {
            get
            {
                return _timeSyncDevice;
            }
            set
            {
                SetProperty(ref _timeSyncDevice, value);
            }
        }

        /// <summary>
        /// Defaults to the construction time, so with TimeSyncDevice at 0, FireEstimate counts
        /// DoubleValue hours from when the object was created.
        /// </summary>
        private DateTime _timeSyncCalendar = DateTime.Now;
        public DateTime TimeSyncCalendar
        {
            get
            {
                return _timeSyncCalendar;
            }
            set
            {
                SetProperty(ref _timeSyncCalendar, value);
            }
        }
        /// <summary>
        /// Firm estimate of the current time at the remote device
        /// </summary>
        public DateTime FireEstimate
        {
            get
            {
                // Example: TimeSyncCalendar at 10:00 on day D, TimeSyncDevice 500 and DoubleValue
                // 524 give 10:00 on day D + 1; a DoubleValue below TimeSyncDevice lands before the
                // sync time.
                return TimeSyncCalendar + TimeSpan.FromHours(DoubleValue - TimeSyncDevice);
            }
        }

        private string _linkedTag;

        /// <summary>
        /// The values match the property names, so they can be compared with
        /// PropertyChangedEventArgs.PropertyName.
        /// </summary>
        public static class PropertyNames
        {
            public const string DoubleValue = "DoubleValue";
            public const string LinkedDoubleValue = "LinkedDoubleValue";
            public const string TimeSyncSource = "TimeSyncSource";
            public const string TimeSyncDevice = "TimeSyncDevice";
            public const string TimeSyncCalendar = "TimeSyncCalendar";
            public const string LinkedTag = "LinkedTag";
        }
    }
}
