// Stands in for the Charting library (System.Windows.Forms.DataVisualization.Charting), because
// Mono's is not implemented. Enums with the values the project uses, plus the default state a
// value needs where the project never names one.

namespace System.Windows.Forms.DataVisualization.Charting
{
    public enum SeriesChartType { Line, Spline, Column, StepLine }

    public enum ChartImageFormat { Png, Bmp, Jpeg, Emf, Gif, Tiff }

    public enum Docking { Top, Right, Bottom }

    public enum LegendStyle { Table }

    public enum LegendTableStyle { Auto }

    /// <summary>Auto shows an axis when it has something to show (the secondary Y axis only with
    /// secondary series); True always shows it.</summary>
    public enum AxisEnabled { Auto, True }

    /// <summary>None uses the chart's PaletteCustomColors, then a plain built-in list.</summary>
    public enum ChartColorPalette { None, Pastel }

    public enum LegendImageStyle { Rectangle, Line }

    public enum AntiAliasingStyles { All }

    /// <summary>Auto: plain numbers, or days on a date axis.</summary>
    public enum DateTimeIntervalType { Auto, Seconds, Minutes, Hours }

    public enum ChartDashStyle { NotSet, Solid, Dash, Dot }

    public enum IntervalAutoMode { FixedCount, VariableCount }

    public enum AxisType { Primary, Secondary }

    public enum ChartValueType { Auto, DateTime }

    [Flags]
    public enum LabelAutoFitStyles { None = 0, IncreaseFont = 1, DecreaseFont = 2, WordWrap = 4 }

    public enum ScrollBarButtonStyles { None }

    public enum LegendCellType { Text, SeriesSymbol, Image }

    /// <summary>What HitTest found; Nothing when the point is over no element.</summary>
    public enum ChartElementType { Nothing, PlottingArea, Gridlines, StripLines, DataPoint, LegendItem, Annotation }

    public enum CalloutStyle { Borderline }

    public enum LabelMarkStyle { None, LineSideMark }

    public enum GridTickTypes { None, TickMark }
}
