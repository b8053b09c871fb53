/*
 * Hosts a chart that plots one line per series from a GenericGraphViewModel, with zoom buttons and
 * PNG snapshots of the plot. AttachViewModelElement subscribes to the view model's PropertyChanged
 * and calls UpdateProperty(null) once, which applies every setting; later changes are applied one
 * property name at a time. On a "GraphSeries" change, EnsureAllSeriesExist matches chart series to
 * the view model's GraphData by Tag, then each series is data-bound and AdaptChart sets axis
 * titles, the secondary axis and label decimals. Zooming with the mouse raises AxisViewChanged,
 * which shows the zoom-out button; the zoom-out and zoom-in buttons switch between the automatic Y
 * range and an extended range up to ExtendedZoomYMax. Setting SaveImage and calling
 * UpdateProperty("SaveImage") writes the current chart as a PNG no larger than 660 pixels on
 * either side.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.IO;
using SydaRio.DtmManager.DtmUi.WinFormsControls;
using SolviZa.Theme;
using SolviZa.Properties;

namespace SolviZa.ObserveUI.GenericGraphControl
{
    public partial class GenericGraphUi : FdtControl, IDtmUiArea<GenericGraphViewModel>
    {
        /// <summary>
        /// Ui for generic graph of several values vs time or several sets of y values vs x
        /// 
        /// </summary>
        ///

        #region Casting
        internal float IllegalValue
        {
            // NaN compares unequal to every value, itself included, so code checking for this
            // value has to use float.IsNaN rather than ==.
            get { return float.NaN; }
        }
        #endregion
        #region Components
        /// <summary>
        /// Both zoom buttons start hidden; ResetZoom, AllowExtendedZoom and the zoom handlers
        /// decide when each is shown.
        /// </summary>
        private ImageButtonControl _zoomOutButton;

        private ImageButtonControl _zoomInButton;

        internal Chart GraphChart
        {
            get { return _graphChart; }
        }

        /// <summary>
        /// Looks up the area by _chartAreaName, so it works only after
        /// InitializeComponentProgrammatically has added that area.
        /// </summary>
        internal ChartArea CommonChartArea
        {
            get { return _graphChart.ChartAreas[_chartAreaName]; }
        }

        protected Chart _graphChart;

        protected GenericGraphViewModel _viewModel;

        /// <summary>
        /// Subtracted from the parent view's height in GenericGraphUi_Resize, together with the
        /// view model's LocationY.
        /// </summary>
        protected ushort _bottomMargin = 20;

        /// <summary>
        /// Subtracted from the parent view's width in GenericGraphUi_Resize.
        /// </summary>
        protected ushort _rightMargin = 30;

        /// <summary>
        /// Set by AllowExtendedZoom when ExtendedZoomYMax is a number; only then can the zoom-out
        /// button stretch the Y axis to that value.
        /// </summary>
        protected bool _isExtendedZoomAllowed;
        #endregion
        #region Constants
        private static class Constants
        {
            /// <summary>
            /// Index of the graph title: it is inserted at this position and later looked up there
            /// to set the view model's Label.
            /// </summary>
            public const int ChartTitle = 0;
        }
        /// <summary>
        /// Alpha of 255 makes the theme colors built with it fully opaque.
        /// </summary>
        const int _alpha = 255;
        /// <summary>
        /// Colors are handed to new series in turn, by the series count modulo four; for example, a
        /// fifth series, added when four exist, gets the first color again.
        /// </summary>
        private List<Color> _lineColors = new List<Color>()
        {
            Color.FromArgb(233, 20, 0),
            Color.FromArgb(255, 0, 200, 255),
            Color.FromArgb(_alpha, Theme.Constants.MimelixBrightOrange),
            Color.FromArgb(_alpha, 84, 185, 17)
        };
        /// <summary>
        /// Key shared by the chart area, every created series and all area lookups; renaming it
        /// here changes all of them.
        /// </summary>
        const string _chartAreaName = "chartAreaCommon";
        #endregion
        #region Initialization
        /// <summary>
        /// constructor
        /// </summary>
        public GenericGraphUi()
        {
            // The designer sets a 655 by 292 size, which the next lines multiply by the theme
            // scale factor; with a factor of 1.5 the control becomes 982 by 438.
            InitializeComponent();
            float sf = Theme.Constants.ScaleFactor();
            Size = new Size((int)(Width * sf), (int)(Height * sf));
            InitializeComponentProgrammatically();



        }

        /// <summary>
        /// Builds the chart and the zoom buttons in code instead of in the designer file.
        /// </summary>
        private void InitializeComponentProgrammatically()
        {
            _zoomOutButton = new ImageButtonControl();

            _zoomInButton = new ImageButtonControl();

            ChartArea chartArea = new ChartArea();
            Legend legend = new Legend();
            Title GenericGraphTitle = new Title();
            _graphChart = new Chart();
            ((System.ComponentModel.ISupportInitialize)(_graphChart)).BeginInit();
            // BeginInit and SuspendLayout batch the chart and layout setup until EndInit and
            // ResumeLayout below.
            this.SuspendLayout();



            // A provisional position; PlaceZoomButtons later moves both buttons to the top right
            // corner of the plot area.
            this._zoomOutButton.Location = new System.Drawing.Point(750, 2);
            this._zoomOutButton.Name = "zoomOutButton";
            this._zoomOutButton.Size = new System.Drawing.Size(30, 30);
            this._zoomOutButton.Text = "Zoom Out";
            this._zoomOutButton.ButtonBitmap = Resources.ZoomOut;
            this._zoomOutButton.Click += new System.EventHandler(this._zoomOutButton_Click);
            this._zoomOutButton.Visible = false;
            // The buttons are added before the chart, so they have lower child indexes and are
            // drawn on top of the docked chart.
            this.Controls.Add(this._zoomOutButton);
            this._zoomInButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._zoomInButton.Location = new System.Drawing.Point(65, 2);
            this._zoomInButton.Name = "zoomInButton";
            this._zoomInButton.Size = new System.Drawing.Size(30, 30);
            this._zoomInButton.Text = "Zoom In";
            this._zoomInButton.ButtonBitmap = Resources.ZoomIn;
            this._zoomInButton.Click += new System.EventHandler(this._zoomInButton_Click);
            this._zoomInButton.Visible = false;
            this.Controls.Add(this._zoomInButton);

            // chart title
            GenericGraphTitle.Font = new Font("Aeonik Light", 13.0F);
            // The title text here is only a default; UpdateProperty replaces it with the view
            // model's Label.
            GenericGraphTitle.ForeColor = Theme.Constants.DTMEnabledForeColor;

            GenericGraphTitle.Text = "GenericGraph title";
            GenericGraphTitle.Alignment = ContentAlignment.TopLeft;
            // Inserted at index Constants.ChartTitle so UpdateProperty finds it at the same index.
            _graphChart.Titles.Insert(Constants.ChartTitle, GenericGraphTitle);

            // InitZoom is called before the area joins the chart, so its settings are in place
            // when the chart first draws.
            chartArea.InitZoom();

            // add chart
            chartArea.Name = _chartAreaName;
            // Series created later refer to this area by its name, not by its index.
            _graphChart.ChartAreas.Add(chartArea);
            // add legend
            legend.Name = "legendCommon";
            // With the table style and bottom docking, legend entries are arranged in rows and
            // columns below the plot.
            legend.LegendStyle = LegendStyle.Table;
            legend.TableStyle = LegendTableStyle.Auto;
            legend.Alignment = System.Drawing.StringAlignment.Center;
            legend.Docking = Docking.Bottom;
            _graphChart.Legends.Add(legend);
            this._graphChart.Location = new System.Drawing.Point(0, 0);
            this._graphChart.Name = "GenericGraphChart";
            this._graphChart.Dock = DockStyle.Fill;
            this._graphChart.TabIndex = 0;
            this._graphChart.Text = "GenericGraphChart";
            // Zooming with the mouse raises AxisViewChanged; the handler places and shows the
            // zoom-out button and recomputes label decimals.
            this._graphChart.AxisViewChanged += new System.EventHandler<System.Windows.Forms.DataVisualization.Charting.ViewEventArgs>(this._GenericGraphChart_AxisViewChanged);
            this._graphChart.SelectionRangeChanged += new System.EventHandler<System.Windows.Forms.DataVisualization.Charting.CursorEventArgs>(this._GenericGraphChart_SelectionRangeChanged);
            this._graphChart.Customize += new System.EventHandler(this._GenericGraphChart_Customize);
            // Every axis label passes through _graphChart_FormatNumber, which reads the Format set
            // by AdjustAxisDecimals.
            this._graphChart.FormatNumber += new System.EventHandler<FormatNumberEventArgs>(this._graphChart_FormatNumber);

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            // This sets the client size to 655 by 262, which overrides the scaled size set in the
            // constructor.
            this.ClientSize = new System.Drawing.Size(655, 262);
            this.Controls.Add(_graphChart);
            // Keeps the control from shrinking below 200 by 130 when the view model's Width and
            // Height are applied.
            this.MinimumSize = new Size(200, 130);
            this.Name = "GenericGraphUi";
            this.Text = "GenericGraphUi";
            ((System.ComponentModel.ISupportInitialize)(_graphChart)).EndInit();
            this.ResumeLayout(false);
            // InitializeGrid runs after EndInit and ResumeLayout, once the area is part of the
            // finished chart.
            chartArea.InitializeGrid();

            // ScaleChart is virtual, so a derived class can choose whether the axes start from
            // zero; the zoom handlers read that choice back through IsStartedFromZero.
            this.ScaleChart(chartArea);
        }

        /// <summary>
        /// For example, with a Format of "N2", 3.14159 is shown as 3.14.
        /// </summary>
        private void _graphChart_FormatNumber(object sender, System.Windows.Forms.DataVisualization.Charting.FormatNumberEventArgs e)
        {
            // Infinite or NaN values print as empty labels instead of symbols; all other values
            // use the label format set by AdjustAxisDecimals, or two decimals when none is set.
            if (double.IsInfinity(e.Value) || double.IsNaN(e.Value))
            {
                e.LocalizedValue = "";
            }
            else
            {
                // With no format set, 2.5 is printed as "2.50".
                e.LocalizedValue = e.Value.ToString(string.IsNullOrEmpty(e.Format) ? "0.00" : e.Format);
            }
        }
        #endregion
        #region Event handlers
        /// <summary>
        /// Registered only when the view model's Anchor is set, so the graph fills the parent view
        /// minus the margins; for example, a view of 800 by 600 with LocationY 100 gives a graph of
        /// 770 by 480.
        /// </summary>
        private void GenericGraphUi_Resize(object sender, EventArgs e)
        {
            Width = (ApplicationView as GenericApplicationView).Width - _rightMargin;
            Height = (ApplicationView as GenericApplicationView).Height - _viewModel.LocationY - _bottomMargin;
        }

        /// <summary>
        /// An empty hook for derived classes, called on each chart Customize event.
        /// </summary>
        protected virtual void _GenericGraphChart_Customize(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// A zoomed Y axis is reset first; only an unzoomed axis is stretched to ExtendedZoomYMax,
        /// and then the zoom-in button takes the place of the zoom-out button.
        /// </summary>
        private void _zoomOutButton_Click(object sender, EventArgs e)
        {
            if (_graphChart.ChartAreas[0].AxisY.ScaleView.IsZoomed)
            {
                ResetZoom();
            }
            else if (_isExtendedZoomAllowed)
            {
                foreach (ChartArea chartArea in _graphChart.ChartAreas)
                {
                    chartArea.AxisY.Maximum = _viewModel.ExtendedZoomYMax;
                    // The minimum becomes 0 when the axis starts from zero and NaN otherwise; NaN
                    // lets the chart choose it.
                    chartArea.AxisY.Minimum = chartArea.AxisY.IsStartedFromZero ? 0 : double.NaN;
                    chartArea.AxisY.ScaleView.Zoom(chartArea.AxisY.Minimum, chartArea.AxisY.Maximum);
                }
                _zoomInButton.Visible = true;
                _zoomOutButton.Visible = false;
            }
        }

        /// <summary>
        /// Undoes zoom in every area, clears the cursor selections, recomputes label decimals and
        /// asks for a snapshot of the result.
        /// </summary>
        private void ResetZoom()
        {
            foreach (ChartArea chartArea in _graphChart.ChartAreas)
            {
                // ZoomReset(0) clears the whole zoom history, not only the last step.
                chartArea.AxisX.ScaleView.ZoomReset(0);
                chartArea.AxisY.ScaleView.ZoomReset(0);
                chartArea.CursorX.SelectionEnd = double.NaN;
                chartArea.CursorX.SelectionStart = double.NaN;
                chartArea.CursorY.SelectionEnd = double.NaN;
                chartArea.CursorY.SelectionStart = double.NaN;
                // The formats are cleared before AdjustAxisDecimals runs, so an axis whose view
                // range is NaN ends up with no format and _graphChart_FormatNumber falls back to
                // two decimals.
                chartArea.AxisY.LabelStyle.Format = "";
                chartArea.AxisX.LabelStyle.Format = "";
                AdjustAxisDecimals(chartArea.AxisX);
                AdjustAxisDecimals(chartArea.AxisY);
            }
            // Zoom-out stays available while the view maximum is below ExtendedZoomYMax; for
            // example, a view maximum of 80 with an extended maximum of 100 shows it, while a view
            // maximum of 100 shows zoom-in instead.
            _zoomOutButton.Visible = _isExtendedZoomAllowed && (double.IsNaN(_graphChart.ChartAreas[0].AxisY.ScaleView.ViewMaximum) || 
                double.IsNaN(_viewModel.ExtendedZoomYMax) || _graphChart.ChartAreas[0].AxisY.ScaleView.ViewMaximum < _viewModel.ExtendedZoomYMax);
            _zoomInButton.Visible = _isExtendedZoomAllowed && !_zoomOutButton.Visible;
            // save scaled image
            _viewModel.SaveImage = true;
            // Sending "SaveImage" makes UpdateProperty write the rescaled chart to disk if a path
            // and file name are set.
            UpdateProperty("SaveImage");
        }

        /// <summary>
        /// Returns the Y axis to the automatic maximum; ResetZoom then decides again which button
        /// to show.
        /// </summary>
        private void _zoomInButton_Click(object sender, EventArgs e)
        {
            _zoomInButton.Visible = false;
            foreach (ChartArea chartArea in _graphChart.ChartAreas)
            {
                chartArea.AxisY.Maximum = double.NaN;
                chartArea.AxisY.Minimum = chartArea.AxisY.IsStartedFromZero ? 0 : double.NaN;
            }
            ResetZoom();
        }

        private void _GenericGraphChart_SelectionRangeChanged(object sender, CursorEventArgs args)
        {
            // save scaled image
            _viewModel.SaveImage = true; UpdateProperty("SaveImage");
        }

        /// <summary>
        /// Fires after a mouse zoom or scroll, so the zoom-out button is always shown here, even
        /// when extended zoom is off.
        /// </summary>
        private void _GenericGraphChart_AxisViewChanged(object sender, ViewEventArgs e)
        {
            ChartArea chartArea = _graphChart.ChartAreas[_chartAreaName];
            PlaceZoomButtons();
            _zoomOutButton.Visible = true;
            AdjustAxisDecimals(chartArea.AxisX);
            AdjustAxisDecimals(chartArea.AxisY);
        }

        /// <summary>
        /// Puts both buttons at the top right of the inner plot area, using the chart's percentage
        /// positions.
        /// </summary>
        private void PlaceZoomButtons()
        {
            ChartArea chartArea = _graphChart.ChartAreas[_chartAreaName];
            // Position and InnerPlotPosition are percentages; for example, a 655 pixel chart with
            // both right edges at 100 and 90 gives 655 * 1.0 * 0.9 = 589.5, rounded to 590, minus
            // the 30 pixel button width = 560.
            int x = _graphChart.Location.X + Convert.ToInt32(_graphChart.Width * (chartArea.Position.Right / 100) * (chartArea.InnerPlotPosition.Right / 100 )) - _zoomOutButton.Width;
            // Integer math: with a 262 pixel chart and an area top of 5 percent, (13 - 30) / 2
            // gives -8, which the next line raises to 2.
            int y = (_graphChart.Location.Y + Convert.ToInt32(_graphChart.Height * chartArea.Position.Y / 100) - _zoomOutButton.Height) / 2;
            if (y < 2) y = 2;
            Point p = new Point(x, y);
            // The location is written only when it changes, which avoids needless relayouts.
            if (_zoomOutButton.Location != p)
            {
                _zoomOutButton.Location = p;
                _zoomInButton.Location = p;
            }
        }
        #endregion
        #region updatePlot
        /// <summary>
        /// Picks the fewest decimals that give about five distinct label steps: a range of 0.3
        /// gives 0.06 per step, 1 and 0.1 are larger, 0.01 is not, so the format is "N2"; a range
        /// of 50 gives "N0".
        /// </summary>
        private void AdjustAxisDecimals(Axis axis)
        {
            double range = axis.ScaleView.ViewMaximum - axis.ScaleView.ViewMinimum;
            // A view with NaN bounds leaves the current format as it is.
            if (!double.IsNaN(range))
            {
                int dec = 0;
                while (Math.Pow(10, -dec) > range / 5) { ++dec; };
                axis.LabelStyle.Format = "N" + dec;
            }
        }

        /// <summary>
        /// attach gui element to view model element and DTM
        /// </summary>
        /// <param name="viewModelElement"></param>
        public void AttachViewModelElement(GenericGraphViewModel viewModelElement)
        {
            // Releasing first drops the old handlers, so attaching twice never subscribes twice.
            ReleaseViewModelElement();
            _viewModel = viewModelElement;
            _viewModel.PropertyChanged += HandleViewModelPropertyChanged;
            if (_viewModel.Anchor && ApplicationView as GenericApplicationView != null)
            {
                (ApplicationView as GenericApplicationView).Resize += GenericGraphUi_Resize;
            }
            // A null name makes UpdateProperty apply every property at once.
            UpdateProperty(null);
        }

        private void HandleViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateProperty(e.PropertyName);
        }

        /// <summary>
        /// A null or empty name means apply all; "SaveImage" is handled only when named, so a full
        /// update never writes a file.
        /// </summary>
        protected virtual void UpdateProperty(string propertyName)
        {
            bool all = String.IsNullOrEmpty(propertyName);
            if (all || propertyName == "Label")
            {
                _graphChart.Titles[Constants.ChartTitle].Text = _viewModel.Label;
            }
            if (all || propertyName == "Width")
            {
                Width = _viewModel.Width;
            }
            if (all || propertyName == "Height")
            {
                Height = _viewModel.Height;
            }
            // A null XLabel leaves the current axis title, even on a full update.
            if (_viewModel.XLabel != null)
            {
                if (all || propertyName == "XLabel")
                {
                    _graphChart.ChartAreas[_chartAreaName].AxisX.Title = _viewModel.XLabel;
                }
            }
            if (_viewModel.XColumns != null)
            {
                if (all || propertyName == "XColumns")
                {
                    // StringSplitOptions.None keeps empty entries, so "a;b;;c" gives four columns,
                    // one of them empty.
                    List<string> columns = _viewModel.XColumns.Split(new string[] { ";" }, StringSplitOptions.None).ToList();
                    foreach (ChartArea chartArea in _graphChart.ChartAreas)
                    {
                        chartArea.InitializeXScale(columns);
                    }
                }
            }
            if (all || propertyName == "XMax")
            {
                // A positive XMax fixes the X axis from 0 to XMax; zero or less returns both
                // bounds to NaN, so the chart scales them from the data.
                if (_viewModel.XMax > 0)
                {
                    _graphChart.ChartAreas[_chartAreaName].AxisX.Maximum = _viewModel.XMax;
                    _graphChart.ChartAreas[_chartAreaName].AxisX.Minimum = 0;
                    _graphChart.ChartAreas[_chartAreaName].AxisX.IsStartedFromZero = true;
                }
                else
                {
                    _graphChart.ChartAreas[_chartAreaName].AxisX.Maximum = double.NaN;
                    _graphChart.ChartAreas[_chartAreaName].AxisX.Minimum = double.NaN;
                    _graphChart.ChartAreas[_chartAreaName].AxisX.IsStartedFromZero = false;
                }
            }
            if (propertyName == "SaveImage" && _viewModel.SaveImage && _viewModel.ImagePath != null && _viewModel.ImageFileName != null)
            {
                // The flag is cleared before the file is written, so any later call for
                // "SaveImage" finds it false and writes nothing.
                _viewModel.SaveImage = false;
                MemoryStream memoryStream = new MemoryStream();
                // The chart is rendered to a bitmap in memory so it can be shrunk before it is
                // saved.
                _graphChart.SaveImage(memoryStream, System.Drawing.Imaging.ImageFormat.Bmp);
                using (var bNative = new Bitmap(memoryStream))
                {
                    using (Bitmap resized = ResizeReportImage(bNative))
                    {
                        // The file is always written as PNG, whatever extension ImageFileName has.
                        resized.Save(_viewModel.ImagePath + @"\" + _viewModel.ImageFileName, System.Drawing.Imaging.ImageFormat.Png);
                    }
                }
            }
            if (_viewModel.GraphData != null && (propertyName == "GraphSeries" || all))
            {
                // Makes the chart's series match GraphData by Tag before data is bound to them by
                // name.
                EnsureAllSeriesExist();
                foreach (Series series in _graphChart.Series)
                {
                    if (_viewModel.GraphData.Keys.Contains(series.Name))
                    {
                        try
                        {
                            // A series whose values can't be bound is left without an error;
                            // AdaptChart runs only if the series then holds points.
                            series.Points.DataBindXY(_viewModel.GraphData[series.Name].XValues, new System.Collections.IEnumerable[] { _viewModel.GraphData[series.Name].YValues });
                        }
                        catch (InvalidOperationException) { }
                        catch (ArgumentOutOfRangeException) { }
                        if (series.Points.Count > 0)
                        {
                            AdaptChart();
                        }

                    }
                }
            }
        }

        public GenericGraphViewModel ViewModelElement
        {
            get { return _viewModel; }
        }

        public void ReleaseViewModelElement()
        {
            if (_viewModel != null)
            {
                if (_viewModel.Anchor && ApplicationView as GenericApplicationView != null)
                {
                    (ApplicationView as GenericApplicationView).Resize -= GenericGraphUi_Resize;
                }
                _viewModel.PropertyChanged -= HandleViewModelPropertyChanged;
                _viewModel = null;
            }
        }

        /// <summary>
        /// The first GraphData entry's YUnit becomes the primary Y title when its series is on the
        /// common area; each series with another non-empty unit moves to the secondary axis, drawn
        /// in the series' color, while the others get their label decimals recomputed.
        /// </summary>
        protected virtual void AdaptChart()
        {
            ChartArea commonChartArea;
            GenericGraphSeries gs = _viewModel.GraphData.Values.First();
            string tag = gs.Tag;
            Series series = _graphChart.Series.FindByName(tag);
            if (series != null && series.ChartArea == _chartAreaName)
            {
                _graphChart.ChartAreas[_chartAreaName].AxisY.Title = _viewModel.GraphData.Values.First().YUnit;

            }
            foreach (Series ser in _graphChart.Series)
            {
                commonChartArea = _graphChart.ChartAreas[ser.ChartArea];
                // For example, with "bar" first and "°C" second, the "°C" series goes to AxisY2;
                // with several other units, the last one processed sets the single AxisY2 title.
                if (_viewModel.GraphData[ser.Name].YUnit.Length > 0 &&
                    commonChartArea.AxisY.Title != _viewModel.GraphData[ser.Name].YUnit)
                {
                    commonChartArea.AxisY2.Title = _viewModel.GraphData[ser.Name].YUnit;
                    commonChartArea.AxisY2.TitleForeColor = ser.Color;
                    commonChartArea.AxisY2.MajorGrid.Enabled = false;
                    ser.YAxisType = AxisType.Secondary;
                    commonChartArea.AxisY2.LabelStyle.ForeColor = commonChartArea.AxisY2.TitleForeColor;
                    commonChartArea.AxisY2.MajorTickMark.LineColor = Theme.Constants.MimelixDarkGray;
                    commonChartArea.AxisY2.LineColor = Theme.Constants.MimelixDarkGray;
                }
                else
                {
                    this.AdjustAxisDecimals(commonChartArea.AxisX);
                    this.AdjustAxisDecimals(commonChartArea.AxisY);
                }
            }
        }

        /// <summary>
        /// Removes chart series whose name matches no Tag, adds a line series for each new Tag and
        /// refreshes legend text for all of them.
        /// </summary>
        private void EnsureAllSeriesExist()
        {
            // ToList copies the matches first, so series can be removed without changing the
            // collection being enumerated.
            foreach (Series series in _graphChart.Series.Where(s => !_viewModel.GraphData.Values.Any(g => g.Tag == s.Name)).ToList())
            {
                _graphChart.Series.Remove(series);
            }
            foreach (GenericGraphSeries graphSeries in _viewModel.GraphData.Values)
            {
                var matchingSeries = _graphChart.Series.Where(s => s.Name == graphSeries.Tag);
                Series series;
                if (matchingSeries.Count() == 0)
                {
                    series = new Series();
                    series.ChartArea = _chartAreaName;
                    series.Legend = "legendCommon";
                    series.Name = graphSeries.Tag;
                    // The color depends on how many series exist at that moment, so removing
                    // series can give two series the same color.
                    series.Color = _lineColors[_graphChart.Series.Count % _lineColors.Count];
                    series.ToolTip = graphSeries.XUnit.Length > 0 ? "#VALX{N2} " + graphSeries.XUnit + ", #VALY{N2} " + graphSeries.YUnit :
                                                                    series.ToolTip = "#VALY{N2} " + graphSeries.YUnit;
                    series.ChartType = SeriesChartType.Line;
                    _graphChart.Series.Add(series);
                }
                else
                {
                    series = matchingSeries.First();
                }
                // The legend text is refreshed even for series that already exist, so changed
                // labels show up.
                series.LegendText = graphSeries.Label;
                // CustomizeSeries lets a derived class restyle every series after it is created or
                // found.
                CustomizeSeries(series);
            }
            // With no data series left, each chart area gets one hidden series holding a single
            // empty point.
            if (_graphChart.Series.Count == 0)
            {
                foreach (ChartArea chartArea in _graphChart.ChartAreas)
                {
                    Series series = new Series();
                    series.Points.AddXY(System.DBNull.Value, System.DBNull.Value);
                    series.ChartArea = chartArea.Name;
                    series.IsVisibleInLegend = false;
                    _graphChart.Series.Add(series);
                }
            }
            // Extended zoom is allowed only when ExtendedZoomYMax is a number.
            AllowExtendedZoom(!double.IsNaN(ViewModelElement.ExtendedZoomYMax));
        }

        /// <summary>
        /// Maps the file name's ending to a chart image format, and uses PNG for any other ending;
        /// the check is case-sensitive, so "BMP" also gives PNG.
        /// </summary>
        private ChartImageFormat GetImageFormat(string fileName)
        {
            ChartImageFormat imageFormat = ChartImageFormat.Png;
            if (fileName.EndsWith("bmp"))
            {
                imageFormat = ChartImageFormat.Bmp;
            }
            else if (fileName.EndsWith("jpg"))
            {
                imageFormat = ChartImageFormat.Jpeg;
            }
            else if (fileName.EndsWith("emf"))
            {
                imageFormat = ChartImageFormat.Emf;
            }
            else if (fileName.EndsWith("gif"))
            {
                imageFormat = ChartImageFormat.Gif;
            }
            else if (fileName.EndsWith("png"))
            {
                imageFormat = ChartImageFormat.Png;
            }
            else if (fileName.EndsWith("tif"))
            {
                imageFormat = ChartImageFormat.Tiff;
            }
            return imageFormat;
        }

        /// <summary>
        /// Records whether extended zoom may be used, places the buttons and shows zoom-out only
        /// when the button sits at a positive X and the current Y view ends below ExtendedZoomYMax.
        /// </summary>
        protected void AllowExtendedZoom(bool canExtend)
        {
            _isExtendedZoomAllowed = canExtend;
            PlaceZoomButtons();
            _zoomOutButton.Visible = canExtend && _zoomOutButton.Location.X > 0 && !double.IsNaN(ViewModelElement.ExtendedZoomYMax) &&
                _graphChart.ChartAreas[0].AxisY.ScaleView.ViewMaximum < _viewModel.ExtendedZoomYMax;
        }

        protected virtual void CustomizeSeries(Series s)
        {

        }
        /// <summary>
        /// By default neither axis is forced to start at zero; the zoom handlers then use NaN, not
        /// 0, as the Y minimum.
        /// </summary>
        protected virtual void ScaleChart(ChartArea c)
        {
            c.AxisX.IsStartedFromZero = false;
            c.AxisY.IsStartedFromZero = false;
        }
        #endregion
        #region DesignerFunctions
        /// <summary>
        /// A negative AutoScrollPosition on the parent view means its content has been scrolled
        /// right or down.
        /// </summary>
        protected bool IsScrolled()
        {
            if (this.ApplicationView != null)
            {
                var cParent = this.ApplicationView as GenericApplicationView;
                if (cParent != null)
                {
                    if (cParent.AutoScrollPosition.X < 0 ||
                        cParent.AutoScrollPosition.Y < 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);

            // Only a control still at the origin takes the view model's LocationX and LocationY,
            // and only while the parent is not scrolled; once moved, layout passes leave it where
            // it is.
            if (Location.Equals(new Point(0, 0)) && _viewModel != null && !IsScrolled())
            {
                Location = new Point(_viewModel.LocationX, _viewModel.LocationY);
            }
        }

        /// <summary>
        /// Shrinks the image to fit 660 pixels on each side, keeping the aspect ratio: 1000 by 400
        /// becomes 660 by 264, and 500 by 900 becomes 366 by 660.
        /// </summary>
        private Bitmap ResizeReportImage(Bitmap bmp)
        {
            int newWidth = bmp.Width;
            int newHeight = bmp.Height;
            if (newWidth > 660)
            {
                newWidth = 660;
                newHeight = bmp.Height * 660 / bmp.Width;
            }
            if (newHeight > 660)
            {
                newWidth = bmp.Width * 660 / bmp.Height;
                newHeight = 660;
            }

            if (newWidth != bmp.Width || newHeight != bmp.Height)
            {
                return ResizeImage(bmp, newWidth, newHeight);
            }
            // An image already within the limits is returned as it is, not copied.
            return bmp;
        }

        /// <summary>
        /// Resize the image to the specified width and height.
        /// </summary>
        /// <param name="image">The image to resize.</param>
        /// <param name="width">The width to resize to.</param>
        /// <param name="height">The height to resize to.</param>
        /// <returns>The resized image.</returns>
        public static Bitmap ResizeImage(Image image, int width, int height)
        {
            // The copy keeps the source's pixel format and resolution, so only its pixel size
            // changes.
            var destImage = new Bitmap(width, height, image.PixelFormat);

            destImage.SetResolution(image.HorizontalResolution, image.VerticalResolution);

            using (var graphics = Graphics.FromImage(destImage))
            {
                graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                int inflate = 1;
                // The source is drawn starting one pixel above and left of the target and one
                // pixel larger, so its outermost pixels fall just outside the new image.
                graphics.DrawImage(image, -inflate, -inflate, destImage.Width + inflate, destImage.Height + inflate);
            }

            return destImage;
        }
        #endregion
    }
}
