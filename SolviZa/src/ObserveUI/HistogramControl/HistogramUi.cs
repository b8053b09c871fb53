/*
 * Shows a histogram as a column chart on the inherited _graphChart, driven by a
 * HistogramViewModel. The constructor sets fixed axis, number-format and zoom options.
 * AttachViewModelElement subscribes to the view model's PropertyChanged and calls UpdateProperty
 * with null to apply every property once; after that, each change refreshes only the matching axis
 * setting. CustomizeSeries colours series by whether their name contains "Month" or "Year" and
 * reorders them. ReleaseViewModelElement, which Dispose also calls, removes the subscription.
 */
using SolviZa.ObserveUI.GenericGraphControl;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms.DataVisualization.Charting;
using SolviZa.Theme;
using SolviZa.Common;
using System.Collections.Generic;
using System.Drawing;
using SydaRio.DtmManager.DtmUi.WinFormsControls;

namespace SolviZa.ObserveUI.HistogramControl
{
    public partial class HistogramUi : GenericGraphUi, IDtmUiArea<HistogramViewModel>
    {
        private const int _customAlpha = 70;
        /// <summary>
        /// The first bar colour is opaque; the others use alpha 70 of 255, about 27% opacity, so
        /// those bars appear semi-transparent.
        /// </summary>
        private List<Color> _barColors = new List<Color>() { Constants.DTMPrimaryButtonBackground, 
                                                            Color.FromArgb(_customAlpha, Constants.DTMSecondaryButtonBackground), 
                                                            Color.FromArgb(_customAlpha, Constants.MimelixMidOrange),
                                                            Color.FromArgb(_customAlpha, Constants.MimelixDarkGray)};

        public HistogramUi()
        {
            InitializeCustomComponentProgrammatically();
        }

