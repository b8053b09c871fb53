using System;
using System.Globalization;
using System.ComponentModel;
using System.Windows.Forms.DataVisualization.Charting;
using SydaRio.DtmManager.DtmUi.ViewModel;
using SydaRio.DtmManager.DtmUi.WinFormsControls;
using SolviZa.Theme;
using System.Linq;

namespace SolviZa.DiagnosisUI.MonitorPanel.GraphControl
{
    public class GraphControlUi : FdtControl, IDtmUiArea<GraphControlViewModel>
    {
        /// <summary>
        /// An unique ViewModel for this GraphControlUi
        /// </summary>
        private GraphControlViewModel _viewModel;
        private Chart _monitorChart;
        private ImageButtonControl _zoomOutButton;
        private Legend _legendCommon;
        private bool fakeGridVisible;
        private IContainer components;

        private static System.Collections.Generic.List<System.Drawing.Color> CurveColor = new System.Collections.Generic.List<System.Drawing.Color>() {
            System.Drawing.Color.FromArgb(0xE9, 0x14, 0x00),
            System.Drawing.Color.FromArgb(0x96, 0xFF, 0x41),
            System.Drawing.Color.FromArgb(0x00, 0xC8, 0xFF),
            System.Drawing.Color.FromArgb(0xFF, 0xC8, 0x41),
            System.Drawing.Color.FromArgb(0xCC, 0x14, 0xF5),
            System.Drawing.Color.FromArgb(0x00, 0x9F, 0x00),
            System.Drawing.Color.FromArgb(0x1A, 0x6A, 0xEB),
            System.Drawing.Color.FromArgb(0xB9, 0x7A, 0x57),
            System.Drawing.Color.Aquamarine,
            System.Drawing.Color.Beige,
            System.Drawing.Color.Black};

        public GraphControlUi()
        {
            InitializeComponent();
            InitializeComponentProgrammatically();
        }

