/*
 * Builds the view model for a bit-enumerated parameter control from its layout, with one entry per
 * bit enumerator, and later updates it from control data.
 */
namespace SolviZa.DtmIntegration.Mapping
{
    using System.Collections.Generic;

    using SolviZa.DtmIntegration.XmlEntities;

    using SydaRio.DtmManager.DtmUi.ViewModel;

    internal class BitEnumeratedControlDataMapper : ParameterControlDataMapper<FdtBitEnumeratedControlInfo, ControlDataInfo, BitEnumeratedControlViewModel>
    {
        public override BitEnumeratedControlViewModel CreateViewModel(FdtBitEnumeratedControlInfo fdtBitEnumeratedControlInfo)
        {
            BitEnumeratedControlViewModel viewModel = new BitEnumeratedControlViewModel();
            MapLayoutAttributes(viewModel, fdtBitEnumeratedControlInfo);
            // The label line count is taken from the layout only when an override is present;
            // otherwise the value left after MapLayoutAttributes stays.
            if (fdtBitEnumeratedControlInfo.OverwriteLabelLines != null)
            {
                viewModel.LabelLines = fdtBitEnumeratedControlInfo.OverwriteLabelLines.LabelLines;
            }
            viewModel.Validator = CreateValidator(fdtBitEnumeratedControlInfo.Validator);

            // BitEnumerators is taken as non-null here, and a layout without it throws
            // NullReferenceException. The list is presized to the array length.
            List<BitEnumeratorViewModel>? bitEnumeratorViewModels = new List<BitEnumeratorViewModel>(fdtBitEnumeratedControlInfo.BitEnumeratorList.BitEnumerators!.Length);
            foreach (BitEnumeratorInfo bitEnumeratorInfo in fdtBitEnumeratedControlInfo.BitEnumeratorList.BitEnumerators!)
            {
                var bitEnumeratorViewModel = new BitEnumeratorViewModel
                {
                    Label = bitEnumeratorInfo.Label,
                    Tooltip = bitEnumeratorInfo.Tooltip,
                    Value = (long)bitEnumeratorInfo.Value
                };
                bitEnumeratorViewModels.Add(bitEnumeratorViewModel);
            }

            // The entries are handed over in one call once the list is complete, in layout order.
            viewModel.SetBitEnumerators(bitEnumeratorViewModels);

            return viewModel;
        }

        public override void MapControlData(ControlDataInfo controlDataInfo, BitEnumeratedControlViewModel viewModel)
        {
            base.MapControlData(controlDataInfo, viewModel);
            // A flag absent from the control data leaves the previous SemanticError unchanged.
            if (controlDataInfo.InconsistentFlag != null)
            {
                viewModel.SemanticError = controlDataInfo.InconsistentFlag;
            }

            IValidator? validator = CreateValidator(controlDataInfo.Validator);
            // The validator from the layout is kept unless the control data supplies one that
            // CreateValidator turns into a non-null validator.
            if (validator is not null)
            {
                viewModel.Validator = validator;
            }
        }
    }
}
