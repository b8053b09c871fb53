using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

using SolviZa.Theme;

using SydaRio.DtmManager.DtmUi.WinFormsControls;

namespace SolviZa.ObserveUI.TrendGraphControl
{
    /// <summary>
    /// A chart control bound to one TrendGraphViewModel at a time, which it reads on every property
    /// notification and writes on user input.
    /// </summary>
    public class TrendGraphUi : FdtControl, IDtmUiArea<TrendGraphViewModel>
    {
        /// <summary>
        /// Null until AttachViewModelElement and again after ReleaseViewModelElement;
        /// UpdateProperty and the click and selection handlers dereference it directly.
        /// </summary>
        private TrendGraphViewModel _viewModel;
        /// <summary>
        /// One strip line instance reused across redraws; ApplyGraph clears the axis strip lines
        /// before re-adding it, so it never appears twice.
        /// </summary>
        private StripLine _stripLine = new StripLine();

        /// <summary>
        /// Both zoom buttons share one screen position and ClearGraphs makes at most one of them
        /// visible, so they act as a single toggle.
        /// </summary>
        private ImageButtonControl _zoomOutButton;
        private ImageButtonControl _zoomInButton;

        /// <summary>
        /// Smallest operating hour, parsed from XMin in ClearGraphs;
        /// AppendValuesToDataPointCollection skips values whose hour lies below it.
        /// </summary>
        private int xminimum;
        /// <summary>
        /// Latest operating hour, parsed from the view model's Time; together with calendarTime it
        /// maps operating hours to plotted dates, and it is 0 when Time does not parse.
        /// </summary>
        private int totalOperationTime = 0;
        /// <summary>
        /// Captured as DateTime.Now in each ClearGraphs call, so ApplyGraph and the selection
        /// handler share the same anchor until the next redraw.
        /// </summary>
        private DateTime calendarTime;
        /// <summary>
        /// Zero means no resolution has been parsed yet; the first resolution ClearGraphs parses is
        /// kept here and later resolutions are compared with it.
        /// </summary>
        private int defaultResolution = 0;

        public TrendGraphUi()
        {
            // Must run first: it creates trendGraphChart, ChartArea1, the legend and the three
            // named series that the programmatic setup looks up by name.
            InitializeComponent();

            InitializeComponentProgrammatically();

            // Selection and mouse handlers are hooked after setup so they never see a
            // half-configured chart.
            trendGraphChart.SelectionRangeChanged += new EventHandler<CursorEventArgs>(trendGraphChart_SelectionRangeChanged);
            trendGraphChart.MouseMove += new MouseEventHandler(trendGraphChart_MouseMove);
        }

