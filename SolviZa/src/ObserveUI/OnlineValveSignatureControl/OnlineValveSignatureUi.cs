/*
 * Shows an online valve signature chart built on GenericGraphUi, with a fixed plot layout and
 * zooming turned off on both axes. Construction runs the designer setup and then styles every
 * chart area once. AttachViewModelElement drops any earlier OnlineValveSignatureViewModel,
 * subscribes to its PropertyChanged and runs a full refresh. Each later notification names one
 * property, and UpdateProperty rebuilds only the X-axis custom labels or the X-axis title.
 * CustomizeSeries sets shape, colour and width by series name; each curve shares its colour with
 * its counters variant, and series ending in Cmp are drawn thinner.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using SolviZa.ObserveUI.GenericGraphControl;
using SydaRio.DtmManager.DtmUi.WinFormsControls;

namespace SolviZa.ObserveUI.OnlineValveSignatureControl
{
    public partial class OnlineValveSignatureUi : GenericGraphUi, IDtmUiArea<OnlineValveSignatureViewModel>
    {
        public OnlineValveSignatureUi()
        {
            // InitializeComponent creates the components container before the chart is styled.
            InitializeComponent();
            InitializeCustomComponentProgrammatically();
        }

        /// <summary>
        /// Settings are applied between BeginInit and EndInit and inside a suspended layout, so the
        /// chart redraws once. ResumeLayout(false) skips an immediate layout pass.
        /// </summary>
        private void InitializeCustomComponentProgrammatically()
        {
            SuspendLayout();
            // Init data
            _graphChart.BeginInit();
            // Init Grid
            foreach (ChartArea c in _graphChart.ChartAreas)
            {
                c.InitializeGrid();
                c.InitZoom();
                // A NaN small scroll size lets the chart pick the step. The X cursor interval of 0
                // leaves it unsnapped, while the Y cursor snaps to steps of 0.0001.
                c.AxisX.ScaleView.SmallScrollSize = double.NaN;
                c.AxisX.ScaleView.SmallScrollMinSize = 0;
                c.CursorX.Interval = 0;
                c.AxisY.ScaleView.SmallScrollSize = double.NaN;
                c.AxisY.ScaleView.SmallScrollMinSize = 0;
                c.CursorY.Interval = .0001;
                // The inner plot position is fixed in percent of the chart area. The plot starts
                // 10% from the left and spans 90% to the right edge. It sits at the top and fills
                // 80% of the height, leaving the bottom 20% outside the plot.
                c.InnerPlotPosition.Auto = false;
                c.InnerPlotPosition.X = 10;
                c.InnerPlotPosition.Y = 0;
                c.InnerPlotPosition.Width = 90;
                c.InnerPlotPosition.Height = 80;
                // These lines come after InitZoom, so they override any Zoomable value set there,
                // and users cannot zoom either axis.
                c.AxisX.ScaleView.Zoomable = false;
                c.AxisY.ScaleView.Zoomable = false;
            }
            _graphChart.Legends[0].Alignment = StringAlignment.Center;

            _graphChart.FormatNumber += _graphChart_FormatNumber;
            _graphChart.EndInit();
            // 
            // onlineValveSignature
            // 
            Name = "OnlineValveSignatureUi";
            Text = "OnlineValveSignatureUi";
            ResumeLayout(false);
        }

        /// <summary>
        /// Infinite or NaN values are shown blank. Other values get up to two decimals with
        /// trailing zeros dropped, so 2 shows "2", 2.5 shows "2.5" and 3.14159 shows "3.14".
        /// </summary>
        private void _graphChart_FormatNumber(object sender, FormatNumberEventArgs e)
        {
            if (double.IsInfinity(e.Value) || double.IsNaN(e.Value))
            {
                e.LocalizedValue = "";
            } else
            {
                e.LocalizedValue = e.Value.ToString("0.##");
            }            
        }

        /// <summary>
        /// Releasing first unhooks any previous view model, so its handler is neither left attached
        /// nor added twice. Passing null to UpdateProperty refreshes every property.
        /// </summary>
        public void AttachViewModelElement(OnlineValveSignatureViewModel viewModelElement)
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
        /// A null or empty name refreshes everything. XColumns is split on ';', and each entry
        /// becomes a label one unit wide, so "A;B" puts A over 0–1 and B over 1–2. An empty string
        /// still gives one empty label.
        /// </summary>
        protected override void UpdateProperty(string propertyName)
        {
            base.UpdateProperty(propertyName);
            bool all = string.IsNullOrEmpty(propertyName);

            if (_viewModel.XColumns != null)
            {
                if (all || propertyName == nameof(ViewModelElement.XColumns))
                {
                    foreach (ChartArea c in _graphChart.ChartAreas)
                    {
                        List<string> labels = ViewModelElement.XColumns.Split(';').ToList();
                        c.AxisX.CustomLabels.Clear();
                        double index = 0;
                        foreach (string label in labels)
                        {
                            c.AxisX.CustomLabels.Add(index, index + 1, label);
                            index++;
                        }
                        c.AxisX.IntervalOffset = -2.5;

                    }
                }
            }
            if (all || propertyName == nameof(ViewModelElement.XLabel))
            {
                foreach (ChartArea c in _graphChart.ChartAreas)
                {
                    c.AxisX.Title = _viewModel.XLabel;
                }
            }
        }

        /// <summary>
        /// Hides the base property. The as cast yields null when the held view model is of another
        /// type.
        /// </summary>
        public new OnlineValveSignatureViewModel ViewModelElement => _viewModel as OnlineValveSignatureViewModel;

        /// <summary>
        /// Hides the base method. Detaching the handler before the base release keeps later changes
        /// on the old view model from reaching this control.
        /// </summary>
        public new void ReleaseViewModelElement()
        {
            if (_viewModel != null)
            {
                _viewModel.PropertyChanged -= HandleViewModelPropertyChanged;
            }
            base.ReleaseViewModelElement();
        }
         
        protected override void CustomizeSeries(Series s)
        {
            // Contains also matches the CountersCmp names, and those become splines too. Clearing
            // the legends on any counters series removes the legend for the whole chart.
            if (s.Name.Contains("Counters"))
            {
                s.ChartType = SeriesChartType.Spline;
                GraphChart.Legends.Clear();
            }

            // Only exact names match; any other series keeps its colour and width. Plain and
            // counters variants of one curve share a colour, drawn at width 2, or at width 1 for
            // the Cmp names.
            switch (s.Name)
            {
                case "onlineValveSignaturePressureUp":
                case "onlineValveSignaturePressureUpCounters":
                    s.Color = Color.FromArgb(0, 199, 139);
                    s.BorderWidth = 2;
                    break;
                case "onlineValveSignaturePressureDown":
                case "onlineValveSignaturePressureDownCounters":
                    s.Color = Color.FromArgb(0, 60, 199);
                    s.BorderWidth = 2;
                    break;
                case "onlineValveSignaturePressureUpCmp":
                case "onlineValveSignaturePressureUpCountersCmp":
                    s.Color = Color.FromArgb(245, 0, 78);
                    s.BorderWidth = 1;
                    break;
                case "onlineValveSignaturePressureDownCmp":
                case "onlineValveSignaturePressureDownCountersCmp":
                    s.Color = Color.FromArgb(255, 174, 0);
                    s.BorderWidth = 1;
                    break;
            }
        }

        /// <summary>
        /// Both axes are forced to include zero, whatever the data range.
        /// </summary>
        protected override void ScaleChart(ChartArea c)
        {
            c.AxisX.IsStartedFromZero = true;
            c.AxisY.IsStartedFromZero = true;
        }
    }
}