        private void InitializeComponentProgrammatically()
        {
            this.SuspendLayout();

            //
            // _zoomOutButton
            //
            this._zoomOutButton = new ImageButtonControl();
            this._zoomOutButton.Location = new System.Drawing.Point(65, 200);
            this._zoomOutButton.Name = "zoomOutButton";
            this._zoomOutButton.ButtonBitmap = SolviZa.Properties.Resources.ZoomOut;
            this._zoomOutButton.Size = new System.Drawing.Size(30, 30);
            this._zoomOutButton.Text = "Zoom Out";
            this._zoomOutButton.Click += new System.EventHandler(this._zoomOutButton_Click);
            this._zoomOutButton.Visible = false;
            this.Controls.Add(this._zoomOutButton);

            //
            // _monitorChart
            //
            this._monitorChart = new Chart();
            ((ISupportInitialize)this._monitorChart).BeginInit();
            this._monitorChart.Location = new System.Drawing.Point(0, 0);
            this._monitorChart.Name = "_monitorChart";
            this._monitorChart.TabIndex = 0;
            this._monitorChart.Text = "_monitorChart";
            this._monitorChart.Dock = System.Windows.Forms.DockStyle.Fill;

            //chart area 
            ChartArea newChartArea = new ChartArea();
            newChartArea.Name = "chartAreaCommon";
            // Both axes are zoomable by dragging a selection. AutoScroll keeps the selection
            // scrolling when the drag reaches the plot edge.
            newChartArea.AxisX.ScaleView.Zoomable = true;
            newChartArea.AxisY.ScaleView.Zoomable = true;
            //from the control panel here user can turn on or turn off zooms
            newChartArea.CursorX.AutoScroll = true;
            newChartArea.CursorY.AutoScroll = true;

            // User enable zoom by selecting a rectangular region
            // Can only be disabled or enabled from code.
            newChartArea.CursorX.IsUserEnabled = true;
            newChartArea.CursorX.IsUserSelectionEnabled = true;
            newChartArea.CursorY.IsUserEnabled = true;
            newChartArea.CursorY.IsUserSelectionEnabled = true;

            //scrollbar
            newChartArea.AxisY.ScrollBar.IsPositionedInside = false;
            newChartArea.AxisY.ScrollBar.Enabled = false;
            // Interval 0 on the cursors lets a selection start and end anywhere, not snapped to
            // axis intervals.
            newChartArea.AxisX.ScaleView.SmallScrollSize = System.Double.NaN;//double.NaN means fits to plotarea size
            newChartArea.AxisX.ScaleView.SmallScrollMinSize = 0;
            newChartArea.CursorX.Interval = 0;
            newChartArea.AxisY.ScaleView.SmallScrollSize = System.Double.NaN;
            newChartArea.AxisY.ScaleView.SmallScrollMinSize = 0;
            newChartArea.CursorY.Interval = 0;

            // One-minute ticks are the starting point. AdjustTimeAxisInterval changes them after
            // zooming and scrolling.
            newChartArea.AxisX.IntervalType = DateTimeIntervalType.Minutes;
            newChartArea.AxisX.Interval = 1;
            this._monitorChart.AxisViewChanged += new EventHandler<ViewEventArgs>(_monitorChart_AxisViewChanged);
            this._monitorChart.ChartAreas.Add(newChartArea);

            // Create legend
            this._legendCommon = new Legend();
            _legendCommon.Name = "legendCommon";
            this._legendCommon.LegendStyle = LegendStyle.Table;
            this._legendCommon.TableStyle = LegendTableStyle.Auto;
            this._legendCommon.Alignment = System.Drawing.StringAlignment.Center;
            this._legendCommon.Docking = Docking.Bottom;

            //cursors 
            int color = 100;
            newChartArea.CursorY.LineWidth = 1;
            newChartArea.CursorY.LineDashStyle = ChartDashStyle.Dash;
            newChartArea.CursorY.LineColor = System.Drawing.Color.FromArgb(255, color, color, color);
            newChartArea.CursorY.SelectionColor = System.Drawing.Color.LightBlue;

            newChartArea.CursorX.LineWidth = 1;
            newChartArea.CursorX.LineDashStyle = ChartDashStyle.Dash;
            newChartArea.CursorX.LineColor = System.Drawing.Color.FromArgb(255, color, color, color);
            newChartArea.CursorX.SelectionColor = System.Drawing.Color.LightBlue;

            //chart grid
            color = 240;
            newChartArea.AxisX.MajorGrid.LineColor = System.Drawing.Color.FromArgb(255, color, color, color);
            newChartArea.AxisX.MinorGrid.LineColor = System.Drawing.Color.FromArgb(255, color, color, color);
            newChartArea.AxisY.MajorGrid.LineColor = System.Drawing.Color.FromArgb(255, color, color, color);
            newChartArea.AxisY.MinorGrid.LineColor = System.Drawing.Color.FromArgb(255, color, color, color);
            newChartArea.AxisX2.MajorGrid.LineColor = System.Drawing.Color.FromArgb(255, 255, 255, 255);
            newChartArea.AxisX2.MinorGrid.LineColor = System.Drawing.Color.FromArgb(255, 255, 255, 255);
            newChartArea.AxisY2.MajorGrid.LineColor = System.Drawing.Color.FromArgb(255, 255, 255, 255);
            newChartArea.AxisY2.MinorGrid.LineColor = System.Drawing.Color.FromArgb(255, 255, 255, 255);

            //tick lines
            newChartArea.AxisX.MajorTickMark.Enabled = false;
            newChartArea.AxisX.MinorTickMark.Enabled = false;
            newChartArea.AxisY.MajorTickMark.Enabled = false;
            newChartArea.AxisX.MinorTickMark.Enabled = false;
            //Axis X,Y Heder and title

            // Color values almost same for all items. 
            color = 100;
            System.Drawing.Color labelForeColorY = System.Drawing.Color.FromArgb(255, color, color, color);
            newChartArea.AxisX.LabelStyle.ForeColor = System.Drawing.Color.FromArgb(255, color, color, color);
            newChartArea.AxisY.LabelStyle.ForeColor = labelForeColorY;
            newChartArea.AxisX.LabelStyle.Font = new System.Drawing.Font("Arial", 8.0f);
            newChartArea.AxisY.LabelStyle.Font = new System.Drawing.Font("Arial", 8.0f);

            //drop a little extra space at the gridlines
            newChartArea.AxisX.IsMarginVisible = true;
            newChartArea.AxisY.IsMarginVisible = true;

            //leftmost Y - axis title style
            newChartArea.AxisY.TitleFont = new System.Drawing.Font("Arial", 8.0f);
            newChartArea.AxisY.TitleForeColor = labelForeColorY;
            newChartArea.AxisY2.TitleFont = new System.Drawing.Font("Arial", 8.0f);
            newChartArea.AxisY2.TitleForeColor = labelForeColorY;
            // first Y-axis label style
            newChartArea.AxisY.LabelStyle.Font = new System.Drawing.Font("Arial", 8.0f);
            newChartArea.AxisY.LabelStyle.ForeColor = labelForeColorY;
            //second Y axis
            newChartArea.AxisY2.LabelStyle.Font = new System.Drawing.Font("Arial", 8.0f);
            newChartArea.AxisY2.LabelStyle.ForeColor = labelForeColorY;
            //X-axis header style
            newChartArea.AxisX.LabelStyle.Format = "T";
            newChartArea.AxisX.IsLabelAutoFit = true;
            newChartArea.AxisX.LabelAutoFitStyle = (LabelAutoFitStyles.DecreaseFont | LabelAutoFitStyles.WordWrap | LabelAutoFitStyles.IncreaseFont);

            newChartArea.AxisX.ScrollBar.ButtonStyle = ScrollBarButtonStyles.None;//to not show double arrow
            color = 240;
            newChartArea.AxisX.ScrollBar.Size = 14;
            newChartArea.AxisX.ScrollBar.ButtonColor = System.Drawing.Color.FromArgb(200, color, color, color);
            // The scrollbar background reuses the button colour at alpha 50, which keeps it
            // lighter than the bar.
            newChartArea.AxisX.ScrollBar.BackColor = System.Drawing.Color.FromArgb(50, newChartArea.AxisX.ScrollBar.ButtonColor);
            //the two above colors are for the little bar that moves in the scrollbar
            newChartArea.AxisX.ScrollBar.LineColor = newChartArea.AxisX.ScrollBar.ButtonColor;
            //the color of the scrollbar line and the little lines in the 
            //ends as well as by the other line ending
            this._monitorChart.Images.Add(new NamedImage("LegendChecked", SolviZa.Properties.Resources.CheckboxChecked));
            this._monitorChart.Images.Add(new NamedImage("LegendUnchecked", SolviZa.Properties.Resources.CheckboxUnchecked));
            this._monitorChart.Legends.Add(_legendCommon);

            this._monitorChart.MouseDown += new System.Windows.Forms.MouseEventHandler(this.monitorChart_MouseDown);
            this.Controls.Add(this._monitorChart);

            // This keeps the chart from being resized smaller than 200 x 130 pixels.
            this.MinimumSize = new System.Drawing.Size(200, 130);

            ((ISupportInitialize)this._monitorChart).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Creates series (actually their legends) according to the view model.
        /// </summary>
        private void CreateSeries()
        {
            // The series and the legend items are rebuilt together. Every index-based lookup
            // elsewhere assumes item i belongs to series i, which belongs to curve i.
            _monitorChart.Series.Clear();
            _legendCommon.CustomItems.Clear();

            foreach (var curve in _viewModel.Curves)
            {
                int count = _monitorChart.Series.Count;
                Series newSeries = new Series();
                newSeries.ChartArea = "chartAreaCommon";
                newSeries.Legend = "legendCommon";
                // The series name comes from its position, so the names stay unique within one
                // rebuild.
                newSeries.Name = "series" + count;

                newSeries.ChartType = SeriesChartType.Line;
                newSeries.XValueType = ChartValueType.DateTime;
                // The automatic legend entry is hidden. Each series is represented by the custom
                // item built below.
                newSeries.IsVisibleInLegend = false;
                newSeries.IsValueShownAsLabel = false;
                //border color
                newSeries.Color = CurveColor[count];

                // Next one is new: set color for value label
                newSeries.LabelForeColor = newSeries.Color;

                //customize color of empty point marker color
                //colorize all missing or empty points
                newSeries.EmptyPointStyle.BorderDashStyle = ChartDashStyle.Dot;
                newSeries.EmptyPointStyle.BorderWidth = 1;
                //fill it with current curves color but make it a bit transparent.
                newSeries.EmptyPointStyle.Color = System.Drawing.Color.FromArgb(100, newSeries.Color);

                //add to chartarea
                _monitorChart.Series.Add(newSeries);

                //legends 
                LegendItem li = new LegendItem();

                // The cell order is fixed and other methods use it: 0 is the checkbox image, 1 is
                // the label, 2 is the series symbol, 3 is the latest value, and 4 is the unit.
                LegendCell cell = new LegendCell();
                cell.CellType = LegendCellType.Image;
                cell.ImageTransparentColor = System.Drawing.Color.Red;
                // Cell names are count * 5 + k. For example, the label cell of the third curve is
                // "Cell11". Dispose finds cells by these names.
                cell.Name = "Cell" + count * 5;
                cell.ImageSize = new System.Drawing.Size(150, 150);

                //------------------------------
                LegendCell cell1 = new LegendCell();
                cell1.Alignment = System.Drawing.ContentAlignment.MiddleLeft;
                cell1.Name = "Cell" + (count * 5 + 1);
                cell1.Text = curve.Label;
                cell1.Font = new System.Drawing.Font("Arial", 10);

                LegendCell cell2 = new LegendCell();
                cell2.CellType = LegendCellType.SeriesSymbol;
                cell2.Name = "Cell" + (count * 5 + 2);
                //--------------
                LegendCell cell3 = new LegendCell();
                cell3.Alignment = System.Drawing.ContentAlignment.MiddleRight;
                cell3.Name = "Cell" + (count * 5 + 3);
                cell3.Font = new System.Drawing.Font("Arial", 10.0f, System.Drawing.FontStyle.Bold);

                LegendCell cell4 = new LegendCell();
                cell4.Alignment = System.Drawing.ContentAlignment.MiddleLeft;
                cell4.Name = "Cell" + (count * 5 + 4);
                cell4.Font = new System.Drawing.Font("Arial", 10.0f);
                li.Cells.Add(cell);
                li.Cells.Add(cell1);
                li.Cells.Add(cell2);
                li.Cells.Add(cell3);
                li.Cells.Add(cell4);
                li.ImageStyle = LegendImageStyle.Rectangle;
                li.Color = _monitorChart.Series[count].Color;
                li.Name = "Series" + count;

                //add to legend
                _legendCommon.CustomItems.Add(li);
                //Set a tag here for the series for searching StripLines
                _legendCommon.CustomItems[count].Tag = _monitorChart.Series[count];
                //gets and sets units
                UpdateUnit(count, curve.Unit);

                // Visibility is applied after the item exists, because EnableSeries reads both the
                // series and the item at this index.
                EnableSeries(count, curve.Show);
            }
        }

        /// <summary>
        /// Attaches a view model to this GraphControlUi so that calling
        /// Update() on it can be used to actually update the view from
        /// the xml data behind the ViewModelElement.
        /// </summary>
        /// <param name="viewModelElement"></param>
        /// <remarks>Used by DTM framework to bind views to view models</remarks>
        public void AttachViewModelElement(GraphControlViewModel viewModelElement)
        {
            // Releasing first unsubscribes any previous view model, so it can no longer drive this
            // chart.
            ReleaseViewModelElement();

            _viewModel = viewModelElement;
            // Subscribe to notifications about changes in the ViewModel
            _viewModel.PropertyChanged += HandleViewModelPropertyChanged;

            // The series must exist before FakeGrid, which adds its placeholder to the first
            // series.
            CreateSeries();
            FakeGrid(true);

            // A null property name runs every "update all" branch, which currently sets the X axis
            // title. It never draws, because drawing needs the name "draw".
            UpdateProperty(null);
        }

        /// <summary>
        /// When view model data or collection are changed, this will notify us about it.
        /// </summary>
        /// <param name="sender">Sender object in the event chain, probably ViewModel</param>
        /// <param name="e">Obtain UpdateParameterName from this argument</param>
        private void HandleViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateProperty(e.PropertyName);
        }

