/*
 * Column-chart control that shows histogram data from a HistogramViewModel. It configures the
 * inherited chart's axes and number formatting when it is constructed. It reacts to view model
 * property changes by rebuilding the x-axis category labels and applying the y-axis range and
 * title. Each series is drawn as columns, and "Month" and "Year" series get distinct colors, with
 * the series order adjusted when a Year series is customised.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms.DataVisualization.Charting;
using SolviZa.Theme;
using SydaRio.DtmManager.DtmUi.WinFormsControls;
using SolviZa.DiagnosisUI.GenericGraphControl;

namespace SolviZa.DiagnosisUI.HistogramControl
{
    public class HistogramUi : GenericGraphUi<HistogramViewModel>, IDtmUiArea<HistogramViewModel>
    {
        /// <summary>
        /// Alpha on the 0 to 255 scale, so the secondary bar colors are drawn mostly transparent.
        /// </summary>
        private const int _customAlpha = 70;
        /// <summary>
        /// CustomizeSeries uses index 0 for Month series and index 1 for Year series.
        /// </summary>
        private readonly List<System.Drawing.Color> _barColors = new List<System.Drawing.Color>
        { 
            Constants.DTMPrimaryButtonBackground,
            System.Drawing.Color.FromArgb(_customAlpha, Constants.DTMSecondaryButtonBackground),
            System.Drawing.Color.FromArgb(_customAlpha, Constants.MimelixMidOrange),
            System.Drawing.Color.FromArgb(_customAlpha, Constants.MimelixDarkGray),
        }; //Ordered list of colors to be applied to bars 

        public HistogramUi()
        {
            this.InitializeComponent();
            
            this.InitializeCustomComponentProgrammatically();
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // HistogramUi
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "HistogramUi";
            this.Size = new System.Drawing.Size(655, 292);
            this.ResumeLayout(false);
        }


        /// <summary>
        /// The control fills the remaining application area below its top position, minus the
        /// margins and 10 pixels of padding. For example, a height of 800, a LocationY of 100 and a
        /// bottom margin of 50 give 800 - 100 - 50 - 10 = 640.
        /// </summary>
        protected override void ResizeGraph(object sender, System.EventArgs e)
        {
            Height = ApplicationView.Height - _viewModel.LocationY - _bottomMargin - 10;
            Width = ApplicationView.Width - _rightMargin - 10;
        }
       

        private void InitializeCustomComponentProgrammatically()
        {
            ((System.ComponentModel.ISupportInitialize)(this._graphChart)).BeginInit();
            this.SuspendLayout();
            // Major y ticks every 5 units, and a cursor step of 1 on both axes.
            this._graphChart.ChartAreas[0].AxisY.MajorTickMark.Interval = 5;
            this._graphChart.FormatNumber +=
            new System.EventHandler<FormatNumberEventArgs>(this._graphChart_FormatNumber);
            this._graphChart.ChartAreas[0].CursorX.Interval = 1;
            this._graphChart.ChartAreas[0].CursorY.Interval = 1;
            this.Name = "HistogramUi";
            this.Text = "HistogramUi";
            ((System.ComponentModel.ISupportInitialize)(this._graphChart)).EndInit();
            this.ResumeLayout(false);
        }

        private void _graphChart_FormatNumber(object sender, FormatNumberEventArgs e)
        {
            // Infinite or NaN values are shown as blank. All other values use two decimals, so
            // 3.14159 is shown as "3.14".
            if (double.IsInfinity(e.Value) || double.IsNaN(e.Value))
            {
                e.LocalizedValue = "";
            }
            else
            {
                e.LocalizedValue = e.Value.ToString("0.00");
            }
        }
      

        protected override void UpdateProperty(string propertyName)
        {
            base.UpdateProperty(propertyName);

            // A null or empty property name means that every property is refreshed.
            bool all = string.IsNullOrEmpty(propertyName);

            if (_viewModel.XColumns != null)
            {
                if (all || propertyName == "XColumns")
                {
                    // The offsets and labels below are applied to every chart area.
                    double yDelta = 0.5;
                    foreach (ChartArea chartArea in this._graphChart.ChartAreas)
                    {
                        // Add 0.5 to the X axis to ensure that the tics are under each column
                        chartArea.AxisX.LabelStyle.IntervalOffset = yDelta;
                        chartArea.AxisX.MajorTickMark.IntervalOffset = yDelta;
                        chartArea.AxisX.MinorTickMark.IntervalOffset = yDelta;
                        chartArea.AxisX.MajorGrid.IntervalOffset = yDelta;
                        
                        List<string> xValues = ViewModelElement.XColumns.Split(new[] { ";" }, System.StringSplitOptions.None).ToList();
                        
                        // The labels are cleared first so that repeated updates do not stack up
                        // duplicates.
                        chartArea.AxisX.CustomLabels.Clear();

                        // Each label spans one unit centred on a column. For "A;B;C", A covers 0.5
                        // to 1.5, B covers 1.5 to 2.5 and C covers 2.5 to 3.5, which puts them
                        // under columns 1, 2 and 3.
                        double tickOffset = 0.5;
                        foreach (var item in xValues)
                        {
                            chartArea.AxisX.CustomLabels.Add(tickOffset, tickOffset + 1, item);
                            tickOffset++;
                        }
                    }
                }                
            }

            if (ViewModelElement != null)
            {
                // The y-axis settings are applied only to the first chart area.
                if (all || propertyName == HistogramViewModel.PropertyNames.YMax)
                {
                    this._graphChart.ChartAreas[0].AxisY.Maximum = ViewModelElement.YMax;
                }
                if (all || propertyName == HistogramViewModel.PropertyNames.YMin)
                {
                    this._graphChart.ChartAreas[0].AxisY.Minimum = ViewModelElement.YMin;
                }
                if (all || propertyName == HistogramViewModel.PropertyNames.YUnit)
                {
                    this._graphChart.ChartAreas[0].AxisY.Title = ViewModelElement.YUnit;
                }
            }            
        }

        protected override void CustomizeSeries(Series s)
        {
            // Every series is forced to a column chart, whatever the layout's chart type.
            s.ChartType = SeriesChartType.Column;
            if (s.Name.Contains("Month"))
            {
                s.Color = _barColors[0];
                s.BorderColor = Constants.DTMEnabledForeColor;
            }
            else if (s.Name.Contains("Year"))
            {
                s.Color = _barColors[1];
                s.BorderColor = System.Drawing.Color.FromArgb(_customAlpha, Constants.DTMEnabledForeColor);
                // The Year series appears in the legend only when it has non-empty legend text.
                s.IsVisibleInLegend = s.LegendText.Length != 0;
                var monthSeries = this._graphChart.Series[0];
                // If the first series is not this Year series, that first series is moved to the
                // end of the Series collection.
                if (monthSeries.Name != s.Name)
                {
                    _graphChart.Series.RemoveAt(0);
                    _graphChart.Series.Add(monthSeries);
                }                
            }

        }

        /// <summary>
        /// Both axes are anchored at zero rather than scaled to the data range.
        /// </summary>
        protected override void ScaleChart()
        {
            CommonChartArea.AxisX.IsStartedFromZero = true;
            CommonChartArea.AxisY.IsStartedFromZero = true;
        }
    }
}
