/*
 * A WinForms user control that draws a view model's series in one chart area, with a title, a
 * legend docked on the right, X and Y cursors for drag-to-zoom selection, and two image buttons
 * for zooming in and out. The constructor builds the controls. AttachViewModelElement then
 * subscribes to the view model's PropertyChanged and applies every property once. Each later
 * change is routed by name through UpdateProperty. UpdateProperty retitles or resizes the control,
 * sets axis limits, rebuilds series through EnsureAllSeriesExist and AdaptChart, or writes the
 * chart to a PNG file when SaveImage is raised. The zoom handlers, the AxisViewChanged handler and
 * ResetZoom share state through _isExtendedZoomAllowed and the visibility of the two buttons, and
 * derived classes change details through the virtual hooks.
 */
using System;
using System.Windows.Forms;
using SydaRio.DtmManager.DtmUi.ViewModel;
using SydaRio.DtmManager.DtmUi.WinFormsControls;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms.DataVisualization.Charting;
using System.Linq;
using System.IO;
using SolviZa.Theme;
using SolviZa.Properties;
using Color = System.Drawing.Color;

namespace SolviZa.DiagnosisUI.GenericGraphControl
{
    /// <summary>
    /// Derived graphs can bind a more specific view model and still reuse this chart setup.
    /// TViewModel must derive from GenericGraphViewModel, whose members are read throughout.
    /// </summary>
    public class GenericGraphUi<TViewModel> : FdtControl, IDtmUiArea<TViewModel> where TViewModel : GenericGraphViewModel
    {
        #region protected and private and public fields
        /// <summary>
        /// Null until AttachViewModelElement runs and again after ReleaseViewModelElement.
        /// UpdateProperty, ResizeGraph and the zoom handlers read it directly, so they need a model
        /// to be attached.
        /// </summary>
        protected TViewModel _viewModel;
        protected Chart _graphChart;
        internal Chart GraphChart { get { return _graphChart; } }
        /// <summary>
        /// The area is looked up by name on every access. ChartAreas[0], used by the zoom code, is
        /// the same area because it is the first one added in InitializeComponentProgrammatically.
        /// </summary>
        internal ChartArea CommonChartArea { get { return _graphChart.ChartAreas[_chartAreaName]; } }

        private static class Constants
        {
            /// <summary>
            /// Index of the title inserted at construction. UpdateProperty writes the view model's
            /// Label into it.
            /// </summary>
            public const int ChartTitle = 0;
        }

        /// <summary>
        /// Both margins are subtracted from the host view's size in ResizeGraph.
        /// </summary>
        protected ushort _bottomMargin = 20;
        protected ushort _rightMargin = 30;
        /// <summary>
        /// Set by AllowExtendedZoom when ExtendedZoomYMax is a number. It gates the extended path
        /// of the zoom-out handler and the button visibility computed in ResetZoom.
        /// </summary>
        protected bool _isExtendedZoomAllowed = false;
        /// <summary>
        /// The first colour is built without an alpha argument, and FromArgb with three arguments
        /// gives full opacity, so all four entries are opaque.
        /// </summary>
        private List<Color> _lineColors = new List<Color>() { Color.FromArgb(233, 20, 0), Color.FromArgb(255, 0, 200, 255), Color.FromArgb(255, SolviZa.Theme.Constants.MimelixBrightOrange), Color.FromArgb(255, 84, 185, 17) };

        private const int _alpha = 255;
        private const string _chartAreaName = "chartAreaCommon";
        private ImageButtonControl _zoomOutButton;
        private ImageButtonControl _zoomInButton; 

        #endregion
        #region C-tors
        
        /// <summary>
        /// The designer size from InitializeComponent is multiplied by the theme scale factor, and
        /// the int casts truncate. For example, 655x292 at a factor of 1.5 becomes 982x438.
        /// </summary>
        public GenericGraphUi()
        {
            InitializeComponent();
            var scale = SolviZa.Theme.Constants.ScaleFactor();
            Size = new Size((int)(Width * scale), (int)(Height * scale));
            InitializeComponentProgrammatically();
        }

