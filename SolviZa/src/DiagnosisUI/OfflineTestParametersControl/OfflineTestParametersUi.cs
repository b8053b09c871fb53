/*
 * Shows an offline test's parameters in an editable grid, fills it from the view model and writes
 * edited values back into it. AttachViewModelElement subscribes to PropertyChanged and runs
 * UpdateProperty. Depending on the property name, UpdateProperty may read a template file into the
 * current test's FileValues, rebuild the grid in ConfigureGrid or save the grid to a file, and it
 * always ends in ValidateAllValues. For test type 3, ConfigureGrid builds one column per step plus
 * an add/remove header column, otherwise a single value column. Every cell edit re-validates the
 * whole grid; on success UpdateParameters joins the values into a semicolon list in the view
 * model's Value and the next button is enabled. A view model must be attached before any grid
 * method runs, because they all read TestType and TestData from it.
 */
using SolviZa.Common;
using SolviZa.Properties;
using SolviZa.Theme;
using SydaRio.DtmManager.DtmUi.ViewModel;
using SydaRio.DtmManager.DtmUi.WinFormsControls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using static SolviZa.Common.Conversion;
using static SolviZa.Theme.Constants;

namespace SolviZa.DiagnosisUI.OfflineTestParametersControl
{
    /// <summary>
    /// Custom control for offline test parameter editor.
    /// </summary>
    internal class OfflineTestParametersUi : FdtControl, IDtmUiArea<OfflineTestParametersViewModel>
    {
        /// <summary>
        /// Null until AttachViewModelElement runs; the grid methods dereference it without checks.
        /// </summary>
        private OfflineTestParametersViewModel _viewModel = null;
        /// <summary>
        /// Shown as a cell's ErrorText when its text does not parse; replaced by a translated text
        /// on every full update.
        /// </summary>
        private string _valueErrorText = "Not valid float value!";

        /// <summary>
        /// Name of the header-only last column whose header cell is painted with the add and remove
        /// icons and handles clicks on them.
        /// </summary>
        private const string _addColumn = "addColumn";
        private const string _removeColumn = "removeColumn";
        /// <summary>
        /// Adding is accepted only while the grid has fewer than 22 columns, so with the parameter
        /// column and the add column there can be at most 20 step columns.
        /// </summary>
        private const int _maxSteps = 20;
        /// <summary>
        /// Test type value that gets step columns, the add/remove column, the T100 row skipping and
        /// the total duration check.
        /// </summary>
        private const int _allStepsParamId = 3;

        /// <summary>
        /// Upper limit in seconds for the result of CalculateMultipointTestDuration.
        /// </summary>
        private const double MultipointTestMaxDuration = 600;

        /// <summary>
        /// Cell (column 1, row 1) holds the duration of one step; the same column in row 0 holds
        /// the base duration.
        /// </summary>
        private const int MultipointTestStepDurationColIndex = 1;

        private const int MultipointTestStepDurationRowIndex = 1;

        private System.ComponentModel.IContainer components = null;
        private DataGridView parameterGrid;
        private ToolTip infoToolTip;
        private DataGridViewTextBoxColumn Parameter;
        private DataGridViewTextBoxColumn Step1;
        private DataGridViewTextBoxColumn Step2;

        public OfflineTestParametersUi()
        {
            InitializeComponent();

            // Scales the designer size by the same factor that is applied to the fonts below.
            this.Size = new Size((int)(this.Width * Constants.ScaleFactor()), (int)(this.Height * Constants.ScaleFactor()));

            parameterGrid.BackgroundColor = DTMEnabledBackground;
            parameterGrid.ColumnHeadersDefaultCellStyle.BackColor = DTMPrimaryButtonBackground;
            parameterGrid.ColumnHeadersDefaultCellStyle.ForeColor = DTMButtonForeColor;

            // Releases the Font created in InitializeComponent before its reference in the style
            // is replaced.
            if (parameterGrid.ColumnHeadersDefaultCellStyle.Font != null)
            {
                parameterGrid.ColumnHeadersDefaultCellStyle.Font.Dispose();
            }

            parameterGrid.ColumnHeadersDefaultCellStyle.Font = new Font("Maven Pro Light", 10 * Constants.ScaleFactor());
            parameterGrid.EnableHeadersVisualStyles = false;
            parameterGrid.DefaultCellStyle.BackColor = DTMEnabledBackground;

            if (parameterGrid.DefaultCellStyle.Font != null)
            {
                parameterGrid.DefaultCellStyle.Font.Dispose();
            }

            parameterGrid.DefaultCellStyle.Font = new Font("Maven Pro Light", 10 * Constants.ScaleFactor());
            parameterGrid.DefaultCellStyle.ForeColor = DTMEnabledForeColor;
            parameterGrid.DefaultCellStyle.SelectionBackColor = DTMControlGreen;
            parameterGrid.DefaultCellStyle.SelectionForeColor = DTMEnabledBackground;
            // With the invariant clone below, "N2" shows 1234.5 as "1234.50": two decimals, "." as
            // separator and no thousands grouping, whatever the user's culture.
            parameterGrid.DefaultCellStyle.Format = "N2";

            NumberFormatInfo nfi = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
            nfi.NumberGroupSeparator = "";
            nfi.NumberDecimalSeparator = ".";

            parameterGrid.DefaultCellStyle.FormatProvider = nfi;

            parameterGrid.GridColor = MimelixDarkGray;
            // A cell enters edit mode as soon as it is selected.
            parameterGrid.EditMode = DataGridViewEditMode.EditOnEnter;
            parameterGrid.ScrollBars = ScrollBars.Both;
            parameterGrid.ColumnHeaderMouseClick += parameterGrid_ColumnHeaderMouseClick;
            parameterGrid.CellPainting += parameterGrid_CellPainting;
            // Hooked once here; ConfigureGrid unhooks and rehooks this handler while it rebuilds
            // the rows.
            parameterGrid.CellValueChanged += parameterGrid_CellValueChanged;
        }