        private void InitializeCustomComponentProgrammatically()
        {
            ((System.ComponentModel.ISupportInitialize)(this._graphChart)).BeginInit();
            // Layout and chart initialization stay suspended until the matching EndInit and
            // ResumeLayout at the end, so the settings below don't each trigger their own layout
            // pass.
            this.SuspendLayout();

            //******Custom programmatically generated code from here ******
            _graphChart.ChartAreas[0].AxisY.MajorTickMark.Interval = 5; // Customize Y axis to 5 steps
            _graphChart.FormatNumber += new EventHandler<FormatNumberEventArgs>(_graphChart_FormatNumber); // Customize number 5 -> 5.00 by setting new value for e. Value

            //Customize ZOOM
            _graphChart.ChartAreas[0].CursorX.Interval = 1;
            // Zoom selection snaps to whole units on both axes.
            _graphChart.ChartAreas[0].CursorY.Interval = 1;

            // 
            // HistogramUi
            // 
            this.Name = "HistogramUi";
            this.Text = "HistogramUi";
            //****** Custom code ends here ******

            ((System.ComponentModel.ISupportInitialize)(this._graphChart)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Infinite or NaN values get an empty label. Other values get two decimals, so 5 becomes
        /// "5.00" and 12.5 becomes "12.50", using the current culture's decimal separator.
        /// </summary>
        void _graphChart_FormatNumber(object sender, FormatNumberEventArgs e)
        {
            // Axis label format is customized here.
            if (double.IsInfinity(e.Value) || double.IsNaN(e.Value))
            {
                e.LocalizedValue = "";
            }
            else
            {
                e.LocalizedValue = e.Value.ToString("0.00");
            }
        }

        #region Interface Methods

        /// <summary>
        /// Releasing first drops the handler from any previous view model, so re-attaching never
        /// leaves two subscriptions; the null argument to UpdateProperty pushes every property into
        /// the chart.
        /// </summary>
        public void AttachViewModelElement(HistogramViewModel viewModelElement)
        {
            ReleaseViewModelElement();
            base.AttachViewModelElement(viewModelElement);

            _viewModel = viewModelElement;

            _viewModel.PropertyChanged += HandleViewModelPropertyChanged;
            UpdateProperty(null);
        }

        private void HandleViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateProperty(e.PropertyName);
        }

        /// <summary>
        /// The base class handles its own properties first. A null or empty name means refresh
        /// everything; otherwise only the part matching the changed property is updated.
        /// </summary>
        protected override void UpdateProperty(string propertyName)
        {
            base.UpdateProperty(propertyName);
            bool updateAll = string.IsNullOrEmpty(propertyName);

            if (_viewModel.XColumns != null)
            {
                if (updateAll || propertyName == "XColumns")
                {
                    // Offsetting labels, ticks and grid by half a unit puts grid lines between
                    // bars, with each bar centred on a whole x value.
                    double halfABar = 0.5;
                    foreach (ChartArea area in this._graphChart.ChartAreas)
                    {
                        area.AxisX.LabelStyle.IntervalOffset = halfABar;
                        area.AxisX.MajorTickMark.IntervalOffset = halfABar;
                        area.AxisX.MinorTickMark.IntervalOffset = halfABar;
                        area.AxisX.MajorGrid.IntervalOffset = halfABar;

                        // The split keeps empty entries, so "A;;C" yields three columns with a
                        // blank middle label; existing labels are cleared first so repeated
                        // updates replace them instead of stacking.
                        List<string> xLabels = ViewModelElement.XColumns.Split(new string[] { ";" }, StringSplitOptions.None).ToList();
                        area.AxisX.CustomLabels.Clear();
                        // Each label spans one unit starting at 0.5, so "A;B;C" puts A over
                        // 0.5–1.5, B over 1.5–2.5 and C over 2.5–3.5, centred on x = 1, 2 and 3.
                        double counter = 0.5;
                        foreach (string label in xLabels)
                        {
                            area.AxisX.CustomLabels.Add(counter, counter + 1, label);
                            counter = counter + 1;
                        }
                    }
                }
            }

            if (ViewModelElement != null)
            {
                // The y range and unit are applied to the first chart area only.
                if (updateAll || propertyName == HistogramViewModel.PropertyNames.YMax)
                {
                    this._graphChart.ChartAreas[0].AxisY.Maximum = ViewModelElement.YMax;
                }

                if (updateAll || propertyName == HistogramViewModel.PropertyNames.YMin)
                {
                    this._graphChart.ChartAreas[0].AxisY.Minimum = ViewModelElement.YMin;
                }

                if (updateAll || propertyName == HistogramViewModel.PropertyNames.YUnit)
                {
                    this._graphChart.ChartAreas[0].AxisY.Title = ViewModelElement.YUnit;
                }
            }
        }

        /// <summary>
        /// Hides the base property to return the histogram type; the value is null when the
        /// attached view model is not a HistogramViewModel.
        /// </summary>
        public new HistogramViewModel ViewModelElement
        {
            get { return (_viewModel as HistogramViewModel); }
        }

        /// <summary>
        /// Also called from Dispose in the designer part; it unsubscribes before the base release
        /// and does nothing extra when no view model is attached.
        /// </summary>
        public new void ReleaseViewModelElement()
        {
            if (_viewModel != null)
            {
                _viewModel.PropertyChanged -= HandleViewModelPropertyChanged;
            }

            base.ReleaseViewModelElement();
        }
        #endregion

        /// <summary>
        /// Every series becomes a column series. Name matching is case-sensitive, and a series
        /// matching neither word keeps its default colours.
        /// </summary>
        protected override void CustomizeSeries(Series s)
        {
            s.ChartType = SeriesChartType.Column;
            if (s.Name.Contains("Month"))
            {
                s.Color = _barColors[0];
                s.BorderColor = Constants.DTMEnabledForeColor;
            }
            else if (s.Name.Contains("Year"))
            {

                s.Color = _barColors[1];
                s.BorderColor = Color.FromArgb(_customAlpha, Constants.DTMEnabledForeColor);

                //hide the year series from the legend when it has no legend text
                s.IsVisibleInLegend = (s.LegendText.Length != 0);

                // If the first series is not this one, it is moved to the end: with series [Month,
                // Year], customizing Year moves Month last, giving [Year, Month].
                Series temp = this._graphChart.Series[0];
                if (temp.Name != s.Name)
                {
                    //swap the 2 obj.s for their display order
                    this._graphChart.Series.RemoveAt(0);
                    this._graphChart.Series.Add(temp);
                }
            }
        }

        /// <summary>
        /// Replaces the base scaling entirely, so both axes simply start at zero.
        /// </summary>
        protected override void ScaleChart(ChartArea c)
        {
            c.AxisX.IsStartedFromZero = true;
            c.AxisY.IsStartedFromZero = true;
        }
    }
}
