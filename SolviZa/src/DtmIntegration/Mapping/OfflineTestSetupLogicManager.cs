/*
 * Wires up the offline test setup view: it finds its controls by tag and relays changes between
 * them and the offline test parameters view model. Test type, template and template folder
 * selections are pushed into the parameters view model, and that view model's own change
 * notifications update the file label. The browse button opens an open or a save file dialog,
 * depending on the selected template, and writes the chosen path back to the parameters view
 * model.
 */
namespace SolviZa.DtmIntegration.Mapping
{
    using System;
    using System.ComponentModel;
    using System.Linq;

    using SolviZa.DiagnosisUI;
    using OfflineTestParametersControl = SolviZa.DiagnosisUI.OfflineTestParametersControl;

    using SydaRio.DtmManager.DtmUi.ViewModel;

    internal class OfflineTestSetupLogicManager : BaseLogicManager
    {
        private OfflineTestParametersControl.OfflineTestParametersViewModel testParametersViewModel;

        private ComboBoxControlViewModel testTemplateViewModel;

        private ButtonControlViewModel browseButtonViewModel;

        private StaticTextControlViewModel offlineTestFileViewModel;

        public OfflineTestSetupLogicManager(GenericApplicationViewViewModel viewViewModel, DtmUiViewModel uiViewModel)
            : base(viewViewModel, uiViewModel)
        {
            // First throws InvalidOperationException if no control has the tag. A control of the
            // wrong type becomes null through as, and the following dereference then throws
            // NullReferenceException.
            testParametersViewModel = viewViewModel.Controls!.Where(c => c.Tag == "offlineTestParameters").First() as OfflineTestParametersControl.OfflineTestParametersViewModel;
            testParametersViewModel!.PropertyChanged += SelectedParametersChanged;

            testTemplateViewModel = viewViewModel.Controls!.Where(c => c.Tag == "offlineTestTemplate").First() as ComboBoxControlViewModel;
            testTemplateViewModel!.PropertyChanged += SelectedTemplateChanged;

            browseButtonViewModel = viewViewModel.Controls!.Where(c => c.Tag == "browseTemplate").First() as ButtonControlViewModel;
            browseButtonViewModel!.Clicked += BrowseButtonClicked;

            // The file label gets no handler; it is only written by SelectedParametersChanged.
            offlineTestFileViewModel = viewViewModel.Controls!.Where(c => c.Tag == "offlineTestFile").First() as StaticTextControlViewModel;

            (viewViewModel.Controls!.Where(c => c.Tag == "offlineTestType").First() as ComboBoxControlViewModel)!.PropertyChanged += SelectedTestTypeChanged;
            (viewViewModel.Controls!.Where(c => c.Tag == "offlineTestTemplateFolder").First() as TextControlViewModel)!.PropertyChanged += TemplateDirectoryChanged;
        }

