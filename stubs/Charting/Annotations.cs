// Stands in for the Charting library (System.Windows.Forms.DataVisualization.Charting), because
// Mono's is not implemented. Annotations placed in axis values: a horizontal line across the plot
// (which the user may drag up and down) and a callout with text.
using System.Drawing;
using System.Linq;

namespace System.Windows.Forms.DataVisualization.Charting
{
    public abstract class Annotation : ChartNamedElement
    {
        private double _anchorX = double.NaN;
        private double _anchorY = double.NaN;
        private double _y = double.NaN;
        private string _yAxisName = "";
        private string _clipToChartArea = "";
        private bool _visible = true;
        private Color _lineColor = Color.Black;
        private int _lineWidth = 1;

        /// <summary>X of the anchor in percent of the chart width.</summary>
        public double AnchorX
        {
            get { return _anchorX; }
            set { _anchorX = value; Changed(); }
        }

        /// <summary>Y of the anchor in values of the axis named by YAxisName; used while Y is NaN.</summary>
        public double AnchorY
        {
            get { return _anchorY; }
            set { _anchorY = value; Changed(); }
        }

        /// <summary>Y in values of the axis named by YAxisName; after a drag it holds the new value.</summary>
        public double Y
        {
            get { return _y; }
            set { _y = value; Changed(); }
        }

        /// <summary>"area\\rY" (or "area\\rY2"): the axis that Y and AnchorY are values of.</summary>
        public string YAxisName
        {
            get { return _yAxisName; }
            set { _yAxisName = value ?? ""; Changed(); }
        }

        /// <summary>Name of the area whose plot the annotation is clipped to.</summary>
        public string ClipToChartArea
        {
            get { return _clipToChartArea; }
            set { _clipToChartArea = value ?? ""; Changed(); }
        }

        /// <summary>The user may drag the annotation (up and down).</summary>
        public bool AllowMoving { get; set; }

        public bool AllowAnchorMoving { get; set; }

