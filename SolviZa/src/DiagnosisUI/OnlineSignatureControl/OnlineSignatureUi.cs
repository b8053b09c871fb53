/*
 * Online signature chart control built on the generic graph control. The constructor sets font
 * autoscaling, then configures grid, zoom, scrolling, cursors, legend and a custom colour palette
 * in one BeginInit/EndInit batch. The overridden hooks size the control to the application view,
 * refresh X label offset and axis titles on property changes, colour series by name from that
 * palette and start both axes at zero.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms.DataVisualization.Charting;
using SolviZa.DiagnosisUI.GenericGraphControl;
using SydaRio.DtmManager.DtmUi.WinFormsControls;

namespace SolviZa.DiagnosisUI.OnlineSignatureControl
{
    public class OnlineSignatureUi : GenericGraphUi<OnlineSignatureViewModel>
    {
        /// <summary>
        /// Creates an instance of the online signature control.
        /// </summary>
        public OnlineSignatureUi()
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


        protected override void ResizeGraph(object sender, EventArgs e)
        {
            // Fills the application view below the control's top position: with a view 600 high,
            // LocationY 100 and a bottom margin of 20, the height is 600 - 100 - 20 - 50 = 430.
            Height = ((GenericApplicationView)ApplicationView).Height - _viewModel.LocationY - _bottomMargin - 50;
            Width = ((GenericApplicationView)ApplicationView).Width - _rightMargin - 10;
        }

        /// <summary>
        /// Initialze the control programmatically after it has been invisually initialized.
        /// </summary>
        private void InitializeCustomComponentProgrammatically()
        {
            // CustomizeSeries reads entries 0 and 1 by index, so reordering this array changes the
            // series colours.
            Color[] colorSet = new[]
            {
                Color.FromArgb(  0, 200, 255),
                Color.FromArgb(255, 200,  65),
                Color.FromArgb(150, 255,  65),
                Color.FromArgb(233,  20,   0),
                Color.IndianRed,
                Color.Green,
                Color.Purple,
                Color.Khaki,
                Color.Black
            };

            // Layout and chart initialisation stay suspended until every setting below is applied,
            // then resume together at the end.
            this.SuspendLayout();

            (_graphChart as ISupportInitialize).BeginInit();

            InitializeGrid();

            InitZoom();

            CommonChartArea.AxisX.MajorTickMark.Interval = 5;
            CommonChartArea.AxisX.ScaleView.SmallScrollSize = Double.NaN;  //Forbids direct scroll without using the scroll buttons
            CommonChartArea.AxisX.ScaleView.SmallScrollMinSize = 0;
            CommonChartArea.CursorX.Interval = 0.0;        //Forbids selecting direct x values directly using the mouse

            CommonChartArea.AxisY.ScaleView.SmallScrollSize = Double.NaN;
            CommonChartArea.AxisY.ScaleView.SmallScrollMinSize = 0;
            CommonChartArea.CursorY.Interval = 0.0001;

            _graphChart.Legends[0].Alignment = StringAlignment.Center;

            // The chart only uses PaletteCustomColors when the built-in palette is set to None.
            _graphChart.Palette = ChartColorPalette.None;
            _graphChart.PaletteCustomColors = colorSet;

            (_graphChart as ISupportInitialize).EndInit();

            this.Name = "OnlineSignatureUi";
            this.Text = "OnlineSignatureUi";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Updates the property and its corresponding UI element.
        /// </summary>
        /// <param name="propertyName"></param>
        protected override void UpdateProperty(string propertyName)
        {
            base.UpdateProperty(propertyName);
            // A null or empty property name means every handled property is refreshed.
            bool updateAllProperties = String.IsNullOrEmpty(propertyName);
            if (updateAllProperties || propertyName == "XMin")
            {
                // Shifts X labels so they fall on XMin: with XMin 12 and a tick interval of 5 the
                // offset is 2, giving labels at 12, 17, 22.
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
            // Names containing Open take the second palette colour and all others the first; a
            // name holding both Open and Pressure gets that colour and a line chart type.
            if (s.Name.Contains("Open"))
            {
                s.Color = _graphChart.PaletteCustomColors[1];
            }
            else
            {
                s.Color = _graphChart.PaletteCustomColors[0];
            }

            if (s.Name.Contains("Pressure"))
            {
                s.ChartType = SeriesChartType.Line;
            }
        }

        protected override void ScaleChart()
        {
            //Show graph from zero
            CommonChartArea.AxisX.IsStartedFromZero = true;
            CommonChartArea.AxisY.IsStartedFromZero = true;
        }
    }
}
