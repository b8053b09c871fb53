/*
 * Renders chart images to PNG files with the Windows Forms charting control. Each public method
 * takes semicolon-separated number strings, parses them into float or double lists, builds an
 * off-screen Chart with axes, legend and series, adds the points and saves the image to the given
 * path. The histogram, signature, valve-signature and deviation-trend charts share ShowGrid for
 * grid and axis colors; parsing goes through DelimitedStringToFloatList or StringToFloat, which
 * both rely on FloatFormatProvider. GenerateAdvTrendImage follows a fixed order: it builds the
 * chart, calls ClearGraphs to set the time range and title, then calls ApplyGraph once per named
 * series. ApplyGraph turns hour offsets into dates through AppendValuesToDataPointCollection and
 * TrendCollection. No state is kept between calls, since every public method creates its own
 * chart.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Globalization;
using System.Runtime.InteropServices;
using SolviZa.Theme;
using System.Linq;

namespace DTMPrint
{
    /// <summary>
    /// The fixed Guid gives the class a stable identity when it is exposed to COM through the
    /// interface it implements.
    /// </summary>
    [Guid("25394333-3D3D-4686-8A58-35379A5F2AD5")]
    public class MimelixDTMPrintTools : IManagedMimelixDTMPrintToolsInterface
    {
        /*
         * GenerateHistogramImage -> Create bar chart image from delimited floats string
         * Delimiter is ";"
         * */
        public void GenerateHistogramImage(string path, string valvePositionMonths, string valvePositionYears, string xColumns, string title)
        {
            // An empty string gives an empty list without reaching the parser. A non-empty string
            // may still yield NaN entries, because DelimitedStringToFloatList accepts "NaN" text.
            List<float> valvePositionYearsFloat = valvePositionYears.Length > 0 ? DelimitedStringToFloatList(valvePositionYears) : new List<float>();
            List<float> valvePositionMonthsFloat = valvePositionMonths.Length > 0 ? DelimitedStringToFloatList(valvePositionMonths) : new List<float>();

            var chart = new Chart();
            var chartArea = new ChartArea("ChartArea");
            var seriesYears = new Series("Years");
            var seriesMonths = new Series("Months");
            var legend = new Legend("Legend");

            if (!string.IsNullOrEmpty(title))
            {
                // A Title object is only created when a title is given, so with no title the
                // Titles collection stays empty.
                chart.Titles.Insert(0, new Title("", Docking.Top, new System.Drawing.Font("Arial", 14), System.Drawing.Color.Black));
                chart.Titles[0].Alignment = ContentAlignment.TopLeft;
                chart.Titles[0].Text = title;
            }

            legend.LegendStyle = LegendStyle.Table;
            legend.TableStyle = LegendTableStyle.Auto;
            legend.Alignment = StringAlignment.Center;
            legend.Docking = Docking.Right;

            // Y-axis
            chartArea.AxisY.Title = "%";
            // The Y axis is fixed from 0 to 100 rather than scaled to the data, so every histogram
            // is drawn on the same percent scale.
            chartArea.AxisY.MajorTickMark.Interval = 5;
            chartArea.AxisY.Maximum = 100;
            chartArea.AxisY.Minimum = 0;
            chartArea.AxisY.IsStartedFromZero = true;

            chartArea.AxisX.Title = "Valve Position (%)";
            chartArea.AxisX.Minimum = 0;
            chartArea.AxisX.LabelStyle.Interval = 1;
            chartArea.AxisX.MajorTickMark.Interval = 1;
            // With a minimum of 0, a maximum of 12.5 leaves room for twelve label slots centred on
            // 1 through 12, plus a half-unit margin at each end.
            chartArea.AxisX.Maximum = 12.5;
            chartArea.AxisX.MajorGrid.Interval = 1;
            chartArea.AxisX.IsStartedFromZero = true;

            chartArea.AxisX.Enabled = AxisEnabled.True;
            chartArea.AxisY.Enabled = AxisEnabled.True;

            ShowGrid(chartArea);

            // Chart
            chart.Name = "Chart";
            chart.Width = 950;
            chart.Height = 400;
            chart.ChartAreas.Add(chartArea);
            chart.Legends.Add(legend);
            // Routes every axis label through _Chart_FormatNumber, which prints at most two
            // decimals and blanks NaN and infinity.
            chart.FormatNumber += _Chart_FormatNumber;

            // Years series settings
            seriesYears.ChartArea = "ChartArea";
            seriesYears.ChartType = SeriesChartType.Column;
            seriesYears.Legend = "Legend";
            // The alpha value of 70 makes the all-time columns translucent, so they show behind
            // the opaque last-three-months columns added afterwards.
            seriesYears.Color = System.Drawing.Color.FromArgb(70, 155, 155, 155);
            seriesYears.BorderColor = System.Drawing.Color.FromArgb(70, 58, 58, 58);
            seriesYears.LegendText = "All Time";

            // Months data series settings
            seriesMonths.ChartArea = "ChartArea";
            seriesMonths.ChartType = SeriesChartType.Column;
            seriesMonths.Legend = "Legend";
            seriesMonths.Color = Constants.BrandColorLightBlue;
            seriesMonths.BorderColor = System.Drawing.Color.FromArgb(58, 58, 58);
            seriesMonths.LegendText = "Last Three Months";

            chart.Series.Add(seriesYears);
            chart.Series.Add(seriesMonths);

            // The 0.5 offset moves labels, tick marks and grid lines onto the half-unit boundaries
            // between columns instead of onto the columns themselves.
            double columnOffset = 0.5; // value where to place the first column

            chartArea.AxisX.LabelStyle.IntervalOffset = columnOffset;
            chartArea.AxisX.MajorTickMark.IntervalOffset = columnOffset;
            chartArea.AxisX.MinorTickMark.IntervalOffset = columnOffset;
            chartArea.AxisX.MajorGrid.IntervalOffset = columnOffset;

            // StringSplitOptions.None keeps empty entries, so "a;;b" yields three labels with a
            // blank one in the middle.
            var columns = xColumns.Split(new string[] { ";" }, StringSplitOptions.None).ToList();

            chartArea.AxisX.CustomLabels.Clear();

            // Each label spans one unit centred on a whole number. For "a;b;c" the spans are
            // 0.5–1.5, 1.5–2.5 and 2.5–3.5, centred on 1, 2 and 3.
            double startX = 0.5;
            foreach (var column in columns)
            {
                chartArea.AxisX.CustomLabels.Add(startX, startX + 1, column);
                startX++;
            }            

            // All returns true for an empty list as well as for an all-NaN list, so in either case
            // the series gets no points and draws nothing.
            if (!valvePositionYearsFloat.All(float.IsNaN))
            {
                foreach (float yearValue in valvePositionYearsFloat)
                {
                    // AddY supplies no X value, so the columns are placed in the order they
                    // arrive, one per label slot.
                    chart.Series["Years"].Points.AddY(yearValue);
                }
            }

            if (!valvePositionMonthsFloat.All(float.IsNaN))
            {
                foreach (float monthValue in valvePositionMonthsFloat)
                {
                    chart.Series["Months"].Points.AddY(monthValue);
                }
            }


            // Rendering happens here, after all series and points are in place. Any settings
            // changed after this call would not appear in the image.
            chart.SaveImage(path, ChartImageFormat.Png);
        }

        /*
       * generateOnlineSignatureImage -> Create line chart image from delimited floats string
       * @path: save file path (include filename and filename extension)
       * @Params: semicolon separated string
       * */
        public void GenerateOnlineSignatureImage(string path, string onlineSignatureOpeningPressure, string onlineSignatureClosingPressure, string xColumns, string yUnit, string title)
        {
            // Neither signature series sets its own Color, so both take their colors from this
            // list in order through the custom palette set below.
            Color[] signatureColorPalette = {
                Color.FromArgb(255, 200, 65),
                Color.FromArgb(0, 200, 255),
                Color.FromArgb(150, 255, 65),
                Color.FromArgb(233, 20, 0),
                Color.IndianRed,
                Color.Green,
                Color.Purple,
                Color.Khaki,
                Color.Black
                };
            // The three lists are matched by index in the loop below, so the i-th X value pairs
            // with the i-th opening and closing pressure.
            List<float> onlineSignatureOpeningPressureFloat = onlineSignatureOpeningPressure.Length > 0 ? DelimitedStringToFloatList(onlineSignatureOpeningPressure) : new List<float>();
            List<float> onlineSignatureClosingPressureFloat = onlineSignatureClosingPressure.Length > 0 ? DelimitedStringToFloatList(onlineSignatureClosingPressure) : new List<float>();
            List<float> xColumnsFloat = xColumns.Length > 0 ? DelimitedStringToFloatList(xColumns) : new List<float>();

            var chart = new Chart();
            var chartArea = new ChartArea("ChartArea");
            var seriesOpening = new Series("Opening");
            var seriesClosing = new Series("Closing");
            var legend = new Legend("Legend");   

            if (!string.IsNullOrEmpty(title))
            {
                chart.Titles.Insert(0, new Title("", Docking.Top, new System.Drawing.Font("Arial", 14), System.Drawing.Color.Black));
                chart.Titles[0].Alignment = ContentAlignment.TopLeft;
                chart.Titles[0].Text = title;
            }

            legend.LegendStyle = LegendStyle.Table;
            legend.TableStyle = LegendTableStyle.Auto;
            legend.Alignment = StringAlignment.Center;
            legend.Docking = Docking.Right;

            // Y-axis
            if (!string.IsNullOrEmpty(yUnit))
            {
                chartArea.AxisY.Title = yUnit;
            }
            chartArea.AxisY.MajorTickMark.Interval = 5;
            // NaN for both bounds lets the chart scale the Y axis to the data.
            chartArea.AxisY.Maximum = double.NaN;
            chartArea.AxisY.Minimum = double.NaN;
            chartArea.AxisY.IsStartedFromZero = true;

            chartArea.AxisX.Title = "Position %";
            chartArea.AxisX.Minimum = 0;
            // The X axis covers 0–100 percent position, with labels, ticks and grid lines every 5
            // units.
            chartArea.AxisX.LabelStyle.Interval = 5;
            chartArea.AxisX.MajorTickMark.Interval = 5;
            chartArea.AxisX.Maximum = 100;
            chartArea.AxisX.MajorGrid.Interval = 5;
            chartArea.AxisX.IsStartedFromZero = true;

            chartArea.AxisX.Enabled = AxisEnabled.True;
            chartArea.AxisY.Enabled = AxisEnabled.True;

            ShowGrid(chartArea);

            // Chart
            chart.Name = "Chart";
            chart.Width = 950;
            chart.Height = 400;
            chart.ChartAreas.Add(chartArea);
            chart.Legends.Add(legend);
            // ChartColorPalette.None is what makes PaletteCustomColors take effect. Without it the
            // chart would use a built-in palette.
            chart.Palette = ChartColorPalette.None;
            chart.PaletteCustomColors = signatureColorPalette;
            chart.FormatNumber += _Chart_FormatNumber;

            // Opening series settings
            seriesOpening.ChartArea = "ChartArea";
            seriesOpening.ChartType = SeriesChartType.Line;
            seriesOpening.Legend = "Legend";
            seriesOpening.LegendText = "Opening Pressure";

            // Closing series settings
            seriesClosing.ChartArea = "ChartArea";
            seriesClosing.ChartType = SeriesChartType.Line;
            seriesClosing.Legend = "Legend";
            seriesClosing.LegendText = "Closing Pressure";

            chart.Series.Add(seriesOpening);
            chart.Series.Add(seriesClosing);


            // xColumnsFloat sets the number of points. For 3 X values and 5 opening values, only
            // the first 3 opening values are plotted; a series shorter than X simply stops early.
            for (var i = 0; i < xColumnsFloat.Count; i++)
            {
                if (i < onlineSignatureOpeningPressureFloat.Count)
                {
                    chart.Series["Opening"].Points.AddXY(xColumnsFloat[i], onlineSignatureOpeningPressureFloat[i]
                    );
                }
                if (i < onlineSignatureClosingPressureFloat.Count)
                {
                    chart.Series["Closing"].Points.AddXY(xColumnsFloat[i], onlineSignatureClosingPressureFloat[i]
                    );
                }
            }
            chart.SaveImage(path, ChartImageFormat.Png);
        }

        /*
             * GenerateOnlineValveSignatureImage 
             * @path: save file path (include filename and filename extension)
             * @Param series1data: Semicolon separated string
             * @Param series2data: Semicolon separated string 
             * @Param xColumns: Semicolon separated string             
             * @Param imageHeight: Chart height
             * @Param chartType: SeriesChartType
             * */
        private void GenerateOnlineValveSignatureImage(string path, string series1data, string series1name, string series2data, string series2name, string xColumns, string yUnit, int imageHeight, SeriesChartType chartType, bool improved, string title)
        {
            // Shared by the three public valve-signature wrappers, which differ only in image
            // height, chart type and the improved flag. Series 2 may be empty, and its empty
            // string gives an empty list here.
            List<float> series1Float = series1data.Length > 0 ? DelimitedStringToFloatList(series1data) : new List<float>();
            List<float> series2Float = series2data.Length > 0 ? DelimitedStringToFloatList(series2data) : new List<float>();
            List<float> xColumnsFloat = xColumns.Length > 0 ? DelimitedStringToFloatList(xColumns) : new List<float>();

            var chart = new Chart();
            var chartArea = new ChartArea("ChartArea");
            var series1 = new Series("series1");
            var series2 = new Series("series2");

            if (!string.IsNullOrEmpty(title))
            {
                chart.Titles.Insert(0, new Title("", Docking.Top, new System.Drawing.Font("Arial", 14), System.Drawing.Color.Black));
                chart.Titles[0].Alignment = ContentAlignment.TopLeft;
                chart.Titles[0].Text = title;
            }

            series1.LegendText = series1name;
            series2.LegendText = series2name;

            // This legend is added to the chart but not assigned to the series by name. Both
            // series still show in it through their LegendText.
            var legend = new Legend();
            legend.Name = "Legend1";

            legend.LegendStyle = LegendStyle.Table;
            legend.TableStyle = LegendTableStyle.Auto;
            legend.Alignment = StringAlignment.Center;
            legend.Docking = Docking.Right;

            chart.Legends.Add(legend);

            // Y-axis
            if (!string.IsNullOrEmpty(yUnit))
            {
                chartArea.AxisY.Title = yUnit;
            }
            // NaN bounds let the chart scale the Y axis to the data.
            chartArea.AxisY.Maximum = double.NaN;
            chartArea.AxisY.Minimum = double.NaN;
            chartArea.AxisY.IsStartedFromZero = true;

            // X-axis
            chartArea.AxisX.Title = "Position %";
            chartArea.AxisX.Minimum = 0;
            chartArea.AxisX.LabelStyle.Interval = 5;
            chartArea.AxisX.MajorTickMark.Interval = 5;
            chartArea.AxisX.Maximum = 100;
            chartArea.AxisX.MajorGrid.Interval = 5;
            chartArea.AxisX.IsStartedFromZero = true;

            chartArea.AxisX.Enabled = AxisEnabled.True;
            chartArea.AxisY.Enabled = AxisEnabled.True;

            // Turning off Auto fixes the plot rectangle in percent of the chart area: it starts
            // 10% from the left, spans 90% of the width and 80% of the height from the top,
            // leaving room below for axis labels.
            chartArea.InnerPlotPosition.Auto = false;
            chartArea.InnerPlotPosition.X = 10;
            chartArea.InnerPlotPosition.Y = 0;
            chartArea.InnerPlotPosition.Width = 90;
            chartArea.InnerPlotPosition.Height = 80;

            ShowGrid(chartArea);

            // Chart
            chart.Name = "Chart";
            chart.Width = 950;
            // The height comes from the caller: 400 for the pressure and improved-counter images,
            // 180 for the spline counters image.
            chart.Height = imageHeight;
            chart.ChartAreas.Add(chartArea);
            chart.FormatNumber += _Chart_FormatNumber;

            // Series 1 settings
            series1.ChartArea = "ChartArea";
            series1.ChartType = chartType;
            series1.Color = System.Drawing.Color.FromArgb(0, 199, 139);

            // Series 2 settings
            series2.ChartArea = "ChartArea";
            series2.ChartType = chartType;
            series2.Color = System.Drawing.Color.FromArgb(0, 60, 199);

            // In improved mode the X axis gets one custom label per X value, each spanning 5 units
            // starting at 5, and the axis minimum moves to 5.
            if (improved)
            {
                chartArea.AxisX.CustomLabels.Clear(); // Clear all custom labels
                chartArea.AxisX.Minimum = 5; // first positon 5%                
                double startX = 5;// first positon 5%
                foreach (var column in xColumnsFloat)
                {
                    // Each label shows the middle of a 5-percent band. For xColumns "0;5;10" the
                    // labels are "2.5" over 5–10, "7.5" over 10–15 and "12.5" over 15–20. ToString
                    // uses the current culture's decimal separator.
                    float midPosition = column + 2.5f; // shows average position
                    chartArea.AxisX.CustomLabels.Add(startX, startX + 5, midPosition.ToString());
                    startX = startX + 5;
                }
            }

            chart.Series.Add(series1);
            // Series 2 is only added when it has values. The loop below only looks up "series2"
            // when i is less than series2Float.Count, which is never true when the list is empty,
            // so the lookup never misses.
            if (series2Float.Count > 0)
            {
                chart.Series.Add(series2);
            }


            // Points are paired by index with xColumnsFloat, so extra series values beyond the X
            // count are ignored.
            for (var i = 0; i < xColumnsFloat.Count; i++)
            {
                if (i < series1Float.Count)
                {
                    chart.Series["series1"].Points.AddXY(xColumnsFloat[i], series1Float[i]);
                }
                if (i < series2Float.Count)
                {
                    chart.Series["series2"].Points.AddXY(xColumnsFloat[i], series2Float[i]);
                }
            }

            chart.SaveImage(path, ChartImageFormat.Png);
        }

        /// <summary>
        /// Line chart of two series at height 400. The improved flag is passed through from the
        /// caller.
        /// </summary>
        public void GenerateOnlineValveSignaturePressureImage(string path, string series1data, string series1name, string series2data, string series2name, string xColumns, string yUnit, bool improved, string title)
        {
            GenerateOnlineValveSignatureImage(path, series1data, series1name, series2data, series2name, xColumns, yUnit, 400, SeriesChartType.Line, improved, title);
        }

        /// <summary>
        /// Spline chart at height 180, always without improved labels.
        /// </summary>
        public void GenerateOnlineValveSignatureCountersImage(string path, string series1data, string series1name, string series2data, string series2name, string xColumns, string yUnit, string title)
        {
            GenerateOnlineValveSignatureImage(path, series1data, series1name, series2data, series2name, xColumns, yUnit, 180, SeriesChartType.Spline, false, title);
        }

        /// <summary>
        /// Single-series column chart at height 400 with improved labels. The empty second series
        /// string keeps series 2 off the chart.
        /// </summary>
        public void GenerateOnlineValveSignatureImprovedCountersImage(string path, string series1data, string series1name, string xColumns, string yUnit, string title)
        {
            GenerateOnlineValveSignatureImage(path, series1data, series1name, "", "", xColumns, yUnit, 400, SeriesChartType.Column, true, title);
        }

        /*
         * generateSSDeviationTrendImage -> Create bar chart image from delimited floats string
         * @path: save file path (include filename and filename extension)
         * @Params: semicolon separated string
         * @xColumns: Semicolon separated 4 strings that has been send in cycle time series order
         * */
        public void GenerateSSDeviationTrendImage(string path, string ssDeviationHours, string ssDeviationDays, string ssDeviationMonths, string ssDeviationYears, string limit, string reference, string xColumns, string yUnit, string title)
        {
            // Four groups of values are drawn side by side in one area, ordered years, months,
            // days, hours from left to right, with a gap point between groups.
            List<float> ssDeviationHoursFloat = ssDeviationHours.Length > 0 ? DelimitedStringToFloatList(ssDeviationHours) : new List<float>();
            List<float> ssDeviationDaysFloat = ssDeviationDays.Length > 0 ? DelimitedStringToFloatList(ssDeviationDays) : new List<float>();
            List<float> ssDeviationMonthsFloat = ssDeviationMonths.Length > 0 ? DelimitedStringToFloatList(ssDeviationMonths) : new List<float>();
            List<float> ssDeviationYearsFloat = ssDeviationYears.Length > 0 ? DelimitedStringToFloatList(ssDeviationYears) : new List<float>();

            // Each list is reversed before plotting, so the last value in each input string is
            // drawn leftmost within its group.
            ssDeviationHoursFloat.Reverse();
            ssDeviationDaysFloat.Reverse();
            ssDeviationMonthsFloat.Reverse();
            ssDeviationYearsFloat.Reverse();

            // xColumns holds four labels ordered hours;days;months;years, indexed 0 to 3 below. An
            // empty string gives four null labels, so the group labels come out blank.
            var xColumnsStrings = xColumns.Length > 0 ? xColumns.Split(';') : new string[4];
            var chart = new Chart();
            var chartArea = new ChartArea("ChartArea");
            var legend = new Legend();
            legend.Name = "Legend1";
            chart.Legends.Add(legend);

            var seriesHours = new Series("Hours");
            var seriesDays = new Series("Days");
            var seriesMonths = new Series("Months");
            var seriesYears = new Series("Years");

            chart.Name = "Chart";
            chart.Width = 950;
            chart.Height = 400;

            // Unlike the other charts, the title is always inserted here, even when title is empty
            // or null.
            chart.Titles.Insert(0, new Title("", Docking.Top, new System.Drawing.Font("Arial", 14), System.Drawing.Color.Black));
            chart.Titles[0].Alignment = ContentAlignment.TopLeft;
            chart.Titles[0].Text = title;

            ShowGrid(chartArea);
            // ShowGrid turns the vertical grid on, so it is switched off again afterwards.
            chartArea.AxisX.MajorGrid.Enabled = false; // always remove vertical lines
            if (!string.IsNullOrEmpty(yUnit))
            {
                chartArea.AxisY.Title = yUnit;
            }
            chart.ChartAreas.Add(chartArea);

            // Annotations
            HorizontalLineAnnotation limitLine = new HorizontalLineAnnotation();
            // Both lines start at AnchorY 0 and get their real Y positions near the end of the
            // method. IsInfinitive draws each one across the full width, and ClipToChartArea keeps
            // it inside the plot.
            HorizontalLineAnnotation referenceLine = new HorizontalLineAnnotation();

            // Limit annotation
            limitLine.AllowAnchorMoving = true;
            limitLine.AllowMoving = false;
            limitLine.AnchorY = 0;
            limitLine.ClipToChartArea = "ChartArea";
            limitLine.IsInfinitive = true;
            limitLine.LineColor = System.Drawing.Color.Gold;
            limitLine.Name = "limitValue";
            limitLine.YAxisName = "ChartArea\\rY";
            limitLine.LineWidth = 1;
            chart.Annotations.Add(limitLine);
            // Annotations have no legend entry of their own, so custom legend items with matching
            // colors stand in for the limit and reference lines.
            LegendItem limitLineItem = new LegendItem();
            limitLineItem.ImageStyle = LegendImageStyle.Line;
            limitLineItem.Color = System.Drawing.Color.Gold;
            limitLineItem.Name = "High Limit";
            chart.Legends[0].CustomItems.Add(limitLineItem);

            // Reference value annotation
            referenceLine.AllowAnchorMoving = true;
            referenceLine.AllowMoving = false;
            referenceLine.AnchorY = 0;
            referenceLine.ClipToChartArea = "ChartArea";
            referenceLine.IsInfinitive = true;
            referenceLine.LineColor = System.Drawing.Color.Green;
            referenceLine.Name = "referenceValue";
            referenceLine.YAxisName = "ChartArea\\rY";
            referenceLine.LineWidth = 1;
            chart.Annotations.Add(referenceLine);
            LegendItem referenceLineItem = new LegendItem();
            referenceLineItem.ImageStyle = LegendImageStyle.Line;
            referenceLineItem.Color = System.Drawing.Color.Green;
            referenceLineItem.Name = "Reference Value";
            chart.Legends[0].CustomItems.Add(referenceLineItem);


            seriesHours.ChartType = SeriesChartType.Column;
            // The four series share one color and differ only in alpha: 255 for hours, 195 for
            // days, 135 for months and 75 for years, so the longer periods are drawn fainter.
            seriesHours.Color = System.Drawing.Color.FromArgb(255, 66, 150, 130);
            seriesHours.BorderColor = System.Drawing.Color.FromArgb(255, 58, 58, 58);
            // MinPixelPointWidth keeps each column at least 15 pixels wide, however many points
            // share the axis.
            seriesHours["MinPixelPointWidth"] = "15";
            // The series are hidden from the legend, so it lists only the High Limit and Reference
            // Value items.
            seriesHours.IsVisibleInLegend = false;


            seriesDays.ChartType = SeriesChartType.Column;
            seriesDays.Color = System.Drawing.Color.FromArgb(195, 66, 150, 130);
            seriesDays.BorderColor = System.Drawing.Color.FromArgb(195, 58, 58, 58);
            seriesDays["MinPixelPointWidth"] = "15";
            seriesDays.IsVisibleInLegend = false;

            seriesMonths.ChartType = SeriesChartType.Column;
            seriesMonths.Color = System.Drawing.Color.FromArgb(135, 66, 150, 130);
            seriesMonths.BorderColor = System.Drawing.Color.FromArgb(135, 58, 58, 58);
            seriesMonths["MinPixelPointWidth"] = "15";
            seriesMonths.IsVisibleInLegend = false;

            seriesYears.ChartType = SeriesChartType.Column;
            seriesYears.Color = System.Drawing.Color.FromArgb(75, 66, 150, 130);
            seriesYears.BorderColor = System.Drawing.Color.FromArgb(75, 58, 58, 58);
            seriesYears["MinPixelPointWidth"] = "15";
            seriesYears.IsVisibleInLegend = false;

            chart.Series.Add(seriesHours);
            chart.Series.Add(seriesDays);
            chart.Series.Add(seriesMonths);
            chart.Series.Add(seriesYears);

            // One running X counter is shared by all four groups. For 2 years, 3 months, 1 day and
            // 2 hours, the points land at years 0–1, gap 2, months 3–5, gap 6, day 7, gap 8, hours
            // 9–10.
            double start = 0;
            foreach (float value in ssDeviationYearsFloat)
            {
                chart.Series["Years"].Points.AddXY(start++, value);
            }
            // A NaN point after each group keeps one empty slot between adjacent groups. No gap
            // follows the hours group, since it is last.
            chart.Series["Years"].Points.AddXY(start++, double.NaN);
            foreach (float value in ssDeviationMonthsFloat)
            {
                chart.Series["Months"].Points.AddXY(start++, value);
            }
            chart.Series["Months"].Points.AddXY(start++, double.NaN);
            foreach (float value in ssDeviationDaysFloat)
            {
                chart.Series["Days"].Points.AddXY(start++, value);
            }
            chart.Series["Days"].Points.AddXY(start++, double.NaN);
            foreach (float value in ssDeviationHoursFloat)
            {
                chart.Series["Hours"].Points.AddXY(start++, value);
            }

            chartArea.AxisX.CustomLabels.Clear(); // Clear all custom labels
            // Tick marks are disabled so no tick sits in the middle of each custom-label zone.
            chartArea.AxisX.MajorTickMark.Enabled = false; // Remove tick from the center of zone
            double startPos = 0;
            // Label spans match the point layout above. With counts 2, 3, 1 and 2, the years label
            // spans 0–2, months 3–6, days 7–8 and hours 9–11; each step adds the count plus 1 for
            // the gap.
            chartArea.AxisX.CustomLabels.Add(startPos, startPos + ssDeviationYearsFloat.Count, xColumnsStrings[3]);
            startPos += ssDeviationYearsFloat.Count + 1;
            chartArea.AxisX.CustomLabels.Add(startPos, startPos + ssDeviationMonthsFloat.Count, xColumnsStrings[2]);
            startPos += ssDeviationMonthsFloat.Count + 1;
            chartArea.AxisX.CustomLabels.Add(startPos, startPos + ssDeviationDaysFloat.Count, xColumnsStrings[1]);
            startPos += ssDeviationDaysFloat.Count + 1;
            chartArea.AxisX.CustomLabels.Add(startPos, startPos + ssDeviationHoursFloat.Count, xColumnsStrings[0]);


            // Insert annotations
            chart.Annotations["limitValue"].AnchorY = StringToFloat(limit);
            // AnchorY and Y both take the parsed limit, and the reference line is set the same way
            // below. A null string becomes NaN through StringToFloat, and text that float.Parse
            // rejects throws before the image is saved.
            chart.Annotations["limitValue"].Y = StringToFloat(limit);

            chart.Annotations["referenceValue"].AnchorY = StringToFloat(reference);
            chart.Annotations["referenceValue"].Y = StringToFloat(reference);

            chart.SaveImage(path, ChartImageFormat.Png);
        }


        /// <summary>
        /// A list of TrendPoint values with a helper that builds each point from X, Y and
        /// resolution. AppendValuesToDataPointCollection fills it and ApplyGraph reads it.
        /// </summary>
        private class TrendCollection : List<TrendPoint>
        {
            public void AddXY(double x, double y, int resolution)
            {
                this.Add(new TrendPoint(x, y, resolution));
            }
        }
        /// <summary>
        /// Mutable holder for one trend sample: an X offset in hours, a Y value that may be NaN,
        /// and the resolution it was created with.
        /// </summary>
        private class TrendPoint
        {
            private double _x;
            private double _y;
            private int _res;
            public TrendPoint(double x, double y, int res)
            {
                _x = x;
                _y = y;
                _res = res;
            }
            /// <summary>
            /// Overwrites X and Y in place and leaves the resolution unchanged.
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
                get { return _res; }
                set { _res = value; }
            }
        }

        /// <summary>
        /// Draws maximum, minimum and average step lines over a time axis, plus optional limit
        /// lines. Each limit argument is null to omit it. The data strings are semicolon-separated,
        /// one value per resolution hours starting at hour xmin, and timeCal and timeDev anchor
        /// those hours to real dates.
        /// </summary>
        public void GenerateAdvTrendImage(string path, string mindata, string maxdata, string avgdata, int timeDev, double timeCal, int resolution, int xmin, int xmax, string unit, string highLimit, string lowLimit, string warnLimit, string alarmLimit, string absAvgLabel, string title)
        {
            var chartArea = new ChartArea();
            var legend = new Legend();
            var seriesMax = new Series();
            var seriesMin = new Series();
            var seriesAvg = new Series();
            var chart = new Chart();
            chart.Name = "Chart";
            chart.Width = 950;
            chart.Height = 400;
            chartArea.Name = "ChartArea1";
            chart.ChartAreas.Add(chartArea);
            legend.Name = "Legend1";
            chart.Legends.Add(legend);
            chart.Location = new System.Drawing.Point(0, 0);
            chart.Name = "trendGraphChart";
            // The Pastel palette only affects elements without an explicit color, since all three
            // series set their own.
            chart.Palette = ChartColorPalette.Pastel;
            seriesMax.ChartArea = "ChartArea1";
            seriesMax.ChartType = SeriesChartType.StepLine;
            seriesMax.Color = System.Drawing.Color.LightGreen;
            seriesMax.BorderWidth = 3;
            seriesMax.Legend = "Legend1";
            // The series names Maximum, Minimum and Average are the keys that ApplyGraph and
            // ClearGraphs use to find these series, so renaming one here breaks those lookups.
            seriesMax.Name = "Maximum";
            seriesMin.ChartArea = "ChartArea1";
            seriesMin.ChartType = SeriesChartType.StepLine;
            seriesMin.Color = System.Drawing.Color.LightGreen;
            seriesMin.BorderWidth = 3;
            seriesMin.Legend = "Legend1";
            seriesMin.Name = "Minimum";
            seriesAvg.ChartArea = "ChartArea1";
            seriesAvg.ChartType = SeriesChartType.StepLine;
            seriesAvg.Color = System.Drawing.Color.Blue;
            seriesAvg.Legend = "Legend1";
            seriesAvg.Name = "Average";
            // A non-empty absAvgLabel replaces the legend text "Average"; the series name stays
            // "Average".
            if (absAvgLabel != "")
            {
                seriesAvg.LegendText = absAvgLabel;
            }
            chart.Series.Add(seriesMax);
            chart.Series.Add(seriesMin);
            chart.Series.Add(seriesAvg);
            chart.Size = new System.Drawing.Size(950, 300);
            chart.TabIndex = 0;
            chart.Text = "Trend Graph";
            // ChartArea settings
            chart.ChartAreas["ChartArea1"].AxisY.TitleFont = new System.Drawing.Font("Arial", 8);
            chart.ChartAreas["ChartArea1"].AxisY.TitleForeColor = Color.FromArgb(255, 100, 100, 100);
            chart.ChartAreas["ChartArea1"].AxisY.TitleAlignment = StringAlignment.Center;
            chart.ChartAreas["ChartArea1"].AxisY.LabelStyle.Format = "0.####"; // value format
            // X values are OLE Automation dates, and IntervalType Hours makes the numeric
            // intervals set later in ClearGraphs count in hours.
            chart.ChartAreas["ChartArea1"].AxisX.LabelStyle.Format = "yyyy-MM-dd"; // time format
            chart.ChartAreas["ChartArea1"].AxisX.IntervalType = DateTimeIntervalType.Hours;
            chart.ChartAreas["ChartArea1"].AxisX.IntervalOffset = 0;
            chart.ChartAreas["ChartArea1"].AxisX.LabelStyle.Angle = 45; // labels rotated 45 degrees
            chart.ChartAreas["ChartArea1"].BorderDashStyle = ChartDashStyle.Solid;
            chart.ChartAreas["ChartArea1"].BorderColor = Color.FromArgb(255, 100, 100, 100);
            chart.ChartAreas["ChartArea1"].AxisX.LineColor = Color.FromArgb(255, 100, 100, 100);
            chart.ChartAreas["ChartArea1"].AxisY.LineColor = Color.FromArgb(255, 100, 100, 100);
            chart.ChartAreas["ChartArea1"].AxisX.LabelStyle.ForeColor = Color.FromArgb(255, 100, 100, 100);
            chart.ChartAreas["ChartArea1"].AxisY.LabelStyle.ForeColor = Color.FromArgb(255, 100, 100, 100);
            chart.ChartAreas["ChartArea1"].AxisX.MajorGrid.LineColor = System.Drawing.Color.FromArgb(255, 200, 200, 200);
            chart.ChartAreas["ChartArea1"].AxisY.MajorGrid.Enabled = false;
            chart.ChartAreas["ChartArea1"].AxisX.MajorTickMark.LineColor = Color.FromArgb(255, 100, 100, 100);
            chart.ChartAreas["ChartArea1"].AxisY.MajorTickMark.LineColor = Color.FromArgb(255, 100, 100, 100);
            chart.ChartAreas["ChartArea1"].CursorX.LineDashStyle = ChartDashStyle.NotSet;
            chart.ChartAreas["ChartArea1"].CursorX.SelectionColor = System.Drawing.Color.Yellow;
            chart.ChartAreas["ChartArea1"].CursorX.IsUserEnabled = true;
            chart.ChartAreas["ChartArea1"].CursorX.IsUserSelectionEnabled = true;
            chart.ChartAreas["ChartArea1"].CursorX.IntervalType = DateTimeIntervalType.Hours;
            chart.ChartAreas["ChartArea1"].CursorX.Interval = 1;
            chart.ChartAreas["ChartArea1"].AxisX.ScaleView.Zoomable = false;
            chart.ChartAreas["ChartArea1"].AxisY.ScaleView.Zoomable = false;


            // NaN bounds and an Interval of 0 leave the Y range and step to the chart.
            // VariableCount lets the automatic interval count follow the axis size.
            chart.ChartAreas["ChartArea1"].AxisY.Maximum = double.NaN;
            chart.ChartAreas["ChartArea1"].AxisY.Minimum = double.NaN;
            chart.ChartAreas["ChartArea1"].AxisY.IsStartedFromZero = true;
            chart.ChartAreas["ChartArea1"].AxisY.Interval = 0;
            chart.ChartAreas["ChartArea1"].AxisY.IntervalAutoMode = IntervalAutoMode.VariableCount;

            // Empty style
            chart.Series["Average"].EmptyPointStyle.Color = Color.Gray;
            chart.Series["Average"].EmptyPointStyle.BorderDashStyle = ChartDashStyle.Dash;
            chart.Series["Average"].EmptyPointStyle.BorderWidth = 1;

            chart.Series["Minimum"].EmptyPointStyle.Color = Color.Gray;
            chart.Series["Minimum"].EmptyPointStyle.BorderDashStyle = ChartDashStyle.Dash;
            chart.Series["Minimum"].EmptyPointStyle.BorderWidth = 1;

            chart.Series["Maximum"].EmptyPointStyle.Color = Color.Gray;
            chart.Series["Maximum"].EmptyPointStyle.BorderDashStyle = ChartDashStyle.Dash;
            chart.Series["Maximum"].EmptyPointStyle.BorderWidth = 1;

            LegendItem noData = new LegendItem();
            noData.ImageStyle = LegendImageStyle.Line;
            noData.Color = System.Drawing.Color.Gray;
            noData.Name = "Value not calculated";
            chart.Legends[0].CustomItems.Add(noData);

            // High and low limits share one legend entry, which appears if either one is given.
            if (highLimit != null || lowLimit != null)
            {
                LegendItem highLowLimit = new LegendItem();
                highLowLimit.ImageStyle = LegendImageStyle.Line;
                highLowLimit.Color = System.Drawing.Color.OrangeRed;
                highLowLimit.Name = "High/Low limit";
                chart.Legends[0].CustomItems.Add(highLowLimit);
            }
            if (alarmLimit != null)
            {
                LegendItem alarmLimitLine = new LegendItem();
                alarmLimitLine.ImageStyle = LegendImageStyle.Line;
                alarmLimitLine.Color = System.Drawing.Color.OrangeRed;
                alarmLimitLine.Name = "Alarm limit";
                chart.Legends[0].CustomItems.Add(alarmLimitLine);
            }
            if (warnLimit != null)
            {
                LegendItem warnLimitLine = new LegendItem();
                warnLimitLine.ImageStyle = LegendImageStyle.Line;
                warnLimitLine.Color = System.Drawing.Color.Gold;
                warnLimitLine.Name = "Warning limit";
                chart.Legends[0].CustomItems.Add(warnLimitLine);
            }

            chart.AntiAliasing = AntiAliasingStyles.All;

            // Add title
            chart.Titles.Insert(0, new Title("", Docking.Top, new System.Drawing.Font("Arial", 14), System.Drawing.Color.Black));
            // The title starts with empty text because ClearGraphs writes chart.Titles[0].Text, so
            // this Title must exist before that call.
            chart.Titles[0].Alignment = ContentAlignment.TopLeft;

            chart.ChartAreas["ChartArea1"].InnerPlotPosition.Auto = false;
            chart.ChartAreas["ChartArea1"].InnerPlotPosition.X = 10;
            chart.ChartAreas["ChartArea1"].InnerPlotPosition.Y = 0;
            chart.ChartAreas["ChartArea1"].InnerPlotPosition.Width = 90;
            chart.ChartAreas["ChartArea1"].InnerPlotPosition.Height = 80;

            // ClearGraphs must run before ApplyGraph: it sets AxisX.Minimum, and ApplyGraph only
            // ever moves that minimum earlier to fit the first point.
            ClearGraphs(chart, xmin, xmax, title, timeDev, timeCal, unit);
            ApplyGraph(chart, "Maximum", maxdata, timeDev, timeCal, resolution, xmin);
            ApplyGraph(chart, "Minimum", mindata, timeDev, timeCal, resolution, xmin);
            ApplyGraph(chart, "Average", avgdata, timeDev, timeCal, resolution, xmin);
            if (highLimit != null)
            {
                // A strip line with width 0 and Interval 0 draws a single horizontal border line
                // at IntervalOffset on the Y axis, the parsed limit value.
                var strip = new StripLine();
                strip.StripWidth = 0;
                strip.BorderColor = Color.OrangeRed;
                strip.Interval = 0;
                strip.IntervalOffset = StringToFloat(highLimit);
                chart.ChartAreas["ChartArea1"].AxisY.StripLines.Add(strip);
            }
            if (lowLimit != null)
            {
                var strip = new StripLine();
                strip.StripWidth = 0;
                strip.BorderColor = Color.OrangeRed;
                strip.Interval = 0;
                strip.IntervalOffset = StringToFloat(lowLimit);
                chart.ChartAreas["ChartArea1"].AxisY.StripLines.Add(strip);
            }
            if (alarmLimit != null)
            {
                var strip = new StripLine();
                strip.StripWidth = 0;
                strip.BorderColor = Color.OrangeRed;
                strip.Interval = 0;
                strip.IntervalOffset = StringToFloat(alarmLimit);
                chart.ChartAreas["ChartArea1"].AxisY.StripLines.Add(strip);

                // The alarm limit is drawn at both +value and −value, so an alarm limit of 3 gives
                // lines at 3 and −3.
                var stripNeg = new StripLine();
                stripNeg.StripWidth = 0;
                stripNeg.BorderColor = Color.OrangeRed;
                stripNeg.Interval = 0;
                stripNeg.IntervalOffset = -StringToFloat(alarmLimit);
                chart.ChartAreas["ChartArea1"].AxisY.StripLines.Add(stripNeg);
            }
            if (warnLimit != null)
            {
                var strip = new StripLine();
                strip.StripWidth = 0;
                strip.BorderColor = Color.Gold;
                strip.Interval = 0;
                strip.IntervalOffset = StringToFloat(warnLimit);
                chart.ChartAreas["ChartArea1"].AxisY.StripLines.Add(strip);
            }

            chart.SaveImage(path, ChartImageFormat.Png);
        }



        /// <summary>
        /// Fills one named series from a semicolon string. Each sample's X offset in hours becomes
        /// the date referenceTime + (x − timeDev) hours. A null or empty string leaves the series
        /// untouched, and ClearGraphs has already emptied it.
        /// </summary>
        private void ApplyGraph(Chart chart, string name, string semicolonvalues, int timeDev, double timeCal, int resolution, int xminimum)
        {
            // timeCal is an OLE Automation date, counted in days, so referenceTime is the time
            // that every x value in hours is offset from.
            var referenceTime = DateTime.FromOADate(timeCal);
            if (!string.IsNullOrEmpty(semicolonvalues))
            {
                // Split values
                string[] values = semicolonvalues.Split(';');
                TrendCollection result = new TrendCollection();
                // result is passed by ref, but the callee only adds to the list it is given.
                AppendValuesToDataPointCollection(name, ref result, values, resolution, xminimum);

                // Clears again so a second call for the same series name replaces its points
                // rather than appending to them.
                chart.Series[name].Points.Clear();

                if (result.Count > 0)
                {
                    // If the first sample falls before the axis start set by ClearGraphs, the axis
                    // is widened. With timeDev 0, a first X of −6 and xmin 0, the minimum moves
                    // six hours earlier.
                    if (referenceTime.AddHours(result[0].XValue - timeDev).ToOADate() < chart.ChartAreas["ChartArea1"].AxisX.Minimum)
                    {
                        chart.ChartAreas["ChartArea1"].AxisX.Minimum = referenceTime.AddHours(result[0].XValue - timeDev).ToOADate();
                    }

                    foreach (var point in result)
                    {
                        // The date is passed directly; the chart stores it as an OLE Automation
                        // date, matching the axis bounds set in ClearGraphs.
                        chart.Series[name].Points.AddXY(referenceTime.AddHours(point.XValue - timeDev), point.YValue);
                    }
                }
            }
        }

        /// <summary>
        /// Assigns X values starting at xminimum and stepping by res for each non-empty entry.
        /// Empty entries are skipped without advancing X. For xminimum 0, res 2 and "1;;nan;3", the
        /// points are (0,1), (2,NaN) and (4,3).
        /// </summary>
        private void AppendValuesToDataPointCollection(string name, ref TrendCollection result, string[] values, int res, int xminimum)
        {
            var x_value = xminimum;
            foreach (var v in values)
            {
                if (!string.IsNullOrEmpty(v))
                {
                    double yvalue;
                    // Any entry containing "nan" in any letter case becomes NaN, as does "-NaN".
                    if (v.ToLower().Contains(("nan")))
                    {
                        yvalue = double.NaN;
                    }
                    else
                    {
                        // Text that does not parse under the invariant culture becomes NaN instead
                        // of throwing, so a bad value shows as a gap rather than stopping the
                        // image.
                        if (!double.TryParse(v, NumberStyles.Any, CultureInfo.InvariantCulture, out yvalue))
                        {
                            yvalue = double.NaN;
                        }
                    }
                    result.AddXY(x_value, yvalue, res);
                    x_value += res;
                }
            }
        }

        /// <summary>
        /// Empties all three series and sets the X range to the dates for hours xmin and xmax, each
        /// shifted back by timeDev. It then picks the label spacing and format from the span in
        /// days, and writes the title and Y axis title.
        /// </summary>
        private void ClearGraphs(Chart chart, int xmin, int xmax, string title, int timeDev, double timeCal, string unit)
        {
            var referenceTime = DateTime.FromOADate(timeCal);
            chart.Series["Average"].Points.Clear();
            chart.Series["Minimum"].Points.Clear();
            chart.Series["Maximum"].Points.Clear();
            chart.ChartAreas["ChartArea1"].CursorX.SelectionStart = double.NaN;
            chart.ChartAreas["ChartArea1"].CursorX.SelectionEnd = double.NaN;

            chart.ChartAreas["ChartArea1"].AxisX.Minimum = referenceTime.AddHours(xmin - timeDev).ToOADate();
            chart.ChartAreas["ChartArea1"].AxisX.Maximum = referenceTime.AddHours(xmax - timeDev).ToOADate();
            // Axis bounds are OLE Automation dates counted in days, so their difference, rounded,
            // is the span in days.
            double numDays = Math.Round(chart.ChartAreas["ChartArea1"].AxisX.Maximum - chart.ChartAreas["ChartArea1"].AxisX.Minimum);

            if (numDays > 5)
            {
                // Beyond 5 days the spacing is a whole number of days. For 30 days, round(30/14 +
                // 1) = 3, so labels fall every 72 hours.
                chart.ChartAreas["ChartArea1"].AxisX.Interval = 24 * (Math.Round((numDays / 14) + 1));
                chart.ChartAreas["ChartArea1"].AxisX.LabelStyle.Format = "yyyy-MM-dd";
            }
            else if (numDays > 2)
            {
                // From 3 to 5 rounded days, labels fall every 12 hours; 2 days or less gives every
                // 3 hours. Both show the time as well as the date.
                chart.ChartAreas["ChartArea1"].AxisX.Interval = 12;
                chart.ChartAreas["ChartArea1"].AxisX.LabelStyle.Format = "yyyy-MM-dd HH:mm";
            }
            else
            {
                chart.ChartAreas["ChartArea1"].AxisX.Interval = 3;
                chart.ChartAreas["ChartArea1"].AxisX.LabelStyle.Format = "yyyy-MM-dd HH:mm";
            }

            chart.Titles[0].Text = title;
            chart.ChartAreas["ChartArea1"].AxisY.Title = unit;
        }

        /// <summary>
        /// Turns on both major grids in a light gray and sets the axis lines, tick marks, labels
        /// and titles to one darker gray. Callers change individual settings afterwards, such as
        /// turning off the vertical grid.
        /// </summary>
        private void ShowGrid(ChartArea area)
        {
            area.AxisX.MajorGrid.LineColor = System.Drawing.Color.FromArgb(237, 238, 239);
            area.AxisX.MajorGrid.Enabled = true;
            area.AxisX.LabelStyle.ForeColor = System.Drawing.Color.FromArgb(110, 108, 112);
            area.AxisX.TitleForeColor = System.Drawing.Color.FromArgb(110, 108, 112);
            area.AxisX.LineColor = System.Drawing.Color.FromArgb(110, 108, 112);
            area.AxisX.MajorTickMark.LineColor = System.Drawing.Color.FromArgb(110, 108, 112);

            area.AxisY.MajorGrid.LineColor = System.Drawing.Color.FromArgb(237, 238, 239);
            area.AxisY.MajorGrid.Enabled = true;
            area.AxisY.TitleForeColor = System.Drawing.Color.FromArgb(110, 108, 112);
            area.AxisY.LabelStyle.ForeColor = System.Drawing.Color.FromArgb(110, 108, 112);
            area.AxisY.MajorTickMark.LineColor = System.Drawing.Color.FromArgb(110, 108, 112);
            area.AxisY.LineColor = System.Drawing.Color.FromArgb(110, 108, 112);
        }

        /// <summary>
        /// NaN and infinite values give an empty label. Other values print with at most two
        /// decimals in the current culture, so 3.14159 becomes "3.14" and 5 becomes "5".
        /// </summary>
        private void _Chart_FormatNumber(object sender, FormatNumberEventArgs e)
        {
            if (double.IsInfinity(e.Value) || double.IsNaN(e.Value))
            {
                e.LocalizedValue = "";
                return;
            }

            e.LocalizedValue = e.Value.ToString("0.##");
        }

        /// <summary>
        /// Splits on the first character of delimiter only, skips blank pieces and parses the rest.
        /// A null input returns an empty list, and a piece that cannot be parsed makes float.Parse
        /// throw.
        /// </summary>
        private List<float> DelimitedStringToFloatList(string floatString, string delimiter = ";")
        {
            // "NaN" is rewritten to the NaN symbol that FloatFormatProvider defines, so both
            // spellings parse as NaN.
            floatString = floatString == null ? floatString : floatString.Replace("NaN", "1.#QNAN");
            var list = new List<float>();

            if (floatString != null)
                foreach (var piece in floatString.Split(delimiter[0]))
                {
                    if (piece.Trim().Length > 0)
                    {
                        // NumberStyles.Any allows surrounding whitespace, signs, thousands
                        // separators and exponents under invariant-culture rules, so the piece is
                        // parsed without being trimmed first.
                        list.Add(float.Parse(piece, NumberStyles.Any, FloatFormatProvider));
                    }
                }

            return list;
        }

        /// <summary>
        /// Parses a single value the same way DelimitedStringToFloatList parses each piece. Null
        /// returns NaN, and unparseable text throws.
        /// </summary>
        private float StringToFloat(string floatString)
        {
            floatString = floatString == null ? floatString : floatString.Replace("NaN", "1.#QNAN");

            if (floatString == null)
                return float.NaN;

            return float.Parse(floatString, NumberStyles.Any, FloatFormatProvider);
        }

        /// <summary>
        /// Builds a new provider on every access, so the changes below never touch the shared
        /// invariant culture.
        /// </summary>
        private IFormatProvider FloatFormatProvider {
            get
            {
                // The invariant culture's NumberFormat is read-only, so it is cloned before its
                // symbols are changed.
                var formatInfo =
                    (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
                // With these symbols, "1.#QNAN", "1.#INF" and "-1.#INF" parse as NaN and the two
                // infinities; the standard "NaN" spelling only parses because callers rewrite it
                // first.
                formatInfo.NaNSymbol = "1.#QNAN";
                formatInfo.PositiveInfinitySymbol = "1.#INF";
                formatInfo.NegativeInfinitySymbol = "-1.#INF";
                return formatInfo;
            }            
        }
    }
}
