namespace SolviZa.ObserveUI.MonitorPanel.GraphControl
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Forms;
    using System.ComponentModel;
    using System.Windows.Forms.DataVisualization.Charting;
    using SolviZa.Properties;
    using SolviZa.Theme;
    using SydaRio.DtmManager.DtmUi.WinFormsControls;

    /// <summary>
    /// User interface of the monitor graph.
    /// </summary>
    public class GraphControlUi : FdtControl, IDtmUiArea<GraphControlViewModel>
    {
        #region Private Data

        private GraphControlViewModel _viewModel;

        // Graph Components
        private Chart _monitorChart;
        private ImageButtonControl _zoomOutButton;
        private IContainer components;
        /// <summary>
        /// Colors are picked by series index 0 to 7. The ninth entry is never reached by the
        /// eight-series loops.
        /// </summary>
        private static List<Color> CurveColor = new List<Color>
        {
            Color.FromArgb(233, 20, 0),
            Color.FromArgb(150, 255, 65),
            Color.FromArgb(0, 200, 255),
            Color.FromArgb(255, 200, 65),
            Color.FromArgb(204, 20, 245),
            Color.FromArgb(0, 159, 0),
            Color.FromArgb(26, 106, 235),
            Color.FromArgb(185, 122, 87),
            Color.Black
        };
        #endregion Private Data

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphControlUi"/> class.
        /// </summary>
        public GraphControlUi()
        {
            InitializeComponent();
            InitializeComponentProgrammatically();
        }

        #region InitializeComponentProgrammatically

        /// <summary>
        /// Initializes component programmatically.
        /// </summary>
        private void InitializeComponentProgrammatically()
        {
            // Local Variable
            Series series;

            // Create a chart area with two axis which are both zoomable
            // Only the horizontal axis is zoomable by default, we added the vertical zooming as well
            ChartArea chartArea = new ChartArea();

            // Create chart and zoom out button
            _zoomOutButton = new ImageButtonControl();
            _monitorChart = new Chart();
            ((ISupportInitialize)_monitorChart).BeginInit();
            SuspendLayout();

            _zoomOutButton.Location = new Point(65, 200);
            _zoomOutButton.Name = "zoomOutButton";
            _zoomOutButton.Size = new Size(30, 30);
            _zoomOutButton.Text = "Zoom Out";
            _zoomOutButton.ButtonBitmap = Resources.ZoomOut;
            _zoomOutButton.Click += this._zoomOutButton_Click;

            // Hide zoom out button
            _zoomOutButton.Visible = false;

            // Add zoom out image button to this
            Controls.Add(_zoomOutButton);

            _monitorChart.Location = new Point(0, 0);
            _monitorChart.Name = "_monitorChart";
            _monitorChart.TabIndex = 0;
            _monitorChart.Text = "_monitorChart";
            _monitorChart.Dock = DockStyle.Fill;

            // Fake cursors are used to start zooming without displaying cursor lines
            chartArea.Name = "chartAreaCommon";
            // Both axes zoom by mouse selection. The cursor lines are drawn in gray, and the
            // selection band is light blue.
            chartArea.AxisX.ScaleView.Zoomable = true;
            chartArea.AxisY.ScaleView.Zoomable = true;
            chartArea.CursorX.AutoScroll = true;
            chartArea.CursorY.AutoScroll = true;
            chartArea.CursorX.IsUserEnabled = true;
            chartArea.CursorX.IsUserSelectionEnabled = true;
            chartArea.CursorY.IsUserEnabled = true;
            chartArea.CursorY.IsUserSelectionEnabled = true;
            chartArea.AxisY.ScrollBar.IsPositionedInside = false;
            chartArea.AxisY.ScrollBar.Enabled = false;
            // NaN scroll size with a zero minimum lets a zoom selection be as small as the user
            // drags, with no snapping to a step.
            chartArea.AxisX.ScaleView.SmallScrollSize = double.NaN;
            chartArea.AxisX.ScaleView.SmallScrollMinSize = 0;
            chartArea.CursorX.Interval = 0;
            chartArea.AxisY.ScaleView.SmallScrollSize = double.NaN;
            chartArea.AxisY.ScaleView.SmallScrollMinSize = 0;
            chartArea.CursorY.Interval = 0;

            // Set chart arrangement which is minutes
            // First time interval adjustment is minutes
            chartArea.AxisX.IntervalType = DateTimeIntervalType.Minutes;
            chartArea.AxisX.Interval = 1;

            _monitorChart.AxisViewChanged += this._monitorChart_AxisViewChanged;
            _monitorChart.ChartAreas.Add(chartArea);

            // Create a legend to display custom items and markers
            Legend legend = new Legend();
            legend.Name = "legendCommon";
            legend.LegendStyle = LegendStyle.Table;
            legend.TableStyle = LegendTableStyle.Auto;
            legend.Alignment = StringAlignment.Center;
            legend.Docking = Docking.Bottom;

            // Create 8 series, the name is always Series#
            for (int i = 0; i < 8; i++)
            {
                // First series
                series = new Series();
                series.ChartArea = "chartAreaCommon";
                series.Legend = "legendCommon";
                series.Name = "series" + i;
                series.ChartType = SeriesChartType.Line;
                series.XValueType = ChartValueType.DateTime;
                // The default legend entries are hidden. Only the custom items built below are
                // shown.
                series.IsVisibleInLegend = false;
                series.IsValueShownAsLabel = false;

                // Set first color
                series.Color = CurveColor[i];

                // Matching labels color
                series.LabelForeColor = series.Color;

                // Set anti-aliasing of line
                series.EmptyPointStyle.BorderDashStyle = ChartDashStyle.Dot;
                series.EmptyPointStyle.BorderWidth = 1;
                series.EmptyPointStyle.Color = System.Drawing.Color.FromArgb(100, series.Color);
                _monitorChart.Series.Add(series);
            }

            // Cursor Y
            const int Gray = 100;
            chartArea.CursorY.LineWidth = 1;
            chartArea.CursorY.LineDashStyle = ChartDashStyle.Dash;
            chartArea.CursorY.LineColor = Color.FromArgb(255, Gray, Gray, Gray);
            chartArea.CursorY.SelectionColor = Color.LightBlue;

            // Cursor X
            chartArea.CursorX.LineWidth = 1;
            chartArea.CursorX.LineDashStyle = ChartDashStyle.Dash;
            chartArea.CursorX.LineColor = Color.FromArgb(255, Gray, Gray, Gray);
            chartArea.CursorX.SelectionColor = Color.LightBlue;

            // Create fake grid
            FakeGrid(true);

            // Axes Grid
            const int LightGray = 240;
            chartArea.AxisX.MajorGrid.LineColor = Color.FromArgb(255, LightGray, LightGray, LightGray);
            chartArea.AxisX.MinorGrid.LineColor = Color.FromArgb(255, LightGray, LightGray, LightGray);
            chartArea.AxisY.MajorGrid.LineColor = Color.FromArgb(255, LightGray, LightGray, LightGray);
            chartArea.AxisY.MinorGrid.LineColor = Color.FromArgb(255, LightGray, LightGray, LightGray);
            chartArea.AxisX2.MajorGrid.LineColor = Color.FromArgb(255, 255, 255, 255);
            chartArea.AxisX2.MinorGrid.LineColor = Color.FromArgb(255, 255, 255, 255);
            chartArea.AxisY2.MajorGrid.LineColor = Color.FromArgb(255, 255, 255, 255);
            chartArea.AxisY2.MinorGrid.LineColor = Color.FromArgb(255, 255, 255, 255);

            // Axes Tick Marks
            chartArea.AxisX.MajorTickMark.Enabled = false;
            chartArea.AxisX.MinorTickMark.Enabled = false;
            chartArea.AxisY.MajorTickMark.Enabled = false;
            chartArea.AxisX.MinorTickMark.Enabled = false;

            // Axes Labels
            const int Medium = 100;
            Color axisLabelColor = Color.FromArgb(255, Medium, Medium, Medium);
            chartArea.AxisX.LabelStyle.ForeColor = Color.FromArgb(255, Medium, Medium, Medium);
            chartArea.AxisY.LabelStyle.ForeColor = axisLabelColor;
            chartArea.AxisX.LabelStyle.Font = new Font("Arial", 8);
            chartArea.AxisY.LabelStyle.Font = new Font("Arial", 8);
            chartArea.AxisX.IsMarginVisible = true;
            chartArea.AxisY.IsMarginVisible = true;

            // Axes Titles
            chartArea.AxisY.TitleFont = new Font("Arial", 8);
            chartArea.AxisY.TitleForeColor = axisLabelColor;
            chartArea.AxisY2.TitleFont = new Font("Arial", 8);
            chartArea.AxisY2.TitleForeColor = axisLabelColor;
            chartArea.AxisY.LabelStyle.Font = new Font("Arial", 8);
            chartArea.AxisY.LabelStyle.ForeColor = axisLabelColor;
            chartArea.AxisY2.LabelStyle.Font = new Font("Arial", 8);
            chartArea.AxisY2.LabelStyle.ForeColor = axisLabelColor;

            // Label Formatting X Axis
            chartArea.AxisX.LabelStyle.Format = "T";

            // Label Auto Fit
            chartArea.AxisX.IsLabelAutoFit = true;
            chartArea.AxisX.LabelAutoFitStyle =
                LabelAutoFitStyles.IncreaseFont |
                LabelAutoFitStyles.DecreaseFont |
                LabelAutoFitStyles.WordWrap;

            // Axes Scroll Bar
            chartArea.AxisX.ScrollBar.ButtonStyle = ScrollBarButtonStyles.None;
            chartArea.AxisX.ScrollBar.Size = 14;
            chartArea.AxisX.ScrollBar.ButtonColor = Color.FromArgb(200, LightGray, LightGray, LightGray);
            chartArea.AxisX.ScrollBar.BackColor = Color.FromArgb(50, chartArea.AxisX.ScrollBar.ButtonColor);
            chartArea.AxisX.ScrollBar.LineColor = chartArea.AxisX.ScrollBar.ButtonColor;

            // Create custom legends that display series names with square markers
            // To create a custom legend, the CustomItems collection has to be populated
            for (int i = 0; i < 8; i++)
            {
                LegendItem legendItem = new LegendItem();
                LegendCell legendCell0 = new LegendCell();
                LegendCell legendCell1 = new LegendCell();
                LegendCell legendCell2 = new LegendCell();
                LegendCell legendCell3 = new LegendCell();
                LegendCell legendCell4 = new LegendCell();

                legendCell0.CellType = LegendCellType.Image;
                legendCell0.ImageTransparentColor = Color.Red;
                legendCell0.Name = "Cell" + (i * 5).ToString(CultureInfo.InvariantCulture);
                legendCell0.ImageSize = new Size(150, 150);

                legendCell1.Alignment = ContentAlignment.MiddleLeft;
                legendCell1.Name = "Cell" + (i * 5 + 1).ToString(CultureInfo.InvariantCulture);
                legendCell1.Text = "Series " + i.ToString(CultureInfo.InvariantCulture);
                legendCell1.Font = new Font("Arial", 10);

                // Series color symbol
                legendCell2.CellType = LegendCellType.SeriesSymbol;
                legendCell2.Name = "Cell" + (i * 5 + 2).ToString(CultureInfo.InvariantCulture);

                // Legend value
                legendCell3.Alignment = ContentAlignment.MiddleRight;
                legendCell3.Name = "Cell" + (i * 5 + 3).ToString(CultureInfo.InvariantCulture);
                legendCell3.Font = new Font("Arial", 10, FontStyle.Bold);

                // Unit
                // Series unit
                legendCell4.Alignment = ContentAlignment.MiddleLeft;
                legendCell4.Name = "Cell" + (i * 5 + 4).ToString(CultureInfo.InvariantCulture);
                legendCell4.Font = new Font("Arial", 10);

                legendItem.Cells.Add(legendCell0);
                legendItem.Cells.Add(legendCell1);
                legendItem.Cells.Add(legendCell2);
                legendItem.Cells.Add(legendCell3);
                legendItem.Cells.Add(legendCell4);

                legendItem.ImageStyle = LegendImageStyle.Rectangle;

                // Set the legend item color
                legendItem.Color = _monitorChart.Series[i].Color;
                legendItem.Name = "Series" + i.ToString(CultureInfo.InvariantCulture);
                legend.CustomItems.Add(legendItem);

                // Set the legend item tag with the series data
                legend.CustomItems[i].Tag = _monitorChart.Series[i];
            }

            // Add symbols for checked items
            _monitorChart.Images.Add(new NamedImage("LegendChecked", Resources.CheckboxChecked));
            _monitorChart.Images.Add(new NamedImage("LegendUnchecked", Resources.CheckboxUnchecked));

            _monitorChart.Legends.Add(legend);

            // Attach legend click event to enable/disable series
            _monitorChart.MouseDown += this.monitorChart_MouseDown;

            // Add chart to parent control
            Controls.Add(_monitorChart);

            // Limit component size
            MinimumSize = new Size(200, 130);

            ((ISupportInitialize)_monitorChart).EndInit();
            ResumeLayout(false);
        }
        #endregion

        #region IDtmUiArea implementation

        /// <summary>
        /// Attaches view model.
        /// </summary>
        /// <param name="viewModelElement">Graph View Model element to attach.</param>
        public void AttachViewModelElement(GraphControlViewModel viewModelElement)
        {
            // Unbinds an eventual viewmodel that is still present.
            ReleaseViewModelElement();

            // Save the reference to the attached ViewModel.
            this._viewModel = viewModelElement;

            // Subscribe to the ViewModel events
            this._viewModel.PropertyChanged += this.HandleViewModelPropertyChanged;

            // Update all properties
            this.UpdateProperty(null);
        }
        #endregion // IDtmUiArea implementation

        #region Handling of view model updates

        /// <summary>
        /// Handles property changed events.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void HandleViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Update one specific property
            this.UpdateProperty(e.PropertyName);
        }

        /// <summary>
        /// Updates the property.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        private void UpdateProperty(string propertyName)
        {
            // Local variable
            LegendItem legendItem;

            // Check Property
            if (string.IsNullOrEmpty(propertyName) || (propertyName == "xLabel"))
            {
                // Assign chart x label
                foreach (ChartArea chartArea in _monitorChart.ChartAreas)
                {
                    // Always writes the shared chart area by name, whatever the loop variable is.
                    _monitorChart.ChartAreas["chartAreaCommon"].AxisX.Title = _viewModel.XLabel;
                }
            }

            // This branch reads the last curve and drops the result, so it has no effect on the
            // chart.
            if ((propertyName == "curves") && (this._viewModel.Curves != null) && (this._viewModel.Curves.Count > 0))
            {
                _viewModel.Curves.Last();
            }

            if (propertyName == "draw" && this._viewModel.Draw)
            {
                // The flag is reset before drawing, so the control takes each sample once. This
                // property change may raise PropertyChanged again. That is harmless here, because
                // the handler only acts when Draw is true.
                this._viewModel.Draw = false;

                double xVal;

                // Convert x stamp to double
                if (IsValid(this._viewModel.XValue))
                {
                    xVal = this._viewModel.XStamp.ToOADate();

                    // Available x value is considered to be the greater x stamp
                    // x scroll view will be updated according to it
                    ShiftWindow(this._viewModel.XStamp);
                }
                else
                {
                    // Use current time stamp if there is no valid x value
                    xVal = DateTime.Now.ToOADate();

                    // X stamp is also considered as current time stamp
                    // x scroll view will be updated according to it
                    ShiftWindow(DateTime.Now);
                }

                // Only as many curves as there are series are drawn, at most eight. Extra curves
                // are ignored.
                for (int i = 0; (i < this._viewModel.Curves.Count) && (i < _monitorChart.Series.Count); i++)
                {
                    // Get curve value
                    double yVal = this._viewModel.Curves[i].PointValue;
                    string legTxt = string.Empty;

                    // Get series
                    legendItem = _monitorChart.Legends["legendCommon"].CustomItems[i];

                    // Validate y value
                    if (IsValid(yVal))
                    {
                        _monitorChart.Series[i].Points.AddXY(xVal, yVal);

                        // Format legend values in N2 notation
                        legTxt = yVal.ToString("N2", CultureInfo.CurrentCulture);
                    }
                    else
                    {
                        // Replace y value with NaN to give the space
                        _monitorChart.Series[i].Points.AddXY(xVal, double.NaN);
                    }

                    // Update leg text as last value in the legend
                    if (legendItem != null)
                    {
                        // Cell 3 holds the latest value. An invalid sample blanks it.
                        legendItem.Cells[3].Text = legTxt;
                    }

                    // Release curve value
                    this._viewModel.Curves[i].PointValue = double.NaN;
                }

                // Redraw chart
                _monitorChart.Invalidate();

                // Increase points number got
                this._viewModel.PointsGot++;

                // Release x value
                this._viewModel.XValue = double.NaN;
            }

            // Handle points number got
            if (propertyName == "pointsGot")
            {
                // Check points number
                if (_monitorChart.Series[0].Points.Count >= this._viewModel.MaxPointCount)
                {
                    for (int i = 0; i < _monitorChart.Series.Count; i++)
                    {
                        // Remove the oldest fifth of the points
                        for (int j = 0; (j < (this._viewModel.MaxPointCount / 5)) && (_monitorChart.Series[i].Points.Count > 0); j++)
                        {
                            _monitorChart.Series[i].Points.RemoveAt(0);
                        }
                    }

                    // Update chart area min according to the most early point in the series
                    _monitorChart.ChartAreas["chartAreaCommon"].AxisX.Minimum = _monitorChart.Series[0].Points[0].XValue;
                }

                // First point has got, hide fake grid
                if (this._viewModel.PointsGot == 1)
                {
                    // Remove fake grid
                    FakeGrid(false);
                }
            }
        }
        #endregion // Handling of view model updates

        /// <summary>
        /// Gets the view model element.
        /// </summary>
        /// <value>The view model element.</value>
        public GraphControlViewModel ViewModelElement
        {
            get
            {
                return this._viewModel;
            }
        }

        #region Public Methods

        /// <summary>
        /// Enables the series.
        /// </summary>
        /// <param name="idx">The index.</param>
        /// <param name="isEnabled">if set to <c>true</c> [is enabled].</param>
        /// <returns>Enabled state.</returns>
        public bool EnableSeries(int idx, bool isEnabled)
        {
            // Local Variables
            LegendItem legendItem;

            // Get series
            Series series = _monitorChart.Series[idx];
            // Index out of range throws here, before the null checks, for values outside 0 to 7.
            legendItem = _monitorChart.Legends["legendCommon"].CustomItems[idx];
            if ((series != null) && (legendItem != null))
            {
                if (isEnabled)
                {
                    series.Enabled = true;
                    legendItem.Cells[0].Image = "LegendChecked";
                    if (legendItem.Cells[3].Font != null)
                    {
                        // The old value font is disposed before a new one is set. Dispose then
                        // frees the last one.
                        legendItem.Cells[3].Font.Dispose();
                    }

                    legendItem.Cells[3].Font = new Font("Arial", 10, FontStyle.Bold);
                }
                else
                {
                    series.Enabled = false;
                    legendItem.Cells[0].Image = "LegendUnchecked";
                    if (legendItem.Cells[3].Font != null)
                    {
                        legendItem.Cells[3].Font.Dispose();
                    }

                    legendItem.Cells[3].Font = new Font("Arial", 10);
                }
            }

            return series.Enabled;    
        }

        /// <summary>
        /// Updates the legend.
        /// </summary>
        /// <param name="idx">The index.</param>
        /// <param name="txt">The text.</param>
        public void UpdateLegend(int idx, string txt)
        {
            // Set only second column
            LegendItem legendItem = _monitorChart.Legends["legendCommon"].CustomItems[idx];

            if (legendItem != null)
            {
                // Update text
                if (txt != null)
                {
                    legendItem.Cells[1].Text = txt;
                }
            }
        }

        /// <summary>
        /// Updates the unit.
        /// </summary>
        /// <param name="idx">The index.</param>
        /// <param name="txt">The text.</param>
        public void UpdateUnit(int idx, string txt)
        {
            // Local Variables
            LegendItem legendItem;

            // Set series
            legendItem = _monitorChart.Legends["legendCommon"].CustomItems[idx];
            if (legendItem != null)
            {
                // Update text
                if (txt != null)
                {
                    legendItem.Cells[4].Text = txt;

                    // Check pressure curves
                    if (txt == "bar" || txt == "psi")
                    {
                        // Pressure units go on the secondary axis, and its title takes the last
                        // such unit. All other units share the primary axis title, joined by " ;
                        // ". A unit already in the title is skipped, which includes any unit that
                        // is a substring of the current title.
                        _monitorChart.Series[idx].YAxisType = AxisType.Secondary;

                        // Update Y2 axis with the last unit
                        _monitorChart.ChartAreas[0].AxisY2.Title = txt;
                    }
                    else if (txt.Length > 0)
                    {
                        // Get current titles
                        string titles = _monitorChart.ChartAreas[0].AxisY.Title;

                        // Check title does not exist
                        if (titles.Contains(txt) == false)
                        {
                            // Just add if this is the first unit
                            if (titles.Length == 0)
                            {
                                _monitorChart.ChartAreas[0].AxisY.Title = txt;
                            }
                            else
                            {
                                _monitorChart.ChartAreas[0].AxisY.Title = titles + " ; " + txt;
                            }
                        }
                    }
                }
            }
        }
        #endregion // Public Methods

        /// <summary>
        /// Releases view model element.
        /// </summary>
        public void ReleaseViewModelElement()
        {
            // Unbind an eventual viewmodel that is still present
            if (this._viewModel != null)
            {
                this._viewModel.PropertyChanged -= this.HandleViewModelPropertyChanged;
                this._viewModel = null;
            }
        }

        // Adjust axis layouts when any view changed
        private void _monitorChart_AxisViewChanged(object sender, ViewEventArgs e)
        {
            foreach (ChartArea chartArea in _monitorChart.ChartAreas)
            {
                // Add interval Minutes, Seconds label auto fit
                AdjustTimeAxisInterval(chartArea.AxisX);

                // Number of decimal digits depends on the visible Y range
                double diff = chartArea.AxisY.ScaleView.ViewMaximum - chartArea.AxisY.ScaleView.ViewMinimum;
                int dec = 0;

                // Picks the decimal count so that one unit of the last shown digit is at most a
                // fifth of the visible Y range. Example: a range of 0.3 gives 0.3 / 5 = 0.06, so
                // 10^0 and 10^-1 are too large and the loop stops at dec = 2 (0.01), giving format
                // "N2". A range of 50 gives 10, so dec stays 0. The loop never ends if the range
                // is zero or NaN, because no power of ten is ever below zero or NaN.
                while (Math.Pow(10, -dec) > (diff / 5))
                {
                    dec++;
                }

                // Update decimal digits
                chartArea.AxisY.LabelStyle.Format = "N" + dec.ToString();
            }

            // Show zoom out button
            ShowZoomOutButton();
        }

        private void AdjustTimeAxisInterval(Axis timeAxis)
        {
            // Goal is to make time intervals step at least two visible

            timeAxis.IntervalType = DateTimeIntervalType.Minutes;
            TimeSpan tsMax = DateTime.FromOADate(timeAxis.ScaleView.ViewMaximum) - DateTime.FromOADate(timeAxis.ScaleView.ViewMinimum);
            double range = tsMax.TotalMinutes;
            // Below two minutes of visible time the steps are in seconds. Example: a 90 second
            // view uses seconds with range 90, so the interval is 10. A 4 minute view uses minutes
            // with interval 1.
            if (range < 2)
            {
                timeAxis.IntervalType = DateTimeIntervalType.Seconds;
                range = tsMax.TotalSeconds;
            }
            if (range < 6)
            {
                timeAxis.Interval = 1;
            }
            else if (range < 11)
            {
                timeAxis.Interval = 2;
            }
            else if (range < 31)
            {
                timeAxis.Interval = 5;
            }
            else
            {
                timeAxis.Interval = 10;
            }
        }

        private void ShowZoomOutButton()
        {
            ChartArea chartArea = _monitorChart.ChartAreas[0];

            // Get top right end of chart area
            int left = _monitorChart.Location.X + Convert.ToInt32((_monitorChart.Width * (chartArea.Position.Right / 100.0f) * (chartArea.InnerPlotPosition.Right / 100.0f))) - _zoomOutButton.Width;
            // The button is centered vertically in the strip above the plot area. If that strip is
            // too small, the button goes to the top right edge of the control.
            int top = (_monitorChart.Location.Y + Convert.ToInt32((_monitorChart.Height * chartArea.Position.Y / 100.0f)) - _zoomOutButton.Height) / 2;

            // Reset location in case of chart not visible from top
            if (top < 2)
            {
                top = 2;

                // At least try to fit on right
                left = this.Width - _zoomOutButton.Width;
            }

            // Move button to top right corner
            _zoomOutButton.Location = new Point(
                left,
                top);

            // Anchor control on top and right axes
            _zoomOutButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;

            // Show zoom out button
            _zoomOutButton.Visible = true;
        }

        // Enable/disable curves by using legend click event.
        private void monitorChart_MouseDown(object sender, MouseEventArgs e)
        {
            // Find the chart element at the mouse position
            HitTestResult result = _monitorChart.HitTest(e.X, e.Y);

            if ((result != null) && (result.Object != null) && (result.Object is LegendItem))
            {
                // Get the series of the clicked legend item
                Series series = (Series)((LegendItem)result.Object).Tag;

                // Clicking does not toggle the series directly. It sets Show on the view model
                // curve, and the change is expected to come back through EnableSeries.
                if ((series != null) && (this._viewModel != null) && (_monitorChart.Series.IndexOf(series) < this._viewModel.Curves.Count))
                {
                    // Enable/Disable series visibilty
                    if (series.Enabled)
                    {
                        // Disable series and update view model
                        this._viewModel.Curves[_monitorChart.Series.IndexOf(series)].Show = false;
                    }
                    else
                    {
                        // Enable series and update view model
                        this._viewModel.Curves[_monitorChart.Series.IndexOf(series)].Show = true;
                    }
                }
            }
        }

        // Reset zoom to default view when zoom out button clicked
        private void _zoomOutButton_Click(object sender, EventArgs e)
        {
            // Reset view
            foreach (ChartArea area in _monitorChart.ChartAreas)
            {
                // Reset zoom on both axes
                area.AxisX.ScaleView.ZoomReset(0);
                area.AxisY.ScaleView.ZoomReset(0);

                // Reset cursors
                area.CursorX.SelectionStart = double.NaN;
                area.CursorX.SelectionEnd = double.NaN;
                area.CursorY.SelectionStart = double.NaN;
                area.CursorY.SelectionEnd = double.NaN;

                // Reset Y axis label format by removing decimal digits
                area.AxisY.LabelStyle.Format = string.Empty;

                // Adjust x axis interval again
                AdjustTimeAxisInterval(area.AxisX);
            }

            // Hide zoom out button
            _zoomOutButton.Visible = false;
        }

        // Add a sample point to enable drawing grid at creation
        private void FakeGrid(bool show)
        {
            // Show grid control
            if (show)
            {
                _monitorChart.ChartAreas["chartAreaCommon"].AxisX.Enabled = AxisEnabled.True;
                _monitorChart.ChartAreas["chartAreaCommon"].AxisY.Enabled = AxisEnabled.True;

                // Set start time stamp to now
                DateTime startTimeStamp = DateTime.Now;

                // Set end time stamp 3 minutes later
                DateTime endTimeStamp = startTimeStamp.AddSeconds(180);
                // This fixed three-minute range from now is the first X window. ShiftWindow reads
                // its maximum to decide when to scroll.
                _monitorChart.ChartAreas["chartAreaCommon"].AxisX.Minimum = startTimeStamp.ToOADate();
                _monitorChart.ChartAreas["chartAreaCommon"].AxisX.Maximum = endTimeStamp.ToOADate();
                // A fixed 0 to 100 Y range is kept only until the first real point arrives. Then
                // both limits go back to NaN, which means automatic.
                _monitorChart.ChartAreas["chartAreaCommon"].AxisY.Minimum = 0;
                _monitorChart.ChartAreas["chartAreaCommon"].AxisY.Maximum = 100;

                // Create first point
                _monitorChart.Series[0].Points.AddXY(DBNull.Value, DBNull.Value);
            }
            else
            {
                // Remove first point
                _monitorChart.Series[0].Points.RemoveAt(0);

                // Release axis values
                _monitorChart.ChartAreas["chartAreaCommon"].AxisY.Minimum = double.NaN;
                _monitorChart.ChartAreas["chartAreaCommon"].AxisY.Maximum = double.NaN;
            }
        }

        /// <summary>
        /// ShiftWindow
        /// </summary>
        /// <param name="xStamp">The x stamp.</param>
        private void ShiftWindow(DateTime xStamp)
        {
            // Convert x stamp to double
            double dX = xStamp.ToOADate();

            // At the start this maximum is the one set by FakeGrid, three minutes after creation.
            // After that it is always the last stamp plus 30 seconds.
            double maxX = this._monitorChart.ChartAreas[0].AxisX.Maximum;

            // The window only moves once a stamp passes the current maximum. Stamps inside the
            // range, or older ones, leave the axis as it is.
            if (dX > maxX)
            {
                // Subtract 150 seconds from last stamp and update minimum x value
                DateTime x = xStamp.AddSeconds(-150);
                double sX = x.ToOADate();

                // Add 30 seconds from last stamp and update maximum x value according to last stamp
                double eX = xStamp.AddSeconds(30).ToOADate();
                this._monitorChart.ChartAreas[0].AxisX.Maximum = eX;

                // Scroll only if maximum is visible (if maximum out of range show full)
                if (this._monitorChart.ChartAreas[0].AxisX.ScaleView.ViewMaximum >= maxX - 0.00005)
                {
                    // Adapt minimum to have maximum 3 minute screen width
                    if (sX < this._monitorChart.ChartAreas[0].AxisX.ScaleView.ViewMinimum)
                    {
                        sX = this._monitorChart.ChartAreas[0].AxisX.ScaleView.ViewMinimum;
                    }

                    // Zoom range according to new minimum and maximum values (Screen scrolling due to min value)
                    this._monitorChart.ChartAreas[0].AxisX.ScaleView.Zoom(sX, eX);
                }

                // Update zoom out button and interval if scrollbar visible
                if (this._monitorChart.ChartAreas[0].AxisX.ScrollBar.IsVisible)
                {
                    // Show zoom out button
                    ShowZoomOutButton();

                    // Update x axis interval label
                    AdjustTimeAxisInterval(this._monitorChart.ChartAreas[0].AxisX);
                }

                // Redraw chart
                this._monitorChart.Invalidate();
            }
        }

        private static bool IsValid(double d)
        {
            return !double.IsNaN(d);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            ReleaseViewModelElement();

            // The fonts made at setup are freed here. The cell names follow the i * 5 + column
            // scheme.
            foreach (ChartArea chartArea in _monitorChart.ChartAreas)
            {
                // Destroy font of axis X
                if (chartArea.AxisX.LabelStyle.Font != null)
                {
                    chartArea.AxisX.LabelStyle.Font.Dispose();
                    chartArea.AxisX.LabelStyle.Font = null;
                }

                // Destroy font of axis Y
                if (chartArea.AxisY.LabelStyle.Font != null)
                {
                    chartArea.AxisY.LabelStyle.Font.Dispose();
                    chartArea.AxisY.LabelStyle.Font = null;
                }
            }

            for (int i = 0; i < 8; i++)
            {
                // Remove side legend text style
                LegendCell legendCell = _monitorChart.Legends[0].CustomItems[i].Cells["Cell" + ((i * 5) + 1).ToString(CultureInfo.InvariantCulture)];
                if (legendCell.Font != null)
                {
                    legendCell.Font.Dispose();
                    legendCell.Font = null;
                }

                // Remove side legend value style
                legendCell = _monitorChart.Legends[0].CustomItems[i].Cells["Cell" + ((i * 5) + 3).ToString(CultureInfo.InvariantCulture)];
                if (legendCell.Font != null)
                {
                    legendCell.Font.Dispose();
                    legendCell.Font = null;
                }

                // Remove side legend unit style
                legendCell = _monitorChart.Legends[0].CustomItems[i].Cells["Cell" + ((i * 5) + 4).ToString(CultureInfo.InvariantCulture)];
                if (legendCell.Font != null)
                {
                    legendCell.Font.Dispose();
                    legendCell.Font = null;
                }
            }

            _zoomOutButton.Click -= this._zoomOutButton_Click;
            _monitorChart.AxisViewChanged -= this._monitorChart_AxisViewChanged;
            _monitorChart.MouseDown -= this.monitorChart_MouseDown;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Initializes the component.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();

            // ControlUi
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "GraphControlUi";
            this.Size = new System.Drawing.Size(777, 501);
            this.ResumeLayout(false);
        }
    }
}
