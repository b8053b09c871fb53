/*
 * Holds the trend graph's axis range, unit, reference and high-limit values, passed through
 * SetProperty under the names in PropertyNames. It also holds the data tag names that TrendMapper
 * uses to route control data. The tag properties are plain setters and raise no notification.
 */
using SolviZa.DiagnosisUI.GenericGraphControl;

namespace SolviZa.DiagnosisUI.TrendControl
{
    public class TrendViewModel : GenericGraphViewModel
    {
        #region Fields

        private double _highLimit;
        private bool _highLimitEnabled;
        private string _highLimitTag;
        private double _lowLimit;
        private double _ref;
        /// <summary>
        /// YMax starts as NaN so the chart picks its own Y maximum until the layout supplies a
        /// yMax; YMin starts at 0.
        /// </summary>
        private double _yMax = double.NaN;
        private double _yMin;
        private string _yUnit;
        private string _hoursTag;
        private string _daysTag;
        private string _monthsTag;
        private string _yearsTag;
        private string _refTag;

        #endregion


        #region Constants
        /// <summary>
        /// TrendUi.UpdateProperty compares against these strings, so renaming one here needs the
        /// matching change there.
        /// </summary>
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

        #region Constructor

        public TrendViewModel(){}

        #endregion
        #region Properties

        public double HighLimit
        {
            get { return _highLimit; }
            // HighLimit is written both by TrendMapper from control data and by TrendUi when the
            // user drops the limit line.
            set { SetProperty(ref _highLimit, value, PropertyNames.HighLimit); }
        }

        public bool HighLimitEnabled
        {
            get { return _highLimitEnabled; }
            set { SetProperty(ref _highLimitEnabled, value, PropertyNames.HighLimitEnabled); }
        }

        /// <summary>
        /// The tag whose control data sets HighLimit and HighLimitEnabled; TrendMapper compares
        /// incoming tags with it using Equals.
        /// </summary>
        public string HighLimitTag
        {
            get { return _highLimitTag; }
            set { _highLimitTag = value; }
        }

        public double LowLimit
        {
            get { return _lowLimit; }
            set { SetProperty(ref _lowLimit, value, PropertyNames.LowLimit); }
        }

        public double Ref
        {
            get { return _ref; }
            set { SetProperty(ref _ref, value, PropertyNames.Ref); }
        }

        public double YMax
        {
            get { return _yMax; }
            set { SetProperty(ref _yMax, value, PropertyNames.YMax); }
        }

        public double YMin
        {
            get { return _yMin; }
            set { SetProperty(ref _yMin, value, PropertyNames.YMin); }
        }

        public string YUnit
        {
            get { return _yUnit; }
            set { SetProperty(ref _yUnit, value, PropertyNames.YUnit); }
        }

        /// <summary>
        /// The four period tags select which index range TrendMapper uses for a series' X values.
        /// </summary>
        public string HoursTag
        {
            get { return _hoursTag; }
            set { _hoursTag = value; }
        }

        public string DaysTag
        {
            get { return _daysTag; }
            set { _daysTag = value; }
        }

        public string MonthsTag
        {
            get { return _monthsTag; }
            set { _monthsTag = value; }
        }

        public string YearsTag
        {
            get { return _yearsTag; }
            set { _yearsTag = value; }
        }

        public string RefTag
        {
            get { return _refTag; }
            set { _refTag = value; }
        }

        #endregion
    }
}