        /// <summary>
        /// Called when view model data or collection are changed.
        /// </summary>
        /// <param name="propertyName">Name of property that has changed</param>
        private void UpdateProperty(string propertyName)
        {
            //Axis title updated only when it has been changed.
            if (string.IsNullOrEmpty(propertyName) || propertyName == "xLabel")
            {
                _monitorChart.ChartAreas["chartAreaCommon"].AxisX.Title = _viewModel.XLabel;
            }

            // Only a "draw" notification with Draw set to true adds a sample. Draw is reset at
            // once, so the PropertyChanged that the reset may raise arrives with Draw false and
            // does nothing.
            if (propertyName == "draw" && _viewModel.Draw == true) // If Draw operation is programmed
            {
                _viewModel.Draw = false;
                DateTime timeStamp = DateTime.Now;
                // Shifting first makes the axis maximum cover the new timestamp before the point
                // is added.
                ShiftWindow(timeStamp);
                // The placeholder point lives at index 0 of the first series. It has to be removed
                // before any real point is added, or a real sample would be removed in its place.
                if (fakeGridVisible)
                    FakeGrid(false);

                //update all curves
                for (int i = 0; i < _viewModel.Curves.Count && i < _monitorChart.Series.Count; i++)
                {
                    //Get the current curve and its legend, and series
                    var curve = _viewModel.Curves[i];
                    var legendItem = _monitorChart.Legends["legendCommon"].CustomItems[i];
                    var series = _monitorChart.Series[i];
                    string strValue = "";
                    // The point is always added, even when PointValue is NaN, so every series
                    // stays aligned on the same timestamps.
                    series.Points.AddXY(timeStamp.ToOADate(), curve.PointValue);
                    // A NaN value leaves the latest-value cell blank instead of printing "NaN".
                    if (!Double.IsNaN(curve.PointValue))
                    {
                        // N2 gives two decimals with the user's group and decimal separators. For
                        // example, 1234.5 shows as "1,234.50" under en-US.
                        strValue = curve.PointValue.ToString("N2", CultureInfo.CurrentCulture);
                    }
                    if (legendItem != null)
                    {
                        legendItem.Cells[3].Text = strValue;//latest value
                    }

                    //reset value to NaN after it's been drawn.
                    _viewModel.Curves[i].PointValue = Double.NaN;

                    // At the limit, the oldest 1080 points are dropped in one batch rather than
                    // one per draw.
                    if (series.Points.Count >= _viewModel.MaxPointCount)
                    {
                        for (int deleteOneNthPoint = 0; deleteOneNthPoint < 1080; ++deleteOneNthPoint)
                        {
                            series.Points.RemoveAt(0);
                        }
                    }

                }//for curvescount
                // After trimming, the axis start moves up to the oldest remaining point of the
                // first series, so no empty span is shown at the left.
                if (_monitorChart.ChartAreas[0].AxisX.Minimum < _monitorChart.Series[0].Points[0].XValue)
                {
                    _monitorChart.ChartAreas[0].AxisX.Minimum = _monitorChart.Series[0].Points[0].XValue;
                }
                _monitorChart.Invalidate();
            }//_drawPending
        }

