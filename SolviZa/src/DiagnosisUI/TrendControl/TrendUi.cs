/*
 * Draws the trend as coloured column series and overlays a green reference line, a draggable gold
 * high-limit line, and two Y strip lines shading below and above that limit. The constructor
 * builds these once and gives them names. UpdateProperty then moves them whenever the view model
 * changes. Dragging the high-limit line writes the rounded value back into the view model, which
 * flows through UpdateProperty again. Chart customization recolours points at or above the high
 * limit, and AdaptChart labels each series span under the X axis.
 */
using System.Windows.Forms.DataVisualization.Charting;
using System;
using System.Drawing;
using SolviZa.Common;
using SolviZa.DiagnosisUI.GenericGraphControl;
using SolviZa.Theme;
using SydaRio.DtmManager.DtmUi.WinFormsControls;
using System.Windows.Forms;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;

namespace SolviZa.DiagnosisUI.TrendControl
{
    public class TrendUi : GenericGraphUi<TrendViewModel>, IDtmUiArea<TrendViewModel>
    {
        #region Constructor
        public TrendUi()
        {
            InitializeComponentProgrammatically();
        }
        /// <summary>
        /// Method to Initiate components Programmatically, indirectly called from ui constructor
        /// </summary>
        private void InitializeComponentProgrammatically()
        {
            // custom labels
            HorizontalLineAnnotation highLimitAnnotation = new HorizontalLineAnnotation();
            // The three annotations are later looked up by name ("referenceValue", "highLimit",
            // "limitValue"), so these names must stay in step with UpdateProperty and the event
            // handlers.
            HorizontalLineAnnotation refAnnotation = new HorizontalLineAnnotation();
            CalloutAnnotation limitValueAnnotation = new CalloutAnnotation();
            ((System.ComponentModel.ISupportInitialize)(_graphChart)).BeginInit();
            SuspendLayout();

            //
            // graph chart updates
            //
            _bottomMargin = 50;
            // NaN lets the chart choose the X minimum itself.
            var chartArea = _graphChart.ChartAreas[0];
            chartArea.AxisX.Minimum = double.NaN;
            chartArea.AxisX.MajorGrid.Enabled = false;
            chartArea.AxisX.MajorTickMark.Enabled = true;

            chartArea.AxisY.MajorTickMark.Interval = 5.0;

            //
            // limit line annotations
            //
            _graphChart.MouseDown += _graphChart_MouseDown;
            // Moving over the high-limit line switches the cursor to a vertical resize arrow.
            _graphChart.MouseMove += _graphChart_MouseMove;

            //
            // horizontal annotations
            //

            refAnnotation.AllowAnchorMoving = true;
            // The reference line cannot be dragged; it only moves when the Ref value changes.
            refAnnotation.AllowMoving = false;
            refAnnotation.AnchorY = 0.0;
            refAnnotation.ClipToChartArea = "chartAreaCommon";
            refAnnotation.IsInfinitive = true;
            refAnnotation.LineColor = Color.Green;
            refAnnotation.Name = "referenceValue";
            refAnnotation.YAxisName = "chartAreaCommon\\rY";
            refAnnotation.LineWidth = 1;
            _graphChart.Annotations.Add(refAnnotation);
            
            // The high-limit line starts at 10 and is movable. HighLimitEnabled later decides
            // whether dragging stays allowed.
            highLimitAnnotation.AllowAnchorMoving = true;
            highLimitAnnotation.AllowMoving = true;
            highLimitAnnotation.AnchorY = 10.0;
            highLimitAnnotation.ClipToChartArea = "chartAreaCommon";
            highLimitAnnotation.IsInfinitive = true;
            highLimitAnnotation.LineColor = Color.Gold;
            highLimitAnnotation.Name = "highLimit";
            highLimitAnnotation.YAxisName = "chartAreaCommon\\rY";
            highLimitAnnotation.LineWidth = 1;
            _graphChart.Annotations.Add(highLimitAnnotation);

            #region Strip lines
           
            //
            // strip lines
            //
            var normalZoneStripLine = new StripLine();
            // Strip 0 shades from 0 up to the high limit, and strip 1 from the limit upward.
            // UpdateProperty addresses them as index 0 and 1, so this insertion order must be
            // kept. The widths here are only starting values.
            normalZoneStripLine.IntervalOffset = 0.0;
            normalZoneStripLine.StripWidth = 100.0;
            normalZoneStripLine.BackColor = Color.FromArgb(64, Color.LightGreen);
            chartArea.AxisY.StripLines.Add(normalZoneStripLine);
            
            var highOutlierStripLine = new StripLine();
            highOutlierStripLine.IntervalOffset = 100.0;
            highOutlierStripLine.StripWidth = 0.0;
            highOutlierStripLine.BackColor = Color.FromArgb(64, Color.LightYellow);
            chartArea.AxisY.StripLines.Add(highOutlierStripLine);
            #endregion

            //
            // annotation callouts
            //
            limitValueAnnotation.AllowTextEditing = true;
            // Hidden callout that shows the limit value while the line is being dragged.
            limitValueAnnotation.AnchorX = 16.0;
            limitValueAnnotation.AnchorY = 1.0;
            limitValueAnnotation.BackColor = Color.Gold;
            limitValueAnnotation.CalloutStyle = CalloutStyle.Borderline;
            limitValueAnnotation.Name = "limitValue";
            limitValueAnnotation.SmartLabelStyle.Enabled = true;
            limitValueAnnotation.YAxisName = "chartAreaCommon\\rY";
            limitValueAnnotation.Visible = false;
            _graphChart.Annotations.Add(limitValueAnnotation);
            
            // Changing fires during a drag and moves the callout; Changed fires on release and
            // stores the value.
            _graphChart.AnnotationPositionChanged += _graphChart_AnnotationPositionChanged;
            _graphChart.AnnotationPositionChanging += _graphChart_AnnotationPositionChanging;                        

            ((System.ComponentModel.ISupportInitialize)(_graphChart)).EndInit();
            ResumeLayout(false);
        }
        #endregion