        /// <summary>
        /// InitZoom must run after the area is added, because CommonChartArea finds the area by
        /// name. InitializeGrid and ScaleChart run last, after EndInit. Both zoom buttons start
        /// hidden until a zoom or AllowExtendedZoom shows them.
        /// </summary>
        private void InitializeComponentProgrammatically()
        {
            _zoomOutButton = new ImageButtonControl();
            _zoomInButton = new ImageButtonControl();

            _graphChart = new Chart();

            ((System.ComponentModel.ISupportInitialize)_graphChart).BeginInit();
            // Paired with EndInit and ResumeLayout(false) at the end, so the many property changes
            // below are applied as one batch.
            this.SuspendLayout();
            // 
            // _zoomOutButton
            // 
            this._zoomOutButton.Location = new System.Drawing.Point(750, 2);
            this._zoomOutButton.Name = "zoomOutButton";
            this._zoomOutButton.Size = new System.Drawing.Size(30, 30);
            this._zoomOutButton.Text = "Zoom Out";
            this._zoomOutButton.ButtonBitmap = Resources.ZoomOut;
            this._zoomOutButton.Click += new System.EventHandler(this._zoomOutButton_Click);
            this._zoomOutButton.Visible = false;
            // The buttons are added before the chart. In WinForms, controls added earlier sit
            // higher in the z-order, so the buttons stay on top of the chart that fills the
            // control.
            this.Controls.Add(this._zoomOutButton);
            // 
            // _zoomInButton
            // 
            this._zoomInButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._zoomInButton.Location = new System.Drawing.Point(65, 2);
            this._zoomInButton.Name = "zoomInButton";
            this._zoomInButton.Size = new System.Drawing.Size(30, 30);
            this._zoomInButton.Text = "Zoom In";
            this._zoomInButton.ButtonBitmap = Resources.ZoomIn;
            this._zoomInButton.Click += new System.EventHandler(this._zoomInButton_Click);
            this._zoomInButton.Visible = false;
            this.Controls.Add(this._zoomInButton);

            Title title = new Title()
            {
                Font = new Font("Maven Pro Light", 13),
                ForeColor = SolviZa.Theme.Constants.DTMEnabledForeColor,
                Text = "GenericGraph title",
                Alignment = ContentAlignment.TopLeft
            };
            // Inserted at index 0 so that Constants.ChartTitle addresses it.
            _graphChart.Titles.Insert(Constants.ChartTitle, title);

            ChartArea chartArea = new ChartArea();
            chartArea.Name = _chartAreaName;
            _graphChart.ChartAreas.Add(chartArea);

            InitZoom();

            Legend legend = new Legend();
            legend.Name = "legendCommon";
            legend.LegendStyle = LegendStyle.Table;
            legend.TableStyle = LegendTableStyle.Auto;
            legend.Alignment = StringAlignment.Center;
            legend.Docking = Docking.Right;
            _graphChart.Legends.Add(legend);

            // 
            // generateGraphChart
            // 

            _graphChart.Location = new Point(0, 0);
            _graphChart.Name = "GenericGraphChart";
            _graphChart.Dock = DockStyle.Fill;
            _graphChart.TabIndex = 0;
            _graphChart.Text = "GenericGraphChart";
            // AxisViewChanged fires when the user zooms or scrolls an axis. SelectionRangeChanged
            // only requests an image save.
            _graphChart.AxisViewChanged += _GenericGraphChart_AxisViewChanged;
            _graphChart.SelectionRangeChanged += _GenericGraphChart_SelectionRangeChanged;
            _graphChart.Customize += new EventHandler(_GenericGraphChart_Customize);
            _graphChart.FormatNumber += new EventHandler<FormatNumberEventArgs>(FormatGraphValue);

            // 
            // FormGenericGraph
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            // These values set the control's size again, after the scaled size assigned in the
            // constructor.
            this.ClientSize = new System.Drawing.Size(655, 262);
            this.Controls.Add(_graphChart);
            // WinForms clamps Size to MinimumSize, so neither ResizeGraph nor the view model's
            // Width and Height can shrink the control below 200x130.
            this.MinimumSize = new System.Drawing.Size(200, 130);
            this.Name = "GenericGraphUi";
            this.Text = "GenericGraphUi";
            ((System.ComponentModel.ISupportInitialize)_graphChart).EndInit();
            this.ResumeLayout(false);

            // These virtual hooks run from the base constructor, so a derived override runs before
            // the derived constructor body.
            InitializeGrid();
            ScaleChart();
        }
        #endregion
        #region protected Methods

        /// <summary>
        /// Infinite and NaN values get an empty label. Other values use the label's own format, or
        /// "0.00" when it is empty, in the current culture. For example, 3.14159 with no format
        /// gives "3.14", and with "N1" gives "3.1".
        /// </summary>
        protected virtual void FormatGraphValue(object sender, System.Windows.Forms.DataVisualization.Charting.FormatNumberEventArgs e)
        {
            if (double.IsInfinity(e.Value) || double.IsNaN(e.Value))
            {
                e.LocalizedValue = "";
            }
            else
            {
                e.LocalizedValue = e.Value.ToString(string.IsNullOrEmpty(e.Format) ? "0.00" : e.Format);
            }
        }