        /// <summary>
        /// Clears connection from view model element by releasing existing event listeners.
        /// </summary>
        public void ReleaseViewModelElement()
        {
            // Does nothing when no view model is attached, so both AttachViewModelElement and
            // Dispose can call it.
            if (_viewModel != null)
            {
                _viewModel.PropertyChanged -= HandleViewModelPropertyChanged;
                _viewModel = null;
            }
        }

        /// <summary>
        /// Attaches view model element to view using assigned event listeners.
        /// </summary>
        /// <param name="viewModelElement">FDT block control view model element</param>
        public void AttachViewModelElement(OfflineTestParametersViewModel viewModelElement)
        {
            // Detaches any previous view model first so its property changes stop driving this
            // control.
            ReleaseViewModelElement();

            _viewModel = viewModelElement;
            // viewModelElement must not be null, because it is subscribed to without a check.
            _viewModel.PropertyChanged += HandleViewModelPropertyChanged;

            // A null name counts as a full update: the error text is translated, the grid is
            // configured and validated.
            UpdateProperty(null);
        }

        /// <summary>
        /// Handles view model element property changed events.
        /// </summary>
        private void HandleViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateProperty(e.PropertyName);
        }

        /// <summary>
        /// Gets all property values from view model and represents them on GUI.
        /// </summary>
        /// <param name="propertyName">Name of changed property</param>
        private void UpdateProperty(string propertyName)
        {
            // A null or empty name means every part of the view must be refreshed.
            bool updateAll = String.IsNullOrEmpty(propertyName);

            if (updateAll)
            {
                _valueErrorText = ViewModelElement.TextResources.TranslateText("observe_layout_testLocalInvalidValue");
            }
            
            // Only an explicit template or test type change rereads the file; the empty path makes
            // ReadTemplate keep the stored FileName or fall back to the default template path.
            if (propertyName == OfflineTestParametersViewModel.PropertyNames.SelectedTemplate || 
                propertyName == OfflineTestParametersViewModel.PropertyNames.TestType)
            {
                if (ViewModelElement.SelectedTemplate == "3") // template from local file
                {
                    ReadTemplate(String.Empty); // read default template from local folder
                }
            }

            // The file reads above run first, so ConfigureGrid already sees the new FileValues.
            if (updateAll ||
                propertyName == OfflineTestParametersViewModel.PropertyNames.SelectedTemplate ||
                propertyName == OfflineTestParametersViewModel.PropertyNames.TestType ||
                propertyName == OfflineTestParametersViewModel.PropertyNames.TestConfiguration)
            {
                ConfigureGrid();
            }

            // An empty path is ignored; a new path loads that file and then rebuilds the grid from
            // it.
            if (propertyName == OfflineTestParametersViewModel.PropertyNames.ReadTemplatePath &&
                !String.IsNullOrEmpty(ViewModelElement.ReadTemplatePath))
            {
                ReadTemplate(ViewModelElement.ReadTemplatePath);
                ConfigureGrid();
            }

            // Saves what the grid shows now, not the values stored in the view model.
            if (propertyName == OfflineTestParametersViewModel.PropertyNames.WriteTemplatePath &&
                !String.IsNullOrEmpty(ViewModelElement.WriteTemplatePath))
            {
                WriteTemplate(ViewModelElement.WriteTemplatePath);
            }

            // Runs after every property change, which also updates Value and the next button
            // state.
            ValidateAllValues();
        }