        private void SelectedParametersChanged([System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Not used")] object? sender, PropertyChangedEventArgs e)
        {
            // A test type or template change recomputes the label. It shows the configured file
            // name only when template "3" is selected and that test type's config has a name, and
            // otherwise it is cleared. A readTemplatePath change shows that path instead.
            if (e.PropertyName == "testType" || e.PropertyName == "selectedTemplate")
            {
                string filename = "";

                if (!string.IsNullOrEmpty(testParametersViewModel!.TestType))
                {
                    // TestType holds a number used as an index into TestData, and int.Parse throws
                    // FormatException if it is not an integer.
                    var config = testParametersViewModel.TestData![int.Parse(testParametersViewModel.TestType)];
                    if (testParametersViewModel.SelectedTemplate == "3" && config != null && config.FileName != null)
                    {
                        filename = config.FileName;
                    }
                }
                offlineTestFileViewModel!.Label = filename;
            }
            else
            {
                if (e.PropertyName == "readTemplatePath")
                {
                    offlineTestFileViewModel!.Label = testParametersViewModel!.ReadTemplatePath;
                }
            }
        }

        private void SelectedTestTypeChanged([System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Not used")] object? sender, PropertyChangedEventArgs e)
        {
            // A null PropertyName means all properties changed, so it is handled like a Value
            // change.
            if (e.PropertyName == null || e.PropertyName == "Value")
            {
                var combobox = sender as ComboBoxControlViewModel;
                /*
                ** Note, TestType must be set before any changes to the offline test template combobox
                */
                testParametersViewModel!.TestType = combobox!.Value;
                combobox!.Modified = false;
            }
        }

        private void SelectedTemplateChanged([System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Not used")] object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == null || e.PropertyName == "Value")
            {
                string selectedTemplate = testTemplateViewModel!.Value!;
                testTemplateViewModel!.Modified = false;

                // The browse button is enabled only for templates "3" and "4", and only when the
                // UI view model allows private dialogs.
                if ((selectedTemplate == "3" || selectedTemplate == "4") && uiViewModel.PrivateDialogEnabled)
                {
                    browseButtonViewModel!.Enabled = true;
                }
                else
                {
                    browseButtonViewModel!.Enabled = false;
                }
                testParametersViewModel!.SelectedTemplate = selectedTemplate;
            }
        }

        private void BrowseButtonClicked([System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Not used")] object? sender, ActionControlClickedEventArgs e)
        {
            // Template "3" opens an open-file dialog and "4" a save dialog; any other value does
            // nothing.
            if (testTemplateViewModel!.Value == "3")
            {
                BrowseTemplate();
            }

            if (testTemplateViewModel!.Value == "4")
            {
                BrowseSaveTemplate();
            }
        }

        private void BrowseTemplate()
        {
            System.Windows.Forms.OpenFileDialog fileDialog = new System.Windows.Forms.OpenFileDialog();
            fileDialog.FileName = "";
            fileDialog.FilterIndex = 1;
            // The filter lists <TestKey>Test*.txt files first, then all files, and FilterIndex 1
            // selects that first pair. For TestKey "Abc" the filter reads "AbcTest
            // files|AbcTest*.txt|All files|*.*".
            fileDialog.Filter = testParametersViewModel!.TestKey + "Test files|" + testParametersViewModel!.TestKey + "Test*.txt|All files|*.*";
            fileDialog.RestoreDirectory = true;
            // TemplateFolder must not be null here; an empty folder leaves the dialog's default
            // starting directory.
            if (testParametersViewModel.TemplateFolder!.Length > 0)
            {
                fileDialog.InitialDirectory = testParametersViewModel.TemplateFolder;
            }
            if (fileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Cancelling leaves ReadTemplatePath unchanged.
                testParametersViewModel!.ReadTemplatePath = fileDialog.FileName;
            }
        }

        private void BrowseSaveTemplate()
        {
            System.Windows.Forms.SaveFileDialog fileDialog = new System.Windows.Forms.SaveFileDialog();
            fileDialog.FileName = "";
            fileDialog.FilterIndex = 1;
            fileDialog.Filter = testParametersViewModel!.TestKey + "Test files|" + testParametersViewModel!.TestKey + "Test*.txt|All files|*.*";
            fileDialog.RestoreDirectory = true;
            if (testParametersViewModel.TemplateFolder!.Length > 0)
            {
                fileDialog.InitialDirectory = testParametersViewModel.TemplateFolder;
            }
            if (fileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string filename = fileDialog.FileName;
                // The check covers the whole path, folders included. A path lacking <TestKey>Test
                // gets the prefix <TestKey>Test_ on its last backslash-separated part, so for
                // TestKey "Abc", C:\data\run.txt becomes C:\data\AbcTest_run.txt.
                if (!filename.Contains(testParametersViewModel!.TestKey + "Test"))
                {
                    string[] fileComponents = filename.Split('\\');
                    fileComponents[fileComponents.Length - 1] = testParametersViewModel!.TestKey + "Test_" + fileComponents[fileComponents.Length - 1];
                    filename = string.Join("\\", fileComponents);
                }
                testParametersViewModel!.WriteTemplatePath = filename;
            }
        }

        private void TemplateDirectoryChanged([System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Not used")] object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == null || e.PropertyName == "Value")
            {
                // The value is copied only when the sender is a text control with a non-null
                // value, so a null value leaves TemplateFolder as it was.
                TextControlViewModel textBox = sender as TextControlViewModel;
                if (textBox is not null && textBox.Value is not null)
                {
                    testParametersViewModel!.TemplateFolder = textBox.Value;
                }
            }
        }
    }
}