        /// <summary>
        /// If access to viewmodel data is needed.
        /// </summary>
        public GraphControlViewModel ViewModelElement
        {
            get { return _viewModel; }
        }

        public bool EnableSeries(int idx, bool isEnabled)
        {
            Series series = _monitorChart.Series[idx];
            LegendItem legend = _monitorChart.Legends["legendCommon"].CustomItems[idx];
            if (series != null && legend != null)
            {
                if (isEnabled)
                {
                    series.Enabled = true;
                    //change to show some image in the legend to indicate checked.
                    legend.Cells[0].Image = "LegendChecked";
                    //to indicate which series is chosen in the legend 
                    if (legend.Cells[3].Font != null)
                        legend.Cells[3].Font.Dispose();
                    legend.Cells[3].Font = new System.Drawing.Font("Arial", 10.0f, System.Drawing.FontStyle.Bold);
                }
                else
                {
                    series.Enabled = false;
                    legend.Cells[0].Image = "LegendUnchecked";
                    //to indicate which series is not chosen in the legend 
                    if (legend.Cells[3].Font != null)
                        legend.Cells[3].Font.Dispose();
                    legend.Cells[3].Font = new System.Drawing.Font("Arial", 10.0f);
                }
            }
            // The method returns the state the series ended in.
            return series.Enabled;
        }

