/*
 * Maps a packed ASCII control in two steps: CreateViewModel builds it from the layout entry with
 * size, string length, label lines and validator, and MapControlData later applies device data on
 * top of it, after the shared parameter fields.
 */
using SolviZa.DtmIntegration.XmlEntities;
using SolviZa.Theme;
using SydaRio.DtmManager.DtmUi.ViewModel;
using System;

namespace SolviZa.DtmIntegration.Mapping
{
    class PackedAsciiControlDataMapper : ParameterControlDataMapper<FdtPackedAsciiControlInfo, ControlDataInfo, PackedAsciiControlViewModel>
    {
        public override void MapControlData(ControlDataInfo controlDataInfo, PackedAsciiControlViewModel viewModel)
        {
            // first map base
            base.MapControlData(controlDataInfo, viewModel);

            // map additional attributes 
            if (controlDataInfo.StringLengthSpecified)
            {
                // StringLength is overwritten only when the data flags it as specified, so
                // otherwise the layout value set in CreateViewModel stays.
                viewModel.StringLength = controlDataInfo.StringLength;
            }

            var validator = CreateValidator(controlDataInfo.Validator);
            // An absent or unrecognised validator entry gives null, which leaves the validator set
            // at creation in place.
            if (validator != null)
            {
                viewModel.Validator = validator;
            }
        }

        public override PackedAsciiControlViewModel CreateViewModel(FdtPackedAsciiControlInfo layoutInfo)
        {
            var viewModel = new PackedAsciiControlViewModel();
            MapLayoutAttributes(viewModel, layoutInfo);

            viewModel.AutoSize = layoutInfo.AutoSize;
            viewModel.StringLength = layoutInfo.StringLength;

            if (layoutInfo.OverwriteSize != null)
            {
                var scaleFactor = Theme.Constants.ScaleFactor();
                // Override sizes are divided by the theme scale factor and rounded up, so a
                // quotient of 40.2 becomes 41.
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
