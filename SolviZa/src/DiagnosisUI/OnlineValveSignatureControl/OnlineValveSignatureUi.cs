using System;
using System.ComponentModel;
using System.Windows.Forms.DataVisualization.Charting;
using System.Drawing;
using System.Linq;
using SolviZa.DiagnosisUI.GenericGraphControl;
using SydaRio.DtmManager.DtmUi.WinFormsControls;

namespace SolviZa.DiagnosisUI.OnlineValveSignatureControl
{
    /// <summary>
    /// Chart panel for the valve signature curves. Series colours are fixed by series name, and a
    /// flat data set gets a fixed Y range.
    /// </summary>
    public class OnlineValveSignatureUi : GenericGraphUi<OnlineValveSignatureViewModel>
    {
        /// <summary>
        /// Creates an instance of the online valve signature control.
        /// </summary>
        public OnlineValveSignatureUi()
        {
            InitializeComponent();
            InitializeCustomComponentProgrammatically();
        }

        /// <summary>
        /// Initializes the component visually.
        /// </summary>
        private void InitializeComponent()
        {
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        /// <summary>
        /// On resize, should automatically set the width of the chart to the size of the parent (which is the resized window)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void ResizeGraph(object sender, EventArgs e)
        {
            // Only the width follows the application view; the height stays as laid out.
            Width = ((GenericApplicationView)ApplicationView).Width - _rightMargin - 20;
        }

        /// <summary>
        /// Initialze the control programmatically after it has been invisually initialized.
        /// </summary>
        private void InitializeCustomComponentProgrammatically()
        {
            // Layout is suspended and the chart is in BeginInit so that the settings below are
            // applied together and the chart does not redraw between them.
            this.SuspendLayout();

            (_graphChart as ISupportInitialize).BeginInit();

            InitializeGrid();
            InitZoom();

            CommonChartArea.AxisX.MajorTickMark.Interval = 5;
            CommonChartArea.AxisX.ScaleView.Zoomable = true;
            CommonChartArea.AxisX.ScaleView.Zoomable = true;
            // NaN leaves the small scroll step unset, so the chart does not scroll in fixed steps
            // without the scroll buttons.
            CommonChartArea.AxisX.ScaleView.SmallScrollSize = Double.NaN; //Forbids direct scroll without using the scroll buttons
            CommonChartArea.AxisX.ScaleView.SmallScrollMinSize = 0;
            CommonChartArea.CursorX.Interval = 0.0;        //Forbids selecting direct x values directly using the mouse

            CommonChartArea.AxisY.ScaleView.SmallScrollSize = Double.NaN;
            CommonChartArea.AxisY.ScaleView.SmallScrollMinSize = 0;
            // A tiny Y cursor interval lets the Y cursor land almost anywhere, unlike the X
            // cursor.
            CommonChartArea.CursorY.Interval = 0.0001;

            // Set the control to a higher position and smaller size because we don't want
            // it to be in the edge where we cannot see the axis title or labels
            CommonChartArea.InnerPlotPosition.Auto = false;
            // These values are percentages of the chart area: 10 percent is left free for the Y
            // labels, and 20 percent is left free below for the X title and labels.
            CommonChartArea.InnerPlotPosition.X = 10;
            CommonChartArea.InnerPlotPosition.Y = 0;
            CommonChartArea.InnerPlotPosition.Width = 90;
            CommonChartArea.InnerPlotPosition.Height = 80;

            _graphChart.Legends[0].Alignment = StringAlignment.Center;

            (_graphChart as ISupportInitialize).EndInit();

            this.Name = "OnlineValveSignatureUi";
            this.Text = "OnlineValveSignatureUi";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Automatically changes Min and Max Y values to appropriate ones based on the range of the data
        /// </summary>
        protected override void AdaptChart()
        {
            AdjustAxisDecimals(CommonChartArea.AxisX);
            AdjustAxisDecimals(CommonChartArea.AxisY);

            // First() throws if GraphData is empty, so at least one series must be present before
            // the chart is adapted.
            GenericGraphSeries yAxisSeries = _viewModel.GraphData.Values.First();

            Series yAxisGraph = _graphChart.Series.FindByName(yAxisSeries.Tag);

            // The Y title is set only when that first series is drawn in the common chart area.
            if (yAxisGraph != null && yAxisGraph.ChartArea == CommonChartArea.Name)
            {
                CommonChartArea.AxisY.Title = _viewModel.GraphData.Values.First().YUnit;
            }

            double min = double.NaN, max = double.NaN;

            foreach (var series in _graphChart.Series)
            {
                // FindMaxByValue and FindMinByValue return null for a series with no points; that
                // series then gives NaN.
                var maxDatapoint = series.Points.FindMaxByValue();
                var minDatapoint = series.Points.FindMinByValue();

                var seriesMax = maxDatapoint != null ? maxDatapoint.YValues[0] : double.NaN;
                var seriesMin = minDatapoint != null ? minDatapoint.YValues[0] : double.NaN;

                // A NaN from an empty series compares false, so it only replaces min or max while
                // they are still NaN.
                if (double.IsNaN(min) || seriesMin < min)
                    min = seriesMin;

                if (double.IsNaN(max) || seriesMax > max)
                    max = seriesMax;
            }

            // A fixed range is set only when every value is equal. For example, all points at 3
            // give a Y range from 0 to 13.
            if (min == max && !double.IsNaN(min))
            {
                min = 0;
                max += 10;
            }
            else
            {
                // In every other case NaN hands the Y range back to automatic scaling.
                min = double.NaN;
                max = double.NaN;
            }

            CommonChartArea.AxisY.Minimum = min;
            CommonChartArea.AxisY.Maximum = max;

        }

        #region INTERFACE

        /// <summary>
        /// Attaches a viewmodel object to the graph view.
        /// </summary>
        /// <param name="viewModelElement"></param>
        public override void AttachViewModelElement(OnlineValveSignatureViewModel viewModelElement)
        {
            // The cursors are switched off before the base attach so that column (bar) charts
            // never get cursor or selection behaviour.
            if (viewModelElement.ChartType == SeriesChartType.Column)
            {
                //Disable cursors on valve signature
                CommonChartArea.CursorY.IsUserEnabled = false;
                CommonChartArea.CursorX.IsUserEnabled = false;
                //Disable user selection with cursors
                CommonChartArea.CursorY.IsUserSelectionEnabled = false;
                CommonChartArea.CursorX.IsUserSelectionEnabled = false;
            }
            base.AttachViewModelElement(viewModelElement);
        }

        /// <summary>
        /// Updates the property and its corresponding UI element.
        /// </summary>
        /// <param name="propertyName"></param>
        protected override void UpdateProperty(string propertyName)
        {
            base.UpdateProperty(propertyName);
            bool updateAllProperties = String.IsNullOrEmpty(propertyName);
            if (updateAllProperties || propertyName == "XMin")
            {
                // The offset keeps the labels on multiples of the tick interval. For example, XMin
                // 12 with interval 5 gives an offset of 2.
                CommonChartArea.AxisX.LabelStyle.IntervalOffset = _viewModel.XMin % CommonChartArea.AxisX.MajorTickMark.Interval;
            }
            if (updateAllProperties || propertyName == "XLabel")
            {
                foreach (var chartArea in _graphChart.ChartAreas)
                {
                    chartArea.AxisX.Title = _viewModel.XLabel;
                }
            }
        }

        protected override void CustomizeSeries(Series s)
        {
            // The colour and width are chosen by exact series name. A series with no matching name
            // keeps its default look.
            if (s.Name == "valveSignaturePressureUp" || s.Name == "valveSignatureCountersUp")
            {
                s.Color = Color.FromArgb(0, 199, 139);
                s.BorderWidth = 2;
            }

            else if (s.Name == "valveSignaturePressureDown" || s.Name == "valveSignatureCountersDown" || s.Name == "valveSignatureCounters")
            {
                s.Color = Color.FromArgb(0, 60, 199);
                s.BorderWidth = 2;
            }

            else if (s.Name == "valveSignatureCmpPressureUp" || s.Name == "valveSignatureCmpCountersUp" || s.Name == "valveSignatureCounters")
            {
                s.Color = Color.FromArgb(245, 0, 78);
                s.BorderWidth = 1;
            }

            else if (s.Name == "valveSignatureCmpPressureDown" || s.Name == "valveSignatureCmpCountersDown" || s.Name == "valveSignatureCmpCounters")
            {
                s.Color = Color.FromArgb(255, 174, 0);
                s.BorderWidth = 1;
            }
        }

        protected override void ScaleChart()
        {
            CommonChartArea.AxisX.IsStartedFromZero = true;
            CommonChartArea.AxisY.IsStartedFromZero = true;
        }

        #endregion
    }
}