        public OfflineTestParametersViewModel ViewModelElement
        {
            get
            {
                return _viewModel;
            }
        }

        /// <summary>
        /// Loads offline test template values
        /// </summary>
        private void ReadTemplate(string templatePath)
        {
            string values = "";
            // TestType must parse as an int and TestData must have an entry for it; both failures
            // throw here, outside the try block.
            int testType = int.Parse(_viewModel.TestType);
            var testData = _viewModel.TestData[testType];

            // Path order: the given path if it exists, else the stored FileName if it exists, else
            // the TemplateFolder + TestKey + "TestTemplate.txt" path, e.g. TestKey "Pst" gives
            // TemplateFolder + "PstTestTemplate.txt".
            if (File.Exists(templatePath))
            { 
                testData.FileName = templatePath;
            }
            else if(!File.Exists(testData.FileName))
            { 
                testData.FileName = _viewModel.TemplateFolder + _viewModel.TestKey + "TestTemplate.txt"; // default template path in roaming folder if it exists
            }

            // When none of the paths exists, FileValues keeps its previous list.
            if (File.Exists(testData.FileName))
            { 
                // A format or IO failure leaves FileValues as it was, since the assignment happens
                // only after parsing succeeds.
                try
                {
                    values = File.ReadAllText(testData.FileName);
                    testData.FileValues = Conversion.DelimitedStringToDoubleList(values, ";");
                }
                catch(FormatException ex)
                {
                }
                catch(IOException ex)
                {
                }
            }
        }

        /// <summary>
        /// Saves offline test template values
        /// </summary>
        private void WriteTemplate(string templatePath)
        {
            List<string> rows = new List<string>();
            // Same preconditions as in ReadTemplate: a numeric TestType with an entry in TestData.
            int testType = int.Parse(_viewModel.TestType);
            var testData = _viewModel.TestData[testType];

            // Values are written column by column within each row, skipping the name column and
            // empty cells, so an empty cell shifts every later value in the saved file. The key
            // figure rows after the parameters are not written.
            foreach (DataGridViewRow row in parameterGrid.Rows)
            {
                if (row.Index >= testData.ParamNames.Count)
                {
                    break;
                }
                for (int i = 1; i < row.Cells.Count; i++)
                {
                    if (row.Cells[i].Value != null)
                        rows.Add(row.Cells[i].Value.ToString());
                }
            }

            try
            {
                // Only IOException is caught; other exceptions from File.WriteAllText propagate to
                // the caller.
                File.WriteAllText(templatePath, string.Join(";", rows.ToArray()));
            }
            catch (IOException ex)
            {
            }
        }

