/*
 * Holds the state of an offline test parameter control and fills it from layout and runtime
 * control data. CreateViewModel seeds TestData with one entry per test type (multipoint, deadband,
 * signature and PST), taking parameter names and default values from ";"-separated layout strings.
 * MapControlData then routes each incoming control by its tag. Test type and template go to plain
 * properties, the parameters control sets read-only mode, and "localized" tags fill a text table.
 * Executed-value and key-figure tags are merged into a clone of the matching TestData entry and
 * stored back through TestConfiguration, which relies on the four seeded entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Xml;

using SydaRio.DtmManager.DtmUi.ViewModel;
using SydaRio.DtmManager.DtmUi.WinFormsControls;

using SolviZa.Common;
using SolviZa.DtmIntegration;
using SolviZa.DtmIntegration.Mapping;
using SolviZa.DtmIntegration.XmlEntities;
using SolviZa.DtmIntegrationFacets;

namespace SolviZa.ObserveUI.OfflineTestParametersControl
{
    public class OfflineTestParametersViewModel : MimelixControlViewModel
    {
        /// <summary>
        /// A plain field accessor with no change notification, unlike the other properties.
        /// </summary>
        internal ObserveDtmController DtmController
        {
            get { return _dtmController; }
            set { _dtmController = value; }
        }

        public String Template
        {
            get { return _template; }
            set { SetProperty<String>(ref _template, value, PropertyNames.Template); }
        }

        public Boolean BrowseButtonClicked
        {
            get { return _browseButtonClicked; }
            set { SetProperty<Boolean>(ref _browseButtonClicked, value, PropertyNames.BrowseButtonClicked); }
        }

        public String TemplateFolder
        {
            get { return _templateFolder; }
            set { SetProperty<String>(ref _templateFolder, value, PropertyNames.TemplateFolder); }
        }

        public String TestType
        {
            get { return _testType; }
            set { SetProperty<String>(ref _testType, value, PropertyNames.TestType); }
        }

        public String TestKey
        {
            get
            {
                // Requires TestType to hold an integer string, since Int32.Parse throws on
                // anything else. A number outside the four test types maps to an empty key.
                switch(Int32.Parse(_testType)) {
                    case (ushort)nDtmTestType.nDtmTestTypeMultipoint :
                        return "Multipoint";
                    case (ushort)nDtmTestType.nDtmTestTypeSignature :
                        return "Signature";
                    case (ushort)nDtmTestType.nDtmTestTypeDeadbandTest :
                        return "Deadband";
                    case (ushort)nDtmTestType.nDtmTestTypePst :
                        return "Pst";
                    default :
                        return "";
                }
            }
        }

        public Boolean ResultsMode
        {
        	// True when the control is read-only, which MapControlData derives from the
        	// offlineTestParameters control's Enabled flag.
        	get { return ReadOnly; } 
        }

        /// <summary>
        /// Keyed by the nDtmTestType value as an int; CreateViewModel fills all four test types.
        /// </summary>
        public Dictionary<Int32, OfflineTestConfiguration> TestData
        {
            get { return _testData; }
        }

        public OfflineTestConfiguration TestConfiguration
        {
            set
            {
                // The entry for value.TestType must already exist, or the indexer throws
                // KeyNotFoundException. The entry is replaced and a testConfiguration change
                // raised only when the stored entry's Equals reports a difference.
                if (_testData[value.TestType].Equals(value) == false) {
                    _testData[value.TestType] = value;
                    InvokePropertyChanged(PropertyNames.TestConfiguration);
                }
            }
        }

        public String Parameters
        {
            get { return _parameters; }
            set { SetProperty<String>(ref _parameters, value, PropertyNames.Parameters); }
        }

        /// <summary>
        /// Stores the text of a "localized..." tag; GetLocalized returns it, or the tag itself when none came.
        /// </summary>
        public void AddLocalized(String tag, String text)
        {
            // Indexer assignment, so a repeated tag overwrites the earlier text instead of
            // throwing.
            _localized[tag] = text;
        }

        public String GetLocalized(String tag)
        {
            String text;
            return _localized.TryGetValue(tag, out text) ? text : tag;
        }

        /// <summary>
        /// These lowercase names differ from the C# property names, so listeners must compare
        /// against these strings.
        /// </summary>
        public static class PropertyNames
        {
            public const String TestType = "testType";
            public const String Template = "template";
            public const String BrowseButtonClicked = "browseButtonClicked";
            public const String TemplateFolder = "templateFolder";
            public const String Parameters = "parameters";
            public const String TestConfiguration = "testConfiguration";

        }

        private String _template = "";
        /// <summary>
        /// Default until template data arrives.
        /// </summary>
        private String _templateFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        private String _testType = "";
        private Boolean _browseButtonClicked = false;
        private String _parameters = "";
        private Dictionary<int, OfflineTestConfiguration> _testData = new Dictionary<int, OfflineTestConfiguration>();
        private ObserveDtmController _dtmController;
        private Dictionary<String, String> _localized = new Dictionary<String, String>();
    }

    class OfflineTestParametersMapper : ViewModelControlMapper<OfflineTestParametersInfo, ControlDataInfo, OfflineTestParametersViewModel>
    {
        public override OfflineTestParametersViewModel CreateViewModel(OfflineTestParametersInfo layoutInfo)
        {
            // One separator serves both parameter names and default values. Split with
            // StringSplitOptions.None keeps empty entries, so "a;;b" yields three names and an
            // empty layout string yields a single empty name.
            const String MULTIPOINT_DELIMITER = ";";

            OfflineTestParametersViewModel controlViewModel = new OfflineTestParametersViewModel();

            MapLayoutAttributes(controlViewModel, layoutInfo);
            var listMulti = layoutInfo.MultipointParams.Split(new string[] { MULTIPOINT_DELIMITER }, StringSplitOptions.None);
           // Executed values and key figures start null and are filled later by MapControlData for
           // tags such as testExecutedMultipointParams.
           controlViewModel.TestData[(ushort)nDtmTestType.nDtmTestTypeMultipoint] = new OfflineTestConfiguration() { TestType = (ushort)nDtmTestType.nDtmTestTypeMultipoint,
               ParamNames = listMulti.ToList(),
               DefaultValues = Conversion.DelimitedStringToFloatList(layoutInfo.MultipointDefaults, MULTIPOINT_DELIMITER),
               ExecutedValues = null,
               KeyFigureNames = null,
               KeyFigureValues = null
           };
            var listDeadband = layoutInfo.DeadbandParams.Split(new string[] { MULTIPOINT_DELIMITER }, StringSplitOptions.None);
           controlViewModel.TestData[(ushort)nDtmTestType.nDtmTestTypeDeadbandTest] = new OfflineTestConfiguration()
           {
               TestType = (ushort)nDtmTestType.nDtmTestTypeDeadbandTest,
               ParamNames = listDeadband.ToList(),
               DefaultValues = Conversion.DelimitedStringToFloatList(layoutInfo.DeadbandDefaults, MULTIPOINT_DELIMITER),
               ExecutedValues = null,
               KeyFigureNames = null,
               KeyFigureValues = null
           };
            var listSignature = layoutInfo.SignatureParams.Split(new string[] { MULTIPOINT_DELIMITER }, StringSplitOptions.None);
           controlViewModel.TestData[(ushort)nDtmTestType.nDtmTestTypeSignature] = new OfflineTestConfiguration()
           {
               TestType = (ushort)nDtmTestType.nDtmTestTypeSignature,
               ParamNames = listSignature.ToList(),
               DefaultValues = Conversion.DelimitedStringToFloatList(layoutInfo.SignatureDefaults, MULTIPOINT_DELIMITER),
               ExecutedValues = null,
               KeyFigureNames = null,
               KeyFigureValues = null
           };
            var listPst = layoutInfo.PstParams.Split(new string[] { MULTIPOINT_DELIMITER }, StringSplitOptions.None);
           controlViewModel.TestData[(ushort)nDtmTestType.nDtmTestTypePst] = new OfflineTestConfiguration()
           {
               TestType = (ushort)nDtmTestType.nDtmTestTypePst,
               ParamNames = listPst.ToList(),
               DefaultValues = Conversion.DelimitedStringToFloatList(layoutInfo.PstDefaults, MULTIPOINT_DELIMITER),
               ExecutedValues = null,
               KeyFigureNames = null,
               KeyFigureValues = null
           };
            // Each of the four test types now has an entry, which TestConfiguration and
            // MapControlData index without checks.
            return controlViewModel;
        }

        public override void MapControlData(ControlDataInfo controlDataInfo, OfflineTestParametersViewModel controlViewModel)
        {
            switch (controlDataInfo.Tag)
            {
                case "offlineTestType":
                    controlViewModel.TestType = controlDataInfo.Value;
                    break;
                case "offlineTestTemplate":
                    controlViewModel.Template = controlDataInfo.Value;
                    // Without attributes the folder keeps its previous value; with attributes but
                    // no templateFolder among them, it becomes an empty string.
                    if (controlDataInfo.XAttributes != null)
                    {
                        int idx = Array.FindIndex(controlDataInfo.XAttributes, (XmlAttribute w) => { return w.Name.Equals("templateFolder"); });
                        controlViewModel.TemplateFolder = (idx >= 0 ? controlDataInfo.XAttributes[idx].Value : "");
                    }
                    break;
                case "offlineTestParameters":
                    // Enabled is inverted: a disabled offlineTestParameters control makes the view
                    // model read-only.
                    controlViewModel.ReadOnly = !controlDataInfo.Enabled;
                    break;
                case "browseButtonClicked":
                    // Only the exact text "1" counts as clicked; "true" or "" set it to false.
                    controlViewModel.BrowseButtonClicked = (controlDataInfo.Value == "1");
                    break;
                default:
                    // Localized texts come from the Label, not the Value, and are stored even when
                    // the value is empty.
                    if (controlDataInfo.Tag.StartsWith("localized"))
                    {
                        controlViewModel.AddLocalized(controlDataInfo.Tag, controlDataInfo.Label);
                    }
                    else if (controlDataInfo.Value.Length > 0)
                    {
                        OfflineTestConfiguration tests = null;
                        if ((controlDataInfo.Tag == "testExecutedMultipointParams") || (controlDataInfo.Tag == "testKeyFiguresMultipoint"))
                        {
                            tests = controlViewModel.TestData[(ushort)nDtmTestType.nDtmTestTypeMultipoint];
                        }
                        else if ((controlDataInfo.Tag == "testExecutedDeadbandParams") || (controlDataInfo.Tag == "testKeyFiguresDeadband"))
                        {
                            tests = controlViewModel.TestData[(ushort)nDtmTestType.nDtmTestTypeDeadbandTest];
                        }
                        else if ((controlDataInfo.Tag == "testExecutedSignatureParams") || (controlDataInfo.Tag == "testKeyFiguresSignature"))
                        {
                            tests = controlViewModel.TestData[(ushort)nDtmTestType.nDtmTestTypeSignature];
                        }
                        else if ((controlDataInfo.Tag == "testExecutedPstParams") || (controlDataInfo.Tag == "testKeyFiguresPst"))
                        {
                            tests = controlViewModel.TestData[(ushort)nDtmTestType.nDtmTestTypePst];
                        }
                        if (tests != null)
                        {
                            // The change is built on a clone and handed to TestConfiguration,
                            // which compares it with the stored entry before swapping it in and
                            // raising the change.
                            OfflineTestConfiguration current = (OfflineTestConfiguration)tests.Clone();
                            var values = Conversion.DelimitedStringToFloatList(controlDataInfo.Value, ";");
                            // Tags starting with "testExec" set executed values, while the
                            // testKeyFigures tags set names from the Label, plus values and unit.
                            // Example: tag testKeyFiguresPst with Label "overshoot;delay" and
                            // Value "1.5;2" gives names ["overshoot", "delay"], with values parsed
                            // from "1.5;2" by Conversion.
                            if (controlDataInfo.Tag.StartsWith("testExec"))
                            {
                                current.ExecutedValues = values;
                            }
                            else
                            {
                                current.KeyFigureNames = controlDataInfo.Label.Split(new string[] { ";" }, StringSplitOptions.None).ToList();
                                current.KeyFigureValues = values;
                                current.Unit = controlDataInfo.Unit;
                            }
                            controlViewModel.TestConfiguration = current;
                        }
                    }
                    break;
            }
        }
    }
}
