// Stands in for the Charting library (System.Windows.Forms.DataVisualization.Charting), because
// Mono's is not implemented. Lays out and draws a chart plainly with System.Drawing: titles at the
// top, legends at their side, then each chart area with strip lines, grid, series, cursors, axes,
// labels and titles, and the annotations over all. The same code draws on screen and into images.
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;

namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>A drawn legend entry and the parts (symbol, texts, images) it is made of.</summary>
    internal sealed class LegendEntry
    {
        internal LegendItem Item;
        internal List<LegendPart> Parts = new List<LegendPart>();
        internal RectangleF Rect;
    }

    internal sealed class LegendPart
    {
        internal LegendCellType Type;
        internal string Text;
        internal Font Font;
        internal ContentAlignment Alignment = ContentAlignment.MiddleLeft;
        internal Image Image;
        internal LegendImageStyle SymbolStyle;
        internal Color SymbolColor;
        internal int SymbolWidth = 1;
        internal SizeF Size;
    }

    /// <summary>Where a data point is drawn: its centre, and the rectangle that hits it (the column itself for columns).</summary>
    internal sealed class PointShape
    {
        internal Series Series;
        internal DataPoint Point;
        internal PointF Center;
        internal RectangleF Hit;
        internal bool IsColumn;
    }

    internal static class Painter
    {
        internal static readonly Font DefaultFont = new Font(FontFamily.GenericSansSerif, 8.25f);
        private static readonly Font DefaultTitleFont = new Font(FontFamily.GenericSansSerif, 11f);
        private static readonly Graphics MeasureGraphics = Graphics.FromImage(new Bitmap(1, 1));
        private const float TickLength = 5;
        private const float Gap = 3;

        /// <summary>
        /// Colours for series that have none, picked in turn by the series' index in the chart and
        /// wrapping after ten. They are this stub's own list, not one of the library's palettes, so
        /// default series colours differ from those drawn under .NET.
        /// </summary>
        private static readonly Color[] PlainColors =
        {
            Color.SteelBlue, Color.DarkOrange, Color.ForestGreen, Color.Crimson, Color.MediumPurple,
            Color.SaddleBrown, Color.HotPink, Color.Gray, Color.Olive, Color.DarkCyan
        };

        /// <summary>
        /// These eight colours are not the library's Pastel palette, which has other and more
        /// colours. Pastel series therefore get other colours here, and the ninth series repeats
        /// the first colour.
        /// </summary>
        private static readonly Color[] PastelColors =
        {
            Color.LightSkyBlue, Color.LightSalmon, Color.PaleGreen, Color.Plum, Color.Khaki,
            Color.LightPink, Color.PowderBlue, Color.Wheat
        };

        /// <summary>The font, or the fallback when it is null or disposed.</summary>
        internal static Font Usable(Font font, Font fallback)
        {
            if (font == null)
            {
                return fallback;
            }
            try
            {
                font.GetHeight();
                return font;
            }
            catch (ArgumentException)
            {
                return fallback;
            }
        }

        internal static SizeF Measure(string text, Font font)
        {
            lock (MeasureGraphics)
            {
                return MeasureGraphics.MeasureString(text, font);
            }
        }

        /// <summary>Lays the chart out on a measuring surface (for hit tests and position reads between paints).</summary>
        internal static void LayoutForMeasure(Chart chart, RectangleF bounds)
        {
            lock (MeasureGraphics)
            {
                Layout(chart, MeasureGraphics, bounds);
            }
        }

        /// <summary>The series' colour, or its palette colour by its place in the chart's series.</summary>
        internal static Color SeriesColor(Chart chart, Series series)
        {
            if (!series.Color.IsEmpty)
            {
                return series.Color;
            }
            int index = Math.Max(0, chart.Series.IndexOf(series));
            if (chart.Palette == ChartColorPalette.Pastel)
            {
                return PastelColors[index % PastelColors.Length];
            }
            Color[] custom = chart.PaletteCustomColors;
            if (custom != null && custom.Length > 0)
            {
                return custom[index % custom.Length];
            }
            return PlainColors[index % PlainColors.Length];
        }

        #region Layout

        internal static void Layout(Chart chart, Graphics g, RectangleF bounds)
        {
            RectangleF rest = RectangleF.Inflate(bounds, -4, -4);

            foreach (Title title in chart.Titles)
            {
                if (title.Text.Length == 0)
                {
                    title.Bounds = RectangleF.Empty;
                    continue;
                }
                SizeF size = g.MeasureString(title.Text, Usable(title.Font, DefaultTitleFont), (int)Math.Max(1, rest.Width));
                // Every title is stacked at the top, one below the other in collection order. The
                // library instead places each title by its Docking.
                title.Bounds = new RectangleF(rest.X, rest.Y, rest.Width, size.Height);
                rest.Y += size.Height + 2;
                rest.Height -= size.Height + 2;
            }

            foreach (Legend legend in chart.Legends)
            {
                LayoutLegend(chart, legend, g, ref rest);
            }

            int count = chart.ChartAreas.Count;
            for (int i = 0; i < count; i++)
            {
                ChartArea area = chart.ChartAreas[i];
                RectangleF areaRect;
                if (area.Position.Auto)
                {
                    float slice = rest.Height / count;
                    areaRect = new RectangleF(rest.X, rest.Y + i * slice, rest.Width, slice);
                    area.Position.SetLaidOut(ToPercent(areaRect, bounds));
                }
                else
                {
                    areaRect = FromPercent(area.Position.Percent, bounds);
                }
                LayoutArea(chart, area, g, areaRect);
            }
        }

        private static RectangleF ToPercent(RectangleF rect, RectangleF outer)
        {
            if (outer.Width <= 0 || outer.Height <= 0)
            {
                return new RectangleF(0, 0, 100, 100);
            }
            return new RectangleF((rect.X - outer.X) * 100 / outer.Width, (rect.Y - outer.Y) * 100 / outer.Height,
                rect.Width * 100 / outer.Width, rect.Height * 100 / outer.Height);
        }

        private static RectangleF FromPercent(RectangleF percent, RectangleF outer)
        {
            return new RectangleF(outer.X + percent.X * outer.Width / 100, outer.Y + percent.Y * outer.Height / 100,
                percent.Width * outer.Width / 100, percent.Height * outer.Height / 100);
        }

        private static void LayoutArea(Chart chart, ChartArea area, Graphics g, RectangleF areaRect)
        {
            area.AreaRect = areaRect;
            Axis x = area.AxisX;
            Axis y = area.AxisY;
            Axis y2 = area.AxisY2;
            x.IsShown = true;
            y.IsShown = true;
            y2.IsShown = y2.Enabled == AxisEnabled.True || y2.PlottedSeries().Any();
            // The secondary X axis is always hidden here. The library shows it when it is enabled
            // or when a series plots on it.
            area.AxisX2.IsShown = false;

            foreach (Axis axis in new[] { x, y, y2 })
            {
                axis.GetViewRange(out axis.ScaleMin, out axis.ScaleMax);
                axis.StepCount = axis.IsVertical ? 5 : (int)Math.Max(2, Math.Min(10, areaRect.Width / 100));
                axis.Labels = axis.IsShown ? MakeLabels(chart, axis) : new List<KeyValuePair<double, string>>();
            }

            RectangleF plot;
            if (area.InnerPlotPosition.Auto)
            {
                float left = VerticalAxisWidth(g, y);
                float right = y2.IsShown ? VerticalAxisWidth(g, y2) : 10;
                float bottom = HorizontalAxisHeight(g, x);
                if (!y2.IsShown && x.Labels.Count > 0 && x.LabelStyle.Angle == 0 && x.CustomLabels.Count == 0)
                {
                    right = Math.Max(right, g.MeasureString(x.Labels[x.Labels.Count - 1].Value, LabelFont(x)).Width / 2 + 2);
                }
                float top = g.MeasureString("0", LabelFont(y)).Height / 2 + 2;
                plot = new RectangleF(areaRect.X + left, areaRect.Y + top,
                    Math.Max(10, areaRect.Width - left - right), Math.Max(10, areaRect.Height - top - bottom));
                area.InnerPlotPosition.SetLaidOut(ToPercent(plot, areaRect));
            }
            else
            {
                plot = FromPercent(area.InnerPlotPosition.Percent, areaRect);
            }

            area.PlotRect = plot;
            foreach (Axis axis in new[] { x, y, y2, area.AxisX2 })
            {
                axis.PlotRect = plot;
                axis.IsLaidOut = true;
            }
        }

        private static Font LabelFont(Axis axis)
        {
            return Usable(axis.LabelStyle.Font, DefaultFont);
        }

        private static Font TitleFont(Axis axis)
        {
            return Usable(axis.TitleFont, DefaultFont);
        }

        /// <summary>Room left of (or right of) the plot for ticks, labels and the title of a vertical axis.</summary>
        private static float VerticalAxisWidth(Graphics g, Axis axis)
        {
            float width = TickLength + Gap + LabelWidth(g, axis) + Gap;
            if (axis.Title.Length > 0)
            {
                width += g.MeasureString(axis.Title, TitleFont(axis)).Height + Gap;
            }
            return width;
        }

        private static float LabelWidth(Graphics g, Axis axis)
        {
            Font font = LabelFont(axis);
            float width = 0;
            foreach (var label in axis.Labels)
            {
                width = Math.Max(width, g.MeasureString(label.Value, font).Width);
            }
            return width;
        }

        /// <summary>Room below the plot for ticks, label rows and the title of the X axis.</summary>
        private static float HorizontalAxisHeight(Graphics g, Axis axis)
        {
            float height = TickLength + Gap + LabelBlockHeight(g, axis) + Gap;
            if (axis.Title.Length > 0)
            {
                height += g.MeasureString(axis.Title, TitleFont(axis)).Height + Gap;
            }
            return height;
        }

        private static float LabelBlockHeight(Graphics g, Axis axis)
        {
            Font font = LabelFont(axis);
            float lineHeight = g.MeasureString("0", font).Height;
            if (axis.CustomLabels.Count > 0)
            {
                return (axis.CustomLabels.Max(l => l.RowIndex) + 1) * (lineHeight + 4);
            }
            if (axis.LabelStyle.Angle == 0)
            {
                return lineHeight;
            }
            double angle = Math.Abs(axis.LabelStyle.Angle) * Math.PI / 180;
            float width = LabelWidth(g, axis);
            return (float)(width * Math.Sin(angle) + lineHeight * Math.Cos(angle));
        }

        /// <summary>The automatic labels of the visible range: value and text (after FormatNumber).
        /// An X axis whose points came with text labels (category values) shows those.</summary>
        private static List<KeyValuePair<double, string>> MakeLabels(Chart chart, Axis axis)
        {
            var labels = new List<KeyValuePair<double, string>>();
            axis.HasCategories = false;
            if (axis.Kind == AxisKind.X)
            {
                var categories = axis.PlottedSeries().SelectMany(s => s.Points).Where(p => p.AxisLabel != null)
                    .GroupBy(p => p.XValue).Select(group => group.First()).OrderBy(p => p.XValue).ToList();
                axis.HasCategories = categories.Count > 0;
                if (categories.Count > 0)
                {
                    foreach (DataPoint point in categories)
                    {
                        if (point.XValue >= axis.ScaleMin && point.XValue <= axis.ScaleMax)
                        {
                            labels.Add(new KeyValuePair<double, string>(point.XValue, point.AxisLabel));
                        }
                    }
                    return labels;
                }
            }

            double step = axis.StepFor(axis.LabelStyle.Interval, axis.ScaleMin, axis.ScaleMax);
            double anchor = axis.AnchorFor(axis.LabelStyle.IntervalOffset);
            bool isDate = axis.IsDateAxis;
            foreach (double position in Axis.Steps(anchor, step, axis.ScaleMin, axis.ScaleMax))
            {
                string text = isDate ? DateText(position, axis.LabelStyle.Format, step) : chart.FormatNumberText(Rounded(position, step), axis.LabelStyle.Format);
                labels.Add(new KeyValuePair<double, string>(position, text));
            }
            return labels;
        }

        /// <summary>The value rounded to a few digits below the step, so 0.1 + 0.2 reads 0.3.</summary>
        private static double Rounded(double value, double step)
        {
            int digits = (int)Math.Max(0, Math.Min(15, 2 - Math.Floor(Math.Log10(step))));
            return Math.Round(value, digits);
        }

        private static string DateText(double oaDate, string format, double step)
        {
            if (format.Length == 0)
            {
                format = step >= 1 ? "d" : "g";
            }
            try
            {
                return DateTime.FromOADate(oaDate).ToString(format, CultureInfo.CurrentCulture);
            }
            catch (ArgumentException)
            {
                return oaDate.ToString(CultureInfo.CurrentCulture);
            }
        }

        private static void LayoutLegend(Chart chart, Legend legend, Graphics g, ref RectangleF rest)
        {
            legend.Entries = MakeLegendEntries(chart, legend);
            legend.Bounds = RectangleF.Empty;
            if (legend.Entries.Count == 0)
            {
                return;
            }

            // Table: the n-th parts of all entries share one column width.
            int columns = legend.Entries.Max(e => e.Parts.Count);
            var widths = new float[columns];
            float rowHeight = 0;
            foreach (LegendEntry entry in legend.Entries)
            {
                for (int i = 0; i < entry.Parts.Count; i++)
                {
                    LegendPart part = entry.Parts[i];
                    part.Size = MeasurePart(g, part);
                    widths[i] = Math.Max(widths[i], part.Size.Width);
                    rowHeight = Math.Max(rowHeight, part.Size.Height);
                }
            }
            rowHeight += 4;
            float entryWidth = widths.Sum() + Gap * (columns + 1);

            if (legend.Docking == Docking.Right)
            {
                float width = Math.Min(entryWidth + 8, rest.Width / 2);
                float height = Math.Min(legend.Entries.Count * rowHeight + 8, rest.Height);
                // The legend is always centred along its side, and the same holds for top and
                // bottom docking below. The library positions it by Legend.Alignment, whose
                // default is Near.
                legend.Bounds = new RectangleF(rest.Right - width, rest.Y + (rest.Height - height) / 2, width, height);
                rest.Width -= width + 4;
                for (int i = 0; i < legend.Entries.Count; i++)
                {
                    legend.Entries[i].Rect = new RectangleF(legend.Bounds.X + 4, legend.Bounds.Y + 4 + i * rowHeight, width - 8, rowHeight);
                }
            }
            else
            {
                float cell = Math.Min(entryWidth + 8, rest.Width);
                int perRow = Math.Max(1, (int)(rest.Width / cell));
                int rows = (legend.Entries.Count + perRow - 1) / perRow;
                float height = Math.Min(rows * rowHeight + 8, rest.Height / 2);
                float y = legend.Docking == Docking.Top ? rest.Y : rest.Bottom - height;
                int inFirstRow = Math.Min(perRow, legend.Entries.Count);
                float width = inFirstRow * cell;
                legend.Bounds = new RectangleF(rest.X + (rest.Width - width) / 2, y, width, height);
                if (legend.Docking == Docking.Top)
                {
                    rest.Y += height + 4;
                }
                rest.Height -= height + 4;
                for (int i = 0; i < legend.Entries.Count; i++)
                {
                    legend.Entries[i].Rect = new RectangleF(legend.Bounds.X + (i % perRow) * cell + 4, legend.Bounds.Y + 4 + (i / perRow) * rowHeight, cell - 8, rowHeight);
                }
            }

            // Part i of each entry takes the width of column i.
            foreach (LegendEntry entry in legend.Entries)
            {
                for (int i = 0; i < entry.Parts.Count; i++)
                {
                    entry.Parts[i].Size = new SizeF(widths[i], entry.Parts[i].Size.Height);
                }
            }
        }

        private static SizeF MeasurePart(Graphics g, LegendPart part)
        {
            switch (part.Type)
            {
                case LegendCellType.SeriesSymbol:
                    return new SizeF(24, 10);
                // The image cell is always a fixed 14-pixel square, and the cell's ImageSize and
                // ImageTransparentColor are never read. The library honours both, so images here
                // keep their transparent colour and are scaled to this square.
                case LegendCellType.Image:
                    return new SizeF(14, 14);
                default:
                    return g.MeasureString(part.Text.Length == 0 ? " " : part.Text, part.Font);
            }
        }

        /// <summary>Series that name this legend (or none, for the first legend) and are visible in
        /// legends, then the custom items.</summary>
        private static List<LegendEntry> MakeLegendEntries(Chart chart, Legend legend)
        {
            var entries = new List<LegendEntry>();
            bool isFirst = chart.Legends.Count > 0 && chart.Legends[0] == legend;
            foreach (Series series in chart.Series)
            {
                bool named = series.Legend == legend.Name || (string.IsNullOrEmpty(series.Legend) && isFirst);
                if (!named || !series.IsVisibleInLegend || !series.Enabled || !chart.ChartAreas.Any(a => a.Shows(series)))
                {
                    continue;
                }
                // LegendText is used word for word. The library replaces keywords in it, such as
                // #SERIESNAME, which show here as typed.
                string text = series.LegendText.Length > 0 ? series.LegendText : series.Name;
                var item = new LegendItem { Name = text, Color = SeriesColor(chart, series) };
                var entry = new LegendEntry { Item = item };
                entry.Parts.Add(new LegendPart
                {
                    Type = LegendCellType.SeriesSymbol,
                    SymbolStyle = series.ChartType == SeriesChartType.Column ? LegendImageStyle.Rectangle : LegendImageStyle.Line,
                    SymbolColor = item.Color,
                    SymbolWidth = Math.Max(1, series.BorderWidth)
                });
                entry.Parts.Add(new LegendPart { Type = LegendCellType.Text, Text = text, Font = DefaultFont });
                entries.Add(entry);
            }

            foreach (LegendItem item in legend.CustomItems)
            {
                var entry = new LegendEntry { Item = item };
                if (item.Cells.Count == 0)
                {
                    entry.Parts.Add(new LegendPart { Type = LegendCellType.SeriesSymbol, SymbolStyle = item.ImageStyle, SymbolColor = item.Color, SymbolWidth = 2 });
                    entry.Parts.Add(new LegendPart { Type = LegendCellType.Text, Text = item.Name, Font = DefaultFont });
                }
                foreach (LegendCell cell in item.Cells)
                {
                    NamedImage image = cell.CellType == LegendCellType.Image ? chart.Images.FindByName(cell.Image) : null;
                    entry.Parts.Add(new LegendPart
                    {
                        Type = cell.CellType,
                        Text = cell.Text,
                        Font = Usable(cell.Font, DefaultFont),
                        Alignment = cell.Alignment,
                        Image = image == null ? null : image.Image,
                        SymbolStyle = item.ImageStyle,
                        SymbolColor = item.Color,
                        SymbolWidth = 2
                    });
                }
                entries.Add(entry);
            }
            return entries;
        }

        #endregion

        #region Geometry shared by drawing and hit testing

        /// <summary>Enabled series drawn in the area, in chart order.</summary>
        internal static List<Series> SeriesOf(Chart chart, ChartArea area)
        {
            return chart.Series.Where(s => s.Enabled && area.Shows(s)).ToList();
        }

        internal static Axis YAxisOf(ChartArea area, Series series)
        {
            return series.YAxisType == AxisType.Secondary ? area.AxisY2 : area.AxisY;
        }

        /// <summary>Where every non-empty point of the area is drawn. Column series share each slot
        /// side by side when they have X values in common; else each takes the whole slot.</summary>
        internal static List<PointShape> PointShapes(Chart chart, ChartArea area)
        {
            var shapes = new List<PointShape>();
            List<Series> all = SeriesOf(chart, area);
            List<Series> columns = all.Where(s => s.ChartType == SeriesChartType.Column).ToList();
            var columnXs = columns.SelectMany(s => s.Points.Where(p => !p.IsEmpty).Select(p => p.XValue)).ToList();
            // Columns always take 0.8 of the spacing of their X values, shared out when they go
            // side by side. The library's PointWidth and DrawSideBySide custom properties are
            // ignored here: only MinPixelPointWidth is read below.
            double slot = Axis.ColumnSpacing(columnXs) * 0.8;
            bool sideBySide = false;
            for (int i = 0; i < columns.Count && !sideBySide; i++)
            {
                var xs = new HashSet<double>(columns[i].Points.Where(p => !p.IsEmpty).Select(p => p.XValue));
                for (int j = i + 1; j < columns.Count && !sideBySide; j++)
                {
                    sideBySide = columns[j].Points.Any(p => !p.IsEmpty && xs.Contains(p.XValue));
                }
            }

            Axis x = area.AxisX;
            foreach (Series series in all)
            {
                Axis y = YAxisOf(area, series);
                bool isColumn = series.ChartType == SeriesChartType.Column;
                double width = isColumn && sideBySide ? slot / columns.Count : slot;
                double shift = isColumn && sideBySide ? -slot / 2 + width * (columns.IndexOf(series) + 0.5) : 0;
                int minPixels;
                int.TryParse(series["MinPixelPointWidth"], out minPixels);
                double baseline = Math.Max(y.ScaleMin, Math.Min(y.ScaleMax, 0));
                foreach (DataPoint point in series.Points)
                {
                    if (point.IsEmpty)
                    {
                        continue;
                    }
                    float px = x.ValueToPixel(point.XValue + shift);
                    float py = y.ValueToPixel(point.YValues[0]);
                    var shape = new PointShape { Series = series, Point = point, Center = new PointF(px, py), IsColumn = isColumn };
                    if (isColumn)
                    {
                        float half = Math.Max(Math.Abs(x.ValueToPixel(point.XValue + shift + width / 2) - px), minPixels / 2f);
                        float pb = y.ValueToPixel(baseline);
                        shape.Hit = new RectangleF(px - half, Math.Min(py, pb), 2 * half, Math.Abs(pb - py));
                    }
                    else
                    {
                        float reach = 4 + series.BorderWidth;
                        shape.Hit = new RectangleF(px - reach, py - reach, 2 * reach, 2 * reach);
                    }
                    shapes.Add(shape);
                }
            }
            return shapes;
        }

        /// <summary>The strip's bands (zero height or width for a line) in chart pixels.</summary>
        internal static List<RectangleF> StripRects(Axis axis, StripLine strip)
        {
            var rects = new List<RectangleF>();
            bool isDate = axis.IsDateAxis;
            double width = strip.StripWidth * (isDate ? Axis.UnitOf(strip.StripWidthType) : 1);
            double interval = strip.Interval * (isDate ? Axis.UnitOf(axis.IntervalType) : 1);
            var starts = interval > 0
                ? Axis.Steps(strip.IntervalOffset, interval, axis.ScaleMin - width, axis.ScaleMax)
                : new List<double> { strip.IntervalOffset };
            RectangleF plot = axis.PlotRect;
            foreach (double start in starts)
            {
                double end = start + width;
                if (end < axis.ScaleMin || start > axis.ScaleMax)
                {
                    continue;
                }
                float a = axis.ValueToPixel(Math.Max(start, axis.ScaleMin));
                float b = axis.ValueToPixel(Math.Min(end, axis.ScaleMax));
                rects.Add(axis.IsVertical
                    ? new RectangleF(plot.Left, Math.Min(a, b), plot.Width, Math.Abs(a - b))
                    : new RectangleF(Math.Min(a, b), plot.Top, Math.Abs(a - b), plot.Height));
            }
            return rects;
        }

        /// <summary>Pixel positions of the axis' major grid lines in the visible range.</summary>
        internal static List<float> GridPixels(Axis axis)
        {
            double step = axis.StepFor(axis.MajorGrid.Interval, axis.ScaleMin, axis.ScaleMax);
            double anchor = axis.AnchorFor(axis.MajorGrid.IntervalOffset);
            return Axis.Steps(anchor, step, axis.ScaleMin, axis.ScaleMax).Select(v => axis.ValueToPixel(v)).ToList();
        }

        private static List<float> TickPixels(Axis axis)
        {
            double step = axis.StepFor(axis.MajorTickMark.Interval, axis.ScaleMin, axis.ScaleMax);
            double anchor = axis.AnchorFor(axis.MajorTickMark.IntervalOffset);
            return Axis.Steps(anchor, step, axis.ScaleMin, axis.ScaleMax).Select(v => axis.ValueToPixel(v)).ToList();
        }

        #endregion

        #region Drawing

        internal static void Draw(Chart chart, Graphics g, RectangleF bounds)
        {
            foreach (Title title in chart.Titles)
            {
                if (title.Text.Length == 0)
                {
                    continue;
                }
                using (var brush = new SolidBrush(title.ForeColor))
                using (var format = new StringFormat { Alignment = HorizontalOf(title.Alignment) })
                {
                    g.DrawString(title.Text, Usable(title.Font, DefaultTitleFont), brush, title.Bounds, format);
                }
            }

            foreach (ChartArea area in chart.ChartAreas)
            {
                DrawArea(chart, area, g);
            }

            foreach (Annotation annotation in chart.Annotations)
            {
                if (!annotation.Visible)
                {
                    continue;
                }
                GraphicsState state = g.Save();
                g.SetClip(annotation.ClipRect(bounds));
                annotation.Draw(g, bounds);
                g.Restore(state);
            }

            foreach (Legend legend in chart.Legends)
            {
                DrawLegend(chart, legend, g);
            }
        }

        private static StringAlignment HorizontalOf(ContentAlignment alignment)
        {
            switch (alignment)
            {
                case ContentAlignment.TopLeft:
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.BottomLeft:
                    return StringAlignment.Near;
                case ContentAlignment.TopRight:
                case ContentAlignment.MiddleRight:
                case ContentAlignment.BottomRight:
                    return StringAlignment.Far;
                default:
                    return StringAlignment.Center;
            }
        }

        private static DashStyle DashOf(ChartDashStyle style)
        {
            switch (style)
            {
                case ChartDashStyle.Dash: return DashStyle.Dash;
                case ChartDashStyle.Dot: return DashStyle.Dot;
                default: return DashStyle.Solid;
            }
        }

        private static void DrawArea(Chart chart, ChartArea area, Graphics g)
        {
            RectangleF plot = area.PlotRect;
            var axes = new[] { area.AxisX, area.AxisY, area.AxisY2 }.Where(a => a.IsShown).ToList();

            GraphicsState state = g.Save();
            g.SetClip(plot);
            foreach (Axis axis in axes)
            {
                foreach (StripLine strip in axis.StripLines)
                {
                    DrawStrip(g, axis, strip);
                }
            }
            foreach (Axis axis in axes.Where(a => a.MajorGrid.Enabled))
            {
                using (var pen = new Pen(axis.MajorGrid.LineColor))
                {
                    foreach (float p in GridPixels(axis))
                    {
                        if (axis.IsVertical)
                        {
                            g.DrawLine(pen, plot.Left, p, plot.Right, p);
                        }
                        else
                        {
                            g.DrawLine(pen, p, plot.Top, p, plot.Bottom);
                        }
                    }
                }
            }
            List<PointShape> shapes = PointShapes(chart, area);
            foreach (Series series in SeriesOf(chart, area))
            {
                DrawSeries(chart, area, series, shapes.Where(s => s.Series == series).ToList(), g);
            }
            DrawCursors(area, g);
            g.Restore(state);

            foreach (PointShape shape in shapes.Where(s => s.Point.IsValueShownAsLabel || s.Series.IsValueShownAsLabel))
            {
                string format = shape.Point.LabelFormat.Length > 0 ? shape.Point.LabelFormat : shape.Series.LabelFormat;
                string text = chart.FormatNumberText(shape.Point.YValues[0], format);
                Color color = shape.Series.LabelForeColor.IsEmpty ? Color.Black : shape.Series.LabelForeColor;
                SizeF size = g.MeasureString(text, DefaultFont);
                using (var brush = new SolidBrush(color))
                {
                    g.DrawString(text, DefaultFont, brush, shape.Center.X - size.Width / 2, Math.Min(shape.Hit.Top, shape.Center.Y) - size.Height - 1);
                }
            }

            if (area.BorderDashStyle != ChartDashStyle.NotSet)
            {
                using (var pen = new Pen(area.BorderColor) { DashStyle = DashOf(area.BorderDashStyle) })
                {
                    g.DrawRectangle(pen, plot.X, plot.Y, plot.Width, plot.Height);
                }
            }
            DrawHorizontalAxis(g, area.AxisX);
            DrawVerticalAxis(g, area.AxisY, false);
            if (area.AxisY2.IsShown)
            {
                DrawVerticalAxis(g, area.AxisY2, true);
            }
        }

        private static void DrawStrip(Graphics g, Axis axis, StripLine strip)
        {
            foreach (RectangleF rect in StripRects(axis, strip))
            {
                if (!strip.BackColor.IsEmpty && rect.Width > 0 && rect.Height > 0)
                {
                    using (var brush = new SolidBrush(strip.BackColor))
                    {
                        g.FillRectangle(brush, rect);
                    }
                }
                if (!strip.BorderColor.IsEmpty)
                {
                    using (var pen = new Pen(strip.BorderColor))
                    {
                        if (rect.Width == 0 || rect.Height == 0)
                        {
                            g.DrawLine(pen, rect.Left, rect.Top, rect.Right, rect.Bottom);
                        }
                        else
                        {
                            g.DrawRectangle(pen, rect.X, rect.Y, rect.Width, rect.Height);
                        }
                    }
                }
            }
        }

        private static void DrawSeries(Chart chart, ChartArea area, Series series, List<PointShape> shapes, Graphics g)
        {
            Color color = SeriesColor(chart, series);
            if (series.ChartType == SeriesChartType.Column)
            {
                foreach (PointShape shape in shapes)
                {
                    Color fill = shape.Point.Color.IsEmpty ? color : shape.Point.Color;
                    Color border = !shape.Point.BorderColor.IsEmpty ? shape.Point.BorderColor : series.BorderColor;
                    using (var brush = new SolidBrush(fill))
                    {
                        g.FillRectangle(brush, shape.Hit);
                    }
                    if (!border.IsEmpty)
                    {
                        using (var pen = new Pen(border, Math.Max(1, series.BorderWidth)))
                        {
                            g.DrawRectangle(pen, shape.Hit.X, shape.Hit.Y, shape.Hit.Width, shape.Hit.Height);
                        }
                    }
                }
                return;
            }

            // Runs of points without an empty one between them are drawn as one line; an empty
            // run between two values is bridged in the EmptyPointStyle when it has a colour.
            var byPoint = shapes.ToDictionary(s => s.Point);
            var run = new List<PointF>();
            PointF? lastBeforeGap = null;
            bool inGap = false;
            DataPointCustomProperties empty = series.EmptyPointStyle;
            using (var pen = new Pen(color, Math.Max(1, series.BorderWidth)) { DashStyle = DashOf(series.BorderDashStyle) })
            using (var emptyPen = new Pen(empty.Color.IsEmpty ? Color.Transparent : empty.Color, Math.Max(1, empty.BorderWidth)) { DashStyle = DashOf(empty.BorderDashStyle) })
            {
                foreach (DataPoint point in series.Points)
                {
                    PointShape shape;
                    if (!byPoint.TryGetValue(point, out shape))
                    {
                        if (point.IsEmptyValue)
                        {
                            continue;
                        }
                        DrawRun(g, pen, series.ChartType, run);
                        if (run.Count > 0)
                        {
                            lastBeforeGap = run[run.Count - 1];
                        }
                        run.Clear();
                        inGap = true;
                        continue;
                    }
                    if (inGap && lastBeforeGap.HasValue && !empty.Color.IsEmpty)
                    {
                        DrawRun(g, emptyPen, series.ChartType, new List<PointF> { lastBeforeGap.Value, shape.Center });
                    }
                    inGap = false;
                    run.Add(shape.Center);
                }
                DrawRun(g, pen, series.ChartType, run);
            }
        }

        private static void DrawRun(Graphics g, Pen pen, SeriesChartType type, List<PointF> points)
        {
            if (points.Count == 1)
            {
                float r = pen.Width + 1;
                using (var brush = new SolidBrush(pen.Color))
                {
                    g.FillEllipse(brush, points[0].X - r, points[0].Y - r, 2 * r, 2 * r);
                }
                return;
            }
            if (points.Count < 2)
            {
                return;
            }
            if (type == SeriesChartType.StepLine)
            {
                var steps = new List<PointF> { points[0] };
                for (int i = 1; i < points.Count; i++)
                {
                    steps.Add(new PointF(points[i].X, points[i - 1].Y));
                    steps.Add(points[i]);
                }
                g.DrawLines(pen, steps.ToArray());
            }
            else if (type == SeriesChartType.Spline && points.Count > 2)
            {
                // The curve tension is fixed at 0.5. The library's spline reads the LineTension
                // custom property, whose default is 0.8, so curves here bend less.
                g.DrawCurve(pen, points.ToArray(), 0.5f);
            }
            else
            {
                g.DrawLines(pen, points.ToArray());
            }
        }

        /// <summary>Selection ranges as translucent bands (a rectangle when both axes select), and
        /// cursor lines where the user clicked.</summary>
        private static void DrawCursors(ChartArea area, Graphics g)
        {
            RectangleF plot = area.PlotRect;
            RectangleF? xBand = SelectionBand(area.CursorX, plot);
            RectangleF? yBand = SelectionBand(area.CursorY, plot);
            if (xBand.HasValue && yBand.HasValue)
            {
                FillSelection(g, area.CursorX.SelectionColor, RectangleF.Intersect(xBand.Value, yBand.Value));
            }
            else if (xBand.HasValue)
            {
                FillSelection(g, area.CursorX.SelectionColor, xBand.Value);
            }
            else if (yBand.HasValue)
            {
                FillSelection(g, area.CursorY.SelectionColor, yBand.Value);
            }

            foreach (Cursor cursor in new[] { area.CursorX, area.CursorY })
            {
                if (!cursor.IsUserEnabled || double.IsNaN(cursor.Position))
                {
                    continue;
                }
                float p = cursor.Axis.ValueToPixel(cursor.Position);
                using (var pen = new Pen(cursor.LineColor, Math.Max(1, cursor.LineWidth)) { DashStyle = DashOf(cursor.LineDashStyle) })
                {
                    if (cursor.Axis.IsVertical)
                    {
                        g.DrawLine(pen, plot.Left, p, plot.Right, p);
                    }
                    else
                    {
                        g.DrawLine(pen, p, plot.Top, p, plot.Bottom);
                    }
                }
            }
        }

        private static RectangleF? SelectionBand(Cursor cursor, RectangleF plot)
        {
            if (double.IsNaN(cursor.SelectionStart) || double.IsNaN(cursor.SelectionEnd) || cursor.SelectionStart == cursor.SelectionEnd)
            {
                return null;
            }
            float a = cursor.Axis.ValueToPixel(cursor.SelectionStart);
            float b = cursor.Axis.ValueToPixel(cursor.SelectionEnd);
            return cursor.Axis.IsVertical
                ? new RectangleF(plot.Left, Math.Min(a, b), plot.Width, Math.Abs(a - b))
                : new RectangleF(Math.Min(a, b), plot.Top, Math.Abs(a - b), plot.Height);
        }

        private static void FillSelection(Graphics g, Color color, RectangleF rect)
        {
            using (var brush = new SolidBrush(color.A == 255 ? Color.FromArgb(120, color) : color))
            {
                g.FillRectangle(brush, rect);
            }
        }

        private static void DrawHorizontalAxis(Graphics g, Axis axis)
        {
            RectangleF plot = axis.PlotRect;
            using (var pen = new Pen(axis.LineColor))
            {
                g.DrawLine(pen, plot.Left, plot.Bottom, plot.Right, plot.Bottom);
            }
            if (axis.MajorTickMark.Enabled)
            {
                using (var pen = new Pen(axis.MajorTickMark.LineColor))
                {
                    foreach (float p in TickPixels(axis))
                    {
                        g.DrawLine(pen, p, plot.Bottom, p, plot.Bottom + TickLength);
                    }
                }
            }

            Font font = LabelFont(axis);
            float top = plot.Bottom + TickLength + Gap;
            float lineHeight = g.MeasureString("0", font).Height;
            if (axis.CustomLabels.Count > 0)
            {
                DrawCustomLabels(g, axis, font, top, lineHeight);
            }
            else
            {
                DrawAutoLabels(g, axis, font, top);
            }

            if (axis.Title.Length > 0)
            {
                float titleTop = top + LabelBlockHeight(g, axis) + Gap;
                using (var brush = new SolidBrush(axis.TitleForeColor))
                using (var format = new StringFormat { Alignment = StringAlignment.Center })
                {
                    g.DrawString(axis.Title, TitleFont(axis), brush, new RectangleF(plot.Left, titleTop, plot.Width, g.MeasureString(axis.Title, TitleFont(axis)).Height + 1), format);
                }
            }
        }

        private static void DrawAutoLabels(Graphics g, Axis axis, Font font, float top)
        {
            RectangleF plot = axis.PlotRect;
            float lastEnd = float.NegativeInfinity;
            using (var brush = new SolidBrush(axis.LabelStyle.ForeColor))
            {
                foreach (var label in axis.Labels)
                {
                    float p = axis.ValueToPixel(label.Key);
                    SizeF size = g.MeasureString(label.Value, font);
                    if (axis.LabelStyle.Angle == 0)
                    {
                        // A label that would overlap the one before it is left out.
                        if (p - size.Width / 2 < lastEnd + 2)
                        {
                            // Labels that would overlap are simply skipped, here and on the
                            // vertical axes. The library's label auto-fit would instead shrink,
                            // wrap, stagger or turn them, so fewer labels may show here than under
                            // .NET.
                            continue;
                        }
                        g.DrawString(label.Value, font, brush, p - size.Width / 2, top);
                        lastEnd = p + size.Width / 2;
                    }
                    else
                    {
                        if (p - lastEnd < size.Height)
                        {
                            continue;
                        }
                        // The angle turns the text clockwise: a positive one starts it at its tick and runs
                        // it down to the right, a negative one ends it at its tick coming from down left.
                        GraphicsState state = g.Save();
                        g.TranslateTransform(p, top + 2);
                        g.RotateTransform(axis.LabelStyle.Angle);
                        using (var format = new StringFormat { Alignment = axis.LabelStyle.Angle > 0 ? StringAlignment.Near : StringAlignment.Far, LineAlignment = StringAlignment.Center })
                        {
                            g.DrawString(label.Value, font, brush, 0, 0, format);
                        }
                        g.Restore(state);
                        lastEnd = p;
                    }
                }
            }
        }

        /// <summary>Each custom label centred over its range in its row; LineSideMark draws a
        /// bracket over the range, GridTicks.TickMark ticks at both ends.</summary>
        private static void DrawCustomLabels(Graphics g, Axis axis, Font font, float top, float lineHeight)
        {
            RectangleF plot = axis.PlotRect;
            foreach (CustomLabel label in axis.CustomLabels)
            {
                if (label.ToPosition < axis.ScaleMin || label.FromPosition > axis.ScaleMax)
                {
                    continue;
                }
                float a = axis.ValueToPixel(Math.Max(label.FromPosition, axis.ScaleMin));
                float b = axis.ValueToPixel(Math.Min(label.ToPosition, axis.ScaleMax));
                float rowTop = top + label.RowIndex * (lineHeight + 4);
                float middle = (a + b) / 2;
                Color color = label.ForeColor.IsEmpty ? axis.LabelStyle.ForeColor : label.ForeColor;
                SizeF size = g.MeasureString(label.Text, font);
                using (var brush = new SolidBrush(color))
                using (var pen = new Pen(color))
                {
                    g.DrawString(label.Text, font, brush, middle - size.Width / 2, rowTop);
                    if (label.LabelMark == LabelMarkStyle.LineSideMark)
                    {
                        float y = rowTop + lineHeight / 2;
                        float textLeft = label.Text.Length == 0 ? middle : middle - size.Width / 2 - 2;
                        float textRight = label.Text.Length == 0 ? middle : middle + size.Width / 2 + 2;
                        if (textLeft > a)
                        {
                            g.DrawLine(pen, a, y, textLeft, y);
                        }
                        if (textRight < b)
                        {
                            g.DrawLine(pen, textRight, y, b, y);
                        }
                        g.DrawLine(pen, a, y - 4, a, y + 4);
                        g.DrawLine(pen, b, y - 4, b, y + 4);
                    }
                }
                if (label.GridTicks == GridTickTypes.TickMark)
                {
                    using (var pen = new Pen(axis.MajorTickMark.LineColor))
                    {
                        foreach (double end in new[] { label.FromPosition, label.ToPosition })
                        {
                            if (end >= axis.ScaleMin && end <= axis.ScaleMax)
                            {
                                float p = axis.ValueToPixel(end);
                                g.DrawLine(pen, p, plot.Bottom, p, plot.Bottom + TickLength);
                            }
                        }
                    }
                }
            }
        }

        private static void DrawVerticalAxis(Graphics g, Axis axis, bool right)
        {
            RectangleF plot = axis.PlotRect;
            float x = right ? plot.Right : plot.Left;
            float outward = right ? 1 : -1;
            using (var pen = new Pen(axis.LineColor))
            {
                g.DrawLine(pen, x, plot.Top, x, plot.Bottom);
            }
            if (axis.MajorTickMark.Enabled)
            {
                using (var pen = new Pen(axis.MajorTickMark.LineColor))
                {
                    foreach (float p in TickPixels(axis))
                    {
                        g.DrawLine(pen, x, p, x + outward * TickLength, p);
                    }
                }
            }

            Font font = LabelFont(axis);
            float labelEdge = x + outward * (TickLength + Gap);
            float lastTop = float.PositiveInfinity;
            using (var brush = new SolidBrush(axis.LabelStyle.ForeColor))
            using (var format = new StringFormat { Alignment = right ? StringAlignment.Near : StringAlignment.Far, LineAlignment = StringAlignment.Center })
            {
                foreach (var label in axis.Labels)
                {
                    float p = axis.ValueToPixel(label.Key);
                    SizeF size = g.MeasureString(label.Value, font);
                    if (p + size.Height / 2 > lastTop)
                    {
                        continue;
                    }
                    g.DrawString(label.Value, font, brush, labelEdge, p, format);
                    lastTop = p - size.Height / 2;
                }
            }

            if (axis.Title.Length > 0)
            {
                Font titleFont = TitleFont(axis);
                float titleHeight = g.MeasureString(axis.Title, titleFont).Height;
                float labelWidth = LabelWidth(g, axis);
                float centre = right
                    ? labelEdge + labelWidth + Gap + titleHeight / 2
                    : labelEdge - labelWidth - Gap - titleHeight / 2;
                GraphicsState state = g.Save();
                g.TranslateTransform(centre, plot.Top + plot.Height / 2);
                g.RotateTransform(-90);
                using (var brush = new SolidBrush(axis.TitleForeColor))
                using (var titleFormat = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                {
                    g.DrawString(axis.Title, titleFont, brush, 0, 0, titleFormat);
                }
                g.Restore(state);
            }
        }

        private static void DrawLegend(Chart chart, Legend legend, Graphics g)
        {
            foreach (LegendEntry entry in legend.Entries)
            {
                float x = entry.Rect.X + Gap;
                RectangleF row = entry.Rect;
                foreach (LegendPart part in entry.Parts)
                {
                    var cell = new RectangleF(x, row.Y, part.Size.Width, row.Height);
                    switch (part.Type)
                    {
                        case LegendCellType.SeriesSymbol:
                            DrawSymbol(g, part, cell);
                            break;
                        case LegendCellType.Image:
                            if (part.Image != null)
                            {
                                float side = Math.Min(cell.Width, cell.Height - 2);
                                g.DrawImage(part.Image, cell.X + (cell.Width - side) / 2, cell.Y + (cell.Height - side) / 2, side, side);
                            }
                            break;
                        default:
                            using (var brush = new SolidBrush(Color.Black))
                            using (var format = new StringFormat { Alignment = HorizontalOf(part.Alignment), LineAlignment = StringAlignment.Center, FormatFlags = StringFormatFlags.NoWrap })
                            {
                                g.DrawString(part.Text, part.Font, brush, cell, format);
                            }
                            break;
                    }
                    x += part.Size.Width + Gap;
                }
            }
        }

        private static void DrawSymbol(Graphics g, LegendPart part, RectangleF cell)
        {
            float middle = cell.Y + cell.Height / 2;
            Color color = part.SymbolColor.IsEmpty ? Color.Black : part.SymbolColor;
            if (part.SymbolStyle == LegendImageStyle.Line)
            {
                using (var pen = new Pen(color, Math.Max(2, part.SymbolWidth)))
                {
                    g.DrawLine(pen, cell.Left + 2, middle, cell.Right - 2, middle);
                }
            }
            else
            {
                using (var brush = new SolidBrush(color))
                {
                    g.FillRectangle(brush, cell.Left + 4, middle - 5, cell.Width - 8, 10);
                }
            }
        }

        #endregion
    }
}