        /// <summary>
        /// Reads list of parameter/key figure names and values from selected test configuration
        /// and updates these into data grid control.
        /// </summary>
        private void ConfigureGrid()
        {
            // The grid is filled without validating each cell: Mono's Rows.Add(values) sets the values of a
            // row already in the grid, raising CellValueChanged for each cell while later rows are missing.
            parameterGrid.CellValueChanged -= parameterGrid_CellValueChanged;
            // Rows first: Mono's Columns.Clear drops the rows before the current cell leaves its row, and throws.
            parameterGrid.Rows.Clear();
            parameterGrid.Columns.Clear();

            int testType = int.Parse(_viewModel.TestType);
            var testData = _viewModel.TestData[testType];
            // Executed values are the default choice, and the switch below may replace them.
            var templateValues = testData.ExecutedValues;

            // "1" uses DefaultValues when present; "3" uses FileValues, which may be null; "4"
            // uses executed values and falls back to defaults when there are none; any other value
            // keeps the executed values.
            switch (_viewModel.SelectedTemplate)
            {
                case "1":
                    if (testData.DefaultValues != null)
                        templateValues = testData.DefaultValues;                    
                    break;
                case "3":
                    templateValues = testData.FileValues;
                    break;
                case "4": // results from the last executed test
                    if (templateValues == null && testData.DefaultValues != null)
                        templateValues = testData.DefaultValues;
                    break;
                default: // view default template from device or execute values
                    break;
            }
            // Zero when the configuration has no key figure names, so no key figure rows are
            // added.
            int kfCount = testData.KeyFigureNames != null ? testData.KeyFigureNames.Count : 0;
            // Key figure values are read from index 2 onwards, and in the step layout parameter
            // rows 0 to 2 (i < kfStart + 1) hold a single shared value.
            int kfStart = 2;
            // For type 3 the header text is the translated step text, otherwise the translated
            // value text.
            string colName = testType == _allStepsParamId ? ViewModelElement.TextResources.TranslateText("observe_layout_testLocalStep") : ViewModelElement.TextResources.TranslateText("observe_layout_testLocalValue");

            parameterGrid.Columns.Add("Parameter", ViewModelElement.TextResources.TranslateText("observe_layout_testLocalParameter"));

            // multipoint test values start with three common parameters followed by the step values
            int stepCount = 0;

            if (templateValues != null)
            {
                // Double.Equals treats NaN as equal to NaN, so the filter drops the NaN entries: 8
                // values with one NaN give 7 - 3 = 4 step columns. Other types get 1, and with no
                // values stepCount stays 0; fewer than five valid values also fall into the
                // single-column layout.
                stepCount = testType == _allStepsParamId ? templateValues.Where(f => !f.Equals(Double.NaN)).ToList().Count - 3 : 1;
            }

            if (stepCount <= 1) // current settings, default/executed values used
            {
                // For type 3 the single column's header ends in " 1", e.g. "Step 1".
                parameterGrid.Columns.Add(colName, testType == _allStepsParamId ? colName + " " + 1.ToString() : colName);

                for (int i = 0; i < testData.ParamNames.Count; i++)
                {
                    // With stepCount 0 every cell shows NaN; otherwise templateValues must have at
                    // least ParamNames.Count entries.
                    parameterGrid.Rows.Add(testData.ParamNames[i], stepCount == 0 ? Double.NaN : templateValues[i]);
                }

                for (int i = 0; i < kfCount; i++)
                {
                    string kfName = String.Format(testData.KeyFigureNames[i], testData.Unit);

                    // The T100 key figure is left out of the grid for type 3.
                    if (testType == _allStepsParamId && kfName.IndexOf("T100") >= 0)
                    {
                        // temperature step parameter which is handled with step count value
                        continue;
                    }

                    // Key figure i reads KeyFigureValues[2 + i]: with 5 values, i 0 to 2 read
                    // indexes 2 to 4 and i 3 onwards show NaN.
                    if (stepCount == 0 || i >= testData.KeyFigureValues.Count - kfStart)
                    {
                        parameterGrid.Rows.Add(kfName, Single.NaN);
                    }
                    else
                    {
                        double v = testData.KeyFigureValues[kfStart + i];

                        // look for int already reduced in offline test execution
                        parameterGrid.Rows.Add(kfName, Double.IsInfinity(v) ? "-" : (object)v);
                    }
                }
            }
            else // multipoint test, step values in view model
            {
                for (int i = 1; i <= stepCount; i++)
                {
                    // Column names are colName plus the number, and headers put a space between
                    // them.
                    parameterGrid.Columns.Add(colName + i.ToString(), colName + " " + i.ToString());
                }

                for (int i = 0; i < testData.ParamNames.Count; i++)
                {
                    List<object> rowObjs = new List<object>();

                    rowObjs.Add(testData.ParamNames[i]);

                    // Rows 0 to 2 get their one value in the first step column; their other cells
                    // stay empty and are hidden later.
                    if (i < kfStart + 1)
                    {
                        rowObjs.Add(templateValues[i]);
                    }
                    else
                    {
                        for (int j = 0; j < stepCount; j++)
                        {
                            int k = (kfStart + 1) + j;

                            // Every row from index 3 takes templateValues[3 + j] for step j, so
                            // with 9 values and 6 steps each such row shows values 3 to 8, and a
                            // missing index shows NaN.
                            rowObjs.Add(templateValues.Count > k ? templateValues[k] : Double.NaN);
                        }
                    }
                    parameterGrid.Rows.Add(rowObjs.ToArray());
                }

                for (int i = 0; i < kfCount; i++)
                {
                    List<object> rowObjs = new List<object>();

                    // T100 key figures get no row at all in the step layout.
                    if (testData.KeyFigureNames[i].IndexOf("T100") == -1)
                    {
                        rowObjs.Add(String.Format(testData.KeyFigureNames[i], testData.Unit));

                        for (int j = 0; j < stepCount; j++)
                        {
                            // Values are read as if stored step after step, kfCount per step after
                            // two leading values: kfCount 4, i 1, step j 2 gives index 2 + 1 + 8 =
                            // 11.
                            int ktvId = (kfStart + i) + j * kfCount;

                            if (testData.KeyFigureValues.Count > ktvId)
                            {
                                double ktv = testData.KeyFigureValues[ktvId];

                                // migit occur int temperature from KF grid which includes just one ktv value
                                rowObjs.Add(Double.IsInfinity(ktv) ? "-" : (object)ktv);
                            }
                            else
                            {
                                rowObjs.Add(Single.NaN);
                            }
                        }
                        parameterGrid.Rows.Add(rowObjs.ToArray());
                    }
                }
            }

            // The add/remove column exists only for type 3 in editable mode; it is styled like
            // disabled cells and made read-only so it cannot be edited.
            if (testType == _allStepsParamId && !ViewModelElement.ReadOnly)
            {
                parameterGrid.Columns.Add(_addColumn, "");

                // set header as not selectable
                parameterGrid.Columns[_addColumn].DefaultCellStyle.BackColor = DTMDisabledBackground;
                parameterGrid.Columns[_addColumn].DefaultCellStyle.ForeColor = DTMEnabledForeColor;
                parameterGrid.Columns[_addColumn].DefaultCellStyle.SelectionBackColor = DTMDisabledBackground;
                parameterGrid.Columns[_addColumn].DefaultCellStyle.SelectionForeColor = DTMEnabledForeColor;
                parameterGrid.Columns[_addColumn].ReadOnly = true;
                parameterGrid.Columns[_addColumn].Resizable = DataGridViewTriState.False;
            }

            // Runs before the handler is rehooked, so the cells in rows 0 to 2 can be made
            // read-only without triggering validation.
            HideNonConfigurableParameters();
            parameterGrid.CellValueChanged += parameterGrid_CellValueChanged;

            // set all columns to readonly mode when read only, otherwise just the parameter name column
            int lastColIndex = ViewModelElement.ReadOnly ? parameterGrid.Columns.Count - 1 : 0; 

            for (int i = 0; i <= lastColIndex; i++)
            {
                parameterGrid.Columns[i].DefaultCellStyle.BackColor = DTMDisabledBackground;
                parameterGrid.Columns[i].DefaultCellStyle.ForeColor = DTMEnabledForeColor;
                parameterGrid.Columns[i].DefaultCellStyle.SelectionBackColor = DTMDisabledBackground;
                parameterGrid.Columns[i].DefaultCellStyle.SelectionForeColor = DTMEnabledForeColor;
                parameterGrid.Columns[i].ReadOnly = true;
            }

            foreach (DataGridViewColumn col in parameterGrid.Columns)
            {
                col.SortMode = DataGridViewColumnSortMode.NotSortable;

                if (col.Name == _addColumn)
                {
                    // Wide enough for both icons plus the one-pixel gap that CellPainting and the
                    // click handler use.
                    col.Width = Resources.Add.Width + Resources.Remove.Width + 1;
                }
                else
                {
                    col.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                }
            }

            if (!ViewModelElement.ReadOnly)
            {
                // Resizes the control to the visible columns plus 10 px, then writes the freshly
                // loaded values into Value even before they are validated.
                this.Width = parameterGrid.Columns.VisibleColumnsWidth() + 10;
                UpdateParameters();
            }

            // Scrolls so that the last row is the first displayed row.
            parameterGrid.FirstDisplayedScrollingRowIndex = parameterGrid.RowCount - 1;
        }