        /// <summary>
        /// Adds the zoom buttons and sets styling, cursor, limit lines and legend items that the
        /// designer section leaves out; later code relies on the names "ChartArea1", "highLimit",
        /// "lowLimit" and Titles[0] created here.
        /// </summary>
        private void InitializeComponentProgrammatically()
        {
            this._zoomOutButton = new ImageButtonControl();
            this._zoomInButton = new ImageButtonControl();

            this._zoomOutButton.Location = new System.Drawing.Point(960, 2);
            this._zoomOutButton.Name = "zoomOutButton";
            this._zoomOutButton.Size = new System.Drawing.Size(30, 30);
            this._zoomOutButton.Text = "Zoom Out";
            this._zoomOutButton.ButtonBitmap = SolviZa.Properties.Resources.ZoomOut;
            this._zoomOutButton.Click += new System.EventHandler(this._zoomOutButton_Click);
            // Both buttons start hidden; ClearGraphs decides which one to show once a resolution
            // is known.
            this._zoomOutButton.Visible = false;

            this._zoomInButton.Location = new System.Drawing.Point(960, 2);
            this._zoomInButton.Name = "zoomInButton";
            this._zoomInButton.Size = new System.Drawing.Size(30, 30);
            this._zoomInButton.Text = "Zoom In";
            this._zoomInButton.ButtonBitmap = SolviZa.Properties.Resources.ZoomIn;
            this._zoomInButton.Click += new System.EventHandler(this._zoomInButton_Click);
            this._zoomInButton.Visible = false;

            this.Controls.Add(this._zoomOutButton);
            this.Controls.Add(this._zoomInButton);

            this.trendGraphChart.ChartAreas["ChartArea1"].AxisY.TitleFont = new Font("Arial", 8);
            this.trendGraphChart.ChartAreas["ChartArea1"].AxisY.TitleForeColor = Color.FromArgb(255, 100, 100, 100);
            this.trendGraphChart.ChartAreas["ChartArea1"].AxisY.TitleAlignment = StringAlignment.Center;
            this.trendGraphChart.ChartAreas["ChartArea1"].AxisY.LabelStyle.Format = "0.####";
            // X values are dates (OLE Automation days), so labels use a date format; ClearGraphs
            // switches to date and time for short spans.
            this.trendGraphChart.ChartAreas["ChartArea1"].AxisX.LabelStyle.Format = "yyyy-MM-dd";
            // IntervalType Hours makes every AxisX.Interval set in ClearGraphs count in hours, not
            // days.
            this.trendGraphChart.ChartAreas["ChartArea1"].AxisX.IntervalType = DateTimeIntervalType.Hours;
            this.trendGraphChart.ChartAreas["ChartArea1"].AxisX.IntervalOffset = 0;
            this.trendGraphChart.ChartAreas["ChartArea1"].AxisX.LabelStyle.Angle = 45;

            this.trendGraphChart.ChartAreas["ChartArea1"].BorderDashStyle = ChartDashStyle.Solid;
            this.trendGraphChart.ChartAreas["ChartArea1"].BorderColor = Color.FromArgb(255, 100, 100, 100);
            this.trendGraphChart.ChartAreas["ChartArea1"].AxisX.LineColor = Color.FromArgb(255, 100, 100, 100);
            this.trendGraphChart.ChartAreas["ChartArea1"].AxisY.LineColor = Color.FromArgb(255, 100, 100, 100);
            this.trendGraphChart.ChartAreas["ChartArea1"].AxisX.LabelStyle.ForeColor = Color.FromArgb(255, 100, 100, 100);
            this.trendGraphChart.ChartAreas["ChartArea1"].AxisY.LabelStyle.ForeColor = Color.FromArgb(255, 100, 100, 100);
            this.trendGraphChart.ChartAreas["ChartArea1"].AxisX.MajorGrid.LineColor = Color.FromArgb(255, 200, 200, 200);
            this.trendGraphChart.ChartAreas["ChartArea1"].AxisY.MajorGrid.Enabled = false;
            this.trendGraphChart.ChartAreas["ChartArea1"].AxisX.MajorTickMark.LineColor = Color.FromArgb(255, 100, 100, 100);
            this.trendGraphChart.ChartAreas["ChartArea1"].AxisY.MajorTickMark.LineColor = Color.FromArgb(255, 100, 100, 100);

            this.trendGraphChart.ChartAreas["ChartArea1"].CursorX.LineDashStyle = ChartDashStyle.NotSet;
            this.trendGraphChart.ChartAreas["ChartArea1"].CursorX.SelectionColor = Color.Yellow;
            // Cursor selection is enabled while scale-view zooming is disabled below, so a drag
            // only reports a range through SelectionRangeChanged instead of zooming the chart.
            this.trendGraphChart.ChartAreas["ChartArea1"].CursorX.IsUserEnabled = true;
            this.trendGraphChart.ChartAreas["ChartArea1"].CursorX.IsUserSelectionEnabled = true;
            this.trendGraphChart.ChartAreas["ChartArea1"].CursorX.IntervalType = DateTimeIntervalType.Hours;
            // With an hourly interval the selection snaps to whole hours.
            this.trendGraphChart.ChartAreas["ChartArea1"].CursorX.Interval = 1;

            this.trendGraphChart.ChartAreas["ChartArea1"].AxisX.ScaleView.Zoomable = false;
            this.trendGraphChart.ChartAreas["ChartArea1"].AxisY.ScaleView.Zoomable = false;

            // NaN limits let the chart scale the Y axis from the data; UpdateProperty overrides
            // them only when both hold the same number.
            this.trendGraphChart.ChartAreas["ChartArea1"].AxisY.Maximum = Double.NaN;
            this.trendGraphChart.ChartAreas["ChartArea1"].AxisY.Minimum = Double.NaN;
            this.trendGraphChart.ChartAreas["ChartArea1"].AxisY.IsStartedFromZero = true;
            this.trendGraphChart.ChartAreas["ChartArea1"].AxisY.Interval = 0d;
            this.trendGraphChart.ChartAreas["ChartArea1"].AxisY.IntervalAutoMode = IntervalAutoMode.VariableCount;

            // Empty points of each series are drawn as thin gray dashed lines, matching the "Value
            // not calculated" legend entry added below.
            this.trendGraphChart.Series["Average"].EmptyPointStyle.Color = Color.Gray;
            this.trendGraphChart.Series["Average"].EmptyPointStyle.BorderDashStyle = ChartDashStyle.Dash;
            this.trendGraphChart.Series["Average"].EmptyPointStyle.BorderWidth = 1;
            this.trendGraphChart.Series["Minimum"].EmptyPointStyle.Color = Color.Gray;
            this.trendGraphChart.Series["Minimum"].EmptyPointStyle.BorderDashStyle = ChartDashStyle.Dash;
            this.trendGraphChart.Series["Minimum"].EmptyPointStyle.BorderWidth = 1;
            this.trendGraphChart.Series["Maximum"].EmptyPointStyle.Color = Color.Gray;
            this.trendGraphChart.Series["Maximum"].EmptyPointStyle.BorderDashStyle = ChartDashStyle.Dash;
            this.trendGraphChart.Series["Maximum"].EmptyPointStyle.BorderWidth = 1;

            // The "#VALY" keyword makes the tooltip show the point's Y value.
            this.trendGraphChart.Series["Average"].ToolTip = "#VALY";
            this.trendGraphChart.Series["Minimum"].ToolTip = "#VALY";
            this.trendGraphChart.Series["Maximum"].ToolTip = "#VALY";

            // Width is in hours because of StripWidthType: 192 hours, the eight days named in the
            // tooltip; ApplyGraph sets its start to 192 hours before calendarTime.
            this._stripLine.StripWidth = 192;
            this._stripLine.StripWidthType = DateTimeIntervalType.Hours;
            this._stripLine.BackColor = Color.FromArgb(80, 200, 200, 200);
            this._stripLine.ToolTip = "Last hour value. Zoom in for values of last 8 days.";

            // Custom legend entries explain line styles that have no series of their own: gray for
            // empty points and orange-red for the limit lines.
            var li = new LegendItem();
            li.ImageStyle = LegendImageStyle.Line;
            li.Color = Color.Gray;
            li.Name = "Value not calculated";
            this.trendGraphChart.Legends[0].CustomItems.Add(li);

            var li2 = new LegendItem();
            li2.ImageStyle = LegendImageStyle.Line;
            li2.Color = Color.OrangeRed;
            li2.Name = "High/Low limit";
            this.trendGraphChart.Legends[0].CustomItems.Add(li2);

            this.trendGraphChart.AntiAliasing = AntiAliasingStyles.All;
            // An empty title at index 0 that ClearGraphs fills from the view model's Title.
            this.trendGraphChart.Titles.Insert(0, new Title("", Docking.Top, new Font("Arial", 14), Color.Black));
            this.trendGraphChart.Titles[0].Alignment = System.Drawing.ContentAlignment.TopLeft;

            // A fixed inner plot keeps the plot area at a known place inside the chart area, which
            // PlaceZoomButtons uses to line the buttons up with the plot's right edge.
            this.trendGraphChart.ChartAreas["ChartArea1"].InnerPlotPosition.Auto = false;
            this.trendGraphChart.ChartAreas["ChartArea1"].InnerPlotPosition.X = 10;
            this.trendGraphChart.ChartAreas["ChartArea1"].InnerPlotPosition.Y = 0;
            this.trendGraphChart.ChartAreas["ChartArea1"].InnerPlotPosition.Width = 90;
            this.trendGraphChart.ChartAreas["ChartArea1"].InnerPlotPosition.Height = 80;

            // Draggable high-limit line spanning the full width (IsInfinitive); its Y is set from
            // HighLimitValue, and dragging it writes that value back through
            // AnnotationPositionChanged.
            HorizontalLineAnnotation horizontalLineAnnotation1 = new HorizontalLineAnnotation();
            horizontalLineAnnotation1.AllowAnchorMoving = true;
            horizontalLineAnnotation1.AllowMoving = true;
            horizontalLineAnnotation1.AnchorY = 10D;
            horizontalLineAnnotation1.ClipToChartArea = "ChartArea1";
            horizontalLineAnnotation1.IsInfinitive = true;
            horizontalLineAnnotation1.LineColor = Color.OrangeRed;
            horizontalLineAnnotation1.Name = "highLimit";
            horizontalLineAnnotation1.YAxisName = "ChartArea1\\rY";
            horizontalLineAnnotation1.LineWidth = 1;
            horizontalLineAnnotation1.Visible = false;

            this.trendGraphChart.Annotations.Add(horizontalLineAnnotation1);

            // Low-limit counterpart of the high-limit line, found by the name "lowLimit" and tied
            // to LowLimitValue.
            HorizontalLineAnnotation horizontalLineAnnotation2 = new HorizontalLineAnnotation();
            horizontalLineAnnotation2.AllowAnchorMoving = true;
            horizontalLineAnnotation2.AllowMoving = true;
            horizontalLineAnnotation2.AnchorY = 1D;
            horizontalLineAnnotation2.ClipToChartArea = "ChartArea1";
            horizontalLineAnnotation2.IsInfinitive = true;
            horizontalLineAnnotation2.LineColor = Color.OrangeRed;
            horizontalLineAnnotation2.Name = "lowLimit";
            horizontalLineAnnotation2.YAxisName = "ChartArea1\\rY";
            horizontalLineAnnotation2.LineWidth = 1;
            horizontalLineAnnotation2.Visible = false;

            this.trendGraphChart.Annotations.Add(horizontalLineAnnotation2);

            // Subscribed last, after both annotations exist, so the handler can resolve them by
            // name.
            this.trendGraphChart.AnnotationPositionChanged += trendGraphChart_AnnotationPositionChanged;
        }

