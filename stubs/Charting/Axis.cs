// Stands in for the Charting library (System.Windows.Forms.DataVisualization.Charting), because
// Mono's is not implemented. An axis with its scale (automatic range, zoom view, intervals) and the
// parts drawn along it: labels, grid, tick marks, strip lines and custom labels.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace System.Windows.Forms.DataVisualization.Charting
{
    internal enum AxisKind { X, Y, X2, Y2 }

    public class Axis : ChartElement
    {
        private string _title = "";
        private Font _titleFont;
        private Color _titleForeColor = Color.Black;
        private double _minimum = double.NaN;
        private double _maximum = double.NaN;
        private double _interval;
        private DateTimeIntervalType _intervalType = DateTimeIntervalType.Auto;
        private double _intervalOffset;
        private bool _isStartedFromZero = true;
        private AxisEnabled _enabled = AxisEnabled.Auto;
        private bool _isMarginVisible = true;
        private Color _lineColor = Color.Black;

        internal readonly AxisKind Kind;

        // Last layout: the plot rectangle and the (view) range drawn in it.
        internal RectangleF PlotRect;
        internal double ScaleMin;
        internal double ScaleMax = 1;
        internal bool IsLaidOut;
        internal bool IsShown;
        internal List<KeyValuePair<double, string>> Labels = new List<KeyValuePair<double, string>>();
        internal int StepCount = 5;
        internal bool HasCategories;

        internal Axis(ChartArea area, AxisKind kind)
        {
            Parent = area;
            Kind = kind;
            LabelStyle = new LabelStyle { Parent = this };
            MajorGrid = new Grid(true) { Parent = this };
            MinorGrid = new Grid(false) { Parent = this };
            MajorTickMark = new TickMark(true) { Parent = this };
            MinorTickMark = new TickMark(false) { Parent = this };
            ScaleView = new AxisScaleView { Parent = this };
            ScrollBar = new AxisScrollBar { Parent = this };
            StripLines = new StripLinesCollection(this);
            CustomLabels = new CustomLabelsCollection(this);
        }

        internal ChartArea Area { get { return (ChartArea)Parent; } }

        internal bool IsVertical { get { return Kind == AxisKind.Y || Kind == AxisKind.Y2; } }

        public string Title
        {
            get { return _title; }
            set { _title = value ?? ""; Changed(); }
        }

        /// <summary>May be set to null; a default font is drawn then.</summary>
        public Font TitleFont
        {
            get { return _titleFont; }
            set { _titleFont = value; Changed(); }
        }

        public Color TitleForeColor
        {
            get { return _titleForeColor; }
            set { _titleForeColor = value; Changed(); }
        }

        public StringAlignment TitleAlignment { get; set; } = StringAlignment.Center;

        /// <summary>Set value; NaN means automatic, and then the effective minimum from the data is returned.</summary>
        public double Minimum
        {
            get
            {
                if (!double.IsNaN(_minimum))
                {
                    return _minimum;
                }
                double min, max;
                return GetFullRange(out min, out max) ? min : double.NaN;
            }
            set { _minimum = value; Changed(); }
        }

        /// <summary>Set value; NaN means automatic, and then the effective maximum from the data is returned.</summary>
        public double Maximum
        {
            get
            {
                if (!double.IsNaN(_maximum))
                {
                    return _maximum;
                }
                double min, max;
                return GetFullRange(out min, out max) ? max : double.NaN;
            }
            set { _maximum = value; Changed(); }
        }

        /// <summary>Label, grid and tick step, in IntervalType units; 0 is automatic.</summary>
        public double Interval
        {
            get { return _interval; }
            set { _interval = value; Changed(); }
        }

        /// <summary>Unit of Interval and IntervalOffset. Hours, Minutes or Seconds make this a date axis.</summary>
        public DateTimeIntervalType IntervalType
        {
            get { return _intervalType; }
            set { _intervalType = value; Changed(); }
        }

        public double IntervalOffset
        {
            get { return _intervalOffset; }
            set { _intervalOffset = value; Changed(); }
        }

        public IntervalAutoMode IntervalAutoMode { get; set; }

        /// <summary>The automatic range includes 0.</summary>
        public bool IsStartedFromZero
        {
            get { return _isStartedFromZero; }
            set { _isStartedFromZero = value; Changed(); }
        }

        public AxisEnabled Enabled
        {
            get { return _enabled; }
            set { _enabled = value; Changed(); }
        }

        /// <summary>The automatic X range leaves half a column of room on both sides.</summary>
        public bool IsMarginVisible
        {
            get { return _isMarginVisible; }
            set { _isMarginVisible = value; Changed(); }
        }

        public bool IsLabelAutoFit { get; set; }

        public LabelAutoFitStyles LabelAutoFitStyle { get; set; }

        public Color LineColor
        {
            get { return _lineColor; }
            set { _lineColor = value; Changed(); }
        }

        public LabelStyle LabelStyle { get; private set; }

        public Grid MajorGrid { get; private set; }

        public Grid MinorGrid { get; private set; }

        public TickMark MajorTickMark { get; private set; }

        public TickMark MinorTickMark { get; private set; }

        public AxisScaleView ScaleView { get; private set; }

        public AxisScrollBar ScrollBar { get; private set; }

        public StripLinesCollection StripLines { get; private set; }

        /// <summary>When there are any, they replace the automatic labels of the axis.</summary>
        public CustomLabelsCollection CustomLabels { get; private set; }

        /// <summary>The axis value at a pixel of the chart control (X for horizontal axes, Y for
        /// vertical ones), by the scale of the last drawing.</summary>
        public double PixelPositionToValue(double position)
        {
            var chart = Chart;
            if (!IsLaidOut && chart != null)
            {
                chart.EnsureLayout();
            }
            double range = ScaleMax - ScaleMin;
            if (IsVertical)
            {
                return PlotRect.Height <= 0 ? ScaleMin : ScaleMin + (PlotRect.Bottom - position) / PlotRect.Height * range;
            }
            return PlotRect.Width <= 0 ? ScaleMin : ScaleMin + (position - PlotRect.Left) / PlotRect.Width * range;
        }

        internal float ValueToPixel(double value)
        {
            double range = ScaleMax - ScaleMin;
            double fraction = (value - ScaleMin) / range;
            double pixel = IsVertical ? PlotRect.Bottom - fraction * PlotRect.Height : PlotRect.Left + fraction * PlotRect.Width;
            // Far off-scale values are kept within what GDI+ can draw; the plot is clipped anyway.
            return (float)Math.Max(-100000, Math.Min(100000, pixel));
        }

        /// <summary>Enabled series of the area whose values this axis scales.</summary>
        internal IEnumerable<Series> PlottedSeries()
        {
            var chart = Chart;
            if (chart == null || Kind == AxisKind.X2)
            {
                return Enumerable.Empty<Series>();
            }
            return chart.Series.Where(s => s.Enabled && Area.Shows(s) &&
                (Kind == AxisKind.X || (s.YAxisType == AxisType.Secondary) == (Kind == AxisKind.Y2)));
        }

        /// <summary>A date axis: X with an IntervalType of time units or DateTime series.</summary>
        internal bool IsDateAxis
        {
            get
            {
                return Kind == AxisKind.X && (_intervalType != DateTimeIntervalType.Auto ||
                    PlottedSeries().Any(s => s.XValueType == ChartValueType.DateTime));
            }
        }

        /// <summary>Days per IntervalType unit on a date axis; 1 otherwise.</summary>
        internal static double UnitOf(DateTimeIntervalType type)
        {
            switch (type)
            {
                case DateTimeIntervalType.Hours: return 1.0 / 24;
                case DateTimeIntervalType.Minutes: return 1.0 / (24 * 60);
                case DateTimeIntervalType.Seconds: return 1.0 / (24 * 60 * 60);
                default: return 1;
            }
        }

        /// <summary>The whole range (set or automatic, not zoomed). False when the axis is in no chart.</summary>
        internal bool GetFullRange(out double min, out double max)
        {
            min = _minimum;
            max = _maximum;
            if (Chart == null)
            {
                return false;
            }
            bool autoMin = double.IsNaN(_minimum);
            bool autoMax = double.IsNaN(_maximum);
            if (!autoMin && !autoMax)
            {
                Sanitize(ref min, ref max);
                return true;
            }

            bool isDate = IsDateAxis;
            double dataMin = double.PositiveInfinity;
            double dataMax = double.NegativeInfinity;
            var columnXs = new List<double>();
            foreach (Series series in PlottedSeries())
            {
                foreach (DataPoint point in series.Points)
                {
                    if (point.IsEmpty)
                    {
                        continue;
                    }
                    double value = Kind == AxisKind.X ? point.XValue : point.YValues[0];
                    if (double.IsNaN(value) || double.IsInfinity(value))
                    {
                        continue;
                    }
                    dataMin = Math.Min(dataMin, value);
                    dataMax = Math.Max(dataMax, value);
                    if (Kind == AxisKind.X && series.ChartType == SeriesChartType.Column)
                    {
                        columnXs.Add(value);
                    }
                }
            }

            if (double.IsInfinity(dataMin))
            {
                // No data: a plain 0..100 (or a range next to the set bound).
                dataMin = autoMin ? (autoMax ? 0 : max - 100) : min;
                dataMax = autoMax ? dataMin + 100 : max;
            }
            if (!isDate && _isStartedFromZero)
            {
                dataMin = Math.Min(dataMin, 0);
                dataMax = Math.Max(dataMax, 0);
            }
            if (columnXs.Count > 0 && _isMarginVisible)
            {
                double half = ColumnSpacing(columnXs) / 2;
                dataMin -= half;
                dataMax += half;
            }
            if (!autoMin)
            {
                dataMin = min;
            }
            if (!autoMax)
            {
                dataMax = max;
            }
            if (dataMax <= dataMin)
            {
                double pad = isDate ? 1.0 / 24 : (dataMin == 0 ? 1 : Math.Abs(dataMin) / 10);
                if (autoMax)
                {
                    dataMax = dataMin + pad;
                }
                else
                {
                    dataMin = dataMax - pad;
                }
            }

            min = dataMin;
            max = dataMax;
            if (IsVertical)
            {
                // Automatic Y bounds end on a whole step, as labels sit on whole steps.
                double step = NiceStep((max - min) / 5);
                if (autoMin)
                {
                    min = Math.Floor(min / step + 1e-9) * step;
                }
                if (autoMax)
                {
                    max = Math.Ceiling(max / step - 1e-9) * step;
                }
            }
            Sanitize(ref min, ref max);
            return true;
        }

        /// <summary>Least distance between neighbouring column X values (1 for a single value).</summary>
        internal static double ColumnSpacing(IEnumerable<double> xs)
        {
            var sorted = xs.Distinct().OrderBy(x => x).ToList();
            double spacing = double.PositiveInfinity;
            for (int i = 1; i < sorted.Count; i++)
            {
                spacing = Math.Min(spacing, sorted[i] - sorted[i - 1]);
            }
            return double.IsInfinity(spacing) ? 1 : spacing;
        }

        private static void Sanitize(ref double min, ref double max)
        {
            if (double.IsNaN(min) || double.IsInfinity(min))
            {
                min = 0;
            }
            if (double.IsNaN(max) || double.IsInfinity(max) || max <= min)
            {
                max = min + 1;
            }
        }

        /// <summary>The visible range: the zoom view, or else the whole range.</summary>
        internal void GetViewRange(out double min, out double max)
        {
            if (!GetFullRange(out min, out max))
            {
                min = 0;
                max = 1;
            }
            if (ScaleView.IsZoomed)
            {
                min = ScaleView.ZoomStart;
                max = ScaleView.ZoomEnd;
                Sanitize(ref min, ref max);
            }
        }

        /// <summary>1, 2 or 5 times a power of ten, the least not below rough.</summary>
        internal static double NiceStep(double rough)
        {
            if (double.IsNaN(rough) || rough <= 0 || double.IsInfinity(rough))
            {
                return 1;
            }
            double power = Math.Pow(10, Math.Floor(Math.Log10(rough)));
            foreach (double factor in new[] { 1.0, 2.0, 5.0, 10.0 })
            {
                if (factor * power >= rough * (1 - 1e-9))
                {
                    return factor * power;
                }
            }
            return 10 * power;
        }

        /// <summary>Step of labels, grid or ticks in axis values: the element's own interval, else
        /// the axis interval, else an automatic one that gives about StepCount steps over the view
        /// (one per category on a category axis, while they are not too many).</summary>
        internal double StepFor(double ownInterval, double viewMin, double viewMax)
        {
            double unit = IsDateAxis ? UnitOf(_intervalType) : 1;
            if (!double.IsNaN(ownInterval) && ownInterval > 0)
            {
                return ownInterval * unit;
            }
            if (_interval > 0)
            {
                return _interval * unit;
            }
            if (HasCategories)
            {
                return NiceStep(Math.Max(1, (viewMax - viewMin) / 20));
            }
            return NiceStep((viewMax - viewMin) / unit / StepCount) * unit;
        }

        /// <summary>Where steps start from: the set minimum (or 0 when automatic) plus the offset.</summary>
        internal double AnchorFor(double ownOffset)
        {
            double unit = IsDateAxis ? UnitOf(_intervalType) : 1;
            double offset = double.IsNaN(ownOffset) ? _intervalOffset : ownOffset;
            return (double.IsNaN(_minimum) ? 0 : _minimum) + offset * unit;
        }

        /// <summary>anchor + k * step for every k that falls inside [min, max].</summary>
        internal static List<double> Steps(double anchor, double step, double min, double max)
        {
            var result = new List<double>();
            if (!(step > 0) || double.IsNaN(anchor))
            {
                return result;
            }
            double eps = step * 1e-7;
            double first = Math.Ceiling((min - anchor - eps) / step);
            double last = Math.Floor((max - anchor + eps) / step);
            if (last - first > 400)
            {
                // Too many for the space: thin out to about 400.
                step *= Math.Ceiling((last - first) / 400);
                first = Math.Ceiling((min - anchor - eps) / step);
                last = Math.Floor((max - anchor + eps) / step);
            }
            for (double k = first; k <= last; k++)
            {
                result.Add(anchor + k * step);
            }
            return result;
        }
    }

    public class LabelStyle : ChartElement
    {
        private double _interval = double.NaN;
        private double _intervalOffset = double.NaN;
        private string _format = "";
        private Color _foreColor = Color.Black;
        private Font _font;
        private int _angle;

        /// <summary>Label step; NaN takes the axis' Interval.</summary>
        public double Interval
        {
            get { return _interval; }
            set { _interval = value; Changed(); }
        }

        /// <summary>Label offset from the axis minimum; NaN takes the axis' IntervalOffset.</summary>
        public double IntervalOffset
        {
            get { return _intervalOffset; }
            set { _intervalOffset = value; Changed(); }
        }

        /// <summary>Number format ("N2", "0.####") or, on a date axis, date format ("T", "yyyy-MM-dd").</summary>
        public string Format
        {
            get { return _format; }
            set { _format = value ?? ""; Changed(); }
        }

        public Color ForeColor
        {
            get { return _foreColor; }
            set { _foreColor = value; Changed(); }
        }

        /// <summary>May be set to null; a default font is drawn then.</summary>
        public Font Font
        {
            get { return _font; }
            set { _font = value; Changed(); }
        }

        /// <summary>Rotation of the labels in degrees.</summary>
        public int Angle
        {
            get { return _angle; }
            set { _angle = value; Changed(); }
        }
    }

    public class Grid : ChartElement
    {
        private Color _lineColor = Color.Gray;
        private bool _enabled;
        private double _interval = double.NaN;
        private double _intervalOffset = double.NaN;

        internal Grid(bool enabled)
        {
            _enabled = enabled;
        }

        public Color LineColor
        {
            get { return _lineColor; }
            set { _lineColor = value; Changed(); }
        }

        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; Changed(); }
        }

        /// <summary>Grid step; NaN takes the axis' Interval.</summary>
        public double Interval
        {
            get { return _interval; }
            set { _interval = value; Changed(); }
        }

        /// <summary>Grid offset; NaN takes the axis' IntervalOffset.</summary>
        public double IntervalOffset
        {
            get { return _intervalOffset; }
            set { _intervalOffset = value; Changed(); }
        }
    }

    public class TickMark : ChartElement
    {
        private double _interval = double.NaN;
        private double _intervalOffset = double.NaN;
        private Color _lineColor = Color.Black;
        private bool _enabled;

        internal TickMark(bool enabled)
        {
            _enabled = enabled;
        }

        /// <summary>Tick step; NaN takes the axis' Interval.</summary>
        public double Interval
        {
            get { return _interval; }
            set { _interval = value; Changed(); }
        }

        /// <summary>Tick offset; NaN takes the axis' IntervalOffset.</summary>
        public double IntervalOffset
        {
            get { return _intervalOffset; }
            set { _intervalOffset = value; Changed(); }
        }

        public Color LineColor
        {
            get { return _lineColor; }
            set { _lineColor = value; Changed(); }
        }

        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; Changed(); }
        }
    }

    /// <summary>The zoomed part of an axis. Zoom keeps a stack, so ZoomReset(n) steps back n zooms
    /// and ZoomReset(0) returns to the whole axis.</summary>
    public class AxisScaleView : ChartElement
    {
        private readonly List<KeyValuePair<double, double>> _zooms = new List<KeyValuePair<double, double>>();

        private Axis Axis { get { return (Axis)Parent; } }

        /// <summary>The user may zoom the axis by selecting a range with the cursor.</summary>
        public bool Zoomable { get; set; } = true;

        public bool IsZoomed
        {
            get { return _zooms.Count > 0; }
        }

        /// <summary>Start of the visible range (the whole axis when not zoomed).</summary>
        public double ViewMinimum
        {
            get
            {
                double min, max;
                Axis.GetViewRange(out min, out max);
                return min;
            }
        }

        /// <summary>End of the visible range (the whole axis when not zoomed).</summary>
        public double ViewMaximum
        {
            get
            {
                double min, max;
                Axis.GetViewRange(out min, out max);
                return max;
            }
        }

        public double SmallScrollSize { get; set; }

        public double SmallScrollMinSize { get; set; }

        internal double ZoomStart { get { return _zooms[_zooms.Count - 1].Key; } }

        internal double ZoomEnd { get { return _zooms[_zooms.Count - 1].Value; } }

        /// <summary>Shows [viewStart, viewEnd]; a NaN end takes the axis' own bound.</summary>
        public void Zoom(double viewStart, double viewEnd)
        {
            double min, max;
            if (!Axis.GetFullRange(out min, out max))
            {
                min = 0;
                max = 1;
            }
            double start = double.IsNaN(viewStart) ? min : viewStart;
            double end = double.IsNaN(viewEnd) ? max : viewEnd;
            if (end < start)
            {
                double swap = start;
                start = end;
                end = swap;
            }
            _zooms.Add(new KeyValuePair<double, double>(start, end));
            Changed();
        }

        public void ZoomReset(int numberOfViews)
        {
            if (numberOfViews <= 0 || numberOfViews >= _zooms.Count)
            {
                _zooms.Clear();
            }
            else
            {
                _zooms.RemoveRange(_zooms.Count - numberOfViews, numberOfViews);
            }
            Changed();
        }
    }

    /// <summary>Scroll bar settings; the stand-in draws no scroll bar.</summary>
    public class AxisScrollBar : ChartElement
    {
        public bool IsPositionedInside { get; set; }

        public bool Enabled { get; set; } = true;

        public ScrollBarButtonStyles ButtonStyle { get; set; }

        public double Size { get; set; } = 14;

        public Color ButtonColor { get; set; } = Color.Gray;

        public Color BackColor { get; set; } = Color.White;

        public Color LineColor { get; set; } = Color.Black;

        /// <summary>True while the axis is zoomed and its scroll bar enabled.</summary>
        public bool IsVisible
        {
            get { return Enabled && ((Axis)Parent).ScaleView.IsZoomed; }
        }
    }

    /// <summary>A band [IntervalOffset, IntervalOffset + StripWidth] across the plot (repeated every
    /// Interval when that is above 0), or with StripWidth 0 a line at IntervalOffset in BorderColor.</summary>
    public class StripLine : ChartElement
    {
        private double _intervalOffset;
        private double _stripWidth;
        private DateTimeIntervalType _stripWidthType = DateTimeIntervalType.Auto;
        private double _interval;
        private Color _borderColor = Color.Empty;
        private Color _backColor = Color.Empty;

        public double IntervalOffset
        {
            get { return _intervalOffset; }
            set { _intervalOffset = value; Changed(); }
        }

        /// <summary>Width of the band in axis units (StripWidthType units on a date axis); not negative.</summary>
        public double StripWidth
        {
            get { return _stripWidth; }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentException("The strip width must not be negative.", "value");
                }
                _stripWidth = value;
                Changed();
            }
        }

        public DateTimeIntervalType StripWidthType
        {
            get { return _stripWidthType; }
            set { _stripWidthType = value; Changed(); }
        }

        public double Interval
        {
            get { return _interval; }
            set { _interval = value; Changed(); }
        }

        public Color BorderColor
        {
            get { return _borderColor; }
            set { _borderColor = value; Changed(); }
        }

        public Color BackColor
        {
            get { return _backColor; }
            set { _backColor = value; Changed(); }
        }

        public string ToolTip { get; set; }
    }

    /// <summary>Text centred over an axis range, in place of the automatic labels.</summary>
    public class CustomLabel : ChartElement
    {
        private Color _foreColor = Color.Empty;
        private GridTickTypes _gridTicks = GridTickTypes.None;

        internal readonly double FromPosition;
        internal readonly double ToPosition;
        internal readonly string Text;
        internal readonly int RowIndex;
        internal readonly LabelMarkStyle LabelMark;

        internal CustomLabel(double fromPosition, double toPosition, string text, int rowIndex, LabelMarkStyle labelMark)
        {
            FromPosition = Math.Min(fromPosition, toPosition);
            ToPosition = Math.Max(fromPosition, toPosition);
            Text = text ?? "";
            RowIndex = Math.Max(0, rowIndex);
            LabelMark = labelMark;
        }

        /// <summary>Text colour; Color.Empty takes the axis label colour.</summary>
        public Color ForeColor
        {
            get { return _foreColor; }
            set { _foreColor = value; Changed(); }
        }

        /// <summary>TickMark draws a tick at both ends of the label's range.</summary>
        public GridTickTypes GridTicks
        {
            get { return _gridTicks; }
            set { _gridTicks = value; Changed(); }
        }
    }
}
