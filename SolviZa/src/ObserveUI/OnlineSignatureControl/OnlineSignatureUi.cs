/*
 * Shows an online signature as a chart built on GenericGraphUi. The chart is styled once in the
 * constructor, and the control then follows an OnlineSignatureViewModel. AttachViewModelElement
 * drops any earlier view model, subscribes to PropertyChanged and runs a full refresh. Each later
 * notification names one property, and UpdateProperty rebuilds only the matching X-axis labels or
 * title. The CustomizeSeries override colours series from the custom palette set during
 * construction.
 */
using SolviZa.ObserveUI.GenericGraphControl;
using SydaRio.DtmManager.DtmUi.WinFormsControls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

namespace SolviZa.ObserveUI.OnlineSignatureControl
{
    public partial class OnlineSignatureUi : GenericGraphUi, IDtmUiArea<OnlineSignatureViewModel>
    {
        public OnlineSignatureUi()
        {
            InitializeCustomComponentProgrammatically();
        }

        /// <summary>
        /// Settings are applied between BeginInit and EndInit and inside a suspended layout, so the
        /// chart is not redrawn for each one. ResumeLayout(false) resumes without forcing an
        /// immediate layout pass.
        /// </summary>
        private void InitializeCustomComponentProgrammatically()
        {
            // CustomizeSeries reads indexes 0 and 1 of this array, so it must keep at least two
            // colours.
            Color[] MyPalette = new Color[] { Color.FromArgb(0, 200, 255), Color.FromArgb(255, 200, 65), Color.FromArgb(150, 255, 65), Color.FromArgb(233, 20, 0), Color.IndianRed, Color.Green, Color.Purple, Color.Khaki, Color.Black };

            SuspendLayout();
            // Init data
            _graphChart.BeginInit();
            // Init Grid
            foreach (ChartArea c in _graphChart.ChartAreas)
            {
                c.InitializeGrid();
                c.InitZoom();
                // A NaN small scroll size lets the chart choose the step itself. The X cursor
                // interval of 0 leaves that cursor unsnapped, while the Y cursor snaps to steps of
                // 0.0001.
                c.AxisX.ScaleView.SmallScrollSize = double.NaN;
                c.AxisX.ScaleView.SmallScrollMinSize = 0;
                c.CursorX.Interval = 0;
                c.AxisY.ScaleView.SmallScrollSize = double.NaN;
                c.AxisY.ScaleView.SmallScrollMinSize = 0;
                c.CursorY.Interval = .0001;
            }
            _graphChart.Legends[0].Alignment = StringAlignment.Center;


            // With Palette set to None, series without an explicit colour take colours from
            // PaletteCustomColors in order.
            _graphChart.Palette = ChartColorPalette.None;
            _graphChart.PaletteCustomColors = MyPalette;

            _graphChart.FormatNumber += _graphChart_FormatNumber;
            _graphChart.EndInit();

            // 
            // onlineSignature
            // 
            Name = "OnlineSignatureUi";
            Text = "OnlineSignatureUi";
            ResumeLayout(false);
        }

        /// <summary>
        /// Infinite or NaN values are shown blank. Other values get exactly two decimals in the
        /// current culture, so 3.14159 becomes "3.14" and 2 becomes "2.00".
        /// </summary>
        private void _graphChart_FormatNumber(object sender, FormatNumberEventArgs e)
        {
            if (double.IsInfinity(e.Value) || double.IsNaN(e.Value))
            {
                e.LocalizedValue = "";
            }
            else
            {
                e.LocalizedValue = e.Value.ToString("0.00");
            }
        }

        /// <summary>
        /// Releasing first unhooks any previous view model, so its handler is neither left attached
        /// nor added twice. Passing null to UpdateProperty refreshes every property.
        /// </summary>
        public void AttachViewModelElement(OnlineSignatureViewModel viewModelElement)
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
        /// becomes a custom label one unit wide, so "A;B;C" puts A over 0–1, B over 1–2 and C over
        /// 2–3. An empty string still yields one empty label.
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
        public new OnlineSignatureViewModel ViewModelElement => _viewModel as OnlineSignatureViewModel;

        /// <summary>
        /// Hides the base method. Detaching the handler before the base release stops later changes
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

        /// <summary>
        /// Names containing "Open" take palette colour 1, and all others take colour 0. Separately,
        /// names containing "Pressure" are drawn as lines, and other series keep their chart type.
        /// </summary>
        protected override void CustomizeSeries(Series s)
        {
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