        #region UpdateProperty function
        /// <summary>
        ///     this method updates/syncs ui with designer/viewmodel. called whenever there is change in designer/viewmodel
        /// </summary>
        /// <param name="propertyName"></param>
        protected override void UpdateProperty(string propertyName)
        {
            // A null or empty property name refreshes every axis and annotation setting below.
            base.UpdateProperty(propertyName);

            bool all = string.IsNullOrEmpty(propertyName);
            if (ViewModelElement != null)
            {
                #region Customization of scaling, label and unit of the y and x axis
                // In a full refresh, YMax is applied before the HighLimit block, so that block
                // already sees the new axis maximum.
                if (all || propertyName == "YMax")
                {
                    _graphChart.ChartAreas["chartAreaCommon"].AxisY.Maximum = ViewModelElement.YMax;
                }
                if (all || propertyName == "YMin")
                {
                    _graphChart.ChartAreas["chartAreaCommon"].AxisY.Minimum = ViewModelElement.YMin;
                }
                if (all || propertyName == "YUnit")
                {
                    _graphChart.ChartAreas["chartAreaCommon"].AxisY.Title = ViewModelElement.YUnit;
                }

                if (all || propertyName == "HighLimit")
                {
                    // limit line annotations
                    _graphChart.Annotations["highLimit"].AnchorY = ViewModelElement.HighLimit;
                    _graphChart.Annotations["highLimit"].Y = ViewModelElement.HighLimit;
                    
                    // highlighting
                    _graphChart.ChartAreas["chartAreaCommon"].AxisY.StripLines[0].StripWidth = ViewModelElement.HighLimit;
                    // Moving the limit resizes both strips: the normal zone ends at the limit and
                    // the upper zone begins there.
                    _graphChart.ChartAreas["chartAreaCommon"].AxisY.StripLines[1].IntervalOffset = ViewModelElement.HighLimit;
                    try
                    {
                        // The upper strip reaches to the zoomed maximum if set, else the axis
                        // maximum, else 100. With HighLimit 80 and both maxima NaN, it spans 80 to
                        // 100 with width 20.
                        double max = 100;
                        if (!double.IsNaN(ViewModelElement.ExtendedZoomYMax))
                        {
                            max = ViewModelElement.ExtendedZoomYMax;
                        }
                        else if(!double.IsNaN(_graphChart.ChartAreas["chartAreaCommon"].AxisY.Maximum))
                        {
                            max = _graphChart.ChartAreas["chartAreaCommon"].AxisY.Maximum;
                        }
                        _graphChart.ChartAreas["chartAreaCommon"].AxisY.StripLines[1].StripWidth = max - ViewModelElement.HighLimit;
                    }
                    catch (System.ArgumentException)
                    {
                        //Just ignore this error if the y max is not larger than the high limit
                        //It is just a graphical feature
                    }
                }
                if (all || propertyName == "HighLimitEnabled")
                {
                    // When HighLimitEnabled is false, the line can be neither dragged nor
                    // text-edited.
                    _graphChart.Annotations["highLimit"].AllowMoving = ViewModelElement.HighLimitEnabled;
                    _graphChart.Annotations["highLimit"].AllowTextEditing = ViewModelElement.HighLimitEnabled;
                }

                if (all || propertyName == "Ref")
                {
                    _graphChart.Annotations["referenceValue"].AnchorY = ViewModelElement.Ref;
                    _graphChart.Annotations["referenceValue"].Y = ViewModelElement.Ref;
                    // The tooltip shows the reference with two decimals followed by the unit,
                    // using Conversion.FloatFormatProvider.
                    _graphChart.Annotations["referenceValue"].ToolTip = string.Format(Conversion.FloatFormatProvider, "Ref={0:N2}{1}", ViewModelElement.Ref, ViewModelElement.YUnit);
                }
                #endregion
            }
        }
        #endregion

