/*
 * Maps layout and runtime data for a date-stamp control into a StampViewModel. StampInfo adds two
 * XML attributes, a measurement tag and a paired tag, that let one control listen to data from
 * other tags. CreateViewModel builds the model from layout once. MapControlData then routes each
 * incoming numeric value by its tag to the measurement, paired-limit or own-value properties.
 */
using System;
using SolviZa.Common;
using SolviZa.DtmIntegration.Mapping;
using SolviZa.DtmIntegration.XmlEntities;
using SolviZa.Theme;
using SydaRio.DtmManager.DtmUi.ViewModel;

namespace SolviZa.ParameterizeUI.StampControl
{
    /// <summary>
    /// XML layout entry for the stamp control; both extra attributes are optional.
    /// </summary>
    public class StampInfo : FdtTextControlInfo
    {
        [System.Xml.Serialization.XmlAttribute("measurementTag")]
        public string MeasurementTag { get; set; }

        [System.Xml.Serialization.XmlAttribute("pairedTag")]
        public string PairedTag { get; set; }
    }

    internal class StampMapper : ParameterControlDataMapper<StampInfo, ControlDataInfo, StampViewModel>
    {
        public override StampViewModel CreateViewModel(StampInfo layoutInfo)
        {
            StampViewModel viewModel = new StampViewModel();
            MapLayoutAttributes(viewModel, layoutInfo);

            viewModel.AutoSize = layoutInfo.AutoSize;
            viewModel.StringLength = layoutInfo.StringLength;

            // Layout sizes are divided by the display scale factor and rounded up. For example, a
            // height of 151 with factor 1.25 gives 120.8, which becomes 121.
            if (layoutInfo.OverwriteSize != null)
            {
                float scaleFactor = Constants.ScaleFactor();
                viewModel.ControlHeight = (int) Math.Ceiling(layoutInfo.OverwriteSize.ControlHeight / scaleFactor);
                viewModel.ControlWidth = (int) Math.Ceiling(layoutInfo.OverwriteSize.ControlWidth / scaleFactor);
            }

            if (layoutInfo.OverwriteLabelLines != null)
            {
                viewModel.LabelLines = layoutInfo.OverwriteLabelLines.LabelLines;
            }

            viewModel.Validator = CreateValidator(layoutInfo.Validator);

            return viewModel;
        }

        public override void MapControlData(ControlDataInfo controlDataInfo, StampViewModel controlViewModel)
        {
            double doubleValue;
            // Empty values and values that do not parse as a float are ignored entirely, so no
            // property changes.
            if (controlDataInfo.Value.Length > 0 && Conversion.ParseFloat(controlDataInfo.Value, out doubleValue))
            {
                // Tags are tested in this order, so if the measurement tag equals another tag, the
                // measurement branch wins.
                if (controlDataInfo.Tag.Equals(controlViewModel.MeasurementTag))
                {
                    //Set measurement value here
                    controlViewModel.MeasurementValue = doubleValue;
                    // The stamp is taken at arrival time, and the view model measures limit
                    // offsets in hours from it.
                    controlViewModel.MeasurementStamp = DateTime.Now;
                }
                else if (controlDataInfo.Tag.Equals(controlViewModel.PairedTag))
                {
                    controlViewModel.PairedLimitValue = doubleValue;
                }
                else if (controlDataInfo.Tag.Equals(controlViewModel.Tag))
                {
                    base.MapControlData(controlDataInfo, controlViewModel);
                    //Also set extra property as in data, we need difference between control value, and stamp value, since stamp value is basically currentTime + difference
                    controlViewModel.LimitValue = doubleValue;
                    if (controlDataInfo.StringLengthSpecified)
                    {
                        controlViewModel.StringLength = controlDataInfo.StringLength;
                    }

                    // A validator in the runtime data replaces the layout one only when one is
                    // supplied.
                    IValidator validator = CreateValidator(controlDataInfo.Validator);
                    if (validator != null)
                    {
                        controlViewModel.Validator = validator;
                    }
                }
            }
        }

        protected override void MapLayoutAttributes(StampViewModel controlViewModel, StampInfo layoutInfo)
        {
            base.MapLayoutAttributes(controlViewModel, layoutInfo);

            // Null attributes leave the view model's existing tags unchanged.
            if(layoutInfo.MeasurementTag != null)
            {
                controlViewModel.MeasurementTag = layoutInfo.MeasurementTag;
            }

            if (layoutInfo.PairedTag != null)
            {
                controlViewModel.PairedTag = layoutInfo.PairedTag;
            }
        }
    }
}