        /// <summary>
        /// Asks the view model for the range from hour 0 to totalOperationTime with 38416 as the
        /// resolution field; the chart changes only when the view model raises data notifications
        /// in reply.
        /// </summary>
        private void _zoomOutButton_Click(object sender, EventArgs e)
        {
            this._viewModel.Selection = "0;" + this.totalOperationTime.ToString() + ";38416";
        }

        /// <summary>
        /// Sends -1 for both range ends with the current resolution; the view model interprets that
        /// selection.
        /// </summary>
        private void _zoomInButton_Click(object sender, EventArgs e)
        {
            this._viewModel.Selection = "-1;-1;" + this._viewModel.Resolution;
        }

        /// <summary>
        /// Shows a crosshair over the plot, gridlines and strip line, where a drag starts a
        /// selection, and an arrow elsewhere.
        /// </summary>
        private void trendGraphChart_MouseMove(object sender, MouseEventArgs e)
        {
            HitTestResult testResult = this.trendGraphChart.HitTest(e.X, e.Y);

            if (testResult.ChartElementType == ChartElementType.PlottingArea
                || testResult.ChartElementType == ChartElementType.Gridlines
                || testResult.ChartElementType == ChartElementType.StripLines)
            {
                this.trendGraphChart.Cursor = System.Windows.Forms.Cursors.Cross;
            }
            else
            {
                this.trendGraphChart.Cursor = System.Windows.Forms.Cursors.Arrow;
            }
        }

