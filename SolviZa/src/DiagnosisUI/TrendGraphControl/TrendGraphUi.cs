/*
 * Draws a trend chart of maximum, minimum and average step lines for a TrendGraphViewModel, with
 * draggable horizontal limit lines and a zoom-out button. AttachViewModelElement subscribes to the
 * view model's PropertyChanged, and UpdateProperty redraws whatever the named property affects; a
 * null name means everything. Values arrive as semicolon-separated strings, and device time
 * stamps, counted in hours, are mapped to calendar dates relative to LatestDeviceTime and
 * LatestCalendarTime. User actions flow back: a dragged selection or the zoom button writes a
 * one-shot command into Selection, and a dragged limit line writes its rounded value into the
 * matching limit property. Most handlers dereference the view model, so it must be attached before
 * they run.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Globalization;
using System.Drawing;
using System.Windows.Forms.DataVisualization.Charting;
using SydaRio.DtmManager.DtmUi.WinFormsControls;
using SolviZa.Properties;
using SolviZa.Theme;

namespace SolviZa.DiagnosisUI.TrendGraphControl
{
    public class TrendGraphUi : FdtControl, IDtmUiArea<TrendGraphViewModel>
    {
        private const int zoomButtonGap = 10;
        // UI Design mode => ViewModelElement = null, IsInDesignMode = true
        // UI Runtime mode => ViewModelElement = not null, IsInDesignMode = false
        private TrendGraphViewModel _viewModel;
        private ImageButtonControl _zoomOutButton;
        private IContainer components;
        private Chart trendGraphChart;

        public TrendGraphUi()
        {
            // The designer part must run first, because the programmatic part looks up
            // "ChartArea1" and the three series by the names created there and would fail to find
            // them otherwise.
            InitializeComponent();
            // This pure code part of the initialization which needn't be interpreted by the designer
            InitializeComponentProgrammatically();
            // These handlers turn a mouse drag into a selection command, switch the mouse pointer
            // over the plot, and reposition the zoom button after every full repaint.
            trendGraphChart.SelectionRangeChanged += trendGraphChart_SelectionRangeChanged;
            trendGraphChart.MouseMove += trendGraphChart_MouseMove;
            trendGraphChart.PostPaint += trendGraphChart_PostPaint;
        }
// Create userinterface by code for execution purpose - during design purpose all is done by code in the InitializeComponent method

        private static void InitializeAnnotation(HorizontalLineAnnotation a, string name, double anchorY)
        {
            // Moving is enabled so the user can drag a limit line; each drag ends in
            // trendGraphChart_AnnotationPositionChanged, which writes the new value to the view
            // model.
            a.AllowAnchorMoving = true;
            a.AllowMoving = true;
            a.AnchorY = anchorY;
            a.ClipToChartArea = "ChartArea1";
            // An infinitive line spans the whole plot width, so only its Y value matters.
            a.IsInfinitive = true;
            a.LineColor = Color.OrangeRed;
            a.Name = name;
            a.YAxisName = "ChartArea1\\rY";
            a.LineWidth = 1;
            // Every line starts hidden; ClearGraphs and UpdateProperty show it only once its limit
            // is configured and has a value.
            a.Visible = false;
        }

        /// <summary>
        /// Runs after InitializeComponent and overrides some of its settings, for example the
        /// series chart type, which becomes StepLine here.
        /// </summary>
        private void InitializeComponentProgrammatically()
            {
                #region ZoomOutButton

                _zoomOutButton = new ImageButtonControl();
                // This position is provisional: PlaceZoomButtons moves the button next to the plot
                // area on every repaint.
                _zoomOutButton.Location = new Point(960, 2);
                _zoomOutButton.Name = "zoomOutButton";
                _zoomOutButton.Size = new Size(30, 30);
                _zoomOutButton.Text = "Zoom Out";
                _zoomOutButton.ButtonBitmap = Resources.ZoomOut;
                _zoomOutButton.Click += _zoomOutButton_Click;
                _zoomOutButton.Visible = true;
                Controls.Add(_zoomOutButton);

                #endregion
                
                trendGraphChart.ChartAreas["ChartArea1"].AxisY.TitleFont = new Font("Arial", 8);
                trendGraphChart.ChartAreas["ChartArea1"].AxisY.TitleForeColor = Color.FromArgb(0xff, 0x64, 0x64, 0x64);
                trendGraphChart.ChartAreas["ChartArea1"].AxisY.TitleAlignment = StringAlignment.Center;
                // Y labels show at most four decimals, so 1.23456 is labelled 1.2346 and 2.0 is
                // labelled 2.
                trendGraphChart.ChartAreas["ChartArea1"].AxisY.LabelStyle.Format = "0.####";

                trendGraphChart.ChartAreas["ChartArea1"].AxisX.LabelStyle.Format = "yyyy-MM-dd";
                // The X axis holds OLE Automation dates, whose unit is one day; the interval type
                // makes the Interval values set in ClearGraphs count hours.
                trendGraphChart.ChartAreas["ChartArea1"].AxisX.IntervalType = DateTimeIntervalType.Hours;
                trendGraphChart.ChartAreas["ChartArea1"].AxisX.IntervalOffset = 0;
                trendGraphChart.ChartAreas["ChartArea1"].AxisX.LabelStyle.Angle = 45;

                trendGraphChart.ChartAreas["ChartArea1"].BorderDashStyle = ChartDashStyle.Solid;
                trendGraphChart.ChartAreas["ChartArea1"].BorderColor = Color.FromArgb(0xff, 0x64, 0x64, 0x64);

                trendGraphChart.ChartAreas["ChartArea1"].AxisX.LineColor = Color.FromArgb(0xff, 0x64, 0x64, 0x64);
                trendGraphChart.ChartAreas["ChartArea1"].AxisY.LineColor = Color.FromArgb(0xff, 0x64, 0x64, 0x64);

                trendGraphChart.ChartAreas["ChartArea1"].AxisX.LabelStyle.ForeColor = Color.FromArgb(0xff, 0x64, 0x64, 0x64);
                trendGraphChart.ChartAreas["ChartArea1"].AxisY.LabelStyle.ForeColor = Color.FromArgb(0xff, 0x64, 0x64, 0x64);

                trendGraphChart.ChartAreas["ChartArea1"].AxisX.MajorGrid.LineColor = Color.FromArgb(0xff, 0xC8, 0xC8, 0xC8);
                trendGraphChart.ChartAreas["ChartArea1"].AxisY.MajorGrid.Enabled = false;

                trendGraphChart.ChartAreas["ChartArea1"].AxisX.MajorTickMark.LineColor = Color.FromArgb(0xff, 0x64, 0x64, 0x64);
                trendGraphChart.ChartAreas["ChartArea1"].AxisY.MajorTickMark.LineColor = Color.FromArgb(0xff, 0x64, 0x64, 0x64);

                trendGraphChart.ChartAreas["ChartArea1"].CursorX.LineDashStyle = ChartDashStyle.NotSet;
                trendGraphChart.ChartAreas["ChartArea1"].CursorX.SelectionColor = Color.Yellow;
                // A drag on the X cursor only marks a range; X zooming stays off, because the
                // range is sent to the view model as a command in
                // trendGraphChart_SelectionRangeChanged.
                trendGraphChart.ChartAreas["ChartArea1"].CursorX.IsUserEnabled = true;
                trendGraphChart.ChartAreas["ChartArea1"].CursorX.IsUserSelectionEnabled = true;
                trendGraphChart.ChartAreas["ChartArea1"].CursorX.IntervalType = DateTimeIntervalType.Hours;
                trendGraphChart.ChartAreas["ChartArea1"].CursorX.Interval = 0;
                trendGraphChart.ChartAreas["ChartArea1"].AxisX.ScaleView.Zoomable = false;

                trendGraphChart.ChartAreas["ChartArea1"].AxisY.ScaleView.Zoomable = false;
                // NaN bounds let the chart scale the Y axis automatically from the plotted points.
                trendGraphChart.ChartAreas["ChartArea1"].AxisY.Maximum = Double.NaN;
                trendGraphChart.ChartAreas["ChartArea1"].AxisY.Minimum = Double.NaN;
                trendGraphChart.ChartAreas["ChartArea1"].AxisY.IsStartedFromZero = true;
                trendGraphChart.ChartAreas["ChartArea1"].AxisY.Interval = 0;
                trendGraphChart.ChartAreas["ChartArea1"].AxisY.IntervalAutoMode = IntervalAutoMode.VariableCount;

                // Points that hold NaN are drawn in the empty point style, so missing samples
                // appear as grey dashed segments instead of gaps.
                trendGraphChart.Series["Average"].EmptyPointStyle.Color = Color.Gray;
                trendGraphChart.Series["Average"].EmptyPointStyle.BorderDashStyle = ChartDashStyle.Dash;
                trendGraphChart.Series["Average"].EmptyPointStyle.BorderWidth = 1;
                trendGraphChart.Series["Average"].ChartType = SeriesChartType.StepLine;
                trendGraphChart.Series["Minimum"].EmptyPointStyle.Color = Color.Gray;
                trendGraphChart.Series["Minimum"].EmptyPointStyle.BorderDashStyle = ChartDashStyle.Dash;
                trendGraphChart.Series["Minimum"].EmptyPointStyle.BorderWidth = 1;
                trendGraphChart.Series["Minimum"].ChartType = SeriesChartType.StepLine;
                trendGraphChart.Series["Maximum"].EmptyPointStyle.Color = Color.Gray;
                trendGraphChart.Series["Maximum"].EmptyPointStyle.BorderDashStyle = ChartDashStyle.Dash;
                trendGraphChart.Series["Maximum"].EmptyPointStyle.BorderWidth = 1;
                trendGraphChart.Series["Maximum"].ChartType = SeriesChartType.StepLine;

                // The tooltip keyword shows the Y value of the point under the mouse.
                trendGraphChart.Series["Average"].ToolTip = "#VALY";
                trendGraphChart.Series["Minimum"].ToolTip = "#VALY";
                trendGraphChart.Series["Maximum"].ToolTip = "#VALY";

                trendGraphChart.AntiAliasing = AntiAliasingStyles.All;

                // The title starts empty; AttachViewModelElement and a "Label" change fill in its
                // text.
                trendGraphChart.Titles.Insert(0,
                    new Title(
                        "", 
                        Docking.Top,
                        new Font("Arial", 14, FontStyle.Regular),
                        Color.Black));
                trendGraphChart.Titles[0].Alignment = ContentAlignment.TopLeft;

                // A fixed inner plot keeps the left 10% free for Y labels and the bottom 20% free
                // for the 45-degree date labels, and PlaceZoomButtons depends on these
                // percentages.
                trendGraphChart.ChartAreas["ChartArea1"].InnerPlotPosition.Auto = false;
                trendGraphChart.ChartAreas["ChartArea1"].InnerPlotPosition.X = 10.0f;
                trendGraphChart.ChartAreas["ChartArea1"].InnerPlotPosition.Y = 0.0f;
                trendGraphChart.ChartAreas["ChartArea1"].InnerPlotPosition.Width = 90.0f; 
                trendGraphChart.ChartAreas["ChartArea1"].InnerPlotPosition.Height = 80.0f;

                // The anchor values are only starting positions; UpdateProperty moves each line to
                // its parsed limit value.
                var highLimitLine = new HorizontalLineAnnotation();
                InitializeAnnotation(highLimitLine, "highLimit", 10);
                trendGraphChart.Annotations.Add(highLimitLine);
                var lowLimitLine = new HorizontalLineAnnotation();
                InitializeAnnotation(lowLimitLine, "lowLimit", 1);
                trendGraphChart.Annotations.Add(lowLimitLine);
                var warnLimitLine = new HorizontalLineAnnotation();
                InitializeAnnotation(warnLimitLine, "warnLimit", 1);
                // The warning line differs from the others only by colour, which matches its
                // legend item in AttachViewModelElement.
                warnLimitLine.LineColor = Color.Orange;
                trendGraphChart.Annotations.Add(warnLimitLine);
                var alarmHighLine = new HorizontalLineAnnotation();
                InitializeAnnotation(alarmHighLine, "alarmLimit+", 10);
                trendGraphChart.Annotations.Add(alarmHighLine);
                var alarmLowLine = new HorizontalLineAnnotation();
                InitializeAnnotation(alarmLowLine, "alarmLimit-", -10);
                trendGraphChart.Annotations.Add(alarmLowLine);
            
                // This one handler serves all five lines and tells them apart by name.
                trendGraphChart.AnnotationPositionChanged += trendGraphChart_AnnotationPositionChanged;
        }

        private void _zoomOutButton_Click(object sender, EventArgs e)
        {
            // The command is set and then reset to empty straight away, so the assignment itself
            // carries the request. The current resolution travels with it, for example
            // "ZOOMOUT;24".
            _viewModel.Selection = "ZOOMOUT;" + _viewModel.Resolution;
            _viewModel.Selection = "";
        }
        private void trendGraphChart_MouseMove(object sender, MouseEventArgs e)
        {
            // The cross cursor marks the areas where a selection drag can start; anywhere else,
            // such as over labels or the legend, the arrow pointer is shown.
            HitTestResult hitTestResult = trendGraphChart.HitTest(e.X, e.Y);

            if (hitTestResult.ChartElementType == ChartElementType.PlottingArea ||
                hitTestResult.ChartElementType == ChartElementType.Gridlines ||
                hitTestResult.ChartElementType == ChartElementType.StripLines)
            {
                trendGraphChart.Cursor = Cursors.Cross;
            }
            else
            {
                trendGraphChart.Cursor = Cursors.Arrow;
            }
        }
        private void trendGraphChart_SelectionRangeChanged(object sender, CursorEventArgs e)
        {
            // A click without a drag gives equal start and end, and a cleared cursor gives NaN;
            // neither is a usable range.
            if (double.IsNaN(e.NewSelectionStart) ||
                double.IsNaN(e.NewSelectionEnd) ||
                (e.NewSelectionStart == e.NewSelectionEnd))
            {
                return;
            }
            if (!_viewModel.Enabled) return;
            
            // The two ends of the drag are converted to device hours; dragging right to left gives
            // begin > end, so they are swapped.
            int beginDeviceTime = ConvertToDeviceTimeStamp(e.NewSelectionStart);
            int endDeviceTime = ConvertToDeviceTimeStamp(e.NewSelectionEnd);
            if (beginDeviceTime > endDeviceTime)
            {
                int swap;
                swap = beginDeviceTime; beginDeviceTime = endDeviceTime; endDeviceTime = swap;
            }
            // Ranges that start at device time 0 or earlier are rejected.
            if (beginDeviceTime < 1) return;

            // A selection ending exactly at the right edge is stretched to the newest sample when
            // less than one resolution step remains. Example: XMax 990, LatestDeviceTime 1000,
            // Resolution 24 gives a gap of 10 < 24, so the end becomes 1000.
            if (endDeviceTime == _viewModel.XMax)
            {
                if (_viewModel.LatestDeviceTime - endDeviceTime < _viewModel.Resolution)
                {// no space for display if not full resolution length
                    endDeviceTime = _viewModel.LatestDeviceTime;
                }
            }
            // The range is sent as "begin;end" in invariant digits, for example "952;1000", and is
            // then cleared at once, like the zoom-out command.
            _viewModel.Selection = beginDeviceTime.ToString(CultureInfo.InvariantCulture) + ";" + endDeviceTime.ToString(CultureInfo.InvariantCulture);
            _viewModel.Selection = "";
        }
        // Annotations are the lines in display area 
        private void trendGraphChart_AnnotationPositionChanged(object sender, EventArgs e)
        {
            var annotation = sender as Annotation;
            if (annotation == null) return;
            // NaN is skipped so that no "NaN" text is written into a limit value.
            if (double.IsNaN(annotation.Y)) return;

            // The dragged Y is rounded to one decimal (to even on a tie). The signed text is used
            // for one-sided limits, and the absolute value for symmetric ones. Example:
            // alarmLimit- dragged to -4.26 gives -4.3, which is stored as "4.3".
            double roundedValue = Math.Round(annotation.Y, 1);
            double magnitude = Math.Abs(roundedValue);
            string roundedText = roundedValue.ToString(CultureInfo.InvariantCulture);
            string magnitudeText = magnitude.ToString(CultureInfo.InvariantCulture);
            // Annotations are told apart by their names as given in
            // InitializeComponentProgrammatically. Renaming one there breaks this mapping.
            // The high and low lines of a window limit both set its one magnitude, as its
            // mapping reads it.
            if (!String.IsNullOrEmpty(ViewModelElement.WindowLimit) &&
                (annotation.Equals(trendGraphChart.Annotations["highLimit"]) || annotation.Equals(trendGraphChart.Annotations["lowLimit"])))
            {
                ViewModelElement.WindowLimitValue = magnitudeText;
            }
            else if (annotation.Equals(trendGraphChart.Annotations["highLimit"]))
            {
                ViewModelElement.HighLimitValue = roundedText;
            }
            else if (annotation.Equals(trendGraphChart.Annotations["lowLimit"]))
            {
                ViewModelElement.LowLimitValue = roundedText;
            }
            else if (annotation.Equals(trendGraphChart.Annotations["warnLimit"]))
            {
                ViewModelElement.WarnLimitValue = roundedText;
            }
            else if (annotation.Equals(trendGraphChart.Annotations["alarmLimit+"]) ||
                     annotation.Equals(trendGraphChart.Annotations["alarmLimit-"]))
            {
                // Dragging either alarm line stores one magnitude; UpdateProperty then redraws the
                // pair at +value and -value.
                ViewModelElement.AlarmLimitValue = magnitudeText;
            }
        }
        private void trendGraphChart_PostPaint(object sender, ChartPaintEventArgs e)
        {
            // PostPaint fires for every painted element; comparing the element with the chart
            // itself runs placement once per full repaint.
            if (e.ChartElement == e.Chart)
            {
                PlaceZoomButtons();
            }
        }
        // release view model 
        public void ReleaseViewModelElement()
        {
            // Unsubscribing keeps a released view model from driving this control; calling this
            // with nothing attached does nothing.
            if (_viewModel != null)
            {
                _viewModel.PropertyChanged -= HandleViewModelPropertyChanged;
                _viewModel = null;
            }
        }
        // attach view model
        public void AttachViewModelElement(TrendGraphViewModel viewModelElement)
        {
            // Any earlier view model is released first, so only one subscription is ever active.
            // The argument must not be null, since it is dereferenced at once.
            ReleaseViewModelElement();
            _viewModel = viewModelElement;
            _viewModel.PropertyChanged += HandleViewModelPropertyChanged;
            trendGraphChart.Titles[0].Text = _viewModel.Label;

            // The custom legend items are appended on each call, after the three series entries.
            // The grey item explains the dashed NaN segments.
            LegendItem item = new LegendItem();
            item.ImageStyle = LegendImageStyle.Line;
            item.Color = Color.Gray;
            item.Name = "Value not calculated";
            trendGraphChart.Legends[0].CustomItems.Add(item);

            // Items are added only for limits whose name is configured, matching which lines
            // ClearGraphs makes visible.
            if (!String.IsNullOrEmpty(viewModelElement.HighLimit) ||
                !String.IsNullOrEmpty(viewModelElement.LowLimit) ||
                !String.IsNullOrEmpty(viewModelElement.WindowLimit))
            {
                LegendItem item2 = new LegendItem();
                item2.ImageStyle = LegendImageStyle.Line;
                item2.Color = Color.OrangeRed;
                item2.Name = "High/Low limit";
                trendGraphChart.Legends[0].CustomItems.Add(item2);
            }
            if (!String.IsNullOrEmpty(_viewModel.AlarmLimit))
            {
                LegendItem item2 = new LegendItem();
                item2.ImageStyle = LegendImageStyle.Line;
                item2.Color = Color.OrangeRed;
                item2.Name = "Alarm limit";
                trendGraphChart.Legends[0].CustomItems.Add(item2);
            }
            if (!String.IsNullOrEmpty(_viewModel.WarnLimit))
            {
                LegendItem item2 = new LegendItem();
                item2.ImageStyle = LegendImageStyle.Line;
                item2.Color = Color.Orange;
                item2.Name = "Warning limit";
                trendGraphChart.Legends[0].CustomItems.Add(item2);
            }
            if (!String.IsNullOrEmpty(_viewModel.AbsAvgLabel))
            {
                trendGraphChart.Series["Average"].LegendText = _viewModel.AbsAvgLabel;
            }
            // A null name makes UpdateProperty refresh everything: zoom controls, axis title,
            // title text, all three series and every limit line.
            UpdateProperty(null);
        }
        private void HandleViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateProperty(e.PropertyName);
        }
        /// <summary>
        /// Device time stamps count hours; the offset from the newest device time is applied to the
        /// newest calendar time. Example: LatestDeviceTime 1000, timestamp 990 gives
        /// LatestCalendarTime minus 10 hours.
        /// </summary>
        private double ConvertToOADate(int deviceTimeStamp)
        {
            int hoursFromLatest = deviceTimeStamp - _viewModel.LatestDeviceTime;
            DateTime calendarTime = _viewModel.LatestCalendarTime;
            calendarTime = calendarTime.AddHours(hoursFromLatest);
            return calendarTime.ToOADate();
        }
        /// <summary>
        /// This is the inverse of ConvertToOADate, but the cast truncates toward zero. Example: a
        /// point 2.5 hours before the newest calendar time gives -2, so with LatestDeviceTime 1000
        /// the result is 998, not 997.
        /// </summary>
        private int ConvertToDeviceTimeStamp(double OADate)
        {
            TimeSpan ts = DateTime.FromOADate(OADate) - _viewModel.LatestCalendarTime;
            return _viewModel.LatestDeviceTime + (int)ts.TotalHours;
        }
        private void CheckZoomControls()
        {
            // While the view model is disabled or running, both zooming in by drag and the
            // zoom-out button are turned off.
            if (!_viewModel.Enabled || _viewModel.IsRunning)
            {// No possibility to zoom before first sample to device memory
                _zoomOutButton.Visible = false;
                trendGraphChart.ChartAreas["ChartArea1"].CursorX.IsUserSelectionEnabled = false;
            }   
            else
            {
                _zoomOutButton.Visible = true;
                trendGraphChart.ChartAreas["ChartArea1"].CursorX.IsUserSelectionEnabled = true;
                // At resolution 1 a drag selection is disabled.
                if (_viewModel.Resolution == 1) trendGraphChart.ChartAreas["ChartArea1"].CursorX.IsUserSelectionEnabled = false;
                if (_viewModel.Resolution == 2744) _zoomOutButton.Visible = false;
                // The button is hidden when 28 steps at the current resolution exceed the newest
                // device time. Example: Resolution 24 and LatestDeviceTime 600 give 2 * 24 * 14 =
                // 672 > 600, so it is hidden.
                if (2 * _viewModel.Resolution * 14 > _viewModel.LatestDeviceTime) _zoomOutButton.Visible = false;
            }
            // The button is a child of this control over the chart, so it is raised and repainted
            // immediately after any visibility change.
            _zoomOutButton.BringToFront();
            _zoomOutButton.Invalidate();
            _zoomOutButton.Update();
        }
        private void UpdateProperty(string propertyName)
        {
            // Each of these three names re-evaluates the zoom controls; a null name runs that
            // check three times.
            if (propertyName == null || propertyName == "Enabled")
            {
                CheckZoomControls();
            }
            if (propertyName == null || propertyName == "Trend-Resolution")
            {
                CheckZoomControls();
            }
            if (propertyName == null || propertyName == "Trend-IsRunning")
            {
                CheckZoomControls();
            }
            if (propertyName == null || propertyName == "Unit")
            {
                trendGraphChart.ChartAreas["ChartArea1"].AxisY.Title = _viewModel.Unit;
            }
            if (propertyName == null || propertyName == "Label")
            {
                trendGraphChart.Titles[0].Text = _viewModel.Label;
            }
            // This block runs before the limit blocks, so when the name is null, ClearGraphs
            // resets line visibility before the limit values position the lines again.
            if (propertyName == null || propertyName == "ApplyGraph")
            {
                // ClearGraphs sets the X range and empties the series before ApplyGraph refills
                // them; the series are drawn in reverse order, average last.
                ClearGraphs();
                ApplyGraph("Maximum", _viewModel.Max);
                ApplyGraph("Minimum", _viewModel.Min);
                ApplyGraph("Average", _viewModel.Avg);
                // Insert dummy values if all values are NaN
                if (trendGraphChart.ChartAreas["ChartArea1"].AxisY.Maximum ==
                    trendGraphChart.ChartAreas["ChartArea1"].AxisY.Minimum &&
                    trendGraphChart.ChartAreas["ChartArea1"].AxisY.Maximum != Double.NaN)
                {
                    trendGraphChart.ChartAreas["ChartArea1"].AxisY.Maximum = 10;
                    trendGraphChart.ChartAreas["ChartArea1"].AxisY.Minimum = 0;
                }
            }
            // HighLimit, LowLimit, WindowLimit, WarnLimit and AlarmLimit hold property names; a
            // change whose name equals one of these strings refreshes that line.
            if (propertyName == null ||
                propertyName == _viewModel.HighLimit ||
                propertyName == _viewModel.WindowLimit)
            {
                if (!String.IsNullOrEmpty(_viewModel.HighLimitValue) ||
                    !String.IsNullOrEmpty(_viewModel.WindowLimitValue))
                {
                    double d;
                    // A line is moved and shown only when the value parses; a failed parse leaves
                    // its position and visibility unchanged.
                    if (double.TryParse(_viewModel.HighLimitValue,
                        NumberStyles.Any,
                        CultureInfo.InvariantCulture,
                        out d))
                    {
                        trendGraphChart.Annotations["highLimit"].Y = d;
                        trendGraphChart.Annotations["highLimit"].Visible = true;
                    }
                }
            }
            if (propertyName == null ||
                propertyName == _viewModel.LowLimit ||
                propertyName == _viewModel.WindowLimit)
            {
                if (!String.IsNullOrEmpty(_viewModel.LowLimitValue) ||
                    !String.IsNullOrEmpty(_viewModel.WindowLimitValue))
                {
                    double d;
                    if (double.TryParse(_viewModel.LowLimitValue,
                        NumberStyles.Any,
                        CultureInfo.InvariantCulture,
                        out d))
                    {
                        trendGraphChart.Annotations["lowLimit"].Y = d;
                        trendGraphChart.Annotations["lowLimit"].Visible = true;
                    }
                }
            }
            if (propertyName == null ||
                propertyName == _viewModel.WarnLimit)
            {
                if (!String.IsNullOrEmpty(_viewModel.WarnLimitValue))
                {
                    double d;
                    if (double.TryParse(_viewModel.WarnLimitValue,
                        NumberStyles.Any,
                        CultureInfo.InvariantCulture,
                        out d))
                    {
                        trendGraphChart.Annotations["warnLimit"].Y = d;
                        trendGraphChart.Annotations["warnLimit"].Visible = true;
                    }
                }
            }
            if (propertyName == null ||
                propertyName == _viewModel.AlarmLimit)
            {
                if (!String.IsNullOrEmpty(_viewModel.AlarmLimitValue))
                {
                    double d;
                    if (double.TryParse(_viewModel.AlarmLimitValue,
                        NumberStyles.Any,
                        CultureInfo.InvariantCulture,
                        out d))
                    {
                        // One value draws two lines at +d and -d; for example "5" gives lines at 5
                        // and -5.
                        trendGraphChart.Annotations["alarmLimit+"].Y = d;
                        trendGraphChart.Annotations["alarmLimit+"].Visible = true;
                        trendGraphChart.Annotations["alarmLimit-"].Y = -d;
                        trendGraphChart.Annotations["alarmLimit-"].Visible = true;
                    }
                }
            }
            if (!String.IsNullOrEmpty(propertyName))
            {
                if (propertyName == "Trend-ImagePath")
                {
                    // Setting ImagePath makes the chart save its current rendering as a PNG to
                    // that path.
                    trendGraphChart.SaveImage(_viewModel.ImagePath, ChartImageFormat.Png);
                }
                if (propertyName == "Trend-Selection" && _viewModel.Selection == "")
                {// Selection is released because a new selection has been made in any other graph
                 // no more selected area is shown in this graph
                    trendGraphChart.ChartAreas["ChartArea1"].CursorX.SelectionStart = Double.NaN;
                    trendGraphChart.ChartAreas["ChartArea1"].CursorX.SelectionEnd = Double.NaN;
                }
            }
        }

        /// <summary>
        /// Fills one named series from a semicolon-separated list. It leaves the series untouched
        /// when the list is empty or the time base is unusable: a resolution of zero or less, no
        /// calendar time, or a negative X bound.
        /// </summary>
        private void ApplyGraph(string name, String semicolonvalues)
        {
            if (String.IsNullOrEmpty(semicolonvalues)) return;
            if (_viewModel.Resolution <= 0) return;
            if (_viewModel.LatestCalendarTime == DateTime.MinValue) return;
            if ((_viewModel.XMax < 0) || (_viewModel.XMin < 0)) return;
            
            trendGraphChart.Series[name].Points.Clear();

            String[] values = semicolonvalues.Split(';');
            // The last value is placed at XMax and the earlier ones step back by Resolution.
            // Example: three values, XMax 100 and Resolution 24 give time stamps 52, 76 and 100.
            int timestamp = _viewModel.XMax - ((values.Length - 1) * _viewModel.Resolution);
            foreach (String value in values)
            {
                double v;
                // Any token containing "nan" in any letter case, and any token that fails to
                // parse, becomes NaN and is drawn as an empty point. A trailing separator yields
                // an empty last token, which becomes a NaN point and also counts toward the start
                // time stamp.
                if (value.ToLower().Contains("nan"))
                {// A value can be NaN if no data in series for this timestamp
                    v = Double.NaN;
                }
                else
                {
                    try
                    {
                        v = Double.Parse(value, CultureInfo.InvariantCulture);
                    }
                    catch (FormatException)
                    {
                        v = double.NaN;
                    }
                }
                double OADate = ConvertToOADate(timestamp);
                trendGraphChart.Series[name].Points.AddXY(OADate, v);
                timestamp = timestamp + _viewModel.Resolution;
            }
        }

        /// <summary>
        /// Besides emptying the series, this resets the X range, label spacing, selection and limit
        /// line visibility for a fresh set of data.
        /// </summary>
        private void ClearGraphs()
        {
            trendGraphChart.Series["Average"].Points.Clear();
            trendGraphChart.Series["Minimum"].Points.Clear();
            trendGraphChart.Series["Maximum"].Points.Clear();
            trendGraphChart.ChartAreas["ChartArea1"].CursorX.SelectionStart = double.NaN;
            trendGraphChart.ChartAreas["ChartArea1"].CursorX.SelectionEnd = double.NaN;
            trendGraphChart.ChartAreas["ChartArea1"].AxisX.Minimum = ConvertToOADate(_viewModel.XMin);
            trendGraphChart.ChartAreas["ChartArea1"].AxisX.Maximum = ConvertToOADate(_viewModel.XMax);

            // The X span is measured in days, rounded to a whole number, while Interval counts
            // hours. Example: a span of 20 days gives Round(20/14 + 1) = 2, so a label appears
            // every 48 hours.
            double delta =
                Math.Round(trendGraphChart.ChartAreas["ChartArea1"].AxisX.Maximum -
                      trendGraphChart.ChartAreas["ChartArea1"].AxisX.Minimum);
            if (delta > 5)
            {
                trendGraphChart.ChartAreas["ChartArea1"].AxisX.Interval = 24 * Math.Round(delta/14 + 1);
                trendGraphChart.ChartAreas["ChartArea1"].AxisX.LabelStyle.Format = "yyyy-MM-dd";
            }
            else if (delta > 2)
            {
                trendGraphChart.ChartAreas["ChartArea1"].AxisX.Interval = 12;
                trendGraphChart.ChartAreas["ChartArea1"].AxisX.LabelStyle.Format = "yyyy-MM-dd HH:mm";
            }
            else
            {
                trendGraphChart.ChartAreas["ChartArea1"].AxisX.Interval = 3;
                trendGraphChart.ChartAreas["ChartArea1"].AxisX.LabelStyle.Format = "yyyy-MM-dd HH:mm";
            }

            // Lines are shown only for configured limits; a window limit shows both the high and
            // low lines.
            trendGraphChart.Annotations["lowLimit"].Visible = (!String.IsNullOrEmpty(_viewModel.LowLimit) ||
                                                               !String.IsNullOrEmpty(_viewModel.WindowLimit));
            trendGraphChart.Annotations["highLimit"].Visible = (!String.IsNullOrEmpty(_viewModel.HighLimit) ||
                                                                !String.IsNullOrEmpty(_viewModel.WindowLimit));
            trendGraphChart.Annotations["warnLimit"].Visible = (!String.IsNullOrEmpty(_viewModel.WarnLimit));
            trendGraphChart.Annotations["alarmLimit+"].Visible = (!String.IsNullOrEmpty(_viewModel.AlarmLimit));
            trendGraphChart.Annotations["alarmLimit-"].Visible = (!String.IsNullOrEmpty(_viewModel.AlarmLimit));
            trendGraphChart.ChartAreas["ChartArea1"].AxisY.Title = (_viewModel.Unit ?? "");
        }
        /// <summary>
        /// Places the zoom-out button at the right edge of the inner plot, vertically centred in
        /// the band above the chart area. Example: chart width 950 at X 0, area and plot both
        /// reaching 100% gives 950 - 30 = 920.
        /// </summary>
        private void PlaceZoomButtons()
        {
            ChartArea ca = trendGraphChart.ChartAreas["ChartArea1"];
            double rightFraction = ca.Position.Right / 100.0f;
            rightFraction = rightFraction * (ca.InnerPlotPosition.Right / 100.0f);
            int buttonX = (int)Math.Floor(trendGraphChart.Width * rightFraction) + trendGraphChart.Location.X;
            buttonX = buttonX - _zoomOutButton.Width;

            double topFraction = (ca.Position.Y / 100.0f);
            int buttonY = (int)Math.Floor(trendGraphChart.Height * topFraction) + trendGraphChart.Location.Y;
            buttonY = buttonY - _zoomOutButton.Height;
            // Integer halving of the band height less the button height; for example a 60-pixel
            // band gives (60 - 30) / 2 = 15. Negative or tiny results are clamped to 2.
            buttonY = buttonY / 2;
            if (buttonY < 2) buttonY = 2;

            var point = new Point(buttonX, buttonY);
            // Location is assigned only when it differs, since this runs on every repaint and each
            // move would trigger layout again.
            if (_zoomOutButton.Location != point)
            {
                _zoomOutButton.Location = point;
            }
            CheckZoomControls();
        }

        /// <summary>
        /// Null until AttachViewModelElement is called and again after ReleaseViewModelElement.
        /// </summary>
        public TrendGraphViewModel ViewModelElement { get { return _viewModel; } }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Trust the view model x and y coordinates - the listbox control disturbs this positioning
            if (Location.Equals(new Point(0,0)) && _viewModel != null)
                Location = new Point(_viewModel.LocationX, _viewModel.LocationY);
        }

        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; the chart and zoom button are disposed
            // through the control tree by the base class.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the chart area, legend and three series whose names the rest of this class looks
        /// up. The chart is 950 pixels wide inside a 1000-pixel control, which leaves a strip on
        /// the right where the zoom button starts out.
        /// </summary>
        private void InitializeComponent()
        {
            ChartArea chartArea1 = new ChartArea();
            Legend legend1 = new Legend();
            Series series1 = new Series();
            Series series2 = new Series();
            Series series3 = new Series();
            this.trendGraphChart = new Chart();
            ((ISupportInitialize)(this.trendGraphChart)).BeginInit();
            this.SuspendLayout();
            // 
            // trendGraphChart
            // 
            chartArea1.Name = "ChartArea1";
            this.trendGraphChart.ChartAreas.Add(chartArea1);
            legend1.Name = "Legend1";
            this.trendGraphChart.Legends.Add(legend1);
            this.trendGraphChart.Location = new Point(0, 0);
            this.trendGraphChart.Name = "trendGraphChart";
            this.trendGraphChart.Palette = ChartColorPalette.Pastel;
            series1.ChartArea = "ChartArea1";
            series1.ChartType = SeriesChartType.Line;
            series1.Color = Color.LightGreen;
            series1.BorderWidth = 3;
            series1.Legend = "Legend1";
            series1.Name = "Maximum";
            series2.ChartArea = "ChartArea1";
            series2.ChartType = SeriesChartType.Line;
            series2.Color = Color.LightGreen;
            series2.BorderWidth = 3;
            series2.Legend = "Legend1";
            series2.Name = "Minimum";
            series3.ChartArea = "ChartArea1";
            series3.ChartType = SeriesChartType.Line;
            series3.Color = Color.Blue;
            series3.Legend = "Legend1";
            series3.Name = "Average";
            this.trendGraphChart.Series.Add(series1);
            this.trendGraphChart.Series.Add(series2);
            this.trendGraphChart.Series.Add(series3);
            this.trendGraphChart.Size = new Size(950, 300);
            this.trendGraphChart.TabIndex = 0;
            this.trendGraphChart.Text = "Trend Graph";
            // 
            // TrendGraphUi
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.trendGraphChart);
            this.Name = "TrendGraphUi";
            this.Size = new Size(1000, 300);
            ((ISupportInitialize)(this.trendGraphChart)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
