/*
 * Creates and updates the view model for a text control: sizing, string length, label lines and
 * validator come from the layout at creation, and later device data can refresh string length and
 * validator after the shared parameter fields.
 */
using SolviZa.DtmIntegration.XmlEntities;
using SolviZa.Theme;
using SydaRio.DtmManager.DtmUi.ViewModel;
using System;

namespace SolviZa.DtmIntegration.Mapping
{
    class TextControlDataMapper : ParameterControlDataMapper<FdtTextControlInfo, ControlDataInfo, TextControlViewModel>
    {

        public override void MapControlData(ControlDataInfo controlDataInfo, TextControlViewModel viewModel)
        {
            // first map base
            base.MapControlData(controlDataInfo, viewModel);

            // map additional attributes 
            if (controlDataInfo.StringLengthSpecified)
            {
                // Applied only when flagged as specified; otherwise the length taken from the
                // layout stays.
                viewModel.StringLength = controlDataInfo.StringLength;
            }

            var validator = CreateValidator(controlDataInfo.Validator);
            // A null result, from a missing or unknown validator type, does not clear the current
            // validator.
            if (validator != null)
            {
                viewModel.Validator = validator;
            }
        }

        public override TextControlViewModel CreateViewModel(FdtTextControlInfo layoutInfo)
        {

            var viewModel = new TextControlViewModel();
            MapLayoutAttributes(viewModel, layoutInfo);

            viewModel.AutoSize = layoutInfo.AutoSize;
            viewModel.StringLength = layoutInfo.StringLength;

            if (layoutInfo.OverwriteSize != null)
            {
                var scaleFactor = Theme.Constants.ScaleFactor();
                // Width and height are divided by the theme scale factor and rounded up, so a
                // quotient of 40.2 is stored as 41.
                viewModel.ControlHeight = (int)Math.Ceiling((layoutInfo.OverwriteSize.ControlHeight / scaleFactor));
                viewModel.ControlWidth = (int)Math.Ceiling((layoutInfo.OverwriteSize.ControlWidth / scaleFactor));
            }

            if (layoutInfo.OverwriteLabelLines != null)
            {
                viewModel.LabelLines = layoutInfo.OverwriteLabelLines.LabelLines;
            }

            viewModel.Validator = CreateValidator(layoutInfo.Validator);

            return viewModel;
        }
    }
}