        /// <summary>
        /// Subscribed only when the view model's Anchor is set. The control fills the host view
        /// minus the margins. For example, a 1000x700 host with LocationY 100 gives width
        /// 1000-30=970 and height 700-100-20=580.
        /// </summary>
        protected virtual void ResizeGraph(object sender, EventArgs e)
        {
            Width = ((GenericApplicationView)ApplicationView).Width - _rightMargin;
            Height = ((GenericApplicationView)ApplicationView).Height - _viewModel.LocationY - _bottomMargin;
        }

        /// <summary>
        /// Empty hook, wired to the chart's Customize event for derived classes.
        /// </summary>
        protected virtual void _GenericGraphChart_Customize(object sender, EventArgs e) { }

        /// <summary>
        /// A zoomed Y view is reset first. Only when Y is not zoomed and extended zoom is allowed
        /// does the Y range widen to ExtendedZoomYMax, after which the zoom-in button replaces the
        /// zoom-out button.
        /// </summary>
        private void _zoomOutButton_Click(object sender, EventArgs e)
        {
            if (_graphChart.ChartAreas[0].AxisY.ScaleView.IsZoomed)
            {
                ResetZoom();
            }
            else if (_isExtendedZoomAllowed)
            {
                CommonChartArea.AxisY.Maximum = _viewModel.ExtendedZoomYMax;
                // A NaN Minimum lets the chart compute the lower limit automatically. ScaleChart
                // clears IsStartedFromZero, so the base class takes the NaN branch.
                CommonChartArea.AxisY.Minimum = (CommonChartArea.AxisY.IsStartedFromZero) ? 0 : double.NaN;
                CommonChartArea.AxisY.ScaleView.Zoom(CommonChartArea.AxisY.Minimum, CommonChartArea.AxisY.Maximum);
                _zoomInButton.Visible = true;
                _zoomOutButton.Visible = false;
            }
        }

        /// <summary>
        /// ZoomReset(0) removes every stored zoom level on both axes, and the cursor selections are
        /// cleared. The label formats are emptied and then recomputed by AdjustAxisDecimals from
        /// the restored view range. If that range is NaN or zero, the format stays empty.
        /// </summary>
        private void ResetZoom()
        {
            CommonChartArea.AxisX.ScaleView.ZoomReset(0);
            CommonChartArea.AxisY.ScaleView.ZoomReset(0);

            CommonChartArea.CursorX.SelectionEnd = double.NaN;
            CommonChartArea.CursorX.SelectionStart = double.NaN;

            CommonChartArea.CursorY.SelectionEnd = double.NaN;
            CommonChartArea.CursorY.SelectionStart = double.NaN;
            CommonChartArea.AxisY.LabelStyle.Format = "";
            CommonChartArea.AxisX.LabelStyle.Format = "";

            AdjustAxisDecimals(CommonChartArea.AxisX);
            AdjustAxisDecimals(CommonChartArea.AxisY);

            // Zoom-out is shown only when extended zoom is allowed and the Y view still ends below
            // ExtendedZoomYMax, or when either value is NaN. For example, with extended zoom
            // allowed, a view maximum of 50 against 100 shows zoom-out. A view maximum of 100
            // shows zoom-in instead. When extended zoom is not allowed, both buttons are hidden.
            _zoomOutButton.Visible = _isExtendedZoomAllowed && (double.IsNaN(_graphChart.ChartAreas[0].AxisY.ScaleView.ViewMaximum) || double.IsNaN(_viewModel.ExtendedZoomYMax) || _graphChart.ChartAreas[0].AxisY.ScaleView.ViewMaximum < _viewModel.ExtendedZoomYMax);
            _zoomInButton.Visible = _isExtendedZoomAllowed && !_zoomOutButton.Visible;

            // The flag is set and UpdateProperty is called directly with "SaveImage". The save
            // branch there also needs ImagePath and ImageFileName to be non-null.
            _viewModel.SaveImage = true;
            UpdateProperty("SaveImage");
        }

        /// <summary>
        /// Setting Maximum to NaN returns the Y maximum to automatic, undoing the extended range.
        /// ResetZoom then recomputes which button to show.
        /// </summary>
        private void _zoomInButton_Click(object sender, EventArgs e)
        {
            _zoomInButton.Visible = false;

            CommonChartArea.AxisY.Maximum = double.NaN;
            CommonChartArea.AxisY.Minimum = (CommonChartArea.AxisY.IsStartedFromZero) ? 0 : double.NaN;

            ResetZoom();
        }