        /// <summary>
        /// Turns a dragged date range into whole operating hours and sends it as
        /// "start;end;resolution". NaN ends or a zero-width drag are ignored.
        /// </summary>
        private void trendGraphChart_SelectionRangeChanged(object sender, CursorEventArgs e)
        {
            if (double.IsNaN(e.NewSelectionStart) || double.IsNaN(e.NewSelectionEnd) || e.NewSelectionStart == e.NewSelectionEnd)
            {
                return;
            }

            // Selection positions are OLE Automation dates in days. Subtracting one from
            // calendarTime and multiplying by 24 gives hours before the anchor; for example a
            // position 1.5 days back with totalOperationTime 1000 gives 1000 - 36 = 964.
            var start = this.totalOperationTime - this.calendarTime.AddDays(-1 * e.NewSelectionStart).ToOADate() * 24;
            var end = this.totalOperationTime - this.calendarTime.AddDays(-1 * e.NewSelectionEnd).ToOADate() * 24;

            // A right-to-left drag yields start > end, so the two are swapped.
            if (start > end)
            {
                var double_temp = end;
                end = start;
                start = double_temp;
            }

            // Floors to whole hours; start is then kept at 1 or more and end at totalOperationTime
            // or less, so 0.4..1003.7 with total 1000 becomes 1..1000.
            int selectionStart = (int)Math.Floor(start);
            int selectionEnd = (int)Math.Floor(end);

            if (selectionStart < 1)
                selectionStart = 1;

            if (selectionEnd > this.totalOperationTime)
                selectionEnd = this.totalOperationTime;

            // The yellow selection is cleared and the curves are emptied, so the chart stays blank
            // until the view model sends new data.
            this.trendGraphChart.ChartAreas["ChartArea1"].CursorX.SelectionStart = double.NaN;
            this.trendGraphChart.ChartAreas["ChartArea1"].CursorX.SelectionEnd = double.NaN;

            this.trendGraphChart.Series["Average"].Points.Clear();
            this.trendGraphChart.Series["Minimum"].Points.Clear();
            this.trendGraphChart.Series["Maximum"].Points.Clear();

            this._viewModel.Selection = selectionStart.ToString() + ";" + selectionEnd.ToString() + ";" + this._viewModel.Resolution;
        }

        /// <summary>
        /// Writes a dragged limit line's Y back to the view model, rounded to one decimal with
        /// invariant culture (12.345 becomes "12.3"); NaN positions and other annotations are
        /// ignored.
        /// </summary>
        private void trendGraphChart_AnnotationPositionChanged(object sender, EventArgs e)
        {
            Annotation annotation = sender as Annotation;

            if (annotation != null && annotation.Equals(this.trendGraphChart.Annotations["highLimit"]))
            {
                if (!double.IsNaN(annotation.Y))
                {
                    this.ViewModelElement.HighLimitValue = Math.Round(annotation.Y, 1).ToString(CultureInfo.InvariantCulture);
                }
            }
            else if (annotation != null && annotation.Equals(this.trendGraphChart.Annotations["lowLimit"]))
            {
                if (!double.IsNaN(annotation.Y))
                {
                    this.ViewModelElement.LowLimitValue = Math.Round(annotation.Y, 1).ToString(CultureInfo.InvariantCulture);
                }
            }
        }



        /// <summary>
        /// Unsubscribing with a new delegate works because delegates to the same method and target
        /// compare equal; calling it with nothing attached does nothing.
        /// </summary>
        public void ReleaseViewModelElement()
        {
            if (_viewModel != null)
            {
                _viewModel.PropertyChanged -= new PropertyChangedEventHandler(HandleViewModelPropertyChanged);
                _viewModel = null;
            }
        }