        /// <summary>
        /// Collects all parameter grid rows into string variable and pass for block parameter.
        /// </summary>
        private void UpdateParameters()
        {
            var csvValues = new StringBuilder();

            // Values are collected column by column and, within a column, row by row, joined by
            // ";". With 4 rows, column 1 "a,b,c,d", column 2 where only row 3 "e" is editable,
            // then the add column, the text is "a;b;c;d;e;" and the trailing ";" is removed,
            // giving "a;b;c;d;e". Without an add column the loop ends normally and the last column
            // adds no ";".
            for (int col = 1; col < parameterGrid.Columns.Count; col++)
            {
                if (parameterGrid.Columns[col].Name == _addColumn || parameterGrid.Columns[col].Name == _removeColumn)
                {
                    csvValues.Remove(csvValues.Length - 1, 1);
                    break;
                }


                foreach (DataGridViewRow row in parameterGrid.Rows)
                {
                    // Read-only cells, such as the hidden rows 0 to 2 in columns after the first,
                    // are left out of the list.
                    if (!row.Cells[parameterGrid.Columns[col].Name].ReadOnly)
                    {
                        string value = Conversion.ValidateDecimal(row.Cells[parameterGrid.Columns[col].Name].Value.ToString());
                        csvValues.Append(value);
                        csvValues.Append(row.Index != parameterGrid.Rows.Count - 1 ? ";" : "");
                    }
                }

                csvValues.Append(col != parameterGrid.Columns.Count - 1 ? ";" : "");
            }

            _viewModel.Value = csvValues.ToString();
        }

