/*
 * Holds the state that the offline test parameter grid reads and writes: test type, selected
 * template, template paths and folder, and one OfflineTestConfiguration per test type keyed by
 * int. Each settable property hands a PropertyNames constant to SetProperty, and the grid's
 * UpdateProperty compares that name to decide whether to read or write a file or rebuild. TestKey
 * maps the numeric TestType to the prefix of the default template file name, and the grid writes
 * its joined values into Value.
 */
using System;
using System.Collections.Generic;

using SydaRio.DtmManager.DtmUi.ViewModel;
using System.ComponentModel;

namespace SolviZa.DiagnosisUI.OfflineTestParametersControl
{
    /// <summary>
    /// View model component for fdtString data type boards.
    /// </summary>
    internal class OfflineTestParametersViewModel : TypedParameterControlViewModel<string>
    {
        internal OfflineTestParametersViewModel(DtmIntegration.TextResources tr)
        {
            // The grid uses these resources for headers and error texts, so they must be set
            // before the view is attached.
            this.TextResources = tr;
        }

        public override void ApplyValueFromString(string value)
        {
            // Stores the string as it is, with no parsing, and always reports it as valid.
            Value = value;
            Valid = true;
            ValidatorError = string.Empty;
        }

        public override string ConvertValueToString()
        {
            return Value;
        }

        private string _selectedTemplate = "";
        private string _readTemplatePath = "";
        private string _writeTemplatePath = "";
        /// <summary>
        /// Default folder for template files; ReadTemplate appends TestKey + "TestTemplate.txt"
        /// directly to this string.
        /// </summary>
        private string _templateFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        /// <summary>
        /// Empty until set; the grid and TestKey parse it as an int, so it must be numeric before
        /// they read it.
        /// </summary>
        private string _testType = "";
        /// <summary>
        /// Starts empty; reading an entry for a test type that was never added throws
        /// KeyNotFoundException.
        /// </summary>
        private Dictionary<int, OfflineTestConfiguration> _testData = new Dictionary<int, OfflineTestConfiguration>();

        public SolviZa.DtmIntegration.TextResources TextResources;

        public static class PropertyNames
        {
            public const string TestType = "testType";
            public const string SelectedTemplate = "selectedTemplate";
            public const string ReadTemplatePath = "readTemplatePath";
            public const string WriteTemplatePath = "writeTemplatePath";
            public const string TemplateFolder = "templateFolder";
            public const string TestConfiguration = "testConfiguration";
        }

        /// <summary>
        /// The setter raises SelectedTemplate, the name the template listeners are keyed on.
        /// </summary>
        public string SelectedTemplate
        {
            get
            {
                return _selectedTemplate;
            }
            set
            {
                SetProperty(ref _selectedTemplate, value, OfflineTestParametersViewModel.PropertyNames.SelectedTemplate);
            }
        }

        public string ReadTemplatePath
        {
            get
            {
                return _readTemplatePath;
            }
            set
            {
                SetProperty(ref _readTemplatePath, value, OfflineTestParametersViewModel.PropertyNames.ReadTemplatePath);
            }
        }

        public string WriteTemplatePath
        {
            get
            {
                return _writeTemplatePath;
            }
            set
            {
                SetProperty(ref _writeTemplatePath, value, OfflineTestParametersViewModel.PropertyNames.WriteTemplatePath);
            }
        }

        public string TemplateFolder
        {
            get
            {
                return _templateFolder;
            }
            set
            {
                SetProperty(ref _templateFolder, value, OfflineTestParametersViewModel.PropertyNames.TemplateFolder);
            }
        }

        public string TestType
        {
            get
            {
                return _testType;
            }
            set
            {
                SetProperty(ref _testType, value, OfflineTestParametersViewModel.PropertyNames.TestType);
            }
        }

        public string TestKey
        {
            get
            {
                // An empty or non-numeric TestType throws FormatException; an unmatched number
                // gives "", so the default file name becomes just "TestTemplate.txt".
                switch (int.Parse(_testType))
                {
                    case (int)SharedEnums.OfflineTestType.Multipoint:
                        return "Multipoint";
                    case (int)SharedEnums.OfflineTestType.ValveSignature:
                        return "Signature";
                    case (int)SharedEnums.OfflineTestType.ValveDeadband:
                        return "Deadband";
                    case (int)SharedEnums.OfflineTestType.PartialStroke:
                        return "Pst";
                    default:
                        return "";
                }
            }
        }

        public bool ResultsMode
        {
            get
            {
                // Same flag as ReadOnly.
                return ReadOnly;
            }
        }

        public Dictionary<int, OfflineTestConfiguration> TestData
        {
            get
            {
                return _testData;
            }
        }

        public OfflineTestConfiguration TestConfiguration
        {
            set
            {
                // The entry for value.TestType must already exist, because it is read before it is
                // replaced; an equal configuration is ignored and raises no change.
                if (!_testData[value.TestType].Equals(value))
                {
                    _testData[value.TestType] = value;
                    // The grid rebuilds itself on this name.
                    InvokePropertyChanged(OfflineTestParametersViewModel.PropertyNames.TestConfiguration);
                }
            }
        }
    }
}