        /// <summary>
        /// Releases any earlier view model first, so one control never listens to two models, then
        /// pulls the current unit, data and limit state.
        /// </summary>
        public void AttachViewModelElement(TrendGraphViewModel viewModelElement)
        {
            ReleaseViewModelElement();

            _viewModel = viewModelElement;

            _viewModel.PropertyChanged += new PropertyChangedEventHandler(HandleViewModelPropertyChanged);

            UpdateProperty("Trend-Unit");
            // "Trend-Time" is one of the data names in UpdateProperty, so it makes a full redraw
            // of the axes and curves.
            UpdateProperty("Trend-Time");
            // HighLimit, LowLimit and WindowLimit hold the property names used for limit
            // notifications, so passing them runs the matching limit branches; an empty name does
            // nothing.
            UpdateProperty(_viewModel.HighLimit);
            UpdateProperty(_viewModel.LowLimit);
            UpdateProperty(_viewModel.WindowLimit);
        }

        void HandleViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateProperty(e.PropertyName);
        }

        /// <summary>
        /// Dispatches on the notification name; several branches can match the same name, and they
        /// run in order.
        /// </summary>
        private void UpdateProperty(string propertyName)
        {
            if (!string.IsNullOrEmpty(propertyName))
            {


                if (propertyName == "Trend-ImagePath")
                {
                    // Exports the current chart as a PNG to the path held by the view model.
                    this.trendGraphChart.SaveImage(this._viewModel.ImagePath, ChartImageFormat.Png);
                }
                if (propertyName == "Trend-Unit")
                {
                    this.trendGraphChart.ChartAreas["ChartArea1"].AxisY.Title = this._viewModel.Unit;
                }

                // Any data-related change redraws everything: ClearGraphs resets the axes and
                // anchor, and ApplyGraph then plots Maximum, Minimum and Average in that order, so
                // Average is added last.
                if (propertyName == "Trend-Avg" || propertyName == "Trend-Min" || propertyName == "Trend-Max" || propertyName == "Trend-XMin" ||
                    propertyName == "Trend-XMax" || propertyName == "Trend-Time" || propertyName == "Trend-LastPointTime" || propertyName == "Trend-Resolution")
                {

                    this.ClearGraphs();
                    this.ApplyGraph("Maximum", this._viewModel.Max);
                    this.ApplyGraph("Minimum", this._viewModel.Min);
                    this.ApplyGraph("Average", this._viewModel.Avg);

                    // A Y range whose maximum equals its minimum is empty, so it is widened to
                    // 0..10; auto-scaled NaN limits never compare equal and skip this.
                    if (this.trendGraphChart.ChartAreas["ChartArea1"].AxisY.Maximum == this.trendGraphChart.ChartAreas["ChartArea1"].AxisY.Minimum && this.trendGraphChart.ChartAreas["ChartArea1"].AxisY.Maximum != double.NaN)
                    {
                        this.trendGraphChart.ChartAreas["ChartArea1"].AxisY.Maximum = 10;
                        this.trendGraphChart.ChartAreas["ChartArea1"].AxisY.Minimum = 0;
                    }
                }

                // An empty selection from the view model removes the yellow highlight; other
                // selection values leave the cursor unchanged.
                if (propertyName == "Trend-Selection" && this._viewModel.Selection == "")
                {
                    this.trendGraphChart.ChartAreas["ChartArea1"].CursorX.SelectionStart = double.NaN;
                    this.trendGraphChart.ChartAreas["ChartArea1"].CursorX.SelectionEnd = double.NaN;
                }

                // A WindowLimit notification updates both lines; a value that is empty or fails to
                // parse leaves the line where and as it was.
                if (propertyName == this._viewModel.HighLimit || propertyName == this._viewModel.WindowLimit)
                {
                    double dHighLimitValue;
                    if (!string.IsNullOrEmpty(_viewModel.HighLimitValue) &&
                        double.TryParse(_viewModel.HighLimitValue, NumberStyles.Any, CultureInfo.InvariantCulture, out dHighLimitValue))
                    {
                        this.trendGraphChart.Annotations["highLimit"].Y = dHighLimitValue;
                        this.trendGraphChart.Annotations["highLimit"].Visible = true;
                    }
                }

                if (propertyName == this._viewModel.LowLimit || propertyName == this._viewModel.WindowLimit)
                {
                    double dLowLimitValue;
                    if (!string.IsNullOrEmpty(_viewModel.LowLimitValue) &&
                        double.TryParse(_viewModel.LowLimitValue, NumberStyles.Any, CultureInfo.InvariantCulture, out dLowLimitValue))
                    {
                        this.trendGraphChart.Annotations["lowLimit"].Y = dLowLimitValue;
                        this.trendGraphChart.Annotations["lowLimit"].Visible = true;
                    }
                }
            }
        }

