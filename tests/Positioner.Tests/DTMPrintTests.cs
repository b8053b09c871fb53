/*
 * Checks the print tools' charts by measuring the rendered image instead of comparing it with a
 * stored picture. Render has a Generate...Image method write a PNG into this instance's temporary
 * folder and returns an in-memory copy. Share, Sums and Bands reduce that copy to runs of coloured
 * rows or columns, and Lines, Columns and Axes build on them. The assertions compare distances
 * with each other through Scaled and At rather than with fixed pixel counts, so they do not depend
 * on the chart's exact size. xUnit makes a new instance for each test, so each test gets its own
 * folder, and Dispose deletes it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using DTMPrint;
using Xunit;

namespace Positioner.Tests
{
    // Each test renders a chart to a PNG, reads it back and finds the series, limit lines and axis by their colours.
    public class DTMPrintTests : IDisposable
    {
        /// <summary>
        /// Colours the helpers search for; Share accepts a pixel only within a small tolerance of
        /// one of them, so a chart drawn in another shade yields no lines or columns.
        /// </summary>
        private static readonly Color Axis = Color.FromArgb(110, 108, 112);
        private static readonly Color Series1 = Color.FromArgb(0, 199, 139);
        private static readonly Color Series2 = Color.FromArgb(0, 60, 199);

        /// <summary>
        /// A fresh GUID per instance keeps tests that run in parallel out of each other's files;
        /// Dispose deletes the folder recursively.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "dtmprint-" + Guid.NewGuid().ToString("N"));
        private readonly MimelixDTMPrintTools _tools = new MimelixDTMPrintTools();

        public DTMPrintTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        private Bitmap Render(Action<string> draw)
        {
            // A new file name per call lets one test render several charts, as the improved/plain
            // loop does.
            var path = Path.Combine(_dir, Guid.NewGuid().ToString("N") + ".png");
            draw(path);
            // GDI+ keeps the file locked while a Bitmap loaded from it is alive, so the image is
            // copied and the loaded one disposed; otherwise Dispose could not delete the folder.
            using (var saved = new Bitmap(path))
                return new Bitmap(saved);
        }

        // How much of the colour a pixel holds, drawn over white (anti-aliased edges hold part of it); 0 for other colours.
        private static double Share(Color pixel, Color colour)
        {
            // Models the pixel as white mixed toward the colour by t, with t the least-squares fit
            // of the pixel's darkness to the colour's, and off is the distance from that mix. For
            // Series1, a half-mixed pixel (128,227,197) gives t = 40681/81617 ≈ 0.498 and counts
            // as 0. Black gives t ≈ 1.33 with a large off, so black text is never counted.
            double r = 255 - colour.R, g = 255 - colour.G, b = 255 - colour.B;
            var t = ((255 - pixel.R) * r + (255 - pixel.G) * g + (255 - pixel.B) * b) / (r * r + g * g + b * b);
            var off = Math.Abs(255 - t * r - pixel.R) + Math.Abs(255 - t * g - pixel.G) + Math.Abs(255 - t * b - pixel.B);
            return t > 0.5 && off < 30 ? Math.Min(1, t) : 0;
        }

        // The colour's share summed over each column (vertical) or each row of the image.
        private static double[] Sums(Bitmap image, Color colour, bool vertical)
        {
            // Adding over every pixel turns a bar of height h into column sums of about h, and a
            // line of length L into one row sum of about L.
            var sums = new double[vertical ? image.Width : image.Height];
            for (var x = 0; x < image.Width; x++)
                for (var y = 0; y < image.Height; y++)
                    sums[vertical ? x : y] += Share(image.GetPixel(x, y), colour);
            return sums;
        }

        // Runs of neighbouring columns/rows whose sum reaches min: (weighted middle, largest sum, where it is).
        private static List<double[]> Bands(double[] sums, double min)
        {
            var bands = new List<double[]>();
            for (var i = 0; i < sums.Length; i++)
            {
                if (sums[i] < min) continue;
                double weight = 0, moment = 0, most = 0, at = i;
                // The inner loop moves the shared index past the run. The outer i++ then skips the
                // index that ended the run, which is below min anyway.
                for (; i < sums.Length && sums[i] >= min; i++)
                {
                    weight += sums[i];
                    moment += i * sums[i];
                    if (sums[i] > most) { most = sums[i]; at = i; }
                }
                // Example: sums 0,5,10,5,0 with min 4 give one band with weight 20 and moment
                // 5+20+15 = 40. That yields {2, 10, 2}: centre 2, largest sum 10 at index 2.
                bands.Add(new[] { moment / weight, most, at });
            }
            return bands;
        }

        // The horizontal (or vertical) lines in the colour at least a third of the image long, top (left) first.
        private static List<double[]> Lines(Bitmap image, Color colour, bool vertical = false)
        {
            return Bands(Sums(image, colour, vertical), (vertical ? image.Height : image.Width) / 3.0);
        }

        private static double Line(Bitmap image, Color colour)
        {
            // Single throws when the colour forms no line or more than one, so a missing or
            // doubled limit line also fails the test.
            return Lines(image, colour).Single()[0];
        }

        // The axes: the row of the X axis, the column of the Y axis and the last column of the X axis.
        private static double[] Axes(Bitmap image)
        {
            var xAxis = Lines(image, Axis).Last();
            // xAxis[2] is the row where the axis colour is strongest; the last pixel in that row
            // with share above 0.3 marks the right end of the X axis.
            var right = Enumerable.Range(0, image.Width).Last(px => Share(image.GetPixel(px, (int)xAxis[2]), Axis) > 0.3);
            return new[] { xAxis[0], Lines(image, Axis, true).First()[0], right };
        }

        // The columns in the colour, left first (the colour's legend swatch last); stray text pixels stay out.
        private static List<double[]> Columns(Bitmap image, Color colour)
        {
            return Bands(Sums(image, colour, true), 10);
        }

        private static double At(double[] axis, double fraction)
        {
            // Maps a fraction of the X axis to a column. With the Y axis at 50 and the right end
            // at 450, fraction 0.25 gives 150.
            return axis[1] + (axis[2] - axis[1]) * fraction;
        }

        // actual is factor times unit, give or take a few pixels.
        private static void Scaled(double actual, double factor, double unit)
        {
            // Allows 4 % plus 2 pixels either way. With factor 2 and unit 30 the range is 55.6 to
            // 64.4.
            Assert.InRange(actual, factor * unit * 0.96 - 2, factor * unit * 1.04 + 2);
        }

        [Fact]
        public void HistogramColumnsStandAtTheirIndexAsHighAsTheirMonthValue()
        {
            // The blank is skipped, so 80 is the fourth value.
            var image = Render(path => _tools.GenerateHistogramImage(path, "10;20;;0;80", "", "a;b;c;d", "T"));

            var columns = Columns(image, Color.FromArgb(150, 213, 145));
            // The zero value draws no column, so the third column found is at index 3, two steps
            // past the second. Its height is 8 times the first, matching 80 against 10.
            Scaled(columns[2][0] - columns[1][0], 2, columns[1][0] - columns[0][0]);
            Scaled(columns[1][1], 2, columns[0][1]);
            Scaled(columns[2][1], 8, columns[0][1]);
        }

        [Fact]
        public void OnlineSignatureDrawsOpeningAndClosingAtTheirPressure()
        {
            var image = Render(path => _tools.GenerateOnlineSignatureImage(path, "3;3", "1;1", "0;100", "bar", "T"));

            var axes = Axes(image);
            // The first line must stand 3 times as far above the X axis as the second, matching
            // the values 3 and 1. This holds only if the axis starts at 0.
            Scaled(axes[0] - Line(image, Color.FromArgb(255, 200, 65)), 3, axes[0] - Line(image, Color.FromArgb(0, 200, 255)));
        }

        [Fact]
        public void PressureSignatureDrawsBothSeriesAndImprovedStartsTheAxisAt5()
        {
            foreach (var improved in new[] { false, true })
            {
                var image = Render(path => _tools.GenerateOnlineValveSignaturePressureImage(path, "4;4", "s1", "1;1", "s2", "5;100", "bar", improved, "T"));

                var axes = Axes(image);
                Scaled(axes[0] - Line(image, Series1), 4, axes[0] - Line(image, Series2));
                // x 5 lies 5 % into an axis from 0, at the start of one from 5.
                var start = At(axes, improved ? 0 : 0.05);
                // The leftmost column holding any Series1 pixel is where that series begins, at x
                // 5.
                Assert.InRange(Array.FindIndex(Sums(image, Series1, true), sum => sum > 0.5), start - 2, start + 2);
            }
        }

        [Fact]
        public void CountersSignatureCurvesPeakAtTheXOfTheirHighestValue()
        {
            var image = Render(path => _tools.GenerateOnlineValveSignatureCountersImage(path, "0;50;0;0;0", "s1", "0;0;0;50;0", "s2", "0;25;50;75;100", "", "T"));

            Assert.Equal(180, image.Height);
            var axes = Axes(image);
            // Each series has its only nonzero value, 50, at a different x: 25 for s1 and 75 for
            // s2. On an axis from 0 to 100 these are a quarter and three quarters of the way
            // along.
            foreach (var (colour, x) in new[] { (Series1, 0.25), (Series2, 0.75) })
            {
                var top = Array.FindIndex(Sums(image, colour, false), sum => sum > 0.5);
                // The first row holding the colour is the top of the peak; the mean column of its
                // pixels in that row is the peak's x.
                var peak = Enumerable.Range(0, image.Width).Where(px => Share(image.GetPixel(px, top), colour) > 0.3).Average();
                Assert.InRange(peak, At(axes, x) - 3, At(axes, x) + 3);
            }
        }

        [Fact]
        public void ImprovedCountersColumnsStandAtTheirXOnAnAxisFrom5()
        {
            var image = Render(path => _tools.GenerateOnlineValveSignatureImprovedCountersImage(path, "10;40;20", "s1", "20;25;50", "", "T"));

            var axes = Axes(image);
            var columns = Columns(image, Series1);
            var xs = new[] { 20, 25, 50 };
            var values = new[] { 10, 40, 20 };
            for (var i = 0; i < 3; i++)
            {
                // The axis runs from 5 to 100, i.e. 95 units, so x 20 lies 15/95 ≈ 0.158 of the
                // way along.
                Assert.InRange(columns[i][0], At(axes, (xs[i] - 5) / 95.0) - 2, At(axes, (xs[i] - 5) / 95.0) + 2);
                // Heights are relative to the first column (value 10): 40 gives 4 times, 20 gives
                // 2 times.
                Scaled(columns[i][1], values[i] / 10.0, columns[0][1]);
            }
        }

        [Fact]
        public void SSDeviationDrawsLastValueFirstWithLimitAndReferenceAtTheirValue()
        {
            var image = Render(path => _tools.GenerateSSDeviationTrendImage(path, "1;3", "", "", "", "2", "1", "h;d;m;y", "%", "T"));

            var axes = Axes(image);
            var hours = Columns(image, Color.FromArgb(66, 150, 130));
            Assert.Equal(2, hours.Count);
            // The values 1 and 3 are drawn last first, so the left column is the tall one. The
            // value-1 column's height is then the unit for the two lines.
            Scaled(hours[0][1], 3, hours[1][1]);
            Scaled(axes[0] - Line(image, Color.Gold), 2, hours[1][1]);
            Scaled(axes[0] - Line(image, Color.Green), 1, hours[1][1]);
        }

        [Fact]
        public void AdvTrendDrawsAverageAndGivenLimitsAtTheirValue()
        {
            var image = Render(path => _tools.GenerateAdvTrendImage(path, "1;1;1;1", "6;6;6;6", "2;2;2;2", 48, 45000, 12, 0, 48, "bar", "5", null, "3", null, "avg", "T"));

            // Maximum (6) and minimum (1) give the scale.
            var range = Lines(image, Color.LightGreen).Select(line => line[0]).ToArray();
            Assert.Equal(2, range.Length);
            // The two LightGreen lines are 6 − 1 = 5 value units apart, top line first, so one
            // unit is a fifth of their distance. The Blue, Gold and OrangeRed lines must then
            // stand at values 2, 3 and 5.
            var unit = (range[1] - range[0]) / 5;
            Scaled(range[1] - Line(image, Color.Blue), 1, unit);
            Scaled(range[1] - Line(image, Color.Gold), 2, unit);
            Scaled(range[1] - Line(image, Color.OrangeRed), 4, unit);
        }

        [Fact]
        public void NullSeriesOrFewerThanFourSSDeviationLabelsThrow()
        {
            Assert.Throws<NullReferenceException>(() => _tools.GenerateHistogramImage(Path.Combine(_dir, "x.png"), null, "1", "a", "T"));
            // Only three labels are given here, where four are required.
            Assert.Throws<IndexOutOfRangeException>(() => _tools.GenerateSSDeviationTrendImage(Path.Combine(_dir, "x.png"), "1", "1", "1", "1", "2", "1", "h;d;m", "%", "T"));
        }
    }
}
