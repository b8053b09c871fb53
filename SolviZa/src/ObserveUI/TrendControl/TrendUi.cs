/*
 * Windows Forms trend chart that draws series as columns and overlays a draggable high-limit line,
 * a reference line, a value callout and two background strips below and above the limit. The
 * constructor builds these chart objects. Attaching a TrendViewModel subscribes to its
 * PropertyChanged and pushes its properties onto the axes, annotations and strips through
 * UpdateProperty. Dragging the high-limit line shows the value in the callout while moving, and on
 * release it writes the rounded value back to the view model, which loops back through
 * UpdateProperty. Chart customization tints points at or above the limit yellow, keeping each
 * series' transparency.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using SolviZa.Common;
using SydaRio.DtmManager;
using SolviZa.ObserveUI.GenericGraphControl;
using SydaRio.DtmManager.DtmUi.ViewModel;
using SydaRio.DtmManager.DtmUi.WinFormsControls;
using SolviZa.Theme;

namespace SolviZa.ObserveUI.TrendControl
{
    public class TrendUi : GenericGraphUi, IDtmUiArea<TrendViewModel>
    {
        private IContainer components;

        public TrendUi()
        {
            InitializeComponentProgrammatically();
        }

        /// <summary>
        /// Annotations and strip lines are looked up later by name ('highLimit', 'referenceValue',
        /// 'limitValue') and by index (strip 0 below the limit, strip 1 above). The names and the
        /// order of the two StripLines.Add calls must therefore be kept.
        /// </summary>
        private void InitializeComponentProgrammatically()
        {
            HorizontalLineAnnotation highLimitAnnotation = new HorizontalLineAnnotation();
            HorizontalLineAnnotation refAnnotation = new HorizontalLineAnnotation();
            CalloutAnnotation limitValue = new CalloutAnnotation();

            StripLine normalZone = new StripLine();
            StripLine offlimitZone = new StripLine();

            ((System.ComponentModel.ISupportInitialize)(this._graphChart)).BeginInit();
            this.SuspendLayout();

            // setup the chart area to take account of the x axes labels
            this._bottomMargin = 50;

            // _graphChart
            System.Windows.Forms.DataVisualization.Charting.ChartArea ca = _graphChart.ChartAreas[0];

            // Relies on the base chart already holding at least one chart area; a NaN X minimum
            // leaves that bound to the chart's automatic scaling.
            ca.AxisX.Minimum = double.NaN;
            ca.AxisX.MajorGrid.Enabled = false;
            ca.AxisX.MajorTickMark.Enabled = true;
            ca.AxisY.MajorTickMark.Interval = 5;

            _graphChart.MouseDown += new MouseEventHandler(_graphChart_MouseDown);
            _graphChart.MouseMove += new MouseEventHandler(_graphChart_MouseMove);
            _graphChart.FormatNumber += new EventHandler<FormatNumberEventArgs>(_graphChart_FormatNumber);

            // refAnnotation
            refAnnotation.AllowAnchorMoving = true;
            // AllowMoving is off for the reference line, unlike the high-limit line, whose drag
            // events are handled below; Ref changes from the view model still reposition it.
            refAnnotation.AllowMoving = false;
            refAnnotation.AnchorY = 0;
            refAnnotation.ClipToChartArea = "chartAreaCommon";
            refAnnotation.IsInfinitive = true;
            refAnnotation.LineColor = Color.Green;
            refAnnotation.Name = "referenceValue";
            refAnnotation.YAxisName = "chartAreaCommon\\rY";
            refAnnotation.LineWidth = 1;
            _graphChart.Annotations.Add(refAnnotation);
            // These position events fire for any annotation, so both handlers filter on the
            // high-limit line.
            _graphChart.AnnotationPositionChanged += new EventHandler(_graphChart_AnnotationPositionChanged);
            _graphChart.AnnotationPositionChanging += new EventHandler<AnnotationPositionChangingEventArgs>(_graphChart_AnnotationPositionChanging);

            // highLimitAnnotation
            highLimitAnnotation.AllowAnchorMoving = true;
            highLimitAnnotation.AllowMoving = true;
            highLimitAnnotation.AnchorY = 10;
            highLimitAnnotation.ClipToChartArea = "chartAreaCommon";
            highLimitAnnotation.IsInfinitive = true;
            highLimitAnnotation.LineColor = Color.Gold;
            highLimitAnnotation.Name = "highLimit";
            highLimitAnnotation.YAxisName = "chartAreaCommon\\rY";
            highLimitAnnotation.LineWidth = 1;
            _graphChart.Annotations.Add(highLimitAnnotation);

            // normalZone
            normalZone.IntervalOffset = 0;
            // The initial strips split the Y axis at 100; UpdateProperty replaces that boundary
            // with HighLimit once a view model is attached.
            normalZone.StripWidth = 100;
            normalZone.BackColor = Color.FromArgb(64, Color.LightGreen);
            ca.AxisY.StripLines.Add(normalZone);

            // offlimitZone
            offlimitZone.IntervalOffset = 100;
            offlimitZone.StripWidth = 0;
            offlimitZone.BackColor = Color.FromArgb(64, Color.LightYellow);
            ca.AxisY.StripLines.Add(offlimitZone);

            // limitValue
            limitValue.AllowTextEditing = true;
            limitValue.AnchorX = 16;
            limitValue.AnchorY = 1;
            limitValue.BackColor = Color.Gold;
            limitValue.CalloutStyle = System.Windows.Forms.DataVisualization.Charting.CalloutStyle.Borderline;
            limitValue.Name = "limitValue";
            limitValue.SmartLabelStyle.Enabled = true;
            limitValue.YAxisName = "chartAreaCommon\\rY";
            // The callout stays hidden until the high-limit line is dragged.
            limitValue.Visible = false;
            _graphChart.Annotations.Add(limitValue);

            ((System.ComponentModel.ISupportInitialize)(this._graphChart)).EndInit();
            this.ResumeLayout(false);
        }

        private void _graphChart_FormatNumber(object sender, FormatNumberEventArgs e)
        {
            // Infinite or NaN axis values get a blank label; other values show two decimals in the
            // current culture, so 3.456 becomes '3.46'.
            if (double.IsInfinity(e.Value) || double.IsNaN(e.Value))
            {
                e.LocalizedValue = "";
                return;
            }
            e.LocalizedValue = e.Value.ToString("0.00");
        }

        #region IDtmUiArea<TrendViewModel> implementation

        public void AttachViewModelElement(TrendViewModel viewModelElement)
        {
            // Releasing first removes the handler from any previous view model, so re-attaching
            // never leaves two subscriptions; UpdateProperty(null) then applies every property at
            // once.
            ReleaseViewModelElement();
            base.AttachViewModelElement(viewModelElement);

            _viewModel = viewModelElement;
            _viewModel.PropertyChanged += HandleViewModelPropertyChanged;

            UpdateProperty(null);
        }

        private void HandleViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.UpdateProperty(e.PropertyName);
        }

        protected override void UpdateProperty(string propertyName)
        {
            base.UpdateProperty(propertyName);
            // A null or empty name, as sent on attach, refreshes every property below.
            bool updateAll = String.IsNullOrEmpty(propertyName);

            if (ViewModelElement != null)
            {
                // When all properties are refreshed, the axis maximum is set before the HighLimit
                // block, which reads it as a fallback bound for the upper strip.
                if (updateAll || propertyName == TrendViewModel.PropertyNames.YMax)
                {
                    _graphChart.ChartAreas["chartAreaCommon"].AxisY.Maximum = ViewModelElement.YMax;
                }
                if (updateAll || propertyName == TrendViewModel.PropertyNames.YMin)
                {
                    _graphChart.ChartAreas["chartAreaCommon"].AxisY.Minimum = ViewModelElement.YMin;
                }
                if (updateAll || propertyName == TrendViewModel.PropertyNames.YUnit)
                {
                    _graphChart.ChartAreas["chartAreaCommon"].AxisY.Title = ViewModelElement.YUnit;
                }
                if (updateAll || propertyName == TrendViewModel.PropertyNames.HighLimit)
                {
                    // Update annotation
                    _graphChart.Annotations["highLimit"].AnchorY = ViewModelElement.HighLimit;
                    _graphChart.Annotations["highLimit"].Y = ViewModelElement.HighLimit;
                    // Update strips
                    _graphChart.ChartAreas["chartAreaCommon"].AxisY.StripLines[0].StripWidth = ViewModelElement.HighLimit;
                    _graphChart.ChartAreas["chartAreaCommon"].AxisY.StripLines[1].IntervalOffset = ViewModelElement.HighLimit;
                    try
                    {
                        // The upper strip reaches the extended zoom maximum if one is set, else
                        // the axis maximum, else 100. For example, HighLimit 80 with axis maximum
                        // 120 and no zoom gives a strip starting at 80 with width 40.
                        double upperLimit = 100;
                        if (!double.IsNaN(ViewModelElement.ExtendedZoomYMax))
                        {
                            upperLimit = ViewModelElement.ExtendedZoomYMax;
                        }
                        else if (!double.IsNaN(_graphChart.ChartAreas["chartAreaCommon"].AxisY.Maximum))
                        {
                            upperLimit = _graphChart.ChartAreas["chartAreaCommon"].AxisY.Maximum;
                        }
                        // An ArgumentException from this block is swallowed, leaving strip 1 with
                        // its previous width.
                        _graphChart.ChartAreas["chartAreaCommon"].AxisY.StripLines[1].StripWidth =
                            upperLimit - ViewModelElement.HighLimit;
                    }
                    catch (ArgumentException)
                    {
                        // Ignore.
                    }
                    

                }
                // Locking the limit line only blocks user dragging and text editing; the line
                // still follows HighLimit.
                if (updateAll || propertyName == "HighLimitEnabled")
                {
                    _graphChart.Annotations["highLimit"].AllowMoving = ViewModelElement.HighLimitEnabled;
                    _graphChart.Annotations["highLimit"].AllowTextEditing = ViewModelElement.HighLimitEnabled;
                }                
                if (updateAll || propertyName == TrendViewModel.PropertyNames.Ref)
                {
                    _graphChart.Annotations["referenceValue"].AnchorY = ViewModelElement.Ref;
                    _graphChart.Annotations["referenceValue"].Y = ViewModelElement.Ref;
                    // The tooltip shows Ref with two decimals and the unit appended with no space,
                    // formatted by Conversion.FloatFormatProvider.
                    _graphChart.Annotations["referenceValue"].ToolTip = string.Format(Conversion.FloatFormatProvider, "Ref={0:N2}{1}", ViewModelElement.Ref, ViewModelElement.YUnit);
                }
            }
        }

        public new TrendViewModel ViewModelElement
        {
            // Null when nothing is attached or the attached model is not a TrendViewModel.
            get { return _viewModel as TrendViewModel; }
        }

        public new void ReleaseViewModelElement()
        {
            // Called both on attach and on dispose; with no model attached, only the base release
            // runs.
            if (_viewModel != null)
            {
                _viewModel.PropertyChanged -= HandleViewModelPropertyChanged;
            }            
            base.ReleaseViewModelElement();
        }

        #endregion

        protected override void AdaptChart()
        {
            base.AdaptChart();

            // Remove range legend.
            CustomLabelsCollection customLabels;
            
            foreach (var serie in _graphChart.Series)
            {
                // Labels added on a previous pass are recognized by the series' color and removed.
                // They are copied to a list first because the collection can't change while it is
                // being enumerated.
                customLabels = _graphChart.ChartAreas[serie.ChartArea].AxisX.CustomLabels;

                if (customLabels != null && customLabels.Count > 0)
                {
                    foreach (var cl in customLabels.Where(l => l.ForeColor == serie.Color).ToList())
                    {
                        customLabels.Remove(cl);
                    }
                }

                if (serie.Points.Count > 0)
                {
                    // Adds a range label with the legend text from last X − 3 to first X + 3, then
                    // a short, blank, tick-marked label over the last 1.5 units before the last
                    // point, both in the series color. With first X 10 and last X 1, the text
                    // spans −2 to 13.
                    double lastXValue = serie.Points.Last().XValue;
                    customLabels.Add(lastXValue - 3, serie.Points.First().XValue + 3, serie.LegendText, 
                        0, LabelMarkStyle.LineSideMark).ForeColor = serie.Color;
                    CustomLabel label = customLabels.Add(lastXValue - 1.5, lastXValue, "");
                    label.ForeColor = serie.Color;
                    label.GridTicks = GridTickTypes.TickMark;
                }
            }
        }

        protected override void CustomizeSeries(Series s)
        {
            int alpha = 0xFF;
            string minPixelPointWidth = "13";

            // The first matching name wins, in the order Hour, Day, Month, Year; other names keep
            // full opacity and a 13-pixel minimum width. A Month series, for instance, gets alpha
            // 0x87 (135) and at least 15 pixels.
            if (s.Name.Contains("Hour"))
            {
                alpha = 0xFF;
                minPixelPointWidth = "13";
            }
            else if (s.Name.Contains("Day"))
            {
                alpha = 0xC3;
                minPixelPointWidth = "13";
            }
            else if (s.Name.Contains("Month"))
            {
                alpha = 0x87;
                minPixelPointWidth = "15";
            }
            else if (s.Name.Contains("Year"))
            {
                alpha = 0x4B;
                minPixelPointWidth = "17";
            }

            s.ChartType = SeriesChartType.Column;

            s.Color = Color.FromArgb(alpha, Constants.DTMPrimaryButtonBackground);
            s.BorderColor = Color.FromArgb(alpha, Constants.DTMEnabledForeColor);
            // The alpha is stored as a custom property so that _GenericGraphChart_Customize can
            // reapply it to over-limit points.
            s["Alpha"] = alpha.ToString();

            s.IsVisibleInLegend = false;

            s["MinPixelPointWidth"] = minPixelPointWidth;
        }

        protected override void _GenericGraphChart_Customize(object sender, EventArgs e)
        {
            base._GenericGraphChart_Customize(sender, e);

            // alpha is not reset per series, so a series without an Alpha property reuses the
            // previous series' value, or 0xFF if it comes first.
            Int32 alpha = 0xFF;

            // Color in yellow trends above MaxLimit
            foreach (var s in _graphChart.Series)
            {
                if (s.IsCustomPropertySet("Alpha"))
                {
                    alpha = Int32.Parse(s["Alpha"]);
                }
                // A point is tinted when any of its Y values is at or above HighLimit; this needs
                // an attached TrendViewModel.
                foreach (var dp in s.Points.Where(p => p.YValues.Any(v => v >= ViewModelElement.HighLimit)).ToList())
                {
                    dp.Color = Color.FromArgb(alpha, 0xF7, 0xF7, 0xC8);
                    dp.BorderColor = Color.FromArgb(alpha, 0xBE, 0xBE, 0x1C);
                }
            }
            
        }

        protected override void ScaleChart(ChartArea c)
        {
            // Both axes are forced to include zero, and the base ScaleChart is not called.
            c.AxisX.IsStartedFromZero = true;
            c.AxisY.IsStartedFromZero = true;
        }

        /// <summary>
        /// Handle updates from user moving highLimit annotation
        /// </summary>
        void _graphChart_AnnotationPositionChanged(object sender, EventArgs e)
        {
            Annotation a = sender as Annotation;
            if (a != null && a.Equals(_graphChart.Annotations["highLimit"]))
            {
                // Reset callout text
                _graphChart.Annotations["limitValue"].Visible = false;     
                // A non-NaN drop position is stored rounded to one decimal, so 80.25 becomes 80.2
                // under Math.Round's default to-even rule; the resulting property change
                // repositions the line and strips through UpdateProperty.
                if (!double.IsNaN(a.Y))
                {
                    ViewModelElement.HighLimit = Math.Round(a.Y, 1);
                }
            }
        }

        void _graphChart_AnnotationPositionChanging(object sender, AnnotationPositionChangingEventArgs e)
        {
            if (sender.Equals(_graphChart.Annotations["highLimit"]))
            {
                CalloutAnnotation c = _graphChart.Annotations["limitValue"] as CalloutAnnotation;
                if (c != null)
                {
                    // While the line is dragged, the callout follows it and shows its Y with one
                    // decimal in invariant culture, such as '80.3'.
                    if (!double.IsNaN(e.NewLocationY))
                    {
                        c.AnchorY = e.NewLocationY;
                        c.Text = e.NewLocationY.ToString("N1", System.Globalization.CultureInfo.InvariantCulture);
                        c.Visible = true;
                        _graphChart.Annotations["limitValue"].Visible = true;
                    }
                }
            }
        }

        void _graphChart_MouseDown(object sender, MouseEventArgs e)
        {
            HitTestResult result = _graphChart.HitTest(e.X, e.Y);
            if (result != null && result.Object != null)
            {
                // MouseDown only switches to the resize cursor; resetting it is left to MouseMove.
                if (result.Object.Equals(_graphChart.Annotations["highLimit"]))
                {
                    this.Cursor = System.Windows.Forms.Cursors.SizeNS;
                }
            }
        }

        void _graphChart_MouseMove(object sender, MouseEventArgs e)
        {
            HitTestResult result = _graphChart.HitTest(e.X, e.Y);
            if (result != null && result.Object != null)
            {
                // Over the limit line the cursor becomes a vertical resize arrow; anywhere else it
                // returns to the default.
                if (result.Object.Equals(_graphChart.Annotations["highLimit"]))
                {
                    this.Cursor = System.Windows.Forms.Cursors.SizeNS;
                    return;
                }
            }

            this.Cursor = System.Windows.Forms.Cursors.Default;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            // The view model handler is removed whether disposing or not, so a disposed control
            // stops reacting to view model changes.
            ReleaseViewModelElement();

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // TrendUi
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "TrendUi";
            this.Size = new System.Drawing.Size(655, 233);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