        /// <summary>
        /// Parses one series string and replaces the series points. LastPointTime is the hour of
        /// the last value and Resolution the hours per value; if either is missing or fails to
        /// parse, the series is left untouched.
        /// </summary>
        private void ApplyGraph(string name, string semicolonvalues)
        {
            if (!string.IsNullOrEmpty(semicolonvalues) && !string.IsNullOrEmpty(this._viewModel.Time)
                && !string.IsNullOrEmpty(this._viewModel.Resolution))
            {
                int xval, res;
                if (!int.TryParse(this._viewModel.LastPointTime, NumberStyles.Any, CultureInfo.InvariantCulture, out xval))
                {
                    return;
                }

                if (!int.TryParse(this._viewModel.Resolution, NumberStyles.Any, CultureInfo.InvariantCulture, out res))
                {
                    return;
                }

                var values = semicolonvalues.Split(';');
                // Only non-empty entries count, so a trailing separator adds no point. For
                // LastPointTime 100, resolution 4 and "1;2;3;", the first value lands at 100 - 12
                // + 4 = 92, then 96 and 100.
                xval = xval - (values.Count(str => !string.IsNullOrEmpty(str)) * res);
                xval = xval + res;

                var result = new TrendCollection();
                this.AppendValuesToDataPointCollection(name, ref result, values, xval, res);

                this.trendGraphChart.Series[name].Points.Clear();
                if (result.Count > 0)
                {
                    // The X axis minimum is pulled back when the first point lies before the range
                    // ClearGraphs set, so no leading point is cut off.
                    if ((calendarTime.AddHours(result[0].XValue - this.totalOperationTime)).ToOADate() < this.trendGraphChart.ChartAreas["ChartArea1"].AxisX.Minimum)
                    {
                        this.trendGraphChart.ChartAreas["ChartArea1"].AxisX.Minimum = (calendarTime.AddHours(result[0].XValue - this.totalOperationTime)).ToOADate();
                    }
                    foreach (TrendPoint point in result)
                    {
                        // Operating hours become dates relative to calendarTime; a point at
                        // totalOperationTime is drawn at that moment.
                        this.trendGraphChart.Series[name].Points.AddXY(calendarTime.AddHours(point.XValue - this.totalOperationTime), point.YValue);
                    }

                }

                // The strip starts 192 hours before the anchor and, with its 192-hour width, ends
                // at the anchor.
                this._stripLine.IntervalOffset = calendarTime.AddHours(-192).ToOADate();
                this.trendGraphChart.ChartAreas["ChartArea1"].AxisX.StripLines.Clear();


                // The strip is shown only for resolution 196; ClearGraphs has run before this in
                // every redraw, so calendarTime is current.
                if (res == 196)
                {
                    this.trendGraphChart.ChartAreas["ChartArea1"].AxisX.StripLines.Add(_stripLine);
                }

            }
        }

        /// <summary>
        /// Each non-empty value becomes a horizontal step ending at its hour: value 2 at hour 92
        /// with resolution 4 adds (88, 2) and (92, 2). Empty entries are skipped without advancing
        /// the hour.
        /// </summary>
        private void AppendValuesToDataPointCollection(string name, ref TrendCollection result, string[] values, int xval, int res)
        {
            foreach (string v in values)
            {
                if (!string.IsNullOrEmpty(v))
                {
                    double yval;
                    // Any entry containing "nan" in any case, and any entry that fails to parse,
                    // becomes NaN.
                    if (v.ToLower().Contains("nan"))
                    {
                        yval = Double.NaN;
                    }
                    else if (!double.TryParse(v, NumberStyles.Any, CultureInfo.InvariantCulture, out yval))
                    {
                        yval = Double.NaN;
                    }


                    // Values before xminimum are dropped, but xval still advances below, so later
                    // values keep their hours.
                    if (xval >= this.xminimum)
                    {
                        // For Average at resolution 1 only the end point is added, so that curve
                        // becomes a plain line instead of steps.
                        if (res > 1 || name != "Average")
                        {
                            result.AddXY(xval - res, yval, res);
                        }

                        result.AddXY(xval, yval, res);
                    }

                    xval += res;
                }
            }
        }