        private void _GenericGraphChart_SelectionRangeChanged(object sender, CursorEventArgs args)
        {
            _viewModel.SaveImage = true;
            UpdateProperty("SaveImage");
        }

        /// <summary>
        /// Any view change shows zoom-out, whether or not extended zoom is allowed. The button is
        /// repositioned first because the plot area can move when the axes change.
        /// </summary>
        private void _GenericGraphChart_AxisViewChanged(object sender, ViewEventArgs e)
        {
            PlaceZoomButtons();
            _zoomOutButton.Visible = true;
            AdjustAxisDecimals(CommonChartArea.AxisX);
            AdjustAxisDecimals(CommonChartArea.AxisY);
        }

        /// <summary>
        /// Chart area positions are percentages of the chart. x is the right edge of the inner plot
        /// minus the button width, and y centres the button in the band above the area, but never
        /// above 2. For example, a chart 800x400 at the origin with area Right 100, inner plot
        /// Right 90 and area Y 10 gives x=720-30=690 and y=(40-30)/2=5.
        /// </summary>
        private void PlaceZoomButtons()
        {
            int x = _graphChart.Location.X + Convert.ToInt32(_graphChart.Width * (CommonChartArea.Position.Right / 100f) * (CommonChartArea.InnerPlotPosition.Right / 100f)) - _zoomOutButton.Width;
            int y = (_graphChart.Location.Y + Convert.ToInt32(_graphChart.Height * CommonChartArea.Position.Y / 100f) - _zoomOutButton.Height) / 2;

            if (y < 2) y = 2;

            Point location = new Point(x, y);

            // Both buttons share one location and are moved only when it changes.
            if (_zoomOutButton.Location != location)
            {
                _zoomOutButton.Location = location;
                _zoomInButton.Location = location;
            }              
        }

        /// <summary>
        /// Picks the smallest decimal count d for which 10^-d is at most one fifth of the visible
        /// range. For example, a range of 0.3 gives 0.06: 1 and 0.1 are larger, 0.01 is not, so the
        /// format is N2. A range of 50 gives N0. A NaN or non-positive range leaves the format
        /// unchanged.
        /// </summary>
        protected void AdjustAxisDecimals(Axis axis)
        {
            double range = axis.ScaleView.ViewMaximum - axis.ScaleView.ViewMinimum;

            if (!double.IsNaN(range) && range > 0)
            {
                int decimals = 0;
                while (Math.Pow(10, -decimals) > range / 5)
                    decimals++;

                axis.LabelStyle.Format = "N" + decimals;
            }
        }

        /// <summary>
        /// Any earlier model is released first, so its handlers are not left attached. The host's
        /// Resize is hooked only when Anchor is set and the host is a GenericApplicationView.
        /// UpdateProperty(null) then applies every property once.
        /// </summary>
        public virtual void AttachViewModelElement(TViewModel viewModelElement)
        {
            ReleaseViewModelElement();
            _viewModel = viewModelElement;
            _viewModel.PropertyChanged += HandleViewModelPropertyChanged;
            if (_viewModel.Anchor && ApplicationView is GenericApplicationView)
            {
                ((GenericApplicationView)ApplicationView).Resize += ResizeGraph;
            }
            UpdateProperty(null);
        }

        private void HandleViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            UpdateProperty(e.PropertyName);
        }

