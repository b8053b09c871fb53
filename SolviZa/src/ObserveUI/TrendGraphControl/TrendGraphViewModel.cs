/*
 * String-valued view model for a trend graph with limit, statistics, time, axis, title, selection
 * and image-path properties, plus two plain point classes. Most setters go through SetProperty
 * with a name from PropertyNames. WindowLimitValue is a derived input: it writes a symmetric pair
 * of high and low limit values rather than storing anything itself. TrendCollection and TrendPoint
 * hold x/y samples tagged with a resolution and raise no notifications.
 */
using System;
using System.Collections.Generic;
using SydaRio.DtmManager.DtmUi.ViewModel;

namespace SolviZa.ObserveUI.TrendGraphControl
{
    public class TrendGraphViewModel : ControlViewModel
    {
        #region PropertyNames

        /// <summary>
        /// Several notification names carry a 'Trend-' prefix, so listeners must compare against
        /// these constants rather than the C# property names.
        /// </summary>
        public static class PropertyNames
        {
            public const string LowLimit = "LowLimit";
            public const string HighLimit = "HighLimit";
            public const string WindowLimit = "WindowLimit";
            public const string LowLimitValue = "LowLimitValue";
            public const string HighLimitValue = "HighLimitValue";
            public const string WindowLimitValue = "WindowLimitValue";
            public const string Avg = "Trend-Avg";
            public const string Unit = "Trend-Unit";
            public const string Min = "Trend-Min";
            public const string Max = "Trend-Max";
            public const string Selection = "Trend-Selection";
            public const string ImagePath = "Trend-ImagePath";
            public const string Time = "Trend-Time";
            public const string LastPointTime = "Trend-LastPointTime";
            public const string Resolution = "Trend-Resolution";
            public const string XMin = "Trend-XMin";
            public const string XMax = "Trend-XMax";
            public const string Title = "Trend-Title";
        }

        #endregion

        private string _lowLimit;
        public string LowLimit
        {
            get { return _lowLimit; }
            set { SetProperty(ref _lowLimit, value, LowLimit); }
        }

        private string _highLimit;
        public string HighLimit
        {
            get { return _highLimit; }
            set { SetProperty(ref _highLimit, value, HighLimit); }
        }

        private string _windowLimit;
        public string WindowLimit
        {
            get { return _windowLimit; }
            set { SetProperty(ref _windowLimit, value, WindowLimit); }
        }

        private string _lowLimitValue;
        public string LowLimitValue
        {
            get { return _lowLimitValue; }
            set
            {
                // An explicit InvokePropertyChanged follows SetProperty, so a second notification
                // is raised on every assignment, whatever SetProperty did.
                SetProperty(ref _lowLimitValue, value, LowLimit);
                InvokePropertyChanged(LowLimit); 
            }
        }

        private string _highLimitValue;
        public string HighLimitValue
        {
            get { return _highLimitValue; }
            set
            {
                SetProperty(ref _highLimitValue, value, HighLimit);
                InvokePropertyChanged(HighLimit);
            }
        }

        public string WindowLimitValue
        {
            // Reads back the high limit value, since the window limit has no field of its own.
            get { return _highLimitValue; }
            set
            {
                // Setting '5' yields high '5' and low '-5'. Setting '-5' first yields low '--5',
                // which the check strips to '5', so in that case the low value is assigned, and
                // notified, twice. A null value gives high null and low '-'.
                this.HighLimitValue = value;
                this.LowLimitValue = "-" + value;
                if (this.LowLimitValue.StartsWith("--"))
                {
                    this.LowLimitValue = this.LowLimitValue.Remove(0, 2);
                }
                InvokePropertyChanged(WindowLimit);
            }
        }

        private string _avg;
        public string Avg
        {
            get { return _avg; }
            set { SetProperty(ref _avg, value, PropertyNames.Avg); }
        }

        private string _unit;
        public string Unit
        {
            get { return _unit; }
            set { SetProperty(ref _unit, value, PropertyNames.Unit); }
        }

        private string _min;
        public string Min
        {
            get { return _min; }
            set { SetProperty(ref _min, value, PropertyNames.Min); }
        }

        private string _max;
        public string Max
        {
            get { return _max; }
            set { SetProperty(ref _max, value, PropertyNames.Max); }
        }

        private string _time;
        public string Time
        {
            get { return _time; }
            set { SetProperty(ref _time, value, PropertyNames.Time); }
        }
        
        private string _lastPointTime;
        public string LastPointTime
        {
            get { return _lastPointTime; }
            set { SetProperty(ref _lastPointTime, value, PropertyNames.LastPointTime); }
        }

        private string _resolution;
        public string Resolution
        {
            get { return _resolution; }
            set 
            {
                // The extra InvokePropertyChanged announces Resolution on every assignment,
                // whatever SetProperty does with an unchanged value.
                SetProperty(ref _resolution, value, PropertyNames.Resolution);
                InvokePropertyChanged(PropertyNames.Resolution);
            }
        }

        private string _xmin;
        public string XMin
        {
            get { return _xmin; }
            set { SetProperty(ref _xmin, value, PropertyNames.XMin); }
        }

        private string _xmax;
        public string XMax
        {
            get { return _xmax; }
            set { SetProperty(ref _xmax, value, PropertyNames.XMax); }
        }

        private string _title;
        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value, PropertyNames.Title); }
        }

        private string _selection;
        public string Selection
        {
            get { return _selection; }
            set { SetProperty(ref _selection, value, PropertyNames.Selection); }
        }

        private string _imagePath;
        public string ImagePath
        {
            get { return _imagePath; }
            set 
            {
                SetProperty(ref _imagePath, value, PropertyNames.ImagePath);
                // As with Resolution, ImagePath is announced again on every assignment.
                InvokePropertyChanged(PropertyNames.ImagePath);
            }
        }

    }

    /// <summary>
    /// A plain list of TrendPoint with a shortcut that builds and appends a point from x, y and
    /// resolution.
    /// </summary>
    class TrendCollection : List<TrendPoint>
    {
        public void AddXY(double x, double y, int resolution)
        {
            this.Add(new TrendPoint(x, y, resolution));
        }
    }

    /// <summary>
    /// Mutable x/y sample tagged with an integer resolution; it raises no change notifications.
    /// </summary>
    class TrendPoint
    {
        private double _x; 
        private double _y; 
        private int _resolution;

        public TrendPoint(double x, double y, int res)
        {
            _x = x;
            _y = y;
            _resolution = res;
        }

        /// <summary>
        /// Overwrites this point's x and y in place; the resolution is kept.
        /// </summary>
        public void AddXY(double x, double y)
        {
            _x = x;
            _y = y;
        }

        public double XValue
        {
            get { return _x; }
            set { _x = value; }
        }

        public double YValue
        {
            get { return _y; }
            set { _y = value; }
        }

         public int Resolution
        {
            get { return _resolution; }
            set { _resolution = value; }
        }
    }
}