        /// <summary>
        /// Resets the chart for a redraw and fixes the shared anchor. If XMin or XMax fails to
        /// parse it returns before changing anything, and the old curves stay.
        /// </summary>
        private void ClearGraphs()
        {
            int xmin, xmax;
            if (!int.TryParse(this._viewModel.XMin, NumberStyles.Any, CultureInfo.InvariantCulture, out xmin))
            {
                return;
            }

            if (!int.TryParse(this._viewModel.XMax, NumberStyles.Any, CultureInfo.InvariantCulture, out xmax))
            {
                return;
            }

            string title = this._viewModel.Title;

            this.xminimum = xmin;
            if (!int.TryParse(this._viewModel.Time, NumberStyles.Any, CultureInfo.InvariantCulture, out this.totalOperationTime))
                this.totalOperationTime = 0;
            // The anchor is taken anew on every redraw, so the same data shifts along the date
            // axis as time passes.
            this.calendarTime = DateTime.Now;

            // The first parsed resolution becomes the default and shows the zoom-out button; while
            // none parses, the default stays 0 and the next redraw tries again.
            if (this.defaultResolution == 0)
            {
                if (!int.TryParse(this._viewModel.Resolution, NumberStyles.Any, CultureInfo.InvariantCulture, out this.defaultResolution))
                    this.defaultResolution = 0;
                else
                {
                    this._zoomInButton.Visible = false;
                    this._zoomOutButton.Visible = true;
                }
            }
            else
            {
                int actualResolution;
                // A resolution that fails to parse counts as the default.
                if (!int.TryParse(this._viewModel.Resolution, NumberStyles.Any, CultureInfo.InvariantCulture, out actualResolution))
                    actualResolution = this.defaultResolution;

                // Below the default, the zoom-in button is shown with the ZoomOut bitmap, while
                // both bitmaps are swapped on the hidden zoom-out button; equal shows zoom-out,
                // and above shows zoom-in, each with its own bitmap.
                if (actualResolution < this.defaultResolution)
                {
                    this._zoomOutButton.ButtonBitmap = SolviZa.Properties.Resources.ZoomIn;
                    this._zoomInButton.ButtonBitmap = SolviZa.Properties.Resources.ZoomOut;
                    this._zoomOutButton.Visible = false;
                    this._zoomInButton.Visible = true;
                }
                else if (actualResolution == this.defaultResolution)
                {
                    this._zoomOutButton.ButtonBitmap = SolviZa.Properties.Resources.ZoomOut;
                    this._zoomInButton.ButtonBitmap = SolviZa.Properties.Resources.ZoomIn;
                    this._zoomInButton.Visible = false;
                    this._zoomOutButton.Visible = true;
                }
                else
                {
                    this._zoomOutButton.ButtonBitmap = SolviZa.Properties.Resources.ZoomOut;
                    this._zoomInButton.ButtonBitmap = SolviZa.Properties.Resources.ZoomIn;
                    this._zoomOutButton.Visible = false;
                    this._zoomInButton.Visible = true;
                }
            }

            // Buttons are repositioned on each redraw so they follow the current chart and plot
            // layout.
            this.PlaceZoomButtons();
            this.trendGraphChart.Series["Average"].Points.Clear();
            this.trendGraphChart.Series["Minimum"].Points.Clear();
            this.trendGraphChart.Series["Maximum"].Points.Clear();
            this.trendGraphChart.ChartAreas["ChartArea1"].CursorX.SelectionStart = double.NaN;
            this.trendGraphChart.ChartAreas["ChartArea1"].CursorX.SelectionEnd = double.NaN;
            // The range is given in operating hours and mapped to dates, so xmax equal to
            // totalOperationTime ends the axis at the anchor.
            this.trendGraphChart.ChartAreas["ChartArea1"].AxisX.Minimum = calendarTime.AddHours(xmin - this.totalOperationTime).ToOADate();
            this.trendGraphChart.ChartAreas["ChartArea1"].AxisX.Maximum = calendarTime.AddHours(xmax - this.totalOperationTime).ToOADate();

            // The span is in days, because OLE Automation dates count days, and it is rounded
            // before the thresholds below, so 5.4 days falls into the 12-hour case.
            var xAxisMaxMin = Math.Round((this.trendGraphChart.ChartAreas["ChartArea1"].AxisX.Maximum - this.trendGraphChart.ChartAreas["ChartArea1"].AxisX.Minimum));
            if (xAxisMaxMin > 5)
            {
                // Above five days labels step in whole days: 30 days gives 30/14 + 1 = 3.14,
                // rounded to 3, for 72 hours.
                this.trendGraphChart.ChartAreas["ChartArea1"].AxisX.Interval = 24 * Math.Round((xAxisMaxMin / 14) + 1);
                this.trendGraphChart.ChartAreas["ChartArea1"].AxisX.LabelStyle.Format = "yyyy-MM-dd";
            }
            else if (xAxisMaxMin > 2)
            {
                this.trendGraphChart.ChartAreas["ChartArea1"].AxisX.Interval = 12;
                this.trendGraphChart.ChartAreas["ChartArea1"].AxisX.LabelStyle.Format = "yyyy-MM-dd HH:mm";
            }
            else
            {
                this.trendGraphChart.ChartAreas["ChartArea1"].AxisX.Interval = 3;
                this.trendGraphChart.ChartAreas["ChartArea1"].AxisX.LabelStyle.Format = "yyyy-MM-dd HH:mm";
            }


            this.trendGraphChart.Titles[0].Text = title;

            // A line is shown when the view model names its limit or a window limit, even before a
            // value has been parsed, and hidden otherwise.
            if (!string.IsNullOrEmpty(_viewModel.HighLimit) || !string.IsNullOrEmpty(_viewModel.WindowLimit))
            {
                this.trendGraphChart.Annotations["highLimit"].Visible = true;
            }
            else
            {
                this.trendGraphChart.Annotations["highLimit"].Visible = false;
            }

            if (!string.IsNullOrEmpty(_viewModel.LowLimit) || !string.IsNullOrEmpty(_viewModel.WindowLimit))
            {
                this.trendGraphChart.Annotations["lowLimit"].Visible = true;
            }
            else
            {
                this.trendGraphChart.Annotations["lowLimit"].Visible = false;
            }

            this.trendGraphChart.ChartAreas["ChartArea1"].AxisY.Title = this._viewModel.Unit;
        }

