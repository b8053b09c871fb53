// Stands in for the Charting library (System.Windows.Forms.DataVisualization.Charting), because
// Mono's is not implemented. Series, their data points and the points' look.
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>Look of a point, of all points of a series, or of a series' empty points.
    /// An unset colour is Color.Empty: the point then takes the series' value.</summary>
    public class DataPointCustomProperties : ChartNamedElement
    {
        private Color _color = Color.Empty;
        private Color _borderColor = Color.Empty;
        private int _borderWidth = 1;
        private ChartDashStyle _borderDashStyle = ChartDashStyle.NotSet;
        private bool _isValueShownAsLabel;
        private string _labelFormat = "";
        private readonly Dictionary<string, string> _customProperties = new Dictionary<string, string>();

        public Color Color
        {
            get { return _color; }
            set { _color = value; Changed(); }
        }

        public Color BorderColor
        {
            get { return _borderColor; }
            set { _borderColor = value; Changed(); }
        }

        /// <summary>Line width in pixels (columns: outline width).</summary>
        public int BorderWidth
        {
            get { return _borderWidth; }
            set { _borderWidth = value; Changed(); }
        }

        public ChartDashStyle BorderDashStyle
        {
            get { return _borderDashStyle; }
            set { _borderDashStyle = value; Changed(); }
        }

        public bool IsValueShownAsLabel
        {
            get { return _isValueShownAsLabel; }
            set { _isValueShownAsLabel = value; Changed(); }
        }

        /// <summary>Format of the value label, e.g. "{#.##}" or "N2".</summary>
        public string LabelFormat
        {
            get { return _labelFormat; }
            set { _labelFormat = value ?? ""; Changed(); }
        }

        /// <summary>Named custom property; "MinPixelPointWidth" is the least column width in pixels.</summary>
        public string this[string name]
        {
            get
            {
                string value;
                return _customProperties.TryGetValue(name, out value) ? value : "";
            }
            set
            {
                _customProperties[name] = value;
                Changed();
            }
        }

        public bool IsCustomPropertySet(string name)
        {
            return _customProperties.ContainsKey(name);
        }
    }

    public class Series : DataPointCustomProperties
    {
        private string _chartArea = "";
        private SeriesChartType _chartType = SeriesChartType.Column;
        private string _legendText = "";
        private bool _isVisibleInLegend = true;
        private AxisType _yAxisType = AxisType.Primary;
        private bool _enabled = true;

        public Series()
        {
            Points = new DataPointCollection(this);
            EmptyPointStyle = new DataPointCustomProperties { Parent = this };
        }

        public Series(string name) : this()
        {
            Name = name;
        }

        /// <summary>Name of the chart area the series is drawn in; empty means the first area.</summary>
        public string ChartArea
        {
            get { return _chartArea; }
            set { _chartArea = value ?? ""; Changed(); }
        }

        public SeriesChartType ChartType
        {
            get { return _chartType; }
            set { _chartType = value; Changed(); }
        }

        /// <summary>Name of the legend that lists the series; empty means the first legend.</summary>
        public string Legend { get; set; } = "";

        /// <summary>Text of the legend entry; empty means the series name.</summary>
        public string LegendText
        {
            get { return _legendText; }
            set { _legendText = value ?? ""; Changed(); }
        }

        public bool IsVisibleInLegend
        {
            get { return _isVisibleInLegend; }
            set { _isVisibleInLegend = value; Changed(); }
        }

        /// <summary>Secondary plots the series against the area's AxisY2.</summary>
        public AxisType YAxisType
        {
            get { return _yAxisType; }
            set { _yAxisType = value; Changed(); }
        }

        /// <summary>A disabled series is neither drawn nor counted in automatic axis ranges.</summary>
        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; Changed(); }
        }

        /// <summary>DateTime makes the X axis a date axis (X values are OLE Automation dates).</summary>
        public ChartValueType XValueType { get; set; }

        public Color LabelForeColor { get; set; }

        public string ToolTip { get; set; }

        /// <summary>Colour and dash of the line drawn across empty (NaN) points; no colour, no line.</summary>
        public DataPointCustomProperties EmptyPointStyle { get; private set; }

        public DataPointCollection Points { get; private set; }
    }

    public class DataPoint : DataPointCustomProperties
    {
        internal DataPoint(double xValue, double yValue)
        {
            XValue = xValue;
            YValues = new[] { yValue };
        }

        /// <summary>X value; OLE Automation date on a date axis.</summary>
        public double XValue { get; set; }

        /// <summary>Y values; [0] is the one drawn and may be changed in place.</summary>
        public double[] YValues { get; set; }

        /// <summary>Empty: no value (NaN or DBNull): drawn as a gap or with the series' EmptyPointStyle.</summary>
        internal bool IsEmpty
        {
            get { return IsEmptyValue || YValues == null || YValues.Length == 0 || double.IsNaN(YValues[0]); }
        }

        /// <summary>Set for a point added with DBNull: it has no X either.</summary>
        internal bool IsEmptyValue;

        /// <summary>Text drawn on the X axis for a point bound to a string X value.</summary>
        internal string AxisLabel;
    }

    public class DataPointCollection : ChartElementCollection<DataPoint>
    {
        internal DataPointCollection(Series series) : base(null, series) { }

        /// <summary>Adds y at the next index: the first point sits at x = 1, the next at 2.</summary>
        public int AddY(double yValue)
        {
            Add(new DataPoint(Count + 1, yValue));
            return Count - 1;
        }

        public int AddXY(double xValue, double yValue)
        {
            Add(new DataPoint(xValue, yValue));
            return Count - 1;
        }

        /// <summary>x: a number, a DateTime (stored as OLE Automation date), a string (placed at the
        /// next index and shown as its axis label) or DBNull (an empty point).</summary>
        public int AddXY(object xValue, params object[] yValue)
        {
            DataPoint point = MakePoint(xValue, yValue == null || yValue.Length == 0 ? null : yValue[0], Count + 1);
            if (yValue != null && yValue.Length > 1)
            {
                point.YValues = yValue.Select(ToDouble).ToArray();
            }
            Add(point);
            return Count - 1;
        }

        /// <summary>Replaces the points with pairs of x and yValues[0]. An empty x gives indexes
        /// 1..n; x and y of different lengths throw ArgumentOutOfRangeException, leaving the points as they were.</summary>
        public void DataBindXY(IEnumerable xValue, params IEnumerable[] yValues)
        {
            List<object> xs = xValue == null ? new List<object>() : xValue.Cast<object>().ToList();
            if (yValues == null || yValues.Length == 0 || yValues[0] == null)
            {
                throw new ArgumentOutOfRangeException("yValues", "No Y values to bind.");
            }
            List<object> ys = yValues[0].Cast<object>().ToList();
            if (xs.Count > 0 && xs.Count != ys.Count)
            {
                throw new ArgumentOutOfRangeException("yValues", "The X and Y value lists have different lengths.");
            }

            var points = new List<DataPoint>();
            for (int i = 0; i < ys.Count; i++)
            {
                points.Add(MakePoint(xs.Count > 0 ? xs[i] : null, ys[i], i + 1));
            }
            ClearItems();
            foreach (DataPoint point in points)
            {
                Add(point);
            }
        }

        /// <summary>The point with the greatest YValues[0], or null when no point has a value.</summary>
        public DataPoint FindMaxByValue()
        {
            return this.Where(p => !p.IsEmpty).OrderByDescending(p => p.YValues[0]).FirstOrDefault();
        }

        /// <summary>The point with the least YValues[0], or null when no point has a value.</summary>
        public DataPoint FindMinByValue()
        {
            return this.Where(p => !p.IsEmpty).OrderBy(p => p.YValues[0]).FirstOrDefault();
        }

        private static DataPoint MakePoint(object x, object y, int index)
        {
            if (x is DBNull || y is DBNull)
            {
                return new DataPoint(0, double.NaN) { IsEmptyValue = true };
            }
            double yValue = y == null ? double.NaN : ToDouble(y);
            if (x == null)
            {
                return new DataPoint(index, yValue);
            }
            if (x is string)
            {
                // A category: one slot per value, centred on its index, labelled with the text.
                return new DataPoint(index, yValue) { AxisLabel = (string)x };
            }
            return new DataPoint(ToDouble(x), yValue);
        }

        private static double ToDouble(object value)
        {
            if (value == null || value is DBNull)
            {
                return double.NaN;
            }
            if (value is DateTime)
            {
                return ((DateTime)value).ToOADate();
            }
            return Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