        /// <summary>
        /// A null or empty name means a full update. Each block below checks for its own name,
        /// except the image save, which runs only when "SaveImage" is named explicitly.
        /// </summary>
        protected virtual void UpdateProperty(string propertyName)
        {
            bool all = string.IsNullOrEmpty(propertyName);
            if (all || propertyName == "Label") _graphChart.Titles[Constants.ChartTitle].Text = _viewModel.Label;
            if (all || propertyName == "Width") Width = _viewModel.Width;
            if (all || propertyName == "Height") Height = _viewModel.Height;
            // A null XLabel leaves the previous axis title in place.
            if (_viewModel.XLabel != null)
            {
                if (all || propertyName == "XLabel") CommonChartArea.AxisX.Title = _viewModel.XLabel;
            }

            if (_viewModel.XColumns != null)
            {
                if (all || propertyName == "XColumns")
                {
                    int columns = 0;
                    if (!string.IsNullOrEmpty(_viewModel.XColumns))
                    {
                        // The column count is the number of semicolons plus one, and the X axis
                        // spans it from the label offset. For example, "a;b;c" with offset 0.5
                        // gives 3 columns and an axis from 0.5 to 3.5.
                        columns = _viewModel.XColumns.Count(f => f == ';') + 1;
                        CommonChartArea.AxisX.Minimum = CommonChartArea.AxisX.LabelStyle.IntervalOffset;
                        CommonChartArea.AxisX.Maximum = columns + CommonChartArea.AxisX.LabelStyle.IntervalOffset;
                    }
                }
            }

            // On a full update these lines run after the XColumns block and replace its limits.
            if (all || propertyName == "XMin") CommonChartArea.AxisX.Minimum = _viewModel.XMin;
            if (all || propertyName == "XMax") CommonChartArea.AxisX.Maximum = _viewModel.XMax;

            if (all || propertyName == "HideLegend")
            {
                // Clearing cannot be undone here: setting HideLegend back to false re-adds
                // nothing. EnsureAllSeriesExist then finds no legend to assign to new series.
                if (_viewModel.HideLegend) GraphChart.Legends.Clear();
            }

            if (propertyName == "SaveImage" && 
                _viewModel.SaveImage &&
                _viewModel.ImagePath != null &&
                _viewModel.ImageFileName != null)
            {
                // The flag is cleared before rendering, so each request writes the file once.
                _viewModel.SaveImage = false;
                var stream = new MemoryStream();
                // The chart is rendered to PNG in memory (a BMP read back on Mono has no resolution,
                // which ResizeImage copies) and then re-encoded as PNG after scaling.
                // The file is always PNG, whatever extension ImageFileName has.
                _graphChart.SaveImage(stream, System.Drawing.Imaging.ImageFormat.Png);

                using (Bitmap bmp = new Bitmap(stream))
                {
                    using (Bitmap resizedBmp = ResizeReportImage(bmp))
                    {
                        resizedBmp.Save(
                            Path.Combine(_viewModel.ImagePath, _viewModel.ImageFileName),
                            System.Drawing.Imaging.ImageFormat.Png);
                    }
                }
            }

            if (_viewModel.GraphData !=null && ((propertyName == "GraphSeries") | all))
            {
                // Series are first synchronised with GraphData, so the loop below can bind each
                // one by name. Placeholder series for empty data have automatic names and are
                // skipped by the key check.
                EnsureAllSeriesExist();
                bool notEmpty = false;
                foreach (Series s in _graphChart.Series)
                {
                    if (_viewModel.GraphData.Keys.Contains(s.Name))
                    {
                        try
                        {
                            s.Points.DataBindXY(_viewModel.GraphData[s.Name].XValues, _viewModel.GraphData[s.Name].YValues);
                            // The X value appears in the tooltip only when XUnit is non-empty. The
                            // doubled braces in the interpolated string produce the chart keywords
                            // #VALX{N2} and #VALY{N2}, for example "#VALX{N2} s, #VALY{N2} V".
                            s.ToolTip = _viewModel.GraphData[s.Name].XUnit.Length > 0 ?
                               $"#VALX{{N2}} {_viewModel.GraphData[s.Name].XUnit}, #VALY{{N2}} {_viewModel.GraphData[s.Name].YUnit}" :
                               $"#VALY{{N2}} {_viewModel.GraphData[s.Name].YUnit}";
                        }
                        catch (InvalidOperationException)
                        { //client asked for a chart with different number of points in X,Y. Let us ignore it
                        }
                        catch (ArgumentOutOfRangeException)
                        {//client asked for a chart with different number of points in X,Y. Let us ignore it
                        }
                        // This is checked even after a caught exception, so a series that still
                        // holds points counts as non-empty.
                        if (s.Points.Count > 0) notEmpty = true;
                    }
                }
                // AdaptChart runs only when at least one bound series has points.
                if (notEmpty) AdaptChart();
            }
        }

        /// <summary>
        /// Null while no view model is attached.
        /// </summary>
        public TViewModel ViewModelElement
        {
            get { return _viewModel; }
        }

        /// <summary>
        /// Mirrors AttachViewModelElement and does nothing when no model is attached, so it can run
        /// more than once. Dispose also calls it.
        /// </summary>
        public void ReleaseViewModelElement()
        {
            if (_viewModel != null)
            {
                if (_viewModel.Anchor && ApplicationView is GenericApplicationView)
                {
                    ((GenericApplicationView)ApplicationView).Resize -= ResizeGraph;
                }
                _viewModel.PropertyChanged -= HandleViewModelPropertyChanged;
                _viewModel = null;
            }
        }

