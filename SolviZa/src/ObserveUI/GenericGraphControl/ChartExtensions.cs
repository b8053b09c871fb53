/*
 * Extension methods that set up a chart area. InitializeGrid sets the axis, grid, tick and label
 * colours from the theme constants. InitializeXScale lays out the X axis as one unit-wide slot per
 * category. InitZoom turns on zooming, cursors and range selection on both axes.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms.DataVisualization.Charting;
using SolviZa.Theme;

namespace SolviZa.ObserveUI.GenericGraphControl
{
    static class ChartExtensions
    {
        internal static void InitializeGrid(this ChartArea c)
        {
            c.AxisX.Enabled = AxisEnabled.True;
            c.AxisY.Enabled = AxisEnabled.True;

            Color darkGray = Constants.MimelixDarkGray;

            c.AxisX.MajorGrid.LineColor = Constants.MimelixLightGray;
            c.AxisX.MajorGrid.Enabled = true;
            c.AxisX.LabelStyle.ForeColor = darkGray;
            c.AxisX.TitleForeColor = darkGray;
            c.AxisX.LineColor = darkGray;
            c.AxisX.MajorTickMark.LineColor = darkGray;

            c.AxisY.MajorGrid.LineColor = Constants.MimelixLightGray;
            c.AxisY.MajorGrid.Enabled = true;
            c.AxisY.TitleForeColor = darkGray;
            c.AxisY.LabelStyle.ForeColor = Constants.MimelixDarkGray;
            c.AxisY.MajorTickMark.LineColor = Constants.MimelixDarkGray;
            c.AxisY.LineColor = Constants.MimelixDarkGray;
        }

        /// <summary>
        /// Spans the X axis from 0.5 to n + 0.5 for n categories at positions 1 to n, so each point
        /// sits in the middle of its slot. Three values give an axis from 0.5 to 3.5, and an empty
        /// list gives 0.5 to 1.5.
        /// </summary>
        internal static void InitializeXScale(this ChartArea c, System.Collections.Generic.List<string> xValues)
        {
            // X Axis scale setting to start from 0.5 rather than 0.

            c.CursorX.IntervalOffset = 0.5;
            c.AxisX.Minimum = 0.5;

            c.AxisX.LabelStyle.IntervalOffset = 0.5;
            c.AxisX.LabelStyle.Interval = 1; //to avoid zoommming to alter label end value
            c.AxisX.MajorTickMark.Interval = 1;//to avoid zoommming to alter label end value
            c.AxisX.Maximum = xValues.Count() + 0.5;
            c.AxisX.MajorGrid.Interval = 1;
        }

        /// <summary>
        /// Users zoom by dragging a selection with the cursors on either axis; both scrollbars are
        /// disabled, so no scrollbar moves the zoomed range.
        /// </summary>
        internal static void InitZoom(this ChartArea c)
        {
            int gray = 100;

            // Zoom property
            c.AxisX.ScaleView.Zoomable = true;
            c.AxisY.ScaleView.Zoomable = true;
            
            // Tracking
            c.CursorX.AutoScroll = true;
            c.CursorY.AutoScroll = true;

            // Selecting
            c.CursorX.IsUserEnabled = true;
            c.CursorX.IsUserSelectionEnabled = true;
            c.CursorX.LineWidth = 1;
            c.CursorX.LineDashStyle = ChartDashStyle.Dash;
            c.CursorX.LineColor = Color.FromArgb(255, gray, gray, gray);
            c.CursorX.SelectionColor = Color.LightBlue;
            // Cursor positions and selections move in steps of 0.1 on the X axis.
            c.CursorX.Interval = 0.1;

            // Scrollbar appearance
            c.AxisX.ScrollBar.IsPositionedInside = false;
            c.AxisX.ScrollBar.Enabled = false;

            //Y axis cursor

            c.CursorY.IsUserEnabled = true;
            c.CursorY.IsUserSelectionEnabled = true;
            c.CursorY.LineWidth = 1;
            c.CursorY.LineDashStyle = ChartDashStyle.Dash;
            c.CursorY.LineColor = Color.FromArgb(255, gray, gray, gray);
            c.CursorY.SelectionColor = Color.LightBlue;
            // Y cursor steps are much finer, at 0.001.
            c.CursorY.Interval = 0.001;

            // Scrollbar appearance
            c.AxisY.ScrollBar.IsPositionedInside = false;
            c.AxisY.ScrollBar.Enabled = false;
        }
    }
}
