/*
 * Shows the parameters of one offline test in an editable grid that is bound to an
 * OfflineTestParametersViewModel. AttachViewModelElement subscribes to the view model's
 * PropertyChanged, and UpdateProperty sends each change to one of three actions: reloading a
 * template file, rebuilding the grid with ConfigureGrid, or opening an open or save dialog.
 * ConfigureGrid takes the test's entry from TestData, picks a value list according to Template,
 * and builds one row per parameter and per key figure, with either a single value column or one
 * column per step. After every change, and after every cell edit, ValidateAllValues checks the
 * editable cells and the multipoint duration limit, enables or disables a custom action button,
 * and on success writes the grid back to the view model as one semicolon-joined Parameters string.
 * For test type 3 a trailing header column draws add and remove images, and clicking them inserts
 * or removes step columns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SydaRio.DtmManager.DtmUi.ViewModel;
using SydaRio.DtmManager.DtmUi.WinFormsControls;

using SolviZa.Common;
using SolviZa.Theme;
using System.Linq;
using System.Globalization;
using System.Text;
using System.IO;


namespace SolviZa.ObserveUI.OfflineTestParametersControl
{
    /// <summary>
    /// This is the code behind for the OfflineTestParametersControl devicetype specific UI control.
    /// A DTM Ui Control is implemented in the same way as any standard (WinForms or WPF) User Control.
    /// The class contains a reference to a ViewModelElement that is responsible for enabling the user interface
    /// and events such as triggering actions. The actual command methods are implemented
    /// in the view model. But any UI behavior could be done entirely in the Ui control code behind.
    /// A Dtm Ui user control can be one or two ways bound with the view model element. All created user interface
    /// controls are either embedded in a Dtm Ui layout area hosting user control provided
    /// by the DTM or visualized when the command execute() method  is consumed. 
    /// The user interface control is consequently put in control of all the visual user interaction.
    /// Only standard WinForms or WPF controls can used.
    /// </summary>
    public partial class OfflineTestParametersUi : 
        FdtControl, IDtmUiArea<OfflineTestParametersViewModel>
    {
        /// <summary>
        /// Stays null until AttachViewModelElement is called; most members below dereference it, so
        /// a view model must be attached first.
        /// </summary>
        private OfflineTestParametersViewModel _viewModel;
        /// <summary>
        /// Error text placed on invalid cells; a full refresh in UpdateProperty replaces it with
        /// the localized text.
        /// </summary>
        private string _valueErrorText = "Not valid float value!";
        /// <summary>
        /// Name of the extra column appended for test type 3 when not read-only; it is always the
        /// last column, so loops over step columns stop when they reach it.
        /// </summary>
        private const string _addColumn = "addColumn";
        /// <summary>
        /// UpdateParameters treats a column with this name like _addColumn and stops there.
        /// </summary>
        private const string _removeColumn = "removeColumn";
        /// <summary>
        /// The add click is honoured only while Columns.Count &lt; _maxSteps + 2, so with the name
        /// column and the add column present the grid holds at most 20 step columns.
        /// </summary>
        private const int _maxSteps = 20;
        /// <summary>
        /// Test type number that gets one column per step, the add/remove column and the duration
        /// limit check.
        /// </summary>
        private const int _allStepsParamId = 3;
        /// <summary>
        /// Limit in seconds (600) compared with CalculateMultipointTestDuration in
        /// ValidateAllValues.
        /// </summary>
        private const double MultipointTestMaxDuration = 60 * 10; // 10 minutes;
        /// <summary>
        /// Column 1 holds the single value per parameter; row 0 of it is read as the base duration.
        /// </summary>
        private const int MultipointTestStepDurationColIndex = 1;
        /// <summary>
        /// Row 1 of column 1 is read as the per-step duration and receives the error text when the
        /// limit is exceeded.
        /// </summary>
        private const int MultipointTestStepDurationRowIndex = 1;

        /// <summery>
        /// This constructor is used for the designer only. It is recommended to include and visualize
        /// the fields and properties of the view model in the UI control visual designer.
        /// </summery>
        public OfflineTestParametersUi()
        {
            // Must run first because it creates parameterGrid and the other fields used below.
            InitializeComponent();
            // Scales the designer size by the shared factor; for example 430 x 142 with a factor
            // of 1.5 becomes 645 x 213.
            Size = new Size((int)(Width * Constants.ScaleFactor()), (int)(Height * Constants.ScaleFactor()));
            // Replaces the designer colours with the shared theme colours.
            parameterGrid.BackgroundColor = Constants.DTMEnabledBackground;
            parameterGrid.ColumnHeadersDefaultCellStyle.BackColor = Constants.DTMPrimaryButtonBackground;
            parameterGrid.ColumnHeadersDefaultCellStyle.ForeColor = Constants.DTMButtonForeColor;
            // The designer font is disposed before a new one is assigned, because the style would
            // otherwise keep a font that is no longer used.
            if(parameterGrid.ColumnHeadersDefaultCellStyle.Font != null)
            {
                parameterGrid.ColumnHeadersDefaultCellStyle.Font.Dispose();
            }
            // Header font size also follows the scale factor, for example 10 points times 1.5
            // gives 15.
            parameterGrid.ColumnHeadersDefaultCellStyle.Font = new Font("Aeonik Light", 10 * Constants.ScaleFactor());
            // With header visual styles enabled, WinForms takes header colours from the system
            // theme, so this must be false for the back and fore colours above to show.
            parameterGrid.EnableHeadersVisualStyles = false;
            parameterGrid.DefaultCellStyle.BackColor = Constants.DTMEnabledBackground;

            // Same disposal as for the header font, applied to the cell font.
            if (parameterGrid.DefaultCellStyle.Font != null)
            {
                parameterGrid.DefaultCellStyle.Font.Dispose();
            }
            parameterGrid.DefaultCellStyle.Font = new Font("Aeonik Light", 10 * Constants.ScaleFactor());

            parameterGrid.DefaultCellStyle.ForeColor = Constants.DTMEnabledForeColor;
            parameterGrid.DefaultCellStyle.SelectionBackColor = Constants.DTMControlGreen; //cellSelectionGreen
            parameterGrid.DefaultCellStyle.SelectionForeColor = Constants.DTMEnabledBackground;
            // Numeric cells are displayed with two decimals.
            parameterGrid.DefaultCellStyle.Format = "N2";

            // InvariantCulture's NumberFormat is read-only, so a clone is changed instead; with no
            // group separator and '.' as decimal point, 1234.5 is displayed as 1234.50.
            var numberFormat = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
            numberFormat.NumberGroupSeparator = "";
            numberFormat.NumberDecimalSeparator = ".";
            parameterGrid.DefaultCellStyle.FormatProvider = numberFormat;
            parameterGrid.GridColor = Constants.MimelixDarkGray;
            // A cell enters edit mode as soon as it gets focus, without a key press or double
            // click.
            parameterGrid.EditMode = DataGridViewEditMode.EditOnEnter;
            // Both scroll bars are enabled at run time, unlike the designer setting.
            parameterGrid.ScrollBars = ScrollBars.Both;

            // Register callback methods
            parameterGrid.ColumnHeaderMouseClick += parameterGrid_ColumnHeaderMouseClick;
            // Draws the add/remove images in the header of _addColumn.
            parameterGrid.CellPainting += parameterGrid_CellPainting;
            // Every value change, whether typed by the user or set in code, runs
            // ValidateAllValues.
            parameterGrid.CellValueChanged += parameterGrid_CellValueChanged;
        }

        /// <summery>
        /// Release the view model for this content.
        /// </summery>
        public void ReleaseViewModelElement()
        {
            // Does nothing when no view model is attached, so it can be called again from
            // AttachViewModelElement and Dispose.
            if (_viewModel != null)
            {
                // Unsubscribes so the released view model no longer drives this control.
                _viewModel.PropertyChanged -= HandleViewModelPropertyChanged;
                _viewModel = null;
            }
        }

        /// <summery>
        /// Attach a view model for this control. Update the bound property values to reflect the current value in the view model.
        /// </summery>
        /// <param name="viewModelElement">The new view model to attach.</param>
        public void AttachViewModelElement(OfflineTestParametersViewModel viewModelElement)
        {
            // Releasing first keeps a previously attached view model from staying subscribed.
            ReleaseViewModelElement();
            _viewModel = viewModelElement;
            // viewModelElement must not be null, since it is dereferenced here.
            _viewModel.PropertyChanged += HandleViewModelPropertyChanged;
            // A null property name means a full refresh: localized error text, grid rebuild and
            // validation.
            UpdateProperty(null);
        }

        void HandleViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateProperty(e.PropertyName);
        }

        void UpdateProperty(string propertyName)
        {
            // Null or empty names come from AttachViewModelElement and mean every part is
            // refreshed.
            bool updateAll = string.IsNullOrEmpty(propertyName);

            if (updateAll)
            {
                // Localized text is fetched only on a full refresh, not on every property change.
                _valueErrorText = ViewModelElement.GetLocalized("localizedInvalidValue");
            }

            // When the test type or template changes and Template is "3", file values are reloaded
            // before ConfigureGrid below reads FileValues.
            if (propertyName == "template" || propertyName == "testType")
            {
                if (ViewModelElement.Template == "3")
                {
                    // An empty path makes ReadTemplate keep the stored FileName or fall back to
                    // the default template file.
                    ReadTemplate("");
                }
            }
            // Any change that can affect which values or columns are shown rebuilds the whole
            // grid.
            if (updateAll || propertyName == "testType" || propertyName == "template" || propertyName == "testConfiguration")
            {
                ConfigureGrid();
            }
            else if (propertyName == "browseButtonClicked" && ViewModelElement.BrowseButtonClicked)
            {
                // The flag is cleared before a dialog opens; the condition above skips any
                // notification for this property while it is false.
                ViewModelElement.BrowseButtonClicked = false;
                // Template "3" opens an existing file and Template "4" saves to one; other
                // templates ignore the click.
                if (ViewModelElement.Template == "3")
                {
                    BrowseTemplate();
                }
                if (ViewModelElement.Template == "4")
                {
                    BrowseSaveTemplate();
                }
            }
            // Runs after every notification, whichever branch was taken, so the button state and
            // Parameters follow the latest grid.
            ValidateAllValues();
        }

        /// <summary>
        /// Read-only access to the attached view model; null while none is attached.
        /// </summary>
        public OfflineTestParametersViewModel ViewModelElement { get { return _viewModel; } }
        /// <summary>
        /// Lets the user pick a template file, then loads it and rebuilds the grid.
        /// </summary>
        private void BrowseTemplate()
        {
            openTemplateDialog.FileName = "";
            openTemplateDialog.FilterIndex = 1;
            // The first filter lists files whose names start with TestKey followed by "Test"; for
            // a TestKey X it matches XTest*.txt.
            openTemplateDialog.Filter = ViewModelElement.TestKey + "Test files|" + ViewModelElement.TestKey + "Test*.txt|All files|*.*";
            openTemplateDialog.RestoreDirectory = true;
            // InitialDirectory is only set when a folder is configured; otherwise the dialog keeps
            // its default start folder.
            if (ViewModelElement.TemplateFolder.Length > 0)
                openTemplateDialog.InitialDirectory = ViewModelElement.TemplateFolder;

            if (openTemplateDialog.ShowDialog() == DialogResult.OK)
            {
                var templatePath = openTemplateDialog.FileName;
                // Loading must come before ConfigureGrid, which takes FileValues for Template "3".
                ReadTemplate(templatePath);
                ConfigureGrid();
            }
        }

        /// <summary>
        /// Lets the user choose a target file and writes the current grid values to it.
        /// </summary>
        private void BrowseSaveTemplate()
        {
            saveTemplateDialog.FileName = "";
            saveTemplateDialog.FilterIndex = 1;
            saveTemplateDialog.Filter = ViewModelElement.TestKey + "Test files|" + ViewModelElement.TestKey + "Test*.txt|All files|*.*";
            saveTemplateDialog.RestoreDirectory = true;
            if (ViewModelElement.TemplateFolder.Length > 0)
                saveTemplateDialog.InitialDirectory = ViewModelElement.TemplateFolder;

            if (saveTemplateDialog.ShowDialog() == DialogResult.OK)
            {
                var templatePath = saveTemplateDialog.FileName;
                // Ensures the saved name carries the test prefix; for example C:\t\a.txt with
                // TestKey X becomes C:\t\XTest_a.txt. The check looks at the whole path, so a
                // folder name containing the prefix also passes it.
                if (!templatePath.Contains(ViewModelElement.TestKey+"Test"))
                {
                    // Only the part after the last backslash is renamed; the folder parts are
                    // joined back unchanged.
                    var s = templatePath.Split('\\');
                    s[s.Length - 1] = ViewModelElement.TestKey + "Test_" + s[s.Length - 1];
                    templatePath = string.Join("\\", s);
                }
                // The file is written only when the dialog returns OK.
                WriteTemplate(templatePath);
            }

        }
        /// <summary>
        /// Reads saved test parameters from the given template file, or from the default template in the template folder.
        /// </summary>
        private void ReadTemplate(string templatePath)
        {
            // Stays empty unless a file is read.
            string fileString = "";
            // TestType must parse as an integer and be a valid index into TestData; otherwise this
            // throws.
            int testTypeNumber = int.Parse(_viewModel.TestType);
            var testConfig = ViewModelElement.TestData[testTypeNumber];
            // Chooses the file in this order: the given path if it exists, else the stored
            // FileName if it exists, else the default template file.
            if(File.Exists(templatePath))
            {
                testConfig.FileName = templatePath;
            }
            else if(!File.Exists(testConfig.FileName))
            {
                // TemplateFolder is joined directly with the file name, so it needs its trailing
                // separator for the default to resolve.
                testConfig.FileName = ViewModelElement.TemplateFolder + ViewModelElement.TestKey + "TestTemplate.txt";
            }
            
            // When none of the candidate files exists, FileValues keeps its previous content.
            if (File.Exists(testConfig.FileName))
            {
                try
                {
                    fileString = File.ReadAllText(testConfig.FileName);
                    // FileValues is replaced only after both reading and parsing succeed, so a
                    // read or format error keeps the old values.
                    testConfig.FileValues = Conversion.DelimitedStringToFloatList(fileString, ";");
                }
                catch (IOException)
                {
                }
                catch (FormatException)
                { 
                }
            }
        }

        /// <summary>
        /// Writes the test parameters from the grid into the given template file.
        /// </summary>
        private void WriteTemplate(string templatePath)
        {
            // Collects the grid values in row order, left to right within each row.
            var fileValues = new List<string>();
            int testTypeNumber = int.Parse(_viewModel.TestType);
            var testConfig = ViewModelElement.TestData[testTypeNumber];
            foreach (DataGridViewRow row in parameterGrid.Rows)
            {
                // Rows past the parameter count are key figure rows and are not written.
                if (row.Index >= testConfig.ParamNames.Count)
                {
                    break;
                }
                // Column 0 holds names; empty cells such as the hidden step cells of rows 0 to 2
                // and the add column are skipped.
                for (int col = 1; col < row.Cells.Count; col++)
                {
                    if (row.Cells[col].Value != null)
                    {
                        fileValues.Add(row.Cells[col].Value.ToString());
                    }
                }
            }

            try
            {
                // The file holds the values joined by ';'; an IOException is ignored, so a failed
                // write leaves the file as it was.
                File.WriteAllText(templatePath, string.Join(";", fileValues.ToArray()));
            }
            catch (IOException)
            { 
            }
        }

        /// <summary>
        /// Rebuilds every column and row from the test data selected by TestType and Template.
        /// </summary>
        private void ConfigureGrid()
        {
            // Removing all columns also removes all rows, so the grid starts empty.
            parameterGrid.Columns.Clear();

            int testTypeNumber = int.Parse(_viewModel.TestType);
            var testConfig = ViewModelElement.TestData[testTypeNumber];
            
            // Select the values to show according to the template
            List<float> values = testConfig.ExecutedValues;
            // Template "1" prefers DefaultValues, "3" takes FileValues, which may be null, "4"
            // falls back to DefaultValues only when ExecutedValues is null, and "2" or any other
            // value keeps ExecutedValues.
            switch (_viewModel.Template)
            {
                case "1":
                    if (testConfig.DefaultValues != null)
                    {
                        values = testConfig.DefaultValues;
                    }
                    break;
                case "3":
                    values = testConfig.FileValues;
                    break;
                case "4":
                    if (values == null)
                    {
                        if (testConfig.DefaultValues != null)
                        {
                            values = testConfig.DefaultValues;
                        }
                    }
                    break;
                case "2":
                    break;
            }

            // A missing key figure list is treated as zero key figures.
            int keyFigureCount = testConfig.KeyFigureNames != null ? testConfig.KeyFigureNames.Count : 0;
            int keyFigureValueOffsetCount = 2; //Always two Key Figures are shown in the grid

            // Test type 3 labels value columns as steps; every other type uses a single value
            // label.
            string valStr = testTypeNumber == _allStepsParamId ? ViewModelElement.GetLocalized("localizedStep") : ViewModelElement.GetLocalized("localizedValue");
            parameterGrid.Columns.Add("Parameter", ViewModelElement.GetLocalized("localizedParameter"));
            int numberOfSteps = 0;
            // With no values the count stays 0 and NaN is shown. For test type 3 it is the number
            // of non-NaN values minus the first three; for example values a, b, c, d, e, NaN give
            // 5 - 3 = 2 steps. Other types always get 1.
            if (values != null)
            {
                // Calculate from values the number of columns, exclude trailing NaN values
                numberOfSteps = testTypeNumber == _allStepsParamId ? values.Where(f => !f.Equals(float.NaN)).ToList().Count - 3 : 1;
            }
            // Test types 1 and 2 and any test with at most one step get a single value column.
            if (numberOfSteps <= 1 || testTypeNumber == 1 || testTypeNumber == 2 )
            {
                // For type 3 the one column is titled with step number 1.
                parameterGrid.Columns.Add(valStr, testTypeNumber == _allStepsParamId ? valStr + " " + 1.ToString() : valStr);
                // The value list must have at least as many entries as ParamNames whenever it is
                // not null.
                for (int i = 0; i < testConfig.ParamNames.Count; i++)
                {
                    parameterGrid.Rows.Add(new object[]
                    {
                        testConfig.ParamNames[i],
                        numberOfSteps == 0 ? float.NaN : values[i]
                    });
                }
                // Key figure names are format strings whose {0} is filled with the test's unit.
                for (int i = 0; i < keyFigureCount; i++)
                {
                    string keyFigureUnitName = string.Format(testConfig.KeyFigureNames[i], testConfig.Unit);
                    // Key figures whose name contains "T100" get no row.
                    if (keyFigureUnitName.IndexOf("T100") == -1)
                    {
                        // NaN is shown when there are no values or when the index is within two of
                        // the end of KeyFigureValues.
                        if (numberOfSteps == 0 || i >= testConfig.KeyFigureValues.Count - 2)
                        {
                            parameterGrid.Rows.Add(new object[]
                            {
                                keyFigureUnitName, 
                                float.NaN
                            });
                        }
                        else
                        {
                            // Key figure i is read at index 2 + i, after the two leading entries.
                            var keyFigureValue = testConfig.KeyFigureValues[keyFigureValueOffsetCount + i];
                            parameterGrid.Rows.Add(new object[]
                            {
                                keyFigureUnitName, 
                                float.IsInfinity(keyFigureValue) ? "-" : (object)keyFigureValue
                            });
                        }
                            
                    }
                }
            }
            else
            {
                // One column per step, named by the label plus the step number.
                for (int i = 1; i <= numberOfSteps; i++)
                {
                    parameterGrid.Columns.Add(valStr + i.ToString(), valStr + " " + i.ToString());
                }
                for (int i = 0; i < testConfig.ParamNames.Count; i++)
                {
                    List<object> row = new List<object>();
                    row.Add(testConfig.ParamNames[i]);
                    // Rows 0 to 2 get one value in the first step column; their other step cells
                    // stay empty and are hidden later.
                    if (i < 3)
                    {
                        row.Add(values[i]);
                    }
                    else
                    {
                        for(int j = 0; j < numberOfSteps; j++)
                        {
                            // Every parameter row from 3 on reads its step j from index 3 + j;
                            // values past the end of the list show NaN.
                            int index = 3 + j;
                            row.Add(values.Count > index ? values[index] : float.NaN);
                        }
                    }
                    parameterGrid.Rows.Add(row.ToArray());
                }
                // Same "T100" filter and unit formatting as in the single column case.
                for (int i = 0; i < keyFigureCount; i++)
                {
                    List<object> row = new List<object>();
                    if (testConfig.KeyFigureNames[i].IndexOf("T100") == -1)
                    {
                        row.Add(string.Format(testConfig.KeyFigureNames[i], testConfig.Unit));
                        for (int j = 0; j < numberOfSteps; j++)
                        {
                            // Values are grouped per step, keyFigureCount entries per step after
                            // the two leading entries; with 3 key figures, i = 1 and j = 2 give
                            // index 2 + 1 + 6 = 9.
                            int index = keyFigureValueOffsetCount + i + j * keyFigureCount;
                            if (testConfig.KeyFigureValues.Count > index)
                            {
                                float val = testConfig.KeyFigureValues[index];
                                row.Add(float.IsInfinity(val) ? "-" : (object)val);
                            }
                            else
                            {
                                row.Add(float.NaN);
                            }
                        }
                        parameterGrid.Rows.Add(row.ToArray());
                    }
                }
            }

            // For multiple point test add fixed +/- value selection control
            if (testTypeNumber == _allStepsParamId && !_viewModel.ReadOnly) 
            {
                // The add/remove column is read-only and has no text; its header is drawn by
                // parameterGrid_CellPainting.
                parameterGrid.Columns.Add(_addColumn, "");
                parameterGrid.Columns[_addColumn].DefaultCellStyle.BackColor = Constants.DTMDisabledBackground;
                parameterGrid.Columns[_addColumn].DefaultCellStyle.ForeColor = Constants.DTMEnabledForeColor;
                parameterGrid.Columns[_addColumn].DefaultCellStyle.SelectionBackColor = Constants.DTMDisabledBackground;
                parameterGrid.Columns[_addColumn].DefaultCellStyle.SelectionForeColor = Constants.DTMEnabledForeColor;
                parameterGrid.Columns[_addColumn].ReadOnly = true;
                parameterGrid.Columns[_addColumn].Resizable = DataGridViewTriState.False;
            }
            // Must run after all rows exist, since it indexes rows 0 to 2 and so needs at least
            // three rows.
            HideNonConfigurableParameters();

            // If test is read only, set all to readonly
            {
                // When read-only every column up to the last is greyed and locked; otherwise only
                // column 0 with the names is.
                int lastColToModify = _viewModel.ReadOnly ? parameterGrid.Columns.Count - 1 : 0;
                for (int i = 0; i <= lastColToModify; i++)
                {
                    parameterGrid.Columns[i].DefaultCellStyle.BackColor = Constants.DTMDisabledBackground;
                    parameterGrid.Columns[i].DefaultCellStyle.ForeColor = Constants.DTMEnabledForeColor;
                    parameterGrid.Columns[i].DefaultCellStyle.SelectionBackColor = Constants.DTMDisabledBackground;
                    parameterGrid.Columns[i].DefaultCellStyle.SelectionForeColor = Constants.DTMEnabledForeColor;
                    parameterGrid.Columns[i].ReadOnly = true;
                }
            }

            // Resize the grid columns. Disable user selections 
            foreach (DataGridViewColumn column in parameterGrid.Columns)
            {
                column.SortMode = DataGridViewColumnSortMode.NotSortable;
                if(column.Name == _addColumn)
                {
                    // Width fits both header images plus one pixel, matching the split used in
                    // painting and click handling.
                    column.Width = Properties.Resources.Add.Width + Properties.Resources.Remove.Width + 1;
                }
                else
                {
                    column.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                }
            }
            
            // Resize the width of the control to fit the grid
            if (!_viewModel.ReadOnly)
            {
                // Only an editable grid resizes the control to its visible columns plus 10 pixels
                // and pushes the current values to the view model.
                Width = parameterGrid.Columns.GetColumnsWidth(DataGridViewElementStates.Visible) + 10;
                UpdateParameters();
            }
            // Scrolls so the last row is in view.
            parameterGrid.FirstDisplayedScrollingRowIndex = parameterGrid.RowCount - 1;
        }

        /// <summary>
        /// Serializes the editable cells into the view model's Parameters string.
        /// </summary>
        private void UpdateParameters()
        {
            // Update model parameters in one string
            StringBuilder param = new StringBuilder();
            // Column by column: each editable cell's normalized value, ';' between rows, and ';'
            // between columns.
            for (int col = 1; col < parameterGrid.Columns.Count; col++)
            {
                // Check-column
                if (parameterGrid.Columns[col].Name == _addColumn || parameterGrid.Columns[col].Name == _removeColumn)
                {
                    // The ';' added after the last step column is removed and the walk stops, so
                    // with two steps and the add column the result is column 1 values, ';', column
                    // 2 values.
                    param.Remove(param.Length - 1, 1);
                    break;
                }
                
                foreach (DataGridViewRow row in parameterGrid.Rows)
                {
                    // Read-only cells, such as the hidden step cells of rows 0 to 2, are left out,
                    // so later columns contribute fewer entries than column 1.
                    if (!row.Cells[parameterGrid.Columns[col].Name].ReadOnly)
                    {
                        // Editable cells must hold a value here, since Value.ToString() is called.
                        var validCellValue = Conversion.ValidateDecimal(row.Cells[parameterGrid.Columns[col].Name].Value.ToString());
                        param.Append(validCellValue);
                        param.Append(row.Index != parameterGrid.Rows.Count - 1 ? ";" : "");
                    }
                }
                param.Append(col != parameterGrid.Columns.Count - 1 ? ";" : "");
            }
            // A single assignment hands the whole string to the view model.
            _viewModel.Parameters = param.ToString();
        }

        /// <summary>
        /// Normalizes one cell and reports whether it holds a number.
        /// </summary>
        private bool parameterGrid_ValidateCellContent(int colIndex, int rowIndex)
        {
            var value = parameterGrid[colIndex, rowIndex].Value;
            if(value != null)
            {
                // The normalized text is written back into the cell before parsing, so the grid
                // shows what is checked.
                var validValue = Conversion.ValidateDecimal(value.ToString());
                parameterGrid[colIndex, rowIndex].Value = validValue;
                value = validValue;
            }
            double num;
            // An empty cell or text that ParseFloat rejects is invalid.
            if (value == null || !Conversion.ParseFloat(value.ToString(), out num))
            {
                // The error text makes the grid show its error mark on the cell.
                parameterGrid[colIndex, rowIndex].ErrorText = _valueErrorText;
                parameterGrid[colIndex, rowIndex].InheritedStyle.BackColor = Constants.DTMCommFailRed;
                return false;
            }
            else
            {
                // Clearing the text removes the error mark once the value parses.
                parameterGrid[colIndex, rowIndex].ErrorText = "";
                return true;
            }
        }

        /// <summary>
        /// Estimates the total multipoint test time in seconds from the grid.
        /// </summary>
        private float CalculateMultipointTestDuration()
        {
            float baseDuration = 0f;
            float stepDuration = 0f;
            // Counts every column except two; with the add column present this is the number of
            // steps.
            float stepNumber = parameterGrid.Columns.Count - 2;
            // A value that does not parse leaves the duration at 0.
            float.TryParse(parameterGrid[MultipointTestStepDurationColIndex, 0].Value.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out baseDuration);
            float.TryParse(parameterGrid[MultipointTestStepDurationColIndex, MultipointTestStepDurationRowIndex].Value.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out stepDuration);
            // For example 5 steps of 60 s with a base of 30 s give 5 * 60 + 30 = 330 s, under the
            // 600 s limit.
            return (stepNumber * stepDuration) + baseDuration;
        }

        /// <summary>
        /// Validates every editable value cell and then enables or blocks the next action.
        /// </summary>
        private void ValidateAllValues()
        {
            bool valid = true;
            // All cells are checked even after one fails, so each invalid cell gets its own error
            // text.
            foreach (DataGridViewRow row in parameterGrid.Rows)
            {
                for (int col = 1; col < parameterGrid.Columns.Count; col++)
                {
                    // Check last column and alow next step
                    if (parameterGrid.Columns[col].Name == _addColumn)
                    {
                        // The add column holds no values, and it is always the last column, so the
                        // row is done.
                        break;
                    }
                    if (!parameterGrid[col, row.Index].ReadOnly)
                    {
                        if (!parameterGrid_ValidateCellContent(col, row.Index))
                        {
                            valid = false;
                        }
                    }
                }
            }
            // The duration is checked only when every cell parses and the test type is 3.
            if(valid && int.Parse(_viewModel.TestType) == _allStepsParamId && CalculateMultipointTestDuration() > MultipointTestMaxDuration)
            {
                valid = false;
                // The error is put on the step duration cell, whichever value made the total too
                // long.
                parameterGrid[MultipointTestStepDurationColIndex, MultipointTestStepDurationRowIndex].ErrorText = "The test duration exeeds the maximum limit of " + MultipointTestMaxDuration.ToString() + " s.";
                parameterGrid[MultipointTestStepDurationColIndex, MultipointTestStepDurationRowIndex].InheritedStyle.BackColor = Constants.DTMCommFailRed;
            }

            if (valid)
            {
                // Only a valid grid is written back to Parameters; an invalid one leaves the
                // previous string in the view model.
                AllowNextStep(true);
                UpdateParameters();
            }
            else
            {
                AllowNextStep(false);
            }
        }

        /// <summary>
        /// Inserts a new step column before the add column and fills it from the previous step.
        /// </summary>
        private void AddNewColumn()
        {
            // The add column is last, so the column before it is the last step column.
            int lastColIndex = parameterGrid.Columns.Count - 2; // Last actual control column (not add/rem)
            // The clone takes over the column's settings and style but not the cell values.
            DataGridViewColumn newCol = (DataGridViewColumn)parameterGrid.Columns[lastColIndex].Clone();
            // With Parameter, Step1, Step2 and the add column there are 4 columns, so the new step
            // is number 3.
            int headerNumber = parameterGrid.Columns.Count - 1;
            newCol.Name = "Step" + headerNumber.ToString() ;
            newCol.HeaderText = ViewModelElement.GetLocalized("localizedStep") + headerNumber.ToString();
            newCol.SortMode = DataGridViewColumnSortMode.NotSortable;
            newCol.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            // Inserting at the add column's index keeps the add column last.
            parameterGrid.Columns.Insert(parameterGrid.Columns[_addColumn].Index, newCol);
            // Rows 0 to 2 of the new column are made read-only before copying, so the copy below
            // skips them.
            HideNonConfigurableParameters();

            // Copy values from previous column (if the cell is not invalid)
            for (int r = 0; r < parameterGrid.Rows.Count;r++ )
            {
                // Only editable cells receive the previous step's value.
                if (!parameterGrid[lastColIndex + 1, r].ReadOnly)
                {
                    parameterGrid[lastColIndex + 1, r].Value = parameterGrid[lastColIndex, r].Value;
                }
            }

            // The control grows to show the new column.
            Width = parameterGrid.Columns.GetColumnsWidth(DataGridViewElementStates.Visible) + 10;
            // Revalidates, which updates the button state and Parameters for the new step count.
            ValidateAllValues();
        }

        /// <summary>
        /// Removes the last step column, which is the one just before the add column.
        /// </summary>
        private void RemoveColumn()
        {
            int lastColIndex = parameterGrid.Columns.Count - 2;
            // The click handler calls this only when more than 3 columns exist, so at least one
            // step column remains.
            parameterGrid.Columns.RemoveAt(lastColIndex);
            Width = parameterGrid.Columns.GetColumnsWidth(DataGridViewElementStates.Visible) + 10;
            // Revalidates and rewrites Parameters without the removed step.
            ValidateAllValues();
        }

        protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
        {
            base.OnPaintBackground(e);

            // While the control sits at the origin it moves to the position held in the view
            // model; once moved, this no longer applies unless that position is also the origin.
            if (Location.Equals(new Point(0, 0)))
                Location = new Point(_viewModel.LocationX, _viewModel.LocationY);
        }
        private void parameterGrid_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // Paint the +/- -column
            bool containsCol = parameterGrid.Columns.Contains(_addColumn);
            // Acts only on the header cell (row index -1) of the add column.
            if (e.RowIndex < 0 && containsCol && e.ColumnIndex == parameterGrid.Columns[_addColumn].Index)
            {
                // Add image at the left edge, remove image one pixel to its right.
                e.Graphics.DrawImage(Properties.Resources.Add, new Rectangle(e.CellBounds.X, e.CellBounds.Y, 
                    Properties.Resources.Add.Width, Properties.Resources.Add.Height));
                e.Graphics.DrawImage(Properties.Resources.Remove, new Rectangle(e.CellBounds.X + Properties.Resources.Add.Width + 1, e.CellBounds.Y,
                    Properties.Resources.Remove.Width, Properties.Resources.Remove.Height));
                using (Pen p = new Pen(Constants.MimelixDarkGray))
                {
                    // Draws a border around the header cell and a divider at the add image's
                    // width, the same split used for clicks.
                    e.Graphics.DrawRectangle(p, new Rectangle(new Point(e.CellBounds.X - 1, e.CellBounds.Y), 
                        new Size(e.CellBounds.Width, e.CellBounds.Height-1)));
                    e.Graphics.DrawLine(p, new Point(e.CellBounds.X + Properties.Resources.Add.Width, e.CellBounds.Y), 
                        new Point(e.CellBounds.X + Properties.Resources.Add.Width, e.CellBounds.Y + e.CellBounds.Height));
                }
                // Marks the cell as painted so the default header painting does not draw over the
                // images.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Turns a click in the add column header into adding or removing a step.
        /// </summary>
        private void parameterGrid_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            bool containsCol = parameterGrid.Columns.Contains(_addColumn);
            if (containsCol && e.ColumnIndex == parameterGrid.Columns[_addColumn].Index)
            {

                // e.Location is relative to the cell, so a click within the add image's width adds
                // a step while fewer than 22 columns exist.
                if (e.Location.X <= Properties.Resources.Add.Width && parameterGrid.Columns.Count < _maxSteps + 2)
                {
                    AddNewColumn();
                }
                else if (e.Location.X > Properties.Resources.Add.Width && parameterGrid.Columns.Count > 3)
                {
                    // A click right of that point removes a step; with 3 columns (names, one step,
                    // add column) nothing is removed.
                    RemoveColumn();
                }
            }
        }

        /// <summary>
        /// Delegate called when value is set to a cell
        /// </summary>
        private void parameterGrid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Each edited or programmatically set value revalidates the whole grid.
            ValidateAllValues();
        }


        /// <summary>
        /// Enables or disables the custom action button at index 1 of the list returned by
        /// CustomButtonAccess.Get().
        /// </summary>
        private void AllowNextStep(bool nextAllowed)
        {
            // Does nothing when the custom button list is not available.
            if (CustomButtonAccess.Get() != null)
            {
                ((ActionAreaButtonViewModel)CustomButtonAccess.Get()[1]).Enabled = nextAllowed;
            }
        }
        /// <summary>
        /// These parameters should not be implemented UI but DTM dependent
        /// lines are manually hidden from UI
        /// 0 filter
        /// 1 valve
        /// 2 device
        /// </summary>
        private void HideNonConfigurableParameters()
        {
            // Iterate over Filter, valve and Device lines
            int lastColToModify = parameterGrid.Columns.Count - 1;
            // Rows 0 to 2 keep only their column 1 value editable; all cells to the right,
            // including the add column, are locked.
            for (int r = 0; r < 3; r++)
            {
                for (int col = 2; col <= lastColToModify; col++)
                {
                    parameterGrid[col, r].Style.BackColor = Constants.DTMDisabledBackground;
                    // The fore colour matches the back colour, so any text in these cells is not
                    // visible.
                    parameterGrid[col, r].Style.ForeColor = Constants.DTMDisabledBackground;
                    parameterGrid[col, r].Style.SelectionBackColor = Constants.DTMDisabledBackground;
                    parameterGrid[col, r].Style.SelectionForeColor = Constants.DTMEnabledForeColor;
                    // Read-only cells are skipped by validation, UpdateParameters and the copy in
                    // AddNewColumn.
                    parameterGrid[col, r].ReadOnly = true;
                }
            }
        }

        /// <summary>
        /// Proper dispose.
        /// </summary>
        /// <param name="disposing">True to dispose managed resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the components container created in InitializeComponent.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // Unsubscribes from the view model so it no longer calls into this control.
            ReleaseViewModelElement();
            // Disposes the fonts created in the constructor and clears the references, so the
            // styles keep no disposed font.
            if (parameterGrid.ColumnHeadersDefaultCellStyle.Font != null)
            {
                parameterGrid.ColumnHeadersDefaultCellStyle.Font.Dispose();
                parameterGrid.ColumnHeadersDefaultCellStyle.Font = null;
            }
            if (parameterGrid.DefaultCellStyle.Font != null)
            {
                parameterGrid.DefaultCellStyle.Font.Dispose();
                parameterGrid.DefaultCellStyle.Font = null;
            }
            // Base disposal runs last, after the grid styles have been cleaned up.
            base.Dispose(disposing);

        }
    }
}