        /// <summary>
        /// The first enumerated series sets the primary Y title when it lives in the common area.
        /// Each series whose non-empty unit differs from its area's Y title moves to the secondary
        /// axis, which is titled and coloured in that series' colour. Other series only get their
        /// decimals recomputed. For example, units "V" then "A" put the second series on a
        /// secondary axis titled "A".
        /// </summary>
        protected virtual void AdaptChart()
        {
            GenericGraphSeries firstSeries = _viewModel.GraphData.Values.First();
            Series commonChartSeries = _graphChart.Series.FindByName(firstSeries.Tag);
            if (commonChartSeries != null && commonChartSeries.ChartArea == _chartAreaName)
            {
                CommonChartArea.AxisY.Title = _viewModel.GraphData.Values.First().YUnit;
            }

            foreach (Series s in _graphChart.Series)
            {
                ChartArea backgroundChart = _graphChart.ChartAreas[s.ChartArea];
                if (_viewModel.GraphData[s.Name].YUnit.Length > 0 && backgroundChart.AxisY.Title != _viewModel.GraphData[s.Name].YUnit)
                {
                    backgroundChart.AxisY2.Title = _viewModel.GraphData[s.Name].YUnit;
                    backgroundChart.AxisY2.TitleForeColor = s.Color;
                    backgroundChart.AxisY2.MajorGrid.Enabled = false;
                    s.YAxisType = AxisType.Secondary;
                    backgroundChart.AxisY2.LabelStyle.ForeColor = backgroundChart.AxisY2.TitleForeColor;
                    backgroundChart.AxisY2.MajorTickMark.LineColor = SolviZa.Theme.Constants.MimelixDarkGray;
                    backgroundChart.AxisY2.LineColor = SolviZa.Theme.Constants.MimelixDarkGray;
                }

                else
                {
                    AdjustAxisDecimals(backgroundChart.AxisX);
                    AdjustAxisDecimals(backgroundChart.AxisY);
                }
            }
        }

        /// <summary>
        /// Removes series with no matching Tag and creates any that are missing in the common area.
        /// It then rewrites every series' legend text, calls CustomizeSeries on it, adds
        /// placeholders when nothing remains, and finally updates the extended-zoom state.
        /// </summary>
        private void EnsureAllSeriesExist()
        {
            // ToList takes a snapshot, because removing from the collection while enumerating it
            // would throw.
            foreach (Series s in _graphChart.Series.Where(s => !_viewModel.GraphData.Values.Any(g => g.Tag == s.Name)).ToList())
            {
                _graphChart.Series.Remove(s);
            }
            
            foreach (GenericGraphSeries graphSeries in _viewModel.GraphData.Values)
            {
                Series series; 
                IEnumerable<Series> seriesEnumerable = _graphChart.Series.Where(s => s.Name == graphSeries.Tag);
                if (seriesEnumerable.Count() == 0)
                {
                    series = new Series();
                    series.ChartArea = _chartAreaName;
                    // A new series joins the legend only if it still exists, so after HideLegend
                    // has cleared it, new series have no legend assigned.
                    if (_graphChart.Legends.FindByName("legendCommon") != null) series.Legend = "legendCommon";
                    series.Name = graphSeries.Tag;
                    // The colour is picked by the current series count. After four series the
                    // colours of the list repeat.
                    series.Color = _lineColors[_graphChart.Series.Count % _lineColors.Count];
                    series.ChartType = _viewModel.ChartType;
                    _graphChart.Series.Add(series);
                }

                else series = seriesEnumerable.First();
                // A date is placed inside a trailing bracket. For example, label "Pressure (bar)"
                // with date D gives "Pressure (bar: D)". Full-width brackets take a full-width
                // colon, a label ending in 天 gets a full-width colon and the date, and any other
                // label gets ": D".
                if (graphSeries.Label != null)
                {
                    series.LegendText = graphSeries.Label;
                    if (!string.IsNullOrEmpty(graphSeries.Date))
                    {
                        if (series.LegendText.EndsWith(")"))
                        {
                            series.LegendText = series.LegendText.Substring(0, series.LegendText.Length - 1);
                            series.LegendText = series.LegendText + ": " + graphSeries.Date + ")";
                        }
                        else if (series.LegendText.EndsWith("）"))
                        {
                            series.LegendText = series.LegendText.Substring(0, series.LegendText.Length - 1);
                            series.LegendText = series.LegendText + "：" + graphSeries.Date + "）";
                        }
                        else if (series.LegendText.EndsWith("天"))
                        {
                            series.LegendText = series.LegendText + "：" + graphSeries.Date;
                        }
                        else
                        {
                            series.LegendText = series.LegendText + ": " + graphSeries.Date;
                        }
                    }
                }
                else
                {
                    // A null Label clears any earlier legend text.
                    series.LegendText = "";
                }
                // Runs for new and existing series on every data update.
                CustomizeSeries(series);
            }

            // With no data series, each area gets one hidden point with empty values, which keeps
            // the areas and their axes drawn.
            if (_graphChart.Series.Count == 0)
            {
                foreach (ChartArea chartArea in _graphChart.ChartAreas)
                {
                    Series series = new Series();
                    series.Points.AddXY(DBNull.Value, DBNull.Value);
                    series.ChartArea = chartArea.Name;
                    series.IsVisibleInLegend = false;
                    _graphChart.Series.Add(series);
                }
            }
            // Extended zoom is enabled only when ExtendedZoomYMax is a number.
            AllowExtendedZoom(!double.IsNaN(ViewModelElement.ExtendedZoomYMax));
        }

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
        /// Buttons are placed first, so the X check reflects the current layout. Zoom-out is shown
        /// only when extended zoom is allowed, the button sits at X above 0, and the Y view ends
        /// below ExtendedZoomYMax. For example, view maximum 80 against 120 shows it, and 120
        /// against 120 hides it.
        /// </summary>
        protected void AllowExtendedZoom(bool canExtend)
        {
            _isExtendedZoomAllowed = canExtend;
            PlaceZoomButtons();
            _zoomOutButton.Visible = (canExtend && _zoomOutButton.Location.X > 0 && !double.IsNaN(ViewModelElement.ExtendedZoomYMax)) && _graphChart.ChartAreas[0].AxisY.ScaleView.ViewMaximum < _viewModel.ExtendedZoomYMax;
        }