        /// <summary>
        /// Places the buttons at the right edge of the inner plot, one button width in, and
        /// vertically halfway above the chart area; the two Position.Right values are percentages,
        /// so each is divided by 100.
        /// </summary>
        private void PlaceZoomButtons()
        {
            ChartArea area = this.trendGraphChart.ChartAreas["ChartArea1"];
            int pointX = this.trendGraphChart.Location.X + Convert.ToInt32(this.trendGraphChart.Width * (area.Position.Right / 100) * (area.InnerPlotPosition.Right / 100)) - this._zoomOutButton.Width;
            // Y is half of the chart area's top edge minus the button height, kept at 2 or more so
            // the button stays inside the control.
            int pointY = (this.trendGraphChart.Location.Y + Convert.ToInt32(this.trendGraphChart.Height * area.Position.Y / 100) - this._zoomOutButton.Height) / 2;
            if (pointY < 2)
                pointY = 2;

            Point buttonLocation = new Point(pointX, pointY);
            if (this._zoomOutButton.Location != buttonLocation)
            {
                this._zoomOutButton.Location = buttonLocation;
                this._zoomInButton.Location = buttonLocation;
            }
            // Both are brought in front of the chart, zoom-out last so it ends up on top.
            this._zoomInButton.BringToFront();
            this._zoomOutButton.BringToFront();
        }

        public TrendGraphViewModel ViewModelElement
        {
            get { return _viewModel; }
        }

        /// <summary>
        /// Moves the control to the view model's stored location only while it is still at the
        /// origin, so a position set later is not overwritten on each layout.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);

            if (Location.Equals(new Point(0, 0)) && _viewModel != null)
            {
                Location = new Point(this._viewModel.LocationX, this._viewModel.LocationY);
            }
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
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ChartArea chartArea1 = new ChartArea();
            Legend legend1 = new Legend();
            Series seriesMax = new Series();
            Series seriesMin = new Series();
            Series seriesAvg = new Series();

            this.trendGraphChart = new System.Windows.Forms.DataVisualization.Charting.Chart();
            ((System.ComponentModel.ISupportInitialize)(this.trendGraphChart)).BeginInit();
            this.SuspendLayout();

            //
            // chartArea1
            //
            chartArea1.Name = "ChartArea1";
            this.trendGraphChart.ChartAreas.Add(chartArea1);

            //
            // legend1
            //
            legend1.Name = "Legend1";
            this.trendGraphChart.Legends.Add(legend1);

            //
            // trendGraphChart
            //
            this.trendGraphChart.Location = new System.Drawing.Point(0, 0);
            this.trendGraphChart.Name = "trendGraphChart";
            this.trendGraphChart.Palette = System.Windows.Forms.DataVisualization.Charting.ChartColorPalette.Pastel;
            seriesMax.ChartArea = "ChartArea1";
            seriesMax.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Line;
            seriesMax.Color = Color.LightGreen;
            seriesMax.BorderWidth = 3;
            seriesMax.Legend = "Legend1";
            seriesMax.Name = "Maximum";
            seriesMin.ChartArea = "ChartArea1";
            seriesMin.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Line;
            seriesMin.Color = Color.LightGreen;
            seriesMin.BorderWidth = 3;
            seriesMin.Legend = "Legend1";
            seriesMin.Name = "Minimum";
            seriesAvg.ChartArea = "ChartArea1";
            seriesAvg.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Line;
            seriesAvg.Color = Color.Blue;
            seriesAvg.Legend = "Legend1";
            seriesAvg.Name = "Average";
            this.trendGraphChart.Series.Add(seriesMax);
            this.trendGraphChart.Series.Add(seriesMin);
            this.trendGraphChart.Series.Add(seriesAvg);
            this.trendGraphChart.Size = new System.Drawing.Size(950, 300);
            this.trendGraphChart.TabIndex = 0;
            this.trendGraphChart.Text = "Trend Graph";
            //
            // TrendGraphUi
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.trendGraphChart);
            this.Name = "TrendGraphUi";
            this.Size = new System.Drawing.Size(1000, 300);
            ((System.ComponentModel.ISupportInitialize)(this.trendGraphChart)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Created in InitializeComponent; every other member reaches its area, series, legend and
        /// annotations by name through this field.
        /// </summary>
        private System.Windows.Forms.DataVisualization.Charting.Chart trendGraphChart;
        private IContainer components;
    }
}
