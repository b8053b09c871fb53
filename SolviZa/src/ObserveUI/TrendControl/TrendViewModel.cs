/*
 * Bindable state for the trend chart: limits, a reference value, and the Y-axis range and unit,
 * each raising a change notification through SetProperty under the name listed in PropertyNames.
 * TrendMapper writes these values, and TrendUi compares notification names against the same
 * constants, so renaming one breaks that link.
 */
using System;
using SolviZa.ObserveUI.GenericGraphControl;

namespace SolviZa.ObserveUI.TrendControl
{
    public class TrendViewModel : GenericGraphViewModel
    {
        #region PropertyNames
        public static class PropertyNames
        {
            public const string HighLimit = "HighLimit";
            public const string HighLimitEnabled = "HighLimitEnabled";
            public const string LowLimit = "LowLimit";
            public const string Ref = "Ref";
            public const string YMax = "YMax";
            public const string YMin = "YMin";
            public const string YUnit = "YUnit";
        }
        #endregion

        private double _highLimit;
        public double HighLimit
        {
            get { return _highLimit; }
            // TrendUi's drag handler also writes here, so the value can come from the user as well
            // as from control data.
            set { SetProperty(ref _highLimit, value, PropertyNames.HighLimit); }
        }

        private bool _highLimitEnabled;
        public bool HighLimitEnabled
        {
            get { return _highLimitEnabled; }
            set { SetProperty(ref _highLimitEnabled, value, PropertyNames.HighLimitEnabled); }
        }

        private double _lowLimit;
        public double LowLimit
        {
            get { return _lowLimit; }
            set { SetProperty(ref _lowLimit, value, PropertyNames.LowLimit); }
        }

        private double _ref;
        public double Ref
        {
            get { return _ref; }
            set { SetProperty(ref _ref, value, PropertyNames.Ref); }
        }

        /// <summary>
        /// Starts as NaN, which TrendUi copies to the axis maximum, so the chart scales that bound
        /// itself until a value is set; YMin starts at 0.
        /// </summary>
        private double _yMax = Double.NaN;
        public double YMax
        {
            get { return _yMax; }
            set { SetProperty(ref _yMax, value, PropertyNames.YMax); }
        }

        private double _yMin;
        public double YMin
        {
            get { return _yMin; }
            set { SetProperty(ref _yMin, value, PropertyNames.YMin); }
        }

        private string _yUnit;
        public string YUnit
        {
            get { return _yUnit; }
            set { SetProperty(ref _yUnit, value, PropertyNames.YUnit); }
        }
    }

}