        /// <summary>
        /// Reviews any cell value and checks if a valid floating point value
        /// was entered. Indicates row and col control as failed when 
        /// either entered value is not valid or is not acceptable
        /// by user perm from user interface settings.
        /// </summary>
        /// <param name="colIndex">Grid column index</param>
        /// <param name="rowIndex">Grid row index</param>
        /// <returns>Validation flag parameter value, true when entry valid</returns>
        private bool parameterGrid_ValidateCellContent(int colIndex, int rowIndex)
        {
            // The text is normalised through ValidateDecimal and written back into the cell before
            // it is parsed.
            var cellValue = parameterGrid[colIndex, rowIndex].Value;
            if (cellValue != null)
            {
                string value = Conversion.ValidateDecimal(cellValue.ToString());
                parameterGrid[colIndex, rowIndex].Value = value;
                cellValue = value;
            }
            double dwValue;

            // A null value or text that does not parse marks the cell with the error text and a
            // red back colour and returns false.
            if (cellValue == null || !Conversion.ParseFloat(cellValue.ToString(), out dwValue))
            {
                parameterGrid[colIndex, rowIndex].ErrorText = _valueErrorText;
                parameterGrid[colIndex, rowIndex].InheritedStyle.BackColor = DTMCommFailRed;
                return false;
            }

            parameterGrid[colIndex, rowIndex].ErrorText = "";

            return true;
        }

        /// <summary>
        /// Calculate entered test durations in s.
        /// </summary>
        /// <returns> Total test duration in s.</returns>
        private float CalculateMultipointTestDuration()
        {
            float baseDuration = 0;
            float stepTime = 0;
            // Step columns are all columns except the parameter and add columns: with 5 columns, 3
            // steps. With base 30 and step 60, 3 steps give 210 s; 10 steps give 630 s, above 600.
            float stepCount = parameterGrid.Columns.Count - 2;

            // A failed parse leaves 0, so an unreadable duration counts as zero; a null cell value
            // throws on ToString.
            float.TryParse(parameterGrid[MultipointTestStepDurationColIndex, 0].Value.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out baseDuration);
            float.TryParse(parameterGrid[MultipointTestStepDurationColIndex, MultipointTestStepDurationRowIndex].Value.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out stepTime);

            return stepCount * stepTime + baseDuration;
        }

        private void ValidateAllValues()
        {
            bool success = true;

            // Checking continues after a failure so that every invalid editable cell gets marked,
            // stopping each row at the add column.
            foreach (DataGridViewRow row in parameterGrid.Rows)
            {
                for (int col = 1; col < parameterGrid.Columns.Count; col++)
                {
                    if (parameterGrid.Columns[col].Name == _addColumn)
                    {
                        break;
                    }

                    if (!parameterGrid[col, row.Index].ReadOnly)
                    {

                        if (!parameterGrid_ValidateCellContent(col, row.Index))
                        {
                            success = false;
                        }
                    }
                }
            }

            // The duration check runs only when all cells are valid and only for type 3; its
            // message is fixed English text, not translated.
            if (success && (int.Parse(_viewModel.TestType) == _allStepsParamId) && (CalculateMultipointTestDuration() > MultipointTestMaxDuration))
            {
                success = false;
                parameterGrid[MultipointTestStepDurationColIndex, MultipointTestStepDurationRowIndex].ErrorText = "The test duration exeeds the maximum limit of " + MultipointTestMaxDuration.ToString() + " s.";
                parameterGrid[MultipointTestStepDurationColIndex, MultipointTestStepDurationRowIndex].InheritedStyle.BackColor = DTMCommFailRed;
            }            


            // On failure Value is not touched and keeps the last list that passed validation.
            if (success)
            {
                AllowNextStep(true);
                UpdateParameters();
            }
            else
            {
                AllowNextStep(false);
            }
        }

        private void AddNewColumn()
        {
            // clone second last column
            var newCol = (DataGridViewColumn)parameterGrid.Columns[parameterGrid.Columns.Count - 2].Clone();           
            // Mono's Clone shares the header cell with the cloned column, so the clone gets its own.
            newCol.HeaderCell = new DataGridViewColumnHeaderCell();
            // With the parameter column, two steps and the add column (4 columns) the new column
            // is named "Step3"; its header has no space between the translated text and the
            // number.
            int numberPostfix = parameterGrid.Columns.Count - 1;

            newCol.Name = "Step" + numberPostfix.ToString();
            newCol.HeaderText = ViewModelElement.TextResources.TranslateText("observe_layout_testLocalStep") + numberPostfix.ToString();
            newCol.SortMode = DataGridViewColumnSortMode.NotSortable;
            newCol.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;

            // Inserted at the add column's index, which keeps the add column last.
            parameterGrid.Columns.Insert(parameterGrid.Columns[_addColumn].Index, newCol);
            // Rows 0 to 2 are locked in the new column first, so the copy below skips them.
            HideNonConfigurableParameters();
            // copy values from previous col
            // update from first editable row onwards
            for (int i = 0; i < parameterGrid.Rows.Count; i++)
            {
                if (!parameterGrid[newCol.Index, i].ReadOnly)
                {
                    // Each editable cell starts with the value of the same row in the previous
                    // step column.
                    parameterGrid[newCol.Index, i].Value = parameterGrid[newCol.Index - 1, i].Value;
                }
            }

            this.Width = parameterGrid.Columns.VisibleColumnsWidth() + 10;

            // Validation reruns the duration limit and, on success, writes the longer list into
            // Value.
            ValidateAllValues();
        }

