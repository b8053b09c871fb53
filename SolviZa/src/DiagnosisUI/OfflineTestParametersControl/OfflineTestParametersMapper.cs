/*
 * Builds the view model for the offline test parameter control and keeps it updated from control
 * data. CreateViewModel fills one OfflineTestConfiguration for each test type: multipoint,
 * deadband, signature and partial stroke. Each one gets parameter names and default values split
 * from semicolon-separated layout attributes, and its executed values and key figures start empty.
 * MapControlData routes each data item by its tag. The control's own tag sets read-only.
 * Executed-parameter and key-figure tags update a copy of the matching configuration and publish
 * it through TestConfiguration. The slots in TestData are indexed by the integer value of each
 * OfflineTestType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolviZa.Common;
using SolviZa.DtmIntegration;
using SolviZa.DtmIntegration.Mapping;
using SolviZa.DtmIntegration.XmlEntities;

namespace SolviZa.DiagnosisUI.OfflineTestParametersControl
{
    /// <summary>
    /// Mapper class used by OfflineTestParametersInfo for OfflineTestParametersViewModel mapping.
    /// </summary>
    class OfflineTestParametersMapper : ViewModelControlMapper<OfflineTestParametersInfo,
                                                               ControlDataInfo,
                                                               OfflineTestParametersViewModel>
    {
        /// <summary>
        /// Storing TextResources passed to the created view models.
        /// </summary>
        TextResources TextResources;

        /// <summary>
        /// Constructs the mapper.
        /// </summary>
        internal OfflineTestParametersMapper(TextResources tr)
        {
            TextResources = tr;
        }

        /// <summary>
        /// Create view model and its sub view models by mapping all the layout attributes
        /// required by the view model from the given layout description.
        /// </summary>
        public override OfflineTestParametersViewModel CreateViewModel(OfflineTestParametersInfo layoutInfo)
        {
            // The TextResources given to the constructor is passed to every view model created
            // here.
            OfflineTestParametersViewModel viewModel = new OfflineTestParametersViewModel(TextResources);
            // Parameter names are split on this delimiter, and the default values use the same
            // character passed directly.
            string delimiter = ";";
            // Common layout attributes are mapped before the four test slots are filled.
            MapLayoutAttributes(viewModel, layoutInfo);

            // StringSplitOptions.None keeps empty entries, so "a;;b" yields three names with an
            // empty one in the middle, and every name keeps its position. MultipointParams must
            // not be null, because Split is called on it directly.
            viewModel.TestData[(int)SharedEnums.OfflineTestType.Multipoint] = new OfflineTestConfiguration { TestType = (int)SharedEnums.OfflineTestType.Multipoint,
                                                                                                          ParamNames = layoutInfo.MultipointParams.Split(new string[] { delimiter }, StringSplitOptions.None).ToList<string>(),
                                                                                                          DefaultValues = Conversion.DelimitedStringToDoubleList(layoutInfo.MultipointDefaults,
                                                                                                                                                                 ";"),
                                                                                                          ExecutedValues = null,
                                                                                                          KeyFigureNames = null,
                                                                                                          KeyFigureValues = null};
            // The deadband, signature and partial stroke slots below are filled the same way. Each
            // slot stores its own TestType, so a configuration still identifies its test after it
            // is copied out.
            viewModel.TestData[(int)SharedEnums.OfflineTestType.ValveDeadband] = new OfflineTestConfiguration { TestType = (int)SharedEnums.OfflineTestType.ValveDeadband,
                                                                                                        ParamNames = layoutInfo.DeadbandParams.Split(new string[] { delimiter }, StringSplitOptions.None).ToList<string>(),
                                                                                                        DefaultValues = Conversion.DelimitedStringToDoubleList(layoutInfo.DeadbandDefaults,
                                                                                                                                                               ";"),
                                                                                                        ExecutedValues = null,
                                                                                                        KeyFigureNames = null,
                                                                                                        KeyFigureValues = null};
            viewModel.TestData[(int)SharedEnums.OfflineTestType.ValveSignature] = new OfflineTestConfiguration { TestType = (int)SharedEnums.OfflineTestType.ValveSignature,
                                                                                                         ParamNames = layoutInfo.SignatureParams.Split(new string[] { delimiter }, StringSplitOptions.None).ToList<string>(),
                                                                                                         DefaultValues = Conversion.DelimitedStringToDoubleList(layoutInfo.SignatureDefaults,
                                                                                                                                                                ";"),
                                                                                                         ExecutedValues = null,
                                                                                                         KeyFigureNames = null,
                                                                                                         KeyFigureValues = null};
            // The partial stroke slot reads the Pst attributes.
            viewModel.TestData[(int)SharedEnums.OfflineTestType.PartialStroke] = new OfflineTestConfiguration { TestType = (int)SharedEnums.OfflineTestType.PartialStroke,
                                                                                                   ParamNames = layoutInfo.PstParams.Split(new string[] { delimiter }, StringSplitOptions.None).ToList<string>(),
                                                                                                   DefaultValues = Conversion.DelimitedStringToDoubleList(layoutInfo.PstDefaults,
                                                                                                                                                          ";"),
                                                                                                   ExecutedValues = null,
                                                                                                   KeyFigureNames = null,
                                                                                                   KeyFigureValues = null};
            return viewModel;
        }

        /// <summary>
        /// Update the given view model with data from the given control data.
        /// </summary>
        public override void MapControlData(ControlDataInfo controlDataInfo, OfflineTestParametersViewModel controlViewModel)
        {
            // The control's own tag carries only the enabled state; its value is not parsed.
            if (controlDataInfo.Tag == "offlineTestParameters")
            {
                // A disabled control makes the whole parameter view read-only.
                controlViewModel.ReadOnly = !controlDataInfo.Enabled;
            }
            else if (controlDataInfo.Value.Length > 0)
            {
                // Reached only when Value is non-empty. It stays null for any tag other than the
                // eight checked below, and such data is then ignored.
                OfflineTestConfiguration offlineTestConfiguration = null;
                // Each pair of tags, one for executed parameters and one for key figures, targets
                // the same test slot. Tags are matched exactly and case-sensitively.
                if (controlDataInfo.Tag == "testExecutedMultipointParams" || controlDataInfo.Tag == "testKeyFiguresMultipoint")
                {
                    offlineTestConfiguration = controlViewModel.TestData[(int)SharedEnums.OfflineTestType.Multipoint];
                }
                else if (controlDataInfo.Tag == "testExecutedDeadbandParams" || controlDataInfo.Tag == "testKeyFiguresDeadband")
                {
                    offlineTestConfiguration = controlViewModel.TestData[(int)SharedEnums.OfflineTestType.ValveDeadband];
                }
                else if (controlDataInfo.Tag == "testExecutedSignatureParams" || controlDataInfo.Tag == "testKeyFiguresSignature")
                {
                    offlineTestConfiguration = controlViewModel.TestData[(int)SharedEnums.OfflineTestType.ValveSignature];
                }
                else if (controlDataInfo.Tag == "testExecutedPstParams" || controlDataInfo.Tag == "testKeyFiguresPst")
                {
                    offlineTestConfiguration = controlViewModel.TestData[(int)SharedEnums.OfflineTestType.PartialStroke];
                }

                if (offlineTestConfiguration != null)
                {
                    // The stored slot is cloned, and only the clone's properties are reassigned,
                    // so the slot in TestData keeps what CreateViewModel put there. Each update
                    // therefore starts from that slot.
                    OfflineTestConfiguration newTestConfiguration = (OfflineTestConfiguration)offlineTestConfiguration.Clone();
                    // Both kinds of tag carry a semicolon-separated list of numbers in Value.
                    List<double> valueList = Conversion.DelimitedStringToDoubleList(controlDataInfo.Value, ";");
                    // The "testExec" prefix separates the executed-parameter tags from the
                    // key-figure tags.
                    if (controlDataInfo.Tag.StartsWith("testExec"))
                    {
                        newTestConfiguration.ExecutedValues = valueList;
                    }
                    else
                    {
                        // Key figure names come from the semicolon-separated Label, with empty
                        // entries kept so that each name stays at its position. Label must not be
                        // null for key-figure tags.
                        newTestConfiguration.KeyFigureNames = controlDataInfo.Label.Split(new string[] { ";" }, StringSplitOptions.None).ToList();
                        newTestConfiguration.KeyFigureValues = valueList;
                        newTestConfiguration.Unit = controlDataInfo.Unit;
                    }
                    // The whole configuration is replaced in one assignment, so its setter
                    // receives a new object on every update.
                    controlViewModel.TestConfiguration = newTestConfiguration;
                }
            }
        }
    }
}