        #region Helper functions
        /// <summary>
        /// Function for changing Axis labels based on graph state
        /// </summary>
        protected override void AdaptChart()
        {
            // Runs for every series, including those without points, so stale labels are removed
            // before an empty series is skipped.
            base.AdaptChart();
            // change axis X labels based on X values
            foreach (var serie in _graphChart.Series)
            {
                var labels = _graphChart.ChartAreas[serie.ChartArea].AxisX.CustomLabels;
                if (labels != null && labels.Count > 0)
                {

                    // remove any previously added labels with this series color
                    foreach (var l in labels.Where(l => l.ForeColor == serie.Color).ToList())
                    {
                        // Labels are matched to a series by colour, which CustomizeSeries sets per
                        // series. Removing them first keeps repeated calls from stacking labels.
                        labels.Remove(l);
                    }
                }

                // skip series without points
                if (serie.Points.Count <= 0)
                {
                    continue;
                }

                // graph is always showing trend-end to trend-start from left to right
                var endX = serie.Points.Last().XValue;
                // If hour points were added in the mapper's order, 98 down to 75, then endX is 75
                // and startX is 98. The name label then spans 72 to 101 and the separator 73.5 to
                // 75.
                var startX = serie.Points.First().XValue;

                // change the axis labels - different styling for events and negative indexes
                labels.Add(endX - 3, startX + 3, serie.LegendText, 0, LabelMarkStyle.LineSideMark).ForeColor = serie.Color;

                // always show separator lines
                var custom = labels.Add(endX - 1.5, endX, "");
                custom.ForeColor = serie.Color;
                custom.GridTicks = GridTickTypes.TickMark;
            }
        }