        public bool AllowTextEditing { get; set; }

        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; Changed(); }
        }

        public string ToolTip { get; set; }

        public Color LineColor
        {
            get { return _lineColor; }
            set { _lineColor = value; Changed(); }
        }

        public int LineWidth
        {
            get { return _lineWidth; }
            set { _lineWidth = value; Changed(); }
        }

        /// <summary>The Y value drawn: Y, or AnchorY while Y is NaN.</summary>
        internal double PlacedY
        {
            get { return double.IsNaN(_y) ? _anchorY : _y; }
        }

        /// <summary>The axis named by YAxisName, or null.</summary>
        internal Axis YAxis
        {
            get
            {
                // The separator is a backslash and 'r' (as the code writes "area\\rY"), or a carriage return.
                var chart = Chart;
                int split = _yAxisName.LastIndexOf("\\r", StringComparison.Ordinal);
                int length = 2;
                if (split < 0)
                {
                    split = _yAxisName.LastIndexOf('\r');
                    length = 1;
                }
                if (chart == null || split < 0)
                {
                    return null;
                }
                string areaName = _yAxisName.Substring(0, split);
                ChartArea area = chart.ChartAreas.FirstOrDefault(a => a.Name == areaName);
                if (area == null)
                {
                    return null;
                }
                return _yAxisName.Substring(split + length) == "Y2" ? area.AxisY2 : area.AxisY;
            }
        }

        /// <summary>The pixel row of the placed Y, or NaN when it cannot be placed.</summary>
        internal float PixelY()
        {
            Axis axis = YAxis;
            if (axis == null || !axis.IsLaidOut || double.IsNaN(PlacedY))
            {
                return float.NaN;
            }
            return axis.ValueToPixel(PlacedY);
        }

        /// <summary>The rectangle the annotation is clipped to (the named area's plot, or the whole chart).</summary>
        internal RectangleF ClipRect(RectangleF chartRect)
        {
            var chart = Chart;
            ChartArea area = chart == null ? null : chart.ChartAreas.FirstOrDefault(a => a.Name == _clipToChartArea);
            return area == null ? chartRect : area.PlotRect;
        }

        internal abstract void Draw(Graphics g, RectangleF chartRect);

        internal abstract bool Contains(PointF point, RectangleF chartRect);
    }

    /// <summary>A horizontal line at Y across the plot of its Y axis' area.</summary>
    public class HorizontalLineAnnotation : Annotation
    {
        public bool IsInfinitive { get; set; }

        internal override void Draw(Graphics g, RectangleF chartRect)
        {
            float y = PixelY();
            Axis axis = YAxis;
            RectangleF clip = ClipRect(chartRect);
            if (float.IsNaN(y) || y < clip.Top - 0.5f || y > clip.Bottom + 0.5f)
            {
                return;
            }
            using (var pen = new Pen(LineColor, Math.Max(1, LineWidth)))
            {
                g.DrawLine(pen, axis.PlotRect.Left, y, axis.PlotRect.Right, y);
            }
        }

        internal override bool Contains(PointF point, RectangleF chartRect)
        {
            float y = PixelY();
            if (float.IsNaN(y))
            {
                return false;
            }
            RectangleF plot = YAxis.PlotRect;
            RectangleF clip = ClipRect(chartRect);
            return point.X >= plot.Left && point.X <= plot.Right && y >= clip.Top - 0.5f && y <= clip.Bottom + 0.5f &&
                Math.Abs(point.Y - y) <= Math.Max(3, LineWidth);
        }
    }

    /// <summary>A text box joined by a line to its anchor (AnchorX in percent of the chart width,
    /// AnchorY in axis values).</summary>
    public class CalloutAnnotation : Annotation
    {
        private string _text = "";
        private Color _backColor = Color.White;

        public CalloutAnnotation()
        {
            SmartLabelStyle = new AnnotationSmartLabelStyle { Parent = this };
        }

        public string Text
        {
            get { return _text; }
            set { _text = value ?? ""; Changed(); }
        }

        public Color BackColor
        {
            get { return _backColor; }
            set { _backColor = value; Changed(); }
        }

        public CalloutStyle CalloutStyle { get; set; }

        public AnnotationSmartLabelStyle SmartLabelStyle { get; private set; }

        /// <summary>The anchor point and the text box, or false when it cannot be placed.</summary>
        private bool Place(RectangleF chartRect, out PointF anchor, out RectangleF box)
        {
            anchor = PointF.Empty;
            box = RectangleF.Empty;
            float y = PixelY();
            double anchorX = double.IsNaN(AnchorX) ? 50 : AnchorX;
            if (float.IsNaN(y))
            {
                return false;
            }
            anchor = new PointF(chartRect.Left + (float)(anchorX / 100 * chartRect.Width), y);
            SizeF size = Painter.Measure(_text.Length == 0 ? " " : _text, Painter.DefaultFont);
            box = new RectangleF(anchor.X + 8, anchor.Y - size.Height - 8, size.Width + 6, size.Height + 4);
            return true;
        }

        internal override void Draw(Graphics g, RectangleF chartRect)
        {
            PointF anchor;
            RectangleF box;
            if (!Place(chartRect, out anchor, out box))
            {
                return;
            }
            using (var back = new SolidBrush(_backColor))
            using (var pen = new Pen(LineColor, Math.Max(1, LineWidth)))
            using (var text = new SolidBrush(Color.Black))
            {
                g.FillRectangle(back, box);
                g.DrawRectangle(pen, box.X, box.Y, box.Width, box.Height);
                g.DrawLine(pen, anchor, new PointF(box.Left, box.Bottom));
                g.DrawString(_text, Painter.DefaultFont, text, box.X + 3, box.Y + 2);
            }
        }

        internal override bool Contains(PointF point, RectangleF chartRect)
        {
            PointF anchor;
            RectangleF box;
            return Place(chartRect, out anchor, out box) && box.Contains(point);
        }
    }

    public class AnnotationSmartLabelStyle : ChartElement
    {
        public bool Enabled { get; set; }
    }
}
