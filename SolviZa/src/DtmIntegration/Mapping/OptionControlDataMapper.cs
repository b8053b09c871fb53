/*
 * Turns an option control's layout entry into a view model: shared layout attributes first, then
 * an optional label-line override, then a list of choices built from the choice collection, with
 * caption and tag copied for each item.
 */
using SolviZa.DtmIntegration.XmlEntities;
using SydaRio.DtmManager.DtmUi.ViewModel;
using System.Collections.Generic;

namespace SolviZa.DtmIntegration.Mapping
{
    class OptionControlDataMapper : ParameterControlDataMapper<FdtOptionControlInfo, ControlDataInfo, OptionControlViewModel>
    {
        public override OptionControlViewModel CreateViewModel(FdtOptionControlInfo fdtOptionControlInfo)
        {
            var viewModel = new OptionControlViewModel();
            MapLayoutAttributes(viewModel, fdtOptionControlInfo);

            if (fdtOptionControlInfo.OverwriteLabelLines != null)
            {
                viewModel.LabelLines = fdtOptionControlInfo.OverwriteLabelLines.LabelLines;
            }

            var choices = CreateChoices(fdtOptionControlInfo.ChoiceCollection);
            // A missing choice collection yields null, so SetChoices is not called at all; a
            // collection that is present but empty still calls SetChoices, with an empty list.
            if (choices != null)
            {
                viewModel.SetChoices(choices);
            }

            return viewModel;
        }

        private static List<ChoiceViewModel> CreateChoices(ChoiceCollectionInfo choiceCollectionInfo)
        {
            if (choiceCollectionInfo == null)
            {
                return null;
            }

            var result = new List<ChoiceViewModel>();
            foreach (var choice in choiceCollectionInfo.Choices)
            {
                var choiceViewModel = new ChoiceViewModel
                {
                    Caption = choice.Caption,
                    Tag = choice.Tag,
                };
                result.Add(choiceViewModel);
            }

            return result;
        }
    }
}