        private void RemoveColumn()
        {
            // Removes the last step column just before the add column; the click handler allows
            // this only above 3 columns, so at least one step column remains.
            int lastColIndex = parameterGrid.Columns.Count - 2;
            parameterGrid.Columns.RemoveAt(lastColIndex);
            
            this.Width = parameterGrid.Columns.VisibleColumnsWidth() + 10;

            ValidateAllValues();
        }

        /// <summary>
        /// Workaround to get control the proper appearance in UI 
        /// (and the proper size when started in design time)
        /// </summary>
        /// <param name="e">Paint event paramter not used.</param>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);

            // Set control position only once after first paint event occurs
            if (Location.Equals(new Point(0, 0)))
            {
                this.Location = new Point(_viewModel.LocationX, _viewModel.LocationY);
            }
        }

        private void parameterGrid_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // Paint Add / Remove buttons on column header of the grid since these would not be rendered properly as default
            bool hasAddColumn = parameterGrid.Columns.Contains(_addColumn);
            // Only the header cell (row index below 0) of the add column is painted here.
            bool isColHeader = e.RowIndex < 0 && hasAddColumn && e.ColumnIndex == parameterGrid.Columns[_addColumn].Index;
            
            if (isColHeader)
            {
                // The add icon sits at the cell's left edge and the remove icon starts one pixel
                // after its width, matching the x test in the click handler.
                e.Graphics.DrawImage(Resources.Add, new Rectangle(e.CellBounds.X, e.CellBounds.Y,
                    Resources.Add.Width, Resources.Add.Height));
                e.Graphics.DrawImage(Resources.Remove, new Rectangle(e.CellBounds.X + Resources.Add.Width + 1, e.CellBounds.Y, 
                    Resources.Remove.Width, Resources.Remove.Height));

                using (Pen myPen = new Pen(MimelixDarkGray))
                {
                    e.Graphics.DrawRectangle(myPen,
                        new Rectangle(new Point(e.CellBounds.X - 1, e.CellBounds.Y),
                            new Size(e.CellBounds.Width, e.CellBounds.Height - 1)));
                    e.Graphics.DrawLine(myPen, new Point(e.CellBounds.X + Resources.Add.Width, e.CellBounds.Y),
                        new Point(e.CellBounds.X + Resources.Add.Width, e.CellBounds.Y + e.CellBounds.Height));
                }

                // Suppresses the default header painting for this cell.
                e.Handled = true;
            }
        }

        private void parameterGrid_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            bool isAddColSelected = parameterGrid.Columns.Contains(_addColumn) && e.ColumnIndex == parameterGrid.Columns[_addColumn].Index;

            if (isAddColSelected)
            {
                // e.Location is relative to the header cell, so x up to the add icon's width means
                // add; anything right of it means remove.
                if (e.Location.X <= Resources.Add.Width && parameterGrid.Columns.Count < _maxSteps + 2)
                {
                    AddNewColumn();
                }
                else if ((e.Location.X > Resources.Add.Width) &&
                    parameterGrid.Columns.Count > 3)
                {
                    RemoveColumn();
                }
            }
        }

        private void parameterGrid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Any edit reruns validation of the whole grid.
            ValidateAllValues();
        }

        private void AllowNextStep(bool nextAllowed)
        {
            // Does nothing when there are no custom buttons; otherwise button index 1 follows the
            // validation result.
            if (CustomButtonAccess.Get() != null)
            {
                // next button
                CustomButtonAccess.Get()[1].Enabled = nextAllowed;
            }
        }

        private void HideNonConfigurableParameters()
        {
            int lastColIndex = parameterGrid.Columns.Count - 1;

            // The grid must have at least three rows, otherwise the cell indexer throws; column 1
            // stays editable for these rows.
            for (int i = 0; i < 3; i++) // first three rows are hidden
            {
                for (int j = 2; j <= lastColIndex; j++) // parameters, default and test start values are hidden in cols below
                {
                    parameterGrid[j, i].Style.BackColor = DTMDisabledBackground;
                    // Using the background colour as the fore colour hides the text in these
                    // cells.
                    parameterGrid[j, i].Style.ForeColor = DTMDisabledBackground;
                    parameterGrid[j, i].Style.SelectionBackColor = DTMDisabledBackground;
                    parameterGrid[j, i].Style.SelectionForeColor = DTMEnabledForeColor;
                    parameterGrid[j, i].ReadOnly = true;                    
                }     
            }
        }

        /// <summary>
        /// Clean up.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Unsubscribes so the view model no longer holds a reference to this disposed control.
            ReleaseViewModelElement();

            if (parameterGrid.ColumnHeadersDefaultCellStyle.Font != null)
            {
                parameterGrid.ColumnHeadersDefaultCellStyle.Font.Dispose();
                // Setting the font to null after disposing it stops the style from holding a
                // disposed font.
                parameterGrid.ColumnHeadersDefaultCellStyle.Font = null;
            }

            if (parameterGrid.DefaultCellStyle.Font != null)
            {
                parameterGrid.DefaultCellStyle.Font.Dispose();
                parameterGrid.DefaultCellStyle.Font = null;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the grid with three columns and Arial fonts; the constructor replaces the fonts,
        /// and ConfigureGrid clears these columns when it first builds the grid.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DataGridViewCellStyle headerCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle defaultCellStyle = new DataGridViewCellStyle();
            this.parameterGrid = new DataGridView();
            this.Parameter = new DataGridViewTextBoxColumn();
            this.Step1 = new DataGridViewTextBoxColumn();
            this.Step2 = new DataGridViewTextBoxColumn();
            this.infoToolTip = new ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.parameterGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // parameterGrid
            // 
            this.parameterGrid.AllowUserToAddRows = false;
            this.parameterGrid.AllowUserToDeleteRows = false;
            this.parameterGrid.AllowUserToResizeRows = false;
            this.parameterGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.parameterGrid.BackgroundColor = SystemColors.Window;
            this.parameterGrid.BorderStyle = BorderStyle.None;
            this.parameterGrid.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            headerCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            headerCellStyle.BackColor = SystemColors.Window;
            headerCellStyle.Font = new Font("Arial", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            headerCellStyle.ForeColor = SystemColors.ControlDarkDark;
            headerCellStyle.SelectionBackColor = SystemColors.GradientActiveCaption;
            headerCellStyle.SelectionForeColor = SystemColors.HighlightText;
            headerCellStyle.WrapMode = DataGridViewTriState.True;
            this.parameterGrid.ColumnHeadersDefaultCellStyle = headerCellStyle;
            this.parameterGrid.ColumnHeadersHeight = 24;
            this.parameterGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.parameterGrid.Columns.AddRange(new DataGridViewColumn[] {
                this.Parameter,
                this.Step1,
                this.Step2});
            defaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            defaultCellStyle.BackColor = SystemColors.Window;
            defaultCellStyle.Font = new Font("Arial", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            defaultCellStyle.ForeColor = SystemColors.ControlDarkDark;
            defaultCellStyle.SelectionBackColor = Color.FromArgb(128, 255, 128);
            defaultCellStyle.SelectionForeColor = SystemColors.HighlightText;
            defaultCellStyle.WrapMode = DataGridViewTriState.False;
            this.parameterGrid.DefaultCellStyle = defaultCellStyle;
            this.parameterGrid.Location = new Point(0, 0);
            this.parameterGrid.MultiSelect = false;
            this.parameterGrid.Name = "parameterGrid";
            this.parameterGrid.RowHeadersVisible = false;
            this.parameterGrid.ScrollBars = ScrollBars.None;
            this.parameterGrid.Size = new Size(430, 142);
            this.parameterGrid.TabIndex = 6;
            this.parameterGrid.TabStop = false;
            // 
            // Parameter
            // 
            this.Parameter.HeaderText = "Parameter";
            this.Parameter.Name = "Parameter";
            this.Parameter.ReadOnly = true;
            this.Parameter.Width = 140;
            // 
            // Step1
            // 
            this.Step1.HeaderText = "Step 1";
            this.Step1.Name = "Step1";
            this.Step1.Width = 70;
            // 
            // Step2
            // 
            this.Step2.HeaderText = "Step 2";
            this.Step2.Name = "Step2";
            this.Step2.Width = 70;
            // 
            // OfflineTestParametersUi
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.ControlLight;
            this.Controls.Add(this.parameterGrid);
            this.Name = "OfflineTestParametersUi";
            this.Size = new Size(430, 142);
            ((System.ComponentModel.ISupportInitialize)(this.parameterGrid)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