        //Methods which have more specific implementation in derived classes
        protected virtual void CustomizeSeries(Series s) { }
        /// <summary>
        /// Neither axis is forced to start at zero. This also makes the zoom handlers choose NaN,
        /// rather than 0, as the Y minimum.
        /// </summary>
        protected virtual void ScaleChart()
        {
            CommonChartArea.AxisX.IsStartedFromZero = false;
            CommonChartArea.AxisY.IsStartedFromZero = false;
        }

        protected bool IsScrolled()
        {
            if (ApplicationView != null)
            {
                GenericApplicationView g = ApplicationView as GenericApplicationView;
                if (g != null)
                {
                    // AutoScrollPosition goes negative when the host is scrolled right or down.
                    if (g.AutoScrollPosition.X < 0 || g.AutoScrollPosition.Y < 0)
                        return true;
                }
            }
            return false;
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);  // call base class
            // The view model's location is applied only while the control still sits at the
            // origin, a model is attached and the host is not scrolled. Once the control has
            // moved, the location is not reapplied.
            if (Location.Equals(new Point(0,0)) && ViewModelElement != null && !IsScrolled())
            {
                Location = new Point(_viewModel.LocationX, _viewModel.LocationY);
            }
        }
        /// <summary>
        /// This method reduces image size to fit the report area
        /// </summary>
        /// <param name="bmp">Original image</param>
        /// <returns>Small image</returns>
        private Bitmap ResizeReportImage(Bitmap bmp)
        {
            // Both sides are capped at 660 pixels with the aspect ratio kept. Example: 1320x400
            // becomes width=660, height=400*660/1320=200. A bitmap that already fits is returned
            // as is, so the caller's using block disposes the same object twice.
            int width = bmp.Width;
            int height = bmp.Height;
            if (width > 660)
            {
                width = 660;
                height = bmp.Height * 660 / bmp.Width;
            }

            // This runs after the width cap, so a tall image is scaled again by its original
            // proportions. Example: 400x1320 gives width=400*660/1320=200, height=660.
            if (height > 660)
            {
                width = bmp.Width * 660 / bmp.Height;
                height = 660;
            }
            if (width != bmp.Width || height != bmp.Height)
            {
                return ResizeImage(bmp, width, height);
            }
            return bmp;
        }

        public static Bitmap ResizeImage(Image image, int width, int height)
        {
            // The copy keeps the source's pixel format and resolution.
            var destImage = new Bitmap(width, height, image.PixelFormat);

            destImage.SetResolution(image.HorizontalResolution, image.VerticalResolution);

            using (var graphics = Graphics.FromImage(destImage))
            {
                graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

                // The source is drawn one pixel up and left and one pixel larger than the target.
                // For example, a 660x200 target receives a 661x201 draw starting at (-1,-1).
                int offset = 1;
                graphics.DrawImage(image, -offset, -offset, destImage.Width + offset, destImage.Height + offset);
            }
            return destImage;
        }

        //Methods which have more specific implementation in derived classes
        protected virtual void InitializeGrid()
        {
            // Both axes are enabled with light major grid lines and dark labels, titles, ticks and
            // axis lines.
            CommonChartArea.AxisX.Enabled = AxisEnabled.True;
            CommonChartArea.AxisY.Enabled = AxisEnabled.True;

            Color textColor = SolviZa.Theme.Constants.MimelixDarkGray;

            CommonChartArea.AxisX.MajorGrid.LineColor = SolviZa.Theme.Constants.MimelixLightGray;
            CommonChartArea.AxisX.MajorGrid.Enabled = true;
            CommonChartArea.AxisX.LabelStyle.ForeColor = textColor;
            CommonChartArea.AxisX.TitleForeColor = textColor;
            CommonChartArea.AxisX.LineColor = textColor;
            CommonChartArea.AxisX.MajorTickMark.LineColor = textColor;

            CommonChartArea.AxisY.MajorGrid.LineColor = SolviZa.Theme.Constants.MimelixLightGray;
            CommonChartArea.AxisY.MajorGrid.Enabled = true;
            CommonChartArea.AxisY.TitleForeColor = textColor;
            CommonChartArea.AxisY.LabelStyle.ForeColor = SolviZa.Theme.Constants.MimelixDarkGray;
            CommonChartArea.AxisY.MajorTickMark.LineColor = SolviZa.Theme.Constants.MimelixDarkGray;
            CommonChartArea.AxisY.LineColor = SolviZa.Theme.Constants.MimelixDarkGray;
        }

        /// <summary>
        /// Both axes become zoomable by dragging a cursor selection. Selections snap to steps of
        /// 0.1 on X and 0.001 on Y, and scroll bars stay off while zoomed.
        /// </summary>
        protected virtual void InitZoom()
        {
            int gray = 100;

            CommonChartArea.AxisX.ScaleView.Zoomable = true;
            CommonChartArea.AxisY.ScaleView.Zoomable = true;

            CommonChartArea.CursorX.AutoScroll = true;
            CommonChartArea.CursorY.AutoScroll = true;

            CommonChartArea.CursorX.IsUserEnabled = true;
            CommonChartArea.CursorX.IsUserSelectionEnabled = true;
            CommonChartArea.CursorX.LineWidth = 1;
            CommonChartArea.CursorX.LineDashStyle = ChartDashStyle.Dash;
            // _alpha is 255, so the cursor lines are opaque gray (100,100,100).
            CommonChartArea.CursorX.LineColor = Color.FromArgb(_alpha, gray, gray, gray);
            CommonChartArea.CursorX.SelectionColor = Color.LightBlue;
            CommonChartArea.CursorX.Interval = 0.1;
            CommonChartArea.AxisX.ScrollBar.IsPositionedInside = false;
            CommonChartArea.AxisX.ScrollBar.Enabled = false;


            CommonChartArea.CursorY.IsUserEnabled = true;
            CommonChartArea.CursorY.IsUserSelectionEnabled = true;
            CommonChartArea.CursorY.LineWidth = 1;
            CommonChartArea.CursorY.LineDashStyle = ChartDashStyle.Dash;
            CommonChartArea.CursorY.LineColor = Color.FromArgb(_alpha, gray, gray, gray);
            CommonChartArea.CursorY.SelectionColor = Color.LightBlue;
            CommonChartArea.CursorY.Interval = 0.001;
            CommonChartArea.AxisY.ScrollBar.IsPositionedInside = false;
            CommonChartArea.AxisY.ScrollBar.Enabled = false;
        }

        #endregion
        #region protected Methods

        /// <summary>
        /// The view model is released first, so no property events reach a disposed chart. Title
        /// fonts are disposed and nulled before base.Dispose, which also disposes the chart because
        /// it is a child control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            ReleaseViewModelElement();

            foreach (var title in _graphChart.Titles)
            {
                if (title.Font != null)
                {
                    title.Font.Dispose();
                    title.Font = null;
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Microsoft Designer Stuff

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The 655x292 size set here is the size the constructor multiplies by the scale factor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // GenericGraphUi
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "GenericGraphUi";
            this.Size = new System.Drawing.Size(655, 292);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
