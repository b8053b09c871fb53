/*
 * Edits a characteristic curve both as a one-row grid of numbers and as a line chart whose points
 * can be dragged up and down. The view model drives the control through PropertyChanged:
 * MyUpdateProperty rebuilds the columns from the semicolon-separated Columns string, and DrawGraph
 * computes the curve for Linear or ShapeFactor mode, fills the grid and chart, and sizes the
 * control. User edits flow the other way, from a chart drag into a grid cell and then through
 * signalModGrid_CellValueChanged. That handler keeps each point between its neighbours and writes
 * CurveValues and the semicolon-joined Value back. The _updatingProperties flag stops grid writes
 * made during a view-model refresh from feeding back.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using SolviZa.Common;
using SolviZa.DiagnosisUI.GenericGraphControl;
using SolviZa.Theme;
using SydaRio.DtmManager.DtmUi.ViewModel;
using SydaRio.DtmManager.DtmUi.WinFormsControls;

namespace SolviZa.ParameterizeUI.SignalModificationControl
{
    internal class SignalModificationUi : FdtTextControl, IDtmUiArea<SignalModificationViewModel>
    {
        private DataGridView signalModGrid;
        private GenericGraphUi<GenericGraphViewModel> signalModGraph;
        private bool _updatingProperties;
        private List<string> _columns;
        /// <summary>
        /// X coordinates parsed from the column names, in column order; names that fail to parse
        /// are skipped, so index alignment with the grid columns holds only when every name parses.
        /// </summary>
        private List<float> _xValues = new List<float>();
        /// <summary>
        /// The point being dragged between MouseDown and MouseUp; null when no drag is active.
        /// </summary>
        private DataPoint _selectedDataPoint;
        /// <summary>
        /// False blocks starting or continuing a chart drag; SetControlEnabled keeps it in step
        /// with the grid.
        /// </summary>
        private bool _enabled = true;
        /// <summary>
        /// Column whose change is currently being handled, or -1; lets the handler ignore the event
        /// raised again by its own clamping write to that same cell.
        /// </summary>
        private int _selectedDataPointCell = -1;

        public SignalModificationUi()
        {
            InitializeComponent();

            TextControl.Visible = false;
            LabelControl.Font = new Font("Maven Pro Light", 10 / Constants.ScaleFactor());
            LabelControl.ForeColor = Constants.DTMEnabledForeColor;
            StateIconControl.Location = new Point(0, 0);
            Size = new Size((int)(Width * Constants.ScaleFactor()), (int)(Height * Constants.ScaleFactor()));

            signalModGrid.BackgroundColor = Constants.DTMEnabledBackground;
            signalModGrid.ColumnHeadersDefaultCellStyle.BackColor = Constants.DTMSecondaryButtonBackground;
            signalModGrid.ColumnHeadersDefaultCellStyle.ForeColor = Constants.DTMButtonForeColor;
            signalModGrid.ColumnHeadersDefaultCellStyle.Font = new Font("Maven Pro Light", 8 * Constants.ScaleFactor());
            signalModGrid.EnableHeadersVisualStyles = false;
            signalModGrid.DefaultCellStyle.BackColor = Constants.DTMEnabledBackground;
            signalModGrid.DefaultCellStyle.Font = new Font("Maven Pro Light", 8 * Constants.ScaleFactor());
            signalModGrid.DefaultCellStyle.ForeColor = Constants.DTMEnabledForeColor;
            signalModGrid.DefaultCellStyle.SelectionBackColor = Constants.DTMControlGreen;
            signalModGrid.DefaultCellStyle.SelectionForeColor = Constants.DTMEnabledBackground;
            signalModGrid.DefaultCellStyle.Format = "N2";
            // The invariant culture's NumberFormat is read-only, so a clone is changed instead;
            // with the N2 format, 1234.5 then shows as "1234.50" and not "1,234.50".
            var format = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
            format.NumberGroupSeparator = "";
            format.NumberDecimalSeparator = ".";
            signalModGrid.DefaultCellStyle.FormatProvider = format;
            signalModGrid.GridColor = Constants.MimelixDarkGray;
            signalModGrid.EditMode = DataGridViewEditMode.EditOnEnter;
            signalModGrid.ScrollBars = ScrollBars.Both;
            // Grid edits, typed or written by a finished chart drag, go through this handler back
            // to the view model.
            signalModGrid.CellValueChanged += signalModGrid_CellValueChanged;

            var graphChart = signalModGraph.GraphChart;
            graphChart.MouseDown += chart_MouseDown;
            graphChart.MouseMove += chart_MouseMove;
            graphChart.MouseUp += chart_MouseUp;

            var chartArea = signalModGraph.CommonChartArea;
            chartArea.AxisX.IsStartedFromZero = true;
            chartArea.AxisY.IsStartedFromZero = true;
            chartArea.AxisX.MajorTickMark.Interval = 5;
            chartArea.AxisY.MajorTickMark.Interval = 5;
            chartArea.AxisX.IsMarginVisible = false;
            chartArea.AxisY.IsMarginVisible = false;
            // Zoom and the chart's own cursors are switched off, leaving mouse drags to the
            // handlers hooked above.
            chartArea.AxisX.ScaleView.Zoomable = false;
            chartArea.AxisY.ScaleView.Zoomable = false;
            chartArea.CursorX.IsUserEnabled = false;
            chartArea.CursorX.IsUserSelectionEnabled = false;
            chartArea.CursorY.IsUserEnabled = false;
            chartArea.CursorY.IsUserSelectionEnabled = false;
        }

        public void AttachViewModelElement(SignalModificationViewModel viewModelElement)
        {
            // A null property name means a full refresh, so the control shows the view model's
            // current state before later changes arrive.
            base.AttachViewModelElement(viewModelElement);
            MyUpdateProperty(null);
            ViewModelElement.PropertyChanged += HandleViewModelPropertyChanged;
        }

        private void HandleViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            MyUpdateProperty(e.PropertyName);
        }

        private void MyUpdateProperty(string propertyName)
        {
            // Set for the whole refresh: grid writes made here raise CellValueChanged, and the
            // handler returns early while this is true.
            _updatingProperties = true;
            var updateAll = string.IsNullOrEmpty(propertyName);

            if (ViewModelElement.Columns != null)
            {
                if (updateAll || propertyName == SignalModificationViewModel.PropertyNames.Columns)
                {
                    // StringSplitOptions.None keeps empty entries, so "0;;10" gives three columns;
                    // an entry that does not parse still gets a column but no x value.
                    _columns = ViewModelElement.Columns.Split(new []{";"}, StringSplitOptions.None).ToList();
                    signalModGrid.Columns.Clear();

                    _xValues.Clear();
                    foreach (var column in _columns)
                    {
                        // The column name is the raw entry, and the chart handlers later look
                        // columns up by that name; the header shows it with a % suffix.
                        signalModGrid.Columns.Add(column, column + "%");
                        signalModGrid.Columns[column].Width = 40;
                        if (Conversion.ParseFloat(Conversion.ValidateDecimal(column), out var x))
                        {
                            _xValues.Add((float)x);
                        }
                    }

                    // End columns 0 and 20 are fixed and read-only; these indexes need at least 21
                    // entries in Columns.
                    DisableColumn(0);
                    DisableColumn(20);
                }
            }

            if (ViewModelElement.Columns != null)
            {
                if (updateAll || propertyName == SignalModificationViewModel.PropertyNames.CurveValues)
                {
                    //Update visualization

                    DrawGraph(ViewModelElement.CharactType);
                }
            }

            // Enabling is recomputed with the mode, because editing is allowed only for UserCurve
            // while the view model is enabled.
            if ((updateAll || propertyName == SignalModificationViewModel.PropertyNames.CharacterizationType))
            {
                DrawGraph(ViewModelElement.CharactType);
                SetControlEnabled(ViewModelElement.Enabled && ViewModelElement.CharactType == SignalModificationViewModel.CharacterizationType.UserCurve);
            }

            // A shape factor change redraws only in ShapeFactor mode; a full refresh is already
            // handled by the CharacterizationType branch.
            if (propertyName == SignalModificationViewModel.PropertyNames.ShapeFactor && ViewModelElement.CharactType == SignalModificationViewModel.CharacterizationType.ShapeFactor)
            {
                DrawGraph(ViewModelElement.CharactType);
            }

            if (updateAll || propertyName == "Enabled")
            {
                SetControlEnabled(ViewModelElement.Enabled && ViewModelElement.CharactType == SignalModificationViewModel.CharacterizationType.UserCurve);
            }

            _updatingProperties = false;
        }

        /// <summary>
        /// Hides the base property with a typed one; the as cast yields null if the attached
        /// element is of another type.
        /// </summary>
        public new SignalModificationViewModel ViewModelElement => base.ViewModelElement as SignalModificationViewModel;

        #region Mouse events for chart

        /// <summary>
        /// Ends a drag by writing the dragged y into the grid cell named by the point's integer x;
        /// that raises CellValueChanged, which runs the same checks and view-model update as a
        /// typed edit.
        /// </summary>
        private void chart_MouseUp(object sender, MouseEventArgs e)
        {
            var graph = signalModGraph.GraphChart;

            if (_selectedDataPoint != null)
            {
                _selectedDataPoint.IsValueShownAsLabel = false;
                signalModGrid[((int)_selectedDataPoint.XValue).ToString(), 0].Value = _selectedDataPoint.YValues[0];
                _selectedDataPoint = null;
                graph.Invalidate();
                graph.Cursor = Cursors.Default;
            }
        }

        private void chart_MouseMove(object sender, MouseEventArgs e)
        {
            if (!_enabled)
            {
                return;
            }

            var graph = signalModGraph.GraphChart;

            if (_selectedDataPoint != null)
            {
                // The pixel y is clamped to the chart's height, converted to an axis value, then
                // clamped to the axis range.
                int posY = e.Y;

                if (posY < 0) posY = 0;
                if (posY > graph.Size.Height - 1) posY = graph.Size.Height - 1;

                var chartArea = signalModGraph.CommonChartArea;
                var newY = chartArea.AxisY.PixelPositionToValue(posY);

                // Check value within reasonable range
                newY = Math.Min(newY, chartArea.AxisY.Maximum);
                newY = Math.Max(newY, chartArea.AxisY.Minimum);

                // Neighbours are found by column name at x−5 and x+5, so dragging the point at
                // x=40 stays between the grid values in columns "35" and "45". Points at 0 and 100
                // fail the range test and never move.
                var lowerLimit = (int)_selectedDataPoint.XValue - 5;
                var upperLimit = (int)_selectedDataPoint.XValue + 5;

                if (lowerLimit >= 0 && upperLimit <= 100)
                {
                    Conversion.ParseFloat(Conversion.ValidateDecimal(signalModGrid[lowerLimit.ToString(), 0].Value.ToString()), out var lowerValue);
                    Conversion.ParseFloat(Conversion.ValidateDecimal(signalModGrid[upperLimit.ToString(), 0].Value.ToString()), out var upperValue);

                    // Point value within the range of lower and upper limits
                    if (newY < lowerValue)
                    {
                        newY = lowerValue;
                    }
                    else if (newY > upperValue)
                    {
                        newY = upperValue;
                    }
                    _selectedDataPoint.YValues[0] = newY;
                }
                graph.Invalidate();
            }
            else
            {
                // With no drag active, only the cursor changes, showing a hand over a draggable
                // point.
                var hitTest = graph.HitTest(e.X, e.Y);

                if (hitTest.ChartElementType == ChartElementType.DataPoint)
                {
                    graph.Cursor = Cursors.Hand;
                }
                else
                {
                    graph.Cursor = Cursors.Default;
                }
            }
        }

        private void chart_MouseDown(object sender, MouseEventArgs e)
        {
            if (!_enabled)
            {
                return;
            }

            var graph = signalModGraph.GraphChart;

            var hitTest = graph.HitTest(e.X, e.Y);
            // Clearing first means a click that misses every point starts no drag.
            _selectedDataPoint = null;

            if (hitTest.ChartElementType == ChartElementType.DataPoint)
            {
                _selectedDataPoint = (DataPoint)hitTest.Object;
                _selectedDataPoint.LabelFormat = "{#.##}";
                _selectedDataPoint.IsValueShownAsLabel = true;
                graph.Cursor = Cursors.SizeNS;
            }
        }

        #endregion

        private void signalModGrid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (_updatingProperties)
            {
                return;
            }

            // Skips the event raised by this handler's own write to the same column.
            if (_selectedDataPointCell == e.ColumnIndex)
            {
                return;
            }

            // The saved column is restored at the end, so a nested event for another column, such
            // as GetControlValue rewriting columns 0 and 20, is still processed.
            var oldSelectedDataPointCell = _selectedDataPointCell;
            _selectedDataPointCell = e.ColumnIndex;

            var yValues = new List<float>();

            // Only interior columns are clamped, since the end columns are fixed; an empty cell
            // becomes 0 first.
            if (e.ColumnIndex > 0 && e.ColumnIndex < signalModGrid.ColumnCount - 1)
            {
                if (signalModGrid[e.ColumnIndex, 0].Value == null)
                {
                    signalModGrid[e.ColumnIndex, 0].Value = 0;
                }

                //Check the value is acceptable
                Conversion.ParseFloat(Conversion.ValidateDecimal(signalModGrid[e.ColumnIndex, 0].Value.ToString()), out var currentValue);
                Conversion.ParseFloat(Conversion.ValidateDecimal(signalModGrid[e.ColumnIndex - 1, 0].Value.ToString()), out var previousValue);
                Conversion.ParseFloat(Conversion.ValidateDecimal(signalModGrid[e.ColumnIndex + 1, 0].Value.ToString()), out var nextValue);

                // Keeps the curve non-decreasing: with neighbours 20 and 30, typing 35 stores 30
                // and typing 15 stores 20.
                if (currentValue < previousValue)
                {
                    signalModGrid[e.ColumnIndex, 0].Value = previousValue;
                }
                else if (currentValue > nextValue)
                {
                    signalModGrid[e.ColumnIndex, 0].Value = nextValue;
                }
            }

            // Every cell that parses is collected and unparsable ones are skipped, so yValues can
            // be shorter than _xValues.
            for (int column = 0; column < signalModGrid.Columns.Count; column++)
            {
                var value = Conversion.ParseFloat(Conversion.ValidateDecimal(signalModGrid[column, 0].Value.ToString()), out var yValue);

                if (value)
                {
                    yValues.Add((float)yValue);
                }
            }

            // Update values to graph
            signalModGraph.ViewModelElement.GraphSeries = new GenericGraphSeries
            {
                Tag = "signalModCurve",
                Label = LabelControl.Text,
                XValues = new System.Collections.ArrayList(_xValues),
                YValues = yValues,
                XUnit = ViewModelElement.XLabel,
                YUnit = ViewModelElement.YLabel
            };

            // The graph series was replaced on the chart's existing view model above; here the new
            // y values and the joined string go to the control's view model.
            ViewModelElement.CurveValues = yValues;
            ViewModelElement.Value = GetControlValue();
            _selectedDataPointCell = oldSelectedDataPointCell;
        }

        /// <summary>
        /// Besides the grid, this gates chart dragging through _enabled and greys the grid
        /// background when disabled.
        /// </summary>
        private void SetControlEnabled(bool enabled)
        {
            _enabled = enabled;
            signalModGrid.Enabled = enabled;
            signalModGrid.DefaultCellStyle.BackColor = enabled ?
                Constants.DTMEnabledBackground : Constants.DTMDisabledBackground;
        }

        private void DisableColumn(int index)
        {
            // N0 shows whole numbers, so an end value of 100.0 reads "100".
            signalModGrid.Columns[index].DefaultCellStyle.Format = "N0";
            signalModGrid.Columns[index].DefaultCellStyle.BackColor = Constants.DTMDisabledBackground;
            signalModGrid.Columns[index].ReadOnly = true;
        }

        /// <summary>
        /// Computes the curve for the non-editable modes, then rebuilds the grid row, the control
        /// size and the chart from CurveValues. Both computed modes index _xValues by curve
        /// position, so they expect one parsed x per curve value.
        /// </summary>
        private void DrawGraph(SignalModificationViewModel.CharacterizationType type)
        {
            // Update graph values if needed
            if (type == SignalModificationViewModel.CharacterizationType.Linear)
            {
                for (var i = 0; i < ViewModelElement.CurveValues.Count; i++)
                {
                    // Linear mode sets y equal to x at each point, changing the list in place.
                    ViewModelElement.CurveValues[i] = _xValues[i];
                }
            }
            else if (type == SignalModificationViewModel.CharacterizationType.ShapeFactor)
            {
                var yValues = ViewModelElement.CurveValues;
                var shape = (float)ViewModelElement.ShapeFactor;
                yValues[0] = _xValues[0];
                yValues[yValues.Count - 1] = _xValues[yValues.Count - 1];

                // Interior points follow y = 100·x/(s + x(1−s)) with x as a fraction: s = 1 gives
                // a straight line, and s = 2 at x = 50 gives 100·0.5/1.5 ≈ 33.33. The end points
                // copy their x values.
                for (var i = 1; i < yValues.Count - 1; i++)
                {
                    var x = _xValues[i] / 100;
                    yValues[i] = 100 * (x / (shape + x * (1 - shape)));
                }

                ViewModelElement.CurveValues = yValues;
            }

            if (ViewModelElement.CurveValues == null)
            {
                return;
            }

            //Update grid
            var gridPadding = 10;
            // The grid holds a single row of curve values, rebuilt on each redraw.
            signalModGrid.Rows.Clear();
            signalModGrid.Rows.Add(ViewModelElement.CurveValues.Select(i => (object)i).ToArray());
            // The grid is sized to its visible columns and rows plus padding, and the control
            // width follows the grid.
            signalModGrid.Width = signalModGrid.Columns.VisibleColumnsWidth() + gridPadding;
            signalModGrid.Height = signalModGrid.Rows.GetRowsHeight(DataGridViewElementStates.Visible) +
                signalModGrid.ColumnHeadersHeight + gridPadding;

            // Resize left panel
            var panelPadding = 10;
            // A fresh graph view model is built and attached on each redraw.
            GenericGraphViewModel genericViewModel = new GenericGraphViewModel();


            genericViewModel.Width = signalModGrid.Left + signalModGrid.Width + panelPadding;
            Width = signalModGrid.Left + signalModGrid.Width + panelPadding;
            Height = (int)((signalModGrid.Height + signalModGraph.Height +
                TextControl.Height) / Constants.ScaleFactor());

            genericViewModel.GraphSeries = new GenericGraphSeries
            {
                Tag = "signalModCurve",
                Label = LabelControl.Text,
                XValues = new System.Collections.ArrayList(_xValues),
                YValues = ViewModelElement.CurveValues,
                XUnit = ViewModelElement.XLabel,
                YUnit = ViewModelElement.YLabel
            };

            signalModGraph.AttachViewModelElement(genericViewModel);

            foreach (var signal in signalModGraph.GraphChart.Series)
            {
                // Series are drawn as plain lines joining the curve points.
                signal.ChartType = SeriesChartType.Line;
            }

            // Only UserCurve pushes the joined string to Value from here.
            if (type == SignalModificationViewModel.CharacterizationType.UserCurve)
            {
                ViewModelElement.Value = GetControlValue();
            }
        }

        // Create semicolon separated string of curve points for DTM
        private string GetControlValue()
        {
            // Joins the column values with ";" and skips empty ones, so cells giving "0", "",
            // "100" produce "0;100".
            string value = "";

            // The end points are always forced to 0 and 100, whatever the grid held before. Only a
            // changed value is written: Mono's grid raises CellValueChanged for an equal value too,
            // and the handler calls back here.
            if (!Equals(signalModGrid[0, 0].Value, 0.0)) signalModGrid[0, 0].Value = 0.0;
            // Equals also compares the boxed types, so a float 0 taken from CurveValues counts as
            // different and is rewritten as the double 0.0.
            if (!Equals(signalModGrid[20, 0].Value, 100.0)) signalModGrid[20, 0].Value = 100.0;

            for (var i = 0; i < signalModGrid.Columns.Count; i++)
            {
                string separator;
                var columnValue = Conversion.ValidateDecimal(signalModGrid[i, 0].Value?.ToString()) ?? "";

                if (i > 0 && columnValue.Length > 0)
                {
                    separator = ";";
                }
                else
                {
                    separator = "";
                }

                value += separator + columnValue;
            }

            return value;
        }

        /// <summary>
        /// Designer-style setup of a single-row grid with no row headers and no row adding,
        /// deleting or resizing, placed below the graph. SetChildIndex moves both to the front of
        /// the control's child order, the grid topmost.
        /// </summary>
        private void InitializeComponent()
        {
            this.signalModGrid = new System.Windows.Forms.DataGridView();
            this.signalModGraph = new SolviZa.DiagnosisUI.GenericGraphControl.GenericGraphUi<SolviZa.DiagnosisUI.GenericGraphControl.GenericGraphViewModel>();
            ((System.ComponentModel.ISupportInitialize)(this.signalModGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // signalModGrid
            // 
            this.signalModGrid.AllowUserToAddRows = false;
            this.signalModGrid.AllowUserToDeleteRows = false;
            this.signalModGrid.AllowUserToResizeRows = false;
            this.signalModGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.signalModGrid.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.signalModGrid.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.signalModGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.signalModGrid.Location = new System.Drawing.Point(84, 305);
            this.signalModGrid.Name = "signalModGrid";
            this.signalModGrid.RowHeadersVisible = false;
            this.signalModGrid.Size = new System.Drawing.Size(88, 53);
            this.signalModGrid.TabIndex = 4;
            // 
            // signalModGraph
            // 
            this.signalModGraph.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.signalModGraph.Location = new System.Drawing.Point(3, 37);
            this.signalModGraph.MinimumSize = new System.Drawing.Size(200, 130);
            this.signalModGraph.Name = "signalModGraph";
            this.signalModGraph.Size = new System.Drawing.Size(425, 245);
            this.signalModGraph.TabIndex = 5;
            // 
            // SignalModificationUi
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.signalModGrid);
            this.Controls.Add(this.signalModGraph);
            this.Name = "SignalModificationUi";
            this.Size = new System.Drawing.Size(431, 372);
            this.Controls.SetChildIndex(this.signalModGraph, 0);
            this.Controls.SetChildIndex(this.signalModGrid, 0);
            ((System.ComponentModel.ISupportInitialize)(this.signalModGrid)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
