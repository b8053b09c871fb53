/*
 * Builds SignalModificationViewModel objects from layout XML and then fills them from control data
 * entries. CreateViewModel copies the layout attributes, the optional size and label-line
 * overrides, and the validator. MapControlData then routes each data entry by its tag. An entry
 * carrying the view model's own tag holds the curve data, and two other tags hold curve settings.
 */
using System;
using System.Collections.Generic;
using SolviZa.Common;
using SolviZa.DtmIntegration.Mapping;
using SolviZa.DtmIntegration.XmlEntities;
using SydaRio.DtmManager.DtmUi.ViewModel;

namespace SolviZa.ParameterizeUI.SignalModificationControl
{
    class SignalModificationMapper : ParameterControlDataMapper<SignalModificationInfo, ControlDataInfo, SignalModificationViewModel>
    {
        public override SignalModificationViewModel CreateViewModel(SignalModificationInfo layoutInfo)
        {
            SignalModificationViewModel viewModel = new SignalModificationViewModel();
            MapLayoutAttributes(viewModel, layoutInfo);
            viewModel.AutoSize = layoutInfo.AutoSize;
            viewModel.StringLength = layoutInfo.StringLength;
            // Size and label-line values are applied only when the layout includes those override
            // elements; otherwise the view model keeps its defaults.
            if (layoutInfo.OverwriteSize != null)
            {
                viewModel.ControlHeight = layoutInfo.OverwriteSize.ControlHeight;
                viewModel.ControlWidth = layoutInfo.OverwriteSize.ControlWidth;
            }
            if (layoutInfo.OverwriteLabelLines != null)
            {
                viewModel.LabelLines = layoutInfo.OverwriteLabelLines.LabelLines;
            }
            viewModel.Validator = CreateValidator(layoutInfo.Validator);
            return viewModel;
        }

        public override void MapControlData(ControlDataInfo controlDataInfo, SignalModificationViewModel controlViewModel)
        {
            // An entry with an empty value changes nothing, whatever its tag.
            if (controlDataInfo.Value.Length > 0)
            {
                List<float> data = null;
                if (controlDataInfo.Tag.Equals(controlViewModel.Tag))
                {
                    data = Common.Conversion.DelimitedStringToFloatList(controlDataInfo.Value.Replace(";;", ";"), ";");
                    // NaN entries are dropped from the end until a number is found, so 1, 2, NaN,
                    // NaN becomes 1, 2, while a NaN between numbers stays.
                    for (int index = data.Count - 1; index >= 0; index--)
                    {
                        if (!float.IsNaN(data[index]))
                            break;
                        data.RemoveAt(index);
                    }
                    controlViewModel.CurveValues = data;
                    base.MapControlData(controlDataInfo, controlViewModel);
                    if (controlDataInfo.StringLengthSpecified)
                        controlViewModel.StringLength = controlDataInfo.StringLength;
                    // A validator from the data replaces the layout's validator only when one is
                    // created; a null result keeps the existing validator.
                    IValidator controlValidator = CreateValidator(controlDataInfo.Validator);
                    if (controlValidator != null)
                        controlViewModel.Validator = controlValidator;
                }
                else
                {
                    if (controlDataInfo.Tag.Equals("characterizationType"))
                    {
                        // The integer text is cast straight to the enum, and int.Parse throws for
                        // non-integer text.
                        controlViewModel.CharactType = (SignalModificationViewModel.CharacterizationType)int.Parse(controlDataInfo.Value);
                        return;
                    }
                    double doubleValue;
                    if (controlDataInfo.Tag.Equals("shapeFactor"))
                    {
                        // ShapeFactor is left unchanged when the text does not parse, and entries
                        // with any other tag are ignored.
                        if (Common.Conversion.ParseFloat(controlDataInfo.Value, out doubleValue))
                            controlViewModel.ShapeFactor = doubleValue;
                    }

                }
            }
        }

        protected override void MapLayoutAttributes(SignalModificationViewModel controlViewModel, SignalModificationInfo layoutInfo)
        {
            controlViewModel.Columns = layoutInfo.columns;
            base.MapLayoutAttributes(controlViewModel, layoutInfo);
            controlViewModel.XLabel = layoutInfo.XLabel;
            controlViewModel.YLabel = layoutInfo.YLabel;
        }
    }

}