        public void UpdateLegend(int idx, string txt)
        {
            LegendItem legend = _monitorChart.Legends["legendCommon"].CustomItems[idx];

            // A null text leaves the label as it is.
            if (legend != null && txt != null)
            {
                legend.Cells[1].Text = txt;
            }

        }

        public void UpdateUnit(int idx, string txt)
        {
            LegendItem legend = _monitorChart.Legends["legendCommon"].CustomItems[idx];

            if (legend != null && txt != null)
            {
                legend.Cells[4].Text = txt;
                //update y axis title with corresponding units
                if (txt == "bar" || txt == "psi")//curve is added to the secondary y-axis
                {
                    _monitorChart.Series[idx].YAxisType = AxisType.Secondary;
                    _monitorChart.ChartAreas[0].AxisY2.Title = txt;
                }
                else if (txt.Length > 0) // for mm and ml
                {
                    string str = _monitorChart.ChartAreas[0].AxisY.Title;
                    //Make sure there won't be duplicated units added to the axis title
                    if (str.Contains(txt) == false)
                    {
                        //user made changes to the axis title
                        if (str.Contains(';') == true)
                        {
                            _monitorChart.ChartAreas[0].AxisY.Title = txt;
                        }
                        else
                        {
                            _monitorChart.ChartAreas[0].AxisY.Title = str + " ; " + txt;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Release ViewModelElement when it's no longer needed.
        /// </summary>
        public void ReleaseViewModelElement()
        {
            // Safe to call repeatedly. Later calls find no view model and do nothing.
            if (_viewModel != null) //When multiple measurement points this is released many times
            {
                _viewModel.PropertyChanged -= HandleViewModelPropertyChanged;
                _viewModel = null;
            }
        }

        /// <summary>
        /// Handles user interactions such as zooms and pans.
        /// </summary>
        /// <param name="sender">Ignored</param>
        /// <param name="e">Event args for view change</param>
        private void _monitorChart_AxisViewChanged(object sender, ViewEventArgs e)
        {
            foreach (ChartArea chartArea in _monitorChart.ChartAreas)
            {
                AdjustTimeAxisInterval(chartArea.AxisX);

                double range = chartArea.AxisY.ScaleView.ViewMaximum - chartArea.AxisY.ScaleView.ViewMinimum;
                int decimalPlaces = 0;
                // This finds the fewest decimals for which one unit of the last digit is at most a
                // fifth of the visible range. For example, range 0.3 gives 0.06: 1 and 0.1 are
                // both above it, 0.01 is not, so the format is N2. A range of 5 or more gives N0.
                while (Math.Pow(10, -decimalPlaces) > range / 5) // Maximum of 5 grid lines usually
                {
                    decimalPlaces++;
                }
                chartArea.AxisY.LabelStyle.Format = ("N" + decimalPlaces.ToString()); //UI Guidelines say ideally 4 significant digits.
            }

            ShowZoomOutButton();
        }

        private void AdjustTimeAxisInterval(Axis timeAxis)
        {
            timeAxis.IntervalType = DateTimeIntervalType.Minutes;
            // Axis values are OLE Automation dates (days), so they are converted to DateTime
            // before taking the span.
            TimeSpan timeRange = DateTime.FromOADate(timeAxis.ScaleView.ViewMaximum) - DateTime.FromOADate(timeAxis.ScaleView.ViewMinimum);
            double timeRangeMinutes = timeRange.TotalMinutes;
            // Spans under 2 minutes switch to second ticks. The same thresholds are then read as
            // seconds.
            if (timeRangeMinutes < 2)
            {
                timeAxis.IntervalType = DateTimeIntervalType.Seconds;
                timeRangeMinutes = timeRange.TotalSeconds;
            }
            // With a 90-second view, the count is 90 and the ticks are every 10 seconds. With an
            // 8-minute view, the ticks are every 2 minutes.
            if (timeRangeMinutes < 6)
            {
                timeAxis.Interval = 1;
            }
            else if (timeRangeMinutes < 11)
            {
                timeAxis.Interval = 2;
            }
            else if (timeRangeMinutes < 31) // 30 seconds is reference unit count to adjust for bigger or smaller intervals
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
            ChartArea area = _monitorChart.ChartAreas[0];
            // Coordinates are somewhat difficult to read and rely on chart height/width without panels and outside plot area position. 
            int x = _monitorChart.Location.X + Convert.ToInt32(_monitorChart.Width * (area.Position.Right / 100) * (area.InnerPlotPosition.Right / 100)) - _zoomOutButton.Width;
            // Centres the button vertically in the strip above the chart area, which is why the
            // sum is halved.
            int y = (_monitorChart.Location.Y + Convert.ToInt32(_monitorChart.Height * area.Position.Y / 100) - _zoomOutButton.Height) / 2;
            // When that strip is too thin, the button is pinned to the control's top right corner
            // instead.
            if (y < 2)
            {
                y = 2;
                x = this.Width - _zoomOutButton.Width;
            }
            this._zoomOutButton.Location = new System.Drawing.Point(x, y);
            // Anchoring top and right keeps the button in that corner when the control is resized.
            this._zoomOutButton.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            this._zoomOutButton.Visible = true;
        }

        private void monitorChart_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            HitTestResult result = _monitorChart.HitTest(e.X, e.Y);
            // Only clicks on legend items act. Clicks on the plot are left to the chart's cursor
            // and zoom handling.
            if (result != null && result.Object != null && result.Object is LegendItem)
            {
                LegendItem legendItem = (LegendItem)result.Object;
                Series series = (Series)legendItem.Tag;
                if (series != null && _viewModel != null)
                {
                    // The click only flips Show in the view model. The series itself is not
                    // changed here.
                    if (series.Enabled == true)
                    {
                        // IndexOf maps the series back to its curve through the shared index
                        // order.
                        _viewModel.Curves[_monitorChart.Series.IndexOf(series)].Show = false;
                    }
                    else
                    {
                        _viewModel.Curves[_monitorChart.Series.IndexOf(series)].Show = true;
                    }
                }
            }
        }

        /// <summary>
        /// Zooms back 2 hours if enough data, if not, zooms back to beginning.
        /// </summary>
        /// <param name="sender">Ignored</param>
        /// <param name="e">Ignored</param>
        private void _zoomOutButton_Click(object sender, EventArgs e)
        {
            foreach (ChartArea chartArea in _monitorChart.ChartAreas)
            {
                DateTime maximum = DateTime.FromOADate(chartArea.AxisX.Maximum);
                DateTime minimum = DateTime.FromOADate(chartArea.AxisX.Minimum);
                int zoomoutHours = 2;

                // More than 2 hours of data shows only the last 2 hours. Otherwise the whole range
                // is shown.
                if ((maximum - minimum).TotalHours > zoomoutHours)
                {
                    chartArea.AxisX.ScaleView.Zoom(maximum.AddHours(-zoomoutHours).ToOADate(), chartArea.AxisX.Maximum);
                }
                else
                {
                    // ZoomReset(0) pops every saved zoom level, not just the last one.
                    chartArea.AxisX.ScaleView.ZoomReset(0);
                }
                chartArea.AxisY.ScaleView.ZoomReset(0);
                // The cursor selections are cleared so the old selection rectangle is not drawn
                // over the restored view.
                chartArea.CursorX.SelectionStart = double.NaN;
                chartArea.CursorX.SelectionEnd = double.NaN;
                chartArea.CursorY.SelectionStart = double.NaN;
                chartArea.CursorY.SelectionEnd = double.NaN;
                // An empty format returns the Y labels to the chart's default formatting until the
                // next zoom sets decimals again.
                chartArea.AxisY.LabelStyle.Format = ("");
                AdjustTimeAxisInterval(chartArea.AxisX);
            }
            this._zoomOutButton.Visible = false;
        }

        /// <summary>
        /// Moves the chart window by one step
        /// </summary>
        /// <param name="xStamp">Timestamp of latest data</param>
        private void ShiftWindow(DateTime xStamp)
        {
            double xValue = xStamp.ToOADate();
            double maximum = _monitorChart.ChartAreas[0].AxisX.Maximum;
            // Shift needed when new stamp is not within current window or just one unit above (= needed shift of 1)
            if (xValue > maximum)
            {
                // 150000 ms is 2.5 minutes of history to the left of the newest sample. The 30000
                // ms below leaves 30 seconds of free space to its right.
                var timeSpanBefore = new TimeSpan(0, 0, 0, 0, 150000);
                DateTime dateViewMinimum = xStamp.Add(-timeSpanBefore);
                double viewMinimum = dateViewMinimum.ToOADate();
                var timeSpanAfter = new TimeSpan(0, 0, 0, 0, 30000);
                DateTime endDate = xStamp.Add(timeSpanAfter);
                double viewMaximum = endDate.ToOADate();
                _monitorChart.ChartAreas[0].AxisX.Maximum = viewMaximum;

                // The view follows new data only while the user is looking at the right end.
                // 5.0E-5 days is about 4.3 seconds of tolerance. A view zoomed back into the past
                // stays where it is.
                if (_monitorChart.ChartAreas[0].AxisX.ScaleView.ViewMaximum >= (maximum - 5.0E-5))
                {
                    // The left edge never moves earlier than the current view start, so following
                    // the data never widens a zoomed-in view.
                    if (viewMinimum < _monitorChart.ChartAreas[0].AxisX.ScaleView.ViewMinimum)
                    {
                        viewMinimum = _monitorChart.ChartAreas[0].AxisX.ScaleView.ViewMinimum;
                    }
                    _monitorChart.ChartAreas[0].AxisX.ScaleView.Zoom(viewMinimum, viewMaximum);

                } //If window is not moving forward. If not allows some zooming and are overridden by current shift

                // A visible scrollbar means the view is zoomed, so the zoom-out button and the
                // tick spacing are refreshed to match.
                if (_monitorChart.ChartAreas[0].AxisX.ScrollBar.IsVisible == true)
                {
                    ShowZoomOutButton();
                    AdjustTimeAxisInterval(_monitorChart.ChartAreas[0].AxisX);
                }
                _monitorChart.Invalidate(); // Without this it controllable windows could jump around randomly.
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            ReleaseViewModelElement();
            //because MS chart control holds it's own copy of fonts which
            //it doesn't dispose when the chart object is disposed, we are
            //left to release them manually
            foreach (ChartArea chartArea in _monitorChart.ChartAreas)
            {
                if (chartArea.AxisX.LabelStyle.Font != null)
                {
                    chartArea.AxisX.LabelStyle.Font.Dispose();
                    chartArea.AxisX.LabelStyle.Font = null;
                }
                if (chartArea.AxisY.LabelStyle.Font != null)
                {
                    chartArea.AxisY.LabelStyle.Font.Dispose();
                    chartArea.AxisY.LabelStyle.Font = null;
                }
            }

            for (int i = 0; i < 8 && i < _monitorChart.Legends[0].CustomItems.Count; i++)
            {
                LegendCell cell = _monitorChart.Legends[0].CustomItems[i].Cells["Cell" + (i * 5 + 1)];
                if (cell.Font != null)
                {
                    cell.Font.Dispose();
                    cell.Font = null;
                }
                cell = _monitorChart.Legends[0].CustomItems[i].Cells["Cell" + (i * 5 + 1)];
                if (cell.Font != null)
                {
                    cell.Font.Dispose();
                    cell.Font = null;
                }
                cell = _monitorChart.Legends[0].CustomItems[i].Cells["Cell" + (i * 5 + 4)];
                if (cell.Font != null)
                {
                    cell.Font.Dispose();
                    cell.Font = null;
                }
            }

            // Handlers are detached before the base dispose, so no event reaches a partly disposed
            // control.
            this._zoomOutButton.Click -= new System.EventHandler(this._zoomOutButton_Click);

            this._monitorChart.AxisViewChanged -= new System.EventHandler<System.Windows.Forms.DataVisualization.Charting.ViewEventArgs>(this._monitorChart_AxisViewChanged);
            this._monitorChart.MouseDown -= new System.Windows.Forms.MouseEventHandler(this.monitorChart_MouseDown);

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // GraphControlUi
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "GraphControlUi";
            this.Size = new System.Drawing.Size(777, 501);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Illustrate the chart area that fills up the drawing region for the chart control.
        /// Draws a fake grid when no data is available.
        /// </summary>
        /// <param name="show">True if FakeGrid is generated and false if not.</param>
        private void FakeGrid(bool show)
        {
            if (show)
            {
                // Enable axis.
                _monitorChart.ChartAreas["chartAreaCommon"].AxisX.Enabled = AxisEnabled.True;
                _monitorChart.ChartAreas["chartAreaCommon"].AxisY.Enabled = AxisEnabled.True;

                // Define axis range.
                DateTime startTime = DateTime.Now;
                // 180000 ms gives an empty 3-minute time axis while no data has arrived.
                var timeSpanRange = new TimeSpan(0, 0, 0, 0, 180000); // Seems that DateTime arithmetic does not work with double inputs as precision
                DateTime endTime = startTime.Add(timeSpanRange);
                _monitorChart.ChartAreas["chartAreaCommon"].AxisX.Minimum = startTime.ToOADate();
                _monitorChart.ChartAreas["chartAreaCommon"].AxisX.Maximum = endTime.ToOADate();
                _monitorChart.ChartAreas["chartAreaCommon"].AxisY.Minimum = 0;
                _monitorChart.ChartAreas["chartAreaCommon"].AxisY.Maximum = 100;

                //Add an empty point.
                _monitorChart.Series[0].Points.AddXY(DBNull.Value, DBNull.Value);

                fakeGridVisible = true;
            }
            else
            {
                _monitorChart.Series[0].Points.RemoveAt(0);
                // NaN returns the Y range to automatic scaling once real data is plotted.
                _monitorChart.ChartAreas["chartAreaCommon"].AxisY.Minimum = Double.NaN;
                _monitorChart.ChartAreas["chartAreaCommon"].AxisY.Maximum = Double.NaN;

                fakeGridVisible = false;
            }
        }

        #endregion
    }
}
