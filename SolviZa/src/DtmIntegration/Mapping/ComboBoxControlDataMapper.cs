/*
 * Builds combo box view models from the layout, with optional width and label-line overrides and a
 * list of choices. The choices are replaced whenever control data carries a new collection.
 */
namespace SolviZa.DtmIntegration.Mapping
{
    using System;
    using System.Collections.Generic;

    using SolviZa.DtmIntegration.XmlEntities;
    using SolviZa.Theme;

    using SydaRio.DtmManager.DtmUi.ViewModel;

    internal class ComboBoxControlDataMapper : ParameterControlDataMapper<FdtComboBoxControlInfo, ControlDataInfo, ComboBoxControlViewModel>
    {
        public override ComboBoxControlViewModel CreateViewModel(FdtComboBoxControlInfo fdtComboBoxControlInfo)
        {
            var viewModel = new ComboBoxControlViewModel();
            MapLayoutAttributes(viewModel, fdtComboBoxControlInfo);

            if (fdtComboBoxControlInfo.OverwriteSize != null)
            {
                // The overridden width is divided by the theme scale factor and rounded up. For
                // example, width 150 with factor 1.25 gives 120, and width 100 with factor 1.5
                // gives 66.67, which rounds up to 67.
                var scale_factor = Theme.Constants.ScaleFactor();
                viewModel.ControlWidth = (int)Math.Ceiling(fdtComboBoxControlInfo.OverwriteSize.ControlWidth / scale_factor);
            }

            if (fdtComboBoxControlInfo.OverwriteLabelLines != null)
            {
                viewModel.LabelLines = fdtComboBoxControlInfo.OverwriteLabelLines.LabelLines;
            }

            List<ChoiceViewModel>? choiceModels = CreateChoices(fdtComboBoxControlInfo.ChoiceCollection);
            // With no choice collection in the layout, SetChoices is not called and the view model
            // keeps its own choices.
            if (choiceModels != null)
            {
                viewModel.SetChoices(choiceModels);
            }
            return viewModel;
        }

        public override void MapControlData(ControlDataInfo controlDataInfo, ComboBoxControlViewModel viewModel)
        {
            base.MapControlData(controlDataInfo, viewModel);
            // Choices are replaced only when the control data has a collection; an empty
            // collection replaces them with an empty list.
            List<ChoiceViewModel>? choiceModels = CreateChoices(controlDataInfo.ChoiceCollection);
            if (choiceModels != null)
            {
                viewModel.SetChoices(choiceModels);
            }
        }

        /// <summary>
        /// Returning null for a missing collection lets callers skip SetChoices, while an empty
        /// collection yields an empty list.
        /// </summary>
        private static List<ChoiceViewModel>? CreateChoices(ChoiceCollectionInfo? choiceCollectionInfo)
        {
            if (choiceCollectionInfo == null)
            {
                return null;
            }

            List<ChoiceViewModel>? choices = new List<ChoiceViewModel>();
            foreach (var choiceInfo in choiceCollectionInfo.Choices)
            {
                var choiceViewModel = new ChoiceViewModel
                {
                    Caption = choiceInfo.Caption,
                    Tag = choiceInfo.Tag
                };
                choices.Add(choiceViewModel);
            }

            return choices;
        }
    }
}
