/*
 * Holds the state of a stamp control: its own limit value, a paired limit and the latest
 * measurement with the time it arrived. Each setter goes through SetProperty with the property's
 * name, which raises the change notifications the UI reacts to. FireEstimate is derived from these
 * values and has no notification of its own, so the UI recomputes it when the limit or measurement
 * changes.
 */
using SydaRio.DtmManager.DtmUi.ViewModel;
using System;

namespace SolviZa.ParameterizeUI.StampControl
{
    public class StampViewModel : TextControlViewModel
    {
        #region Properties

        /// <summary>
        /// Name constants for the properties, usable where a string key is needed.
        /// </summary>
        public static class PropertyNames
        {
            public const string LimitTag = "LimitTag";
            public const string LimitValue = "LimitValue";
            public const string PairedLimitValue = "PairedLimitValue";
            public const string MeasurementValue = "MeasurementValue";
            public const string MeasurementTag = "MeasurementTag";
            public const string PairedTag = "PairedTag";
            public const string MeasurementStamp = "MeasurementStamp";
        }

        private double _limitValue;
        public double LimitValue
        {
            get { return _limitValue; }
            set { SetProperty(ref _limitValue, value, nameof(LimitValue)); }
        }

        private double _pairedLimitValue;
        public double PairedLimitValue
        {
            get { return _pairedLimitValue; }
            set { SetProperty(ref _pairedLimitValue, value, nameof(PairedLimitValue)); }
        }

        private string _measurementTag;
        public string MeasurementTag
        {
            get { return _measurementTag; }
            set { SetProperty(ref _measurementTag, value, nameof(MeasurementTag)); }
        }

        private string _pairedTag;
        public string PairedTag
        {
            get { return _pairedTag; }
            set { SetProperty(ref _pairedTag, value, nameof(PairedTag)); }
        }

        /// <summary>
        /// Defaults to the time the model is constructed, until the mapper stamps a real
        /// measurement.
        /// </summary>
        private DateTime _measurementStamp = DateTime.Now;
        public DateTime MeasurementStamp
        {
            get { return _measurementStamp; }
            set { SetProperty(ref _measurementStamp, value, nameof(MeasurementStamp)); }
        }

        private double _measurementValue;
        public double MeasurementValue
        {
            get { return _measurementValue; }
            set { SetProperty(ref _measurementValue, value, nameof(MeasurementValue)); }
        }

        /// <summary>
        /// Projects the limit as a point in time: the measurement stamp plus (limit − measurement)
        /// hours. For example, a stamp at noon with limit 1048 and measurement 1000 gives noon two
        /// days later. A negative difference gives an earlier date, and a result outside DateTime's
        /// range throws ArgumentOutOfRangeException.
        /// </summary>
        public DateTime FireEstimate
        {
            get { return MeasurementStamp + TimeSpan.FromHours(LimitValue - MeasurementValue); }
        }

        public StampViewModel() : base()
        {
        }
        #endregion
    }
}
