using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Xml.Linq;
using DtmHost;
using Xunit;
using static Positioner.Tests.HostedUi;

namespace Positioner.Tests
{
    // The graph jobs of the Diagnosis UI as the stand-in host starts it: monitor, trend graph, deviation
    // trend, histogram, signatures and generic graphs. The user's gestures are mouse events raised
    // on the Chart controls; what is drawn is read back from the series and annotations the chart holds, or from
    // the PNG files it saves.
    public class DiagnosisGraphTests : IDisposable
    {
        // The folder the graphs are saved in; removed after each test.
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "DiagnosisGraphTests-" + Guid.NewGuid().ToString("N"));

        public DiagnosisGraphTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        private static Chart ChartOf(HostedUi ui, string tag) => ui.Find<Chart>(null, ui.Shown(tag));

        private static double[] Ys(Series series) => series.Points.Select(p => p.YValues[0]).ToArray();

        // The numbers of a ';' list the DTM holds under this tag.
        private static double[] DtmSeries(HostedUi ui, string tag)
        {
            XElement data = XDocument.Parse((string)ui.Dtm.GetItem("CompleteDataSet")).Root.Elements("ControlData").First(c => (string)c.Attribute("tag") == tag);
            return ((string)data.Attribute("value")).Split(';').Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray();
        }

        // Sends one monitor sample as the DTM does: the curve values, then "draw" for the graph.
        private static void Sample(HostedUi ui, string position, string setpoint)
        {
            ui.Dtm.UpdateUi(StandInDtm.ReasonViewData, "<ViewData><ControlData tag=\"curvePosition\" value=\"" + position + "\"/>" +
                "<ControlData tag=\"curveSetpoint\" value=\"" + setpoint + "\"/><ControlData tag=\"monitorGraph\" value=\"draw\"/></ViewData>");
            ui.Pump();
        }

