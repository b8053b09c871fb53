// Stands in for the Charting library (System.Windows.Forms.DataVisualization.Charting), because
// Mono's is not implemented. Arguments of the chart's events, and the result of Chart.HitTest.
namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>Raised for each number the chart turns into a label text (axis labels, value
    /// labels). Handlers may replace LocalizedValue; all handlers share one args object.</summary>
    public class FormatNumberEventArgs : EventArgs
    {
        internal FormatNumberEventArgs(double value, string format, string localizedValue)
        {
            Value = value;
            Format = format;
            LocalizedValue = localizedValue;
        }

        public double Value { get; private set; }

        /// <summary>The format string the label was formatted with (LabelStyle.Format).</summary>
        public string Format { get; private set; }

        public string LocalizedValue { get; set; }
    }

    /// <summary>The user zoomed an axis.</summary>
    public class ViewEventArgs : EventArgs
    {
        internal ViewEventArgs(ChartArea chartArea, Axis axis)
        {
            ChartArea = chartArea;
            Axis = axis;
        }

        public ChartArea ChartArea { get; private set; }

        public Axis Axis { get; private set; }
    }

    /// <summary>The user selected a range (or clicked: start equals end) with the cursor of an axis.</summary>
    public class CursorEventArgs : EventArgs
    {
        internal CursorEventArgs(ChartArea chartArea, Axis axis, double selectionStart, double selectionEnd)
        {
            ChartArea = chartArea;
            Axis = axis;
            NewSelectionStart = selectionStart;
            NewSelectionEnd = selectionEnd;
        }

        public ChartArea ChartArea { get; private set; }

        public Axis Axis { get; private set; }

        public double NewSelectionStart { get; private set; }

        public double NewSelectionEnd { get; private set; }
    }

    /// <summary>An annotation is being dragged; the sender is the annotation.</summary>
    public class AnnotationPositionChangingEventArgs : EventArgs
    {
        internal AnnotationPositionChangingEventArgs(Annotation annotation, double newLocationY)
        {
            Annotation = annotation;
            NewLocationY = newLocationY;
        }

        public Annotation Annotation { get; private set; }

        /// <summary>The Y the annotation is dragged to, in values of its Y axis.</summary>
        public double NewLocationY { get; set; }
    }

    /// <summary>After drawing: raised for each chart area and last for the whole chart (ChartElement == Chart).</summary>
    public class ChartPaintEventArgs : EventArgs
    {
        internal ChartPaintEventArgs(Chart chart, object chartElement)
        {
            Chart = chart;
            ChartElement = chartElement;
        }

        public Chart Chart { get; private set; }

        public object ChartElement { get; private set; }
    }

    /// <summary>What lies under a point of the chart; Object is the element itself (a LegendItem,
    /// an Annotation, a DataPoint of Series.Points, a StripLine, a Grid or a ChartArea) or null.</summary>
    public class HitTestResult
    {
        internal HitTestResult(ChartElementType type, object element)
        {
            ChartElementType = type;
            Object = element;
        }

        public ChartElementType ChartElementType { get; private set; }

        public object Object { get; private set; }
    }
}