        /// <summary>
        /// Finish Series customization.
        /// </summary>
        /// <param name="s">Series that needs to be customized.</param>
        protected override void CustomizeSeries(Series s)
        {
            //get Columns with different transparents depending on series name (Hour, Day etc.)
            int alpha = 255;
            // The defaults apply to a name containing none of the four words. The checks run in
            // order, so a name containing both Hour and Day is styled as hours.
            string minPixelPointWidth = "13"; // hours
            if (s.Name.Contains("Hour"))
            {
                alpha = 255; // hours
                minPixelPointWidth = "13";
            }
            else if (s.Name.Contains("Day"))
            {
                alpha = 195; // days
                minPixelPointWidth = "13";
            }
            else if (s.Name.Contains("Month"))
            {
                alpha = 135; // months
                minPixelPointWidth = "15";
            }
            else if (s.Name.Contains("Year"))
            {
                alpha = 75; // years
                minPixelPointWidth = "17";
            }
            #region General properties
            s.ChartType = SeriesChartType.Column;
            // Lower alpha makes longer periods more transparent: 255, 195, 135 and 75 for hours
            // through years.
            s.Color = Color.FromArgb(alpha, Constants.DTMPrimaryButtonBackground);
            s.BorderColor = Color.FromArgb(alpha, Constants.DTMEnabledForeColor);
            // Alpha is stored on the series so _GenericGraphChart_Customize can read it back when
            // recolouring limit points.
            s["Alpha"] = alpha.ToString();
            s.IsVisibleInLegend = false;
            // Minimum column width in pixels, set as a chart custom property.
            s["MinPixelPointWidth"] = minPixelPointWidth;
            #endregion
        }
        #endregion
        #region Events
        /// <summary>
        /// Graph Customization by desiging the limit point
        /// </summary>
        /// <remarks>
        ///     Event to be triggered for any exceed over the limits defined in the 
        ///     viewmodel, which changes the color of the data point.
        /// </remarks>
        /// <param name="sender">sender of the event</param>
        /// <param name="e">additional parameter of the event</param>
        protected override void _GenericGraphChart_Customize(object sender, EventArgs e)
        {
            base._GenericGraphChart_Customize(sender, e);
            // trend customization
            
            int alpha = 255;           
            // alpha is declared outside the loop. A series without an Alpha property therefore
            // uses the previous series' value, or 255 for the first series.
            foreach (var serie in _graphChart.Series)
            {
                if (serie.IsCustomPropertySet("Alpha"))
                {
                    alpha = Int32.Parse(serie["Alpha"]);
                }
                // A point is highlighted when any of its Y values is at or above HighLimit, and it
                // keeps its series' transparency.
                foreach (var p in serie.Points.Where(p =>
                {
                    return p.YValues.Any(v => v >= ViewModelElement.HighLimit);
                }).ToList())
                {
                    p.Color = Color.FromArgb(alpha, 247, 247, 200);
                    p.BorderColor = Color.FromArgb(alpha, 190, 190, 28);
                }
            }
        }
        #region Refactored methods
        /// <summary>
        /// Rescale the Chart
        /// </summary>
        protected override void ScaleChart()
        {
            // base.ScaleChart is not called, so both axes simply start from zero.
            CommonChartArea.AxisX.IsStartedFromZero = true;
            CommonChartArea.AxisY.IsStartedFromZero = true;
        }


        private void _graphChart_AnnotationPositionChanged(object sender, EventArgs e)
        {
            var a = sender as Annotation;
            // Only the high-limit line reacts; moves of other annotations are ignored.
            if (a != null && a.Equals(_graphChart.Annotations["highLimit"]))
            {
                _graphChart.Annotations["limitValue"].Visible = false;
                if (!double.IsNaN(a.Y))
                {
                    // The dropped position is rounded to one decimal, so 73.46 becomes 73.5.
                    // Writing it to the view model redraws the line and strips through
                    // UpdateProperty.
                    ViewModelElement.HighLimit = Math.Round(a.Y,1);
                }
            }
        }

        private void _graphChart_AnnotationPositionChanging(object sender, AnnotationPositionChangingEventArgs e)
        {
            if (sender.Equals(_graphChart.Annotations["highLimit"]))
            {
                var a = _graphChart.Annotations["limitValue"] as CalloutAnnotation;
                // A NaN target leaves the callout unchanged.
                if (a != null && !double.IsNaN(e.NewLocationY))
                {
                    a.AnchorY = e.NewLocationY;
                    // The callout text uses one decimal in the invariant culture, matching the
                    // rounding applied when the drag ends.
                    a.Text = e.NewLocationY.ToString("N1", CultureInfo.InvariantCulture);
                    a.Visible = true;
                    _graphChart.Annotations["limitValue"].Visible = true;
                }
            }
        }

        //Source : http://social.msdn.microsoft.com/Forums/en-US/f1350a71-6d2b-4b05-8a4f-ea0720e45fe9/chart-control-annotation-events?forum=MSWinWebChart#dd1df925-dcbd-4f49-aa71-d1353d37b0cb
        private void _graphChart_MouseDown(object sender, MouseEventArgs e)
        {
            // Pressing over the high-limit line sets the resize cursor. Pressing elsewhere leaves
            // the cursor as MouseMove set it.
            HitTestResult result = _graphChart.HitTest(e.X, e.Y);
            if (result != null && result.Object != null)
            {
                if (result.Object.Equals(_graphChart.Annotations["highLimit"]))
                {
                    Cursor = Cursors.SizeNS;
                    return;
                }
            }
        }
        private void _graphChart_MouseMove(object sender, MouseEventArgs e)
        {
            HitTestResult result = _graphChart.HitTest(e.X, e.Y);
            if (result != null && result.Object != null)
            {
                if (result.Object.Equals(_graphChart.Annotations["highLimit"]))
                {
                    Cursor = Cursors.SizeNS;
                    return;
                }
            }
            // Any position off the high-limit line restores the default cursor.
            Cursor = Cursors.Default;
        }

        #endregion
        #endregion
    }
}