        // Raises a left-button mouse event (Down, Move or Up) on the chart, as the window system does.
        private static void Mouse(Chart chart, string what, Point at)
        {
            typeof(Control).GetMethod("OnMouse" + what, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(chart, new object[] { new MouseEventArgs(MouseButtons.Left, what == "Move" ? 0 : 1, at.X, at.Y, 0) });
        }

        private static void Click(HostedUi ui, Chart chart, Point at)
        {
            Mouse(chart, "Down", at);
            Mouse(chart, "Up", at);
            ui.Pump();
        }

        private static void Drag(HostedUi ui, Chart chart, Point from, Point to)
        {
            Mouse(chart, "Down", from);
            Mouse(chart, "Move", new Point((from.X + to.X) / 2, (from.Y + to.Y) / 2));
            Mouse(chart, "Move", to);
            Mouse(chart, "Up", to);
            ui.Pump();
        }

        // The first pixel of the chart (scanning rows, then columns) where the hit test finds what is looked for.
        private static Point Where(Chart chart, Func<HitTestResult, bool> match)
        {
            for (int y = 0; y < chart.Height; y++)
            {
                for (int x = 0; x < chart.Width; x += 2)
                {
                    if (match(chart.HitTest(x, y))) return new Point(x, y);
                }
            }
            throw new InvalidOperationException("Nothing of that kind is drawn on the chart.");
        }

        // The plot of the first chart area in pixels, from the area's place in the chart and the plot's place in the area.
        private static Rectangle PlotOf(Chart chart)
        {
            ChartArea area = chart.ChartAreas[0];
            float left = chart.Width * (area.Position.X + area.Position.Width * area.InnerPlotPosition.X / 100) / 100;
            float top = chart.Height * (area.Position.Y + area.Position.Height * area.InnerPlotPosition.Y / 100) / 100;
            float width = chart.Width * area.Position.Width * area.InnerPlotPosition.Width / 10000;
            float height = chart.Height * area.Position.Height * area.InnerPlotPosition.Height / 10000;
            return Rectangle.Round(new RectangleF(left, top, width, height));
        }

        private static Point At(Rectangle plot, double x, double y) => new Point(plot.Left + (int)(plot.Width * x), plot.Top + (int)(plot.Height * y));

        // How many pixels of the picture have the hue of this colour (lines are drawn smoothed, so their
        // pixels are the colour mixed with the background; grey and white pixels have no hue).
        private static int PixelsOf(string pngPath, Color color)
        {
            using (var picture = new Bitmap(pngPath))
            {
                int count = 0;
                for (int y = 0; y < picture.Height; y++)
                {
                    for (int x = 0; x < picture.Width; x++)
                    {
                        Color c = picture.GetPixel(x, y);
                        if (c.GetSaturation() > 0.4 && Math.Abs(c.GetHue() - color.GetHue()) < 6) count++;
                    }
                }
                return count;
            }
        }

        // The Monitor button (an in-view action button, online) starts monitoring; each "draw" then adds
        // one point per curve, at one time stamp, with the value the DTM sent for that curve.
        [Fact]
        public void MonitorButtonStartsMonitoringAndEachDrawAddsOnePointPerCurve()
        {
            using (HostedUi ui = HostedUi.Open("Diagnosis"))
            {
                ui.Dtm.Connect();
                ui.Pump();
                ui.ClickNode("Performance");
                ui.Click(ui.Shown("startMonitor"));
                Assert.Contains(Item("Action", "6"), ui.SetItems);

                ui.ClickNode("Monitor");
                Chart chart = ChartOf(ui, "monitorGraph");
                // The data set read back after the action already drew one sample.
                int before = chart.Series[0].Points.Count;
                Sample(ui, "43.5", "45");
                System.Threading.Thread.Sleep(20); // the points are stamped with the time (to the millisecond) they are drawn
                Sample(ui, "44.25", "46");
                Assert.Equal(new[] { 43.5, 44.25 }, Ys(chart.Series[0]).Skip(before));
                Assert.Equal(new[] { 45.0, 46.0 }, Ys(chart.Series[1]).Skip(before));
                Assert.Equal(chart.Series[0].Points.Select(p => p.XValue), chart.Series[1].Points.Select(p => p.XValue));
                Assert.True(chart.Series[0].Points.Last().XValue > chart.Series[0].Points[before].XValue);
            }
        }

        // A click on a curve's legend item hides or shows the curve and tells the DTM its show attribute.
        [Fact]
        public void ClickingALegendItemTogglesItsCurveAndTellsTheDtm()
        {
            using (HostedUi ui = HostedUi.Open("Diagnosis"))
            {
                ui.Dtm.Connect();
                ui.Pump();
                Assert.Equal("1", ui.CurrentViewId);
                Chart chart = ChartOf(ui, "monitorGraph");
                Series setpoint = chart.Series[1];
                Point item = Where(chart, hit => hit.Object is LegendItem legendItem && legendItem.Tag == setpoint);

                Click(ui, chart, item);
                Assert.False(setpoint.Enabled);
                Assert.True(chart.Series[0].Enabled);
                Assert.Equal(Item("SetAttribute::curveSetpoint::show", "False"), ui.SetItems.Last());

                Click(ui, chart, item);
                Assert.True(setpoint.Enabled);
                Assert.Equal(Item("SetAttribute::curveSetpoint::show", "True"), ui.SetItems.Last());
            }
        }

        // A sample without a value for a curve adds an empty point (a gap) to that curve and blanks its
        // latest value in the legend; the other curve gets its point and value as usual.
        [Fact]
        public void MonitorSampleWithoutAValueLeavesAGapInThatCurve()
        {
            using (HostedUi ui = HostedUi.Open("Diagnosis"))
            {
                ui.Dtm.Connect();
                ui.Pump();
                Chart chart = ChartOf(ui, "monitorGraph");
                LegendItemsCollection legend = chart.Legends["legendCommon"].CustomItems;
                Sample(ui, "43.5", "45");
                Sample(ui, "", "46");
                Assert.True(double.IsNaN(chart.Series[0].Points.Last().YValues[0]));
                Assert.Equal(46, chart.Series[1].Points.Last().YValues[0]);
                Assert.Equal("", legend[0].Cells[3].Text);
                Assert.Equal(46.0.ToString("N2", CultureInfo.CurrentCulture), legend[1].Cells[3].Text);
            }
        }

        // The trend graph draws the DTM's minimum, maximum and average series, one point per resolution
        // step up to trend-xmax, and its high and low limit lines at their values.
        [Fact]
        public void TrendGraphDrawsMinimumMaximumAndAverageWithTheirLimits()
        {
            using (HostedUi ui = HostedUi.Open("Diagnosis"))
            {
                ui.ClickNode("Trend");
                Chart chart = ChartOf(ui, "trendTravel");
                Assert.Equal(new[] { 40.0, 41, 42, 43, 44 }, Ys(chart.Series["Minimum"]));
                Assert.Equal(new[] { 50.0, 51, 52, 53, 54 }, Ys(chart.Series["Maximum"]));
                Assert.Equal(new[] { 45.0, 46, 47, 48, 49 }, Ys(chart.Series["Average"]));
                // Device hour 240 (trend-xmax) lies 5000 - 240 hours before the latest calendar time.
                Assert.Equal(DateTime.FromOADate(45658.5).AddHours(240 - 5000), DateTime.FromOADate(chart.Series["Average"].Points.Last().XValue));
                Assert.Equal(60, (DateTime.FromOADate(chart.Series["Average"].Points[1].XValue) - DateTime.FromOADate(chart.Series["Average"].Points[0].XValue)).TotalHours, 6);
                Assert.True(chart.Annotations["highLimit"].Visible);
                Assert.Equal(56, chart.Annotations["highLimit"].Y);
                Assert.True(chart.Annotations["lowLimit"].Visible);
                Assert.Equal(10, chart.Annotations["lowLimit"].Y);
            }
        }

        // Dragging a time range over the plot asks the DTM for that range in device hours; zoom out asks
        // for the next coarser view at the current resolution.
        [Fact]
        public void SelectingATimeRangeAndZoomingOutAskTheDtm()
        {
            using (HostedUi ui = HostedUi.Open("Diagnosis"))
            {
                ui.ClickNode("Trend");
                Chart chart = ChartOf(ui, "trendTravel");
                Rectangle plot = PlotOf(chart);
                Drag(ui, chart, At(plot, 0.3, 0.5), At(plot, 0.8, 0.5));
                Match selection = Regex.Match(ui.SetItems.Last().Value, @"^trendTravel;(\d+);(\d+)$");
                Assert.Equal("Trend-Selection", ui.SetItems.Last().Key);
                Assert.True(selection.Success, ui.SetItems.Last().Value);
                // The plot spans device hours 0 to 240: 30 % and 80 % of it are hours 72 and 192.
                Assert.InRange(int.Parse(selection.Groups[1].Value), 70, 74);
                Assert.InRange(int.Parse(selection.Groups[2].Value), 190, 194);

                ui.Click(ui.Find<Control>(c => c.Name == "zoomOutButton", ui.Shown("trendTravel")));
                Assert.Equal(Item("Trend-Selection", "trendTravel;ZOOMOUT;60"), ui.SetItems.Last());
            }
        }

        // A click (no range) and a range that starts before device hour 1 ask the DTM for nothing.
        [Fact]
        public void TrendSelectionsWithoutARangeOrBeforeTheFirstHourAreNotSent()
        {
            using (HostedUi ui = HostedUi.Open("Diagnosis"))
            {
                ui.ClickNode("Trend");
                Chart chart = ChartOf(ui, "trendTravel");
                Rectangle plot = PlotOf(chart);
                Click(ui, chart, At(plot, 0.5, 0.5));
                Drag(ui, chart, At(plot, 0, 0.5), At(plot, 0.5, 0.5));
                Assert.DoesNotContain(ui.SetItems, i => i.Key == "Trend-Selection");
            }
        }

        // A limit line dragged to a new height is sent to the DTM under the limit's tag; the DTM's answer
        // leaves the line there.
        [Fact]
        public void DraggingATrendLimitSendsItUnderItsTag()
        {
            using (HostedUi ui = HostedUi.Open("Diagnosis"))
            {
                ui.ClickNode("Trend");
                Chart chart = ChartOf(ui, "trendTravel");
                Annotation high = chart.Annotations["highLimit"];
                Point on = Where(chart, hit => hit.Object == high);
                Point to = new Point(on.X, on.Y + 40);
                string moved = Math.Round(chart.ChartAreas[0].AxisY.PixelPositionToValue(to.Y), 1).ToString(CultureInfo.InvariantCulture);

                Drag(ui, chart, on, to);
                Assert.Contains(Item("SetValue::trendTravelHigh", moved), ui.SetItems);
                Assert.Equal(double.Parse(moved, CultureInfo.InvariantCulture), chart.Annotations["highLimit"].Y);
                Assert.Equal(10, chart.Annotations["lowLimit"].Y);
            }
        }

        // A trend graph with only a window limit shows it as a line above and below zero; dragging
        // either line sends its size under the window limit's tag (not under an empty tag).
        [Fact]
        public void DraggingAWindowLimitSendsItUnderTheWindowTag()
        {
            using (HostedUi ui = HostedUi.Open("Diagnosis"))
            {
                ui.ClickNode("Trend");
                Chart chart = ChartOf(ui, "trendPressure");
                Assert.Equal(1.5, chart.Annotations["highLimit"].Y);
                Assert.Equal(-1.5, chart.Annotations["lowLimit"].Y);
                Annotation low = chart.Annotations["lowLimit"];
                Point on = Where(chart, hit => hit.Object == low);
                Point to = new Point(on.X, on.Y + 20);
                double moved = Math.Round(chart.ChartAreas[0].AxisY.PixelPositionToValue(to.Y), 1);
                string size = Math.Abs(moved).ToString(CultureInfo.InvariantCulture);

                Drag(ui, chart, on, to);
                Assert.Contains(Item("SetValue::trendPressureWindow", size), ui.SetItems);
                Assert.DoesNotContain(ui.SetItems, i => i.Key == "SetValue::");
                Assert.Equal(Math.Abs(moved), chart.Annotations["highLimit"].Y);
                Assert.Equal(-Math.Abs(moved), chart.Annotations["lowLimit"].Y);
            }
        }

        // A trend-imagepath value saves the trend graph as a PNG: the average line, the minimum and maximum lines
        // and the limit lines are in the picture.
        [Fact]
        public void TrendImagePathSavesTheTrendGraphAsPng()
        {
            using (HostedUi ui = HostedUi.Open("Diagnosis"))
            {
                ui.ClickNode("Trend");
                string file = Path.Combine(_folder, "trend.png");
                ui.Dtm.UpdateUi(StandInDtm.ReasonViewData, "<ViewData><ControlData tag=\"trendTravel\" value=\"\" trend-imagepath=\"" + file + "\"/></ViewData>");
                ui.Pump();

                Assert.True(PixelsOf(file, Color.Blue) > 100);
                Assert.True(PixelsOf(file, Color.LightGreen) > 200);
                Assert.True(PixelsOf(file, Color.OrangeRed) > 100);
            }
        }

        // The deviation trend shows the years, months, days and hours series as columns, with the reference
        // and the high limit lines at their values.
        [Fact]
        public void DeviationTrendShowsItsColumnsReferenceAndHighLimit()
        {
            using (HostedUi ui = HostedUi.Open("Diagnosis"))
            {
                ui.ClickNode("Deviation trend");
                Chart chart = ChartOf(ui, "deviationTrend");
                foreach (string tag in new[] { "deviationYears", "deviationMonths", "deviationDays", "deviationHours" })
                {
                    Assert.Equal(SeriesChartType.Column, chart.Series[tag].ChartType);
                    Assert.Equal(DtmSeries(ui, tag), Ys(chart.Series[tag]));
                }
                Assert.Equal(5, chart.Annotations["highLimit"].Y);
                Assert.Equal(2, chart.Annotations["referenceValue"].Y);
            }
        }

        // The dragged high limit goes to the DTM under the highLimit tag that the trend reads it by.
        [Fact]
        public void DraggingTheDeviationLimitSendsItUnderTheTagItIsReadBy()
        {
            using (HostedUi ui = HostedUi.Open("Diagnosis"))
            {
                ui.ClickNode("Deviation trend");
                Chart chart = ChartOf(ui, "deviationTrend");
                Annotation high = chart.Annotations["highLimit"];
                Point on = Where(chart, hit => hit.Object == high);
                Point to = new Point(on.X, on.Y - 30);
                string moved = Math.Round(chart.ChartAreas[0].AxisY.PixelPositionToValue(to.Y), 1).ToString(CultureInfo.InvariantCulture);

                Drag(ui, chart, on, to);
                Assert.Contains(Item("SetValue::deviationHigh", moved), ui.SetItems);
                Assert.Equal(double.Parse(moved, CultureInfo.InvariantCulture), chart.Annotations["highLimit"].Y);
                Assert.Equal(moved, DtmSeries(ui, "deviationHigh").Single().ToString(CultureInfo.InvariantCulture));
            }
        }

        // A high limit the DTM sends as disabled stays where it is when dragged, and nothing is sent.
        [Fact]
        public void DisabledDeviationLimitCannotBeDragged()
        {
            using (HostedUi ui = HostedUi.Open("Diagnosis"))
            {
                ui.ClickNode("Deviation trend");
                ui.Dtm.UpdateUi(StandInDtm.ReasonViewData, "<ViewData><ControlData tag=\"deviationHigh\" value=\"5\" enabled=\"false\"><DestinationControl tag=\"deviationTrend\"/></ControlData></ViewData>");
                ui.Pump();
                Chart chart = ChartOf(ui, "deviationTrend");
                Annotation high = chart.Annotations["highLimit"];
                Point on = Where(chart, hit => hit.Object == high);

                Drag(ui, chart, on, new Point(on.X, on.Y - 30));
                Assert.Equal(5, high.Y);
                Assert.DoesNotContain(ui.SetItems, i => i.Key.StartsWith("SetValue::", StringComparison.Ordinal));
            }
        }

        // Each graph view draws one series per series tag the DTM routes to it, with the DTM's values.
        [Theory]
        [InlineData("Histogram", "histogram", "histMonths;histYears")]
        [InlineData("Counters", "counters", "counterValues")]
        [InlineData("Online signature", "onlineSignature", "sigClosing;sigOpening")]
        [InlineData("Valve signature", "valveSignature", "valveSigPressure")]
        public void GraphViewDrawsTheSeriesOfItsTags(string node, string tag, string seriesTags)
        {
            using (HostedUi ui = HostedUi.Open("Diagnosis"))
            {
                ui.Dtm.Connect();
                ui.Pump();
                ui.ClickNode(node);
                Chart chart = ChartOf(ui, tag);
                Assert.Equal(seriesTags.Split(';'), chart.Series.Select(s => s.Name).OrderBy(n => n));
                foreach (string seriesTag in seriesTags.Split(';'))
                {
                    Assert.Equal(DtmSeries(ui, seriesTag), Ys(chart.Series[seriesTag]).Select(y => Math.Round(y, 3)));
                }
            }
        }

        // A graph takes more series than it has line colours.
        [Fact]
        public void GraphTakesAFifthSeries()
        {
            using (HostedUi ui = HostedUi.OpenOnline("Diagnosis"))
            {
                ui.ClickNode("Online signature");
                ui.Dtm.UpdateUi(StandInDtm.ReasonViewData, "<ViewData>" + string.Concat(Enumerable.Range(3, 3).Select(i => "<ControlData tag=\"sig" + i +
                    "\" value=\"1;2\" xValues=\"0;100\"><DestinationControl tag=\"onlineSignature\"/></ControlData>")) + "</ViewData>");
                ui.Pump();
                Assert.Equal(5, ChartOf(ui, "onlineSignature").Series.Count);
            }
        }

        // Dragging a rectangle over the plot zooms into it; zoom out shows the whole graph again.
        [Fact]
        public void DraggingARectangleZoomsAGraphAndZoomOutShowsItWhole()
        {
            using (HostedUi ui = HostedUi.Open("Diagnosis"))
            {
                ui.ClickNode("Online signature");
                Chart chart = ChartOf(ui, "onlineSignature");
                Axis x = chart.ChartAreas[0].AxisX;
                Rectangle plot = PlotOf(chart);
                Drag(ui, chart, At(plot, 0.25, 0.25), At(plot, 0.75, 0.75));
                Assert.True(x.ScaleView.IsZoomed);
                Assert.InRange(x.ScaleView.ViewMinimum, 24, 26);
                Assert.InRange(x.ScaleView.ViewMaximum, 74, 76);
                Control zoomOut = ui.Find<Control>(c => c.Name == "zoomOutButton", ui.Shown("onlineSignature"));
                Assert.True(zoomOut.Visible);

                ui.Click(zoomOut);
                Assert.False(x.ScaleView.IsZoomed);
                Assert.False(chart.ChartAreas[0].AxisY.ScaleView.IsZoomed);
                Assert.Equal(0, x.ScaleView.ViewMinimum);
                Assert.Equal(100, x.ScaleView.ViewMaximum);
            }
        }

        // "SaveImage" from the DTM writes the graph as a PNG named by imageFileName in imagePath.
        [Fact]
        public void SaveImageWritesTheGraphAsPng()
        {
            using (HostedUi ui = HostedUi.Open("Diagnosis"))
            {
                ui.ClickNode("Counters");
                ui.Dtm.UpdateUi(StandInDtm.ReasonViewData, "<ViewData><ControlData tag=\"counters\" value=\"SaveImage\" imagePath=\"" + _folder + "\" imageFileName=\"counters.png\"/></ViewData>");
                ui.Pump();

                string file = Path.Combine(_folder, "counters.png");
                Assert.True(PixelsOf(file, Color.FromArgb(233, 20, 0)) > 1000);
            }
        }
    }
}
