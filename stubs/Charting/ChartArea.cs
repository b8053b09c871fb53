// Stands in for the Charting library (System.Windows.Forms.DataVisualization.Charting), because
// Mono's is not implemented. A chart area (its axes, plot position and cursors), the position of an
// element in percent, and the user cursor with its selection range.
using System.Drawing;

namespace System.Windows.Forms.DataVisualization.Charting
{
    public class ChartArea : ChartNamedElement
    {
        private ChartDashStyle _borderDashStyle = ChartDashStyle.NotSet;
        private Color _borderColor = Color.Black;

        // Last layout: the area and its plot rectangle in chart pixels.
        internal RectangleF AreaRect;
        internal RectangleF PlotRect;

        public ChartArea()
        {
            AxisX = new Axis(this, AxisKind.X);
            AxisY = new Axis(this, AxisKind.Y);
            AxisX2 = new Axis(this, AxisKind.X2);
            AxisY2 = new Axis(this, AxisKind.Y2);
            CursorX = new Cursor { Parent = this, Axis = AxisX };
            CursorY = new Cursor { Parent = this, Axis = AxisY };
            Position = new ElementPosition(this);
            InnerPlotPosition = new ElementPosition(this);
        }

        public ChartArea(string name) : this()
        {
            Name = name;
        }

        public Axis AxisX { get; private set; }

        public Axis AxisY { get; private set; }

        /// <summary>Never drawn; kept for its settings.</summary>
        public Axis AxisX2 { get; private set; }

        /// <summary>Scale of the series whose YAxisType is Secondary, drawn on the right.</summary>
        public Axis AxisY2 { get; private set; }

        public Cursor CursorX { get; private set; }

        public Cursor CursorY { get; private set; }

        /// <summary>The area in percent of the chart; while Auto, it reads the laid-out place.</summary>
        public ElementPosition Position { get; private set; }

        /// <summary>The plot in percent of the area; while Auto, it reads the laid-out place.</summary>
        public ElementPosition InnerPlotPosition { get; private set; }

        /// <summary>Solid draws a border around the plot in BorderColor.</summary>
        public ChartDashStyle BorderDashStyle
        {
            get { return _borderDashStyle; }
            set { _borderDashStyle = value; Changed(); }
        }

        public Color BorderColor
        {
            get { return _borderColor; }
            set { _borderColor = value; Changed(); }
        }

        /// <summary>The series is drawn here: it names this area, or names none and this is the first.</summary>
        internal bool Shows(Series series)
        {
            var chart = Chart;
            if (chart == null)
            {
                return false;
            }
            if (series.ChartArea == Name)
            {
                return true;
            }
            return series.ChartArea.Length == 0 && chart.ChartAreas.Count > 0 && chart.ChartAreas[0] == this;
        }
    }

    /// <summary>X, Y, Width and Height in percent. Auto (the default) lets the layout choose; the
    /// values then read what the last layout chose.</summary>
    public class ElementPosition : ChartElement
    {
        private bool _auto = true;
        private float _x;
        private float _y;
        private float _width = 100;
        private float _height = 100;

        internal ElementPosition(ChartArea area)
        {
            Parent = area;
        }

        public bool Auto
        {
            get { return _auto; }
            set { _auto = value; Changed(); }
        }

        public float X
        {
            get { Refresh(); return _x; }
            set { _x = value; _auto = false; Changed(); }
        }

        public float Y
        {
            get { Refresh(); return _y; }
            set { _y = value; _auto = false; Changed(); }
        }

        public float Width
        {
            get { Refresh(); return _width; }
            set { _width = value; _auto = false; Changed(); }
        }

        public float Height
        {
            get { Refresh(); return _height; }
            set { _height = value; _auto = false; Changed(); }
        }

        public float Right
        {
            get { Refresh(); return _x + _width; }
        }

        /// <summary>The set rectangle in percent, for the layout.</summary>
        internal RectangleF Percent
        {
            get { return new RectangleF(_x, _y, _width, _height); }
        }

        /// <summary>Stores what the layout chose, in percent.</summary>
        internal void SetLaidOut(RectangleF percent)
        {
            _x = percent.X;
            _y = percent.Y;
            _width = percent.Width;
            _height = percent.Height;
        }

        private void Refresh()
        {
            var chart = Chart;
            if (_auto && chart != null)
            {
                chart.EnsureLayout();
            }
        }
    }

    /// <summary>The user cursor of an axis: a line where the user clicked (IsUserEnabled) and a
    /// selection range dragged with the mouse (IsUserSelectionEnabled), snapped to Interval.</summary>
    public class Cursor : ChartElement
    {
        private bool _isUserEnabled;
        private bool _isUserSelectionEnabled;
        private double _selectionStart = double.NaN;
        private double _selectionEnd = double.NaN;
        private Color _selectionColor = Color.LightGray;
        private double _position = double.NaN;

        internal Axis Axis;

        public bool IsUserEnabled
        {
            get { return _isUserEnabled; }
            set { _isUserEnabled = value; Changed(); }
        }

        public bool IsUserSelectionEnabled
        {
            get { return _isUserSelectionEnabled; }
            set { _isUserSelectionEnabled = value; }
        }

        /// <summary>Start of the selection in axis values; NaN clears the selection.</summary>
        public double SelectionStart
        {
            get { return _selectionStart; }
            set { _selectionStart = value; Changed(); }
        }

        public double SelectionEnd
        {
            get { return _selectionEnd; }
            set { _selectionEnd = value; Changed(); }
        }

        public Color SelectionColor
        {
            get { return _selectionColor; }
            set { _selectionColor = value; Changed(); }
        }

        /// <summary>Snap step of cursor and selection in IntervalType units; 0 does not snap.</summary>
        public double Interval { get; set; } = 1;

        public DateTimeIntervalType IntervalType { get; set; }

        public double IntervalOffset { get; set; }

        public int LineWidth { get; set; } = 1;

        public ChartDashStyle LineDashStyle { get; set; } = ChartDashStyle.Solid;

        public Color LineColor { get; set; } = Color.Red;

        public bool AutoScroll { get; set; }

        /// <summary>Where the cursor line is drawn (axis value), NaN for none.</summary>
        internal double Position
        {
            get { return _position; }
            set { _position = value; Changed(); }
        }

        /// <summary>The value snapped to Interval (counted from IntervalOffset).</summary>
        internal double Snap(double value)
        {
            double unit = Axis.IsDateAxis ? Axis.UnitOf(IntervalType == DateTimeIntervalType.Auto ? Axis.IntervalType : IntervalType) : 1;
            double step = Interval * unit;
            if (!(step > 0))
            {
                return value;
            }
            double offset = IntervalOffset * unit;
            return Math.Round((value - offset) / step) * step + offset;
        }
    }
}
