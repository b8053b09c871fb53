/*
 * Turns incoming control data into PositionInfo readings on the view model. Values are formatted
 * to two decimals, and labels for six known tags are replaced with translated resource text. Data
 * tagged "positionInfo" is ignored.
 */
using System.Collections.Generic;
using SolviZa.Common;
using SolviZa.DtmIntegration;
using SolviZa.DtmIntegration.Mapping;
using SolviZa.DtmIntegration.XmlEntities;
using SolviZa.Properties;

namespace SolviZa.ParameterizeUI.PositionInfoControl
{
    internal class PositionInfoControlViewModelMapper
        : ViewModelControlMapper<PositionInfoControlInfo, ControlDataInfo, PositionInfoControlViewModel>
    {

        public TextResources TextResources;

        /// <summary>
        /// Maps a tag to a text-resource key; tags not listed keep the label supplied with the
        /// data.
        /// </summary>
        private Dictionary<string, string> labelOverrideMap = new Dictionary<string, string>
        {
            { "info0Pos", "ui_layout_POS" },
            { "info1TPos", "ui_layout_TPOS" },
            { "info2Setp", "ui_layout_SETP" },
            { "info3S", "ui_layout_S" },
            { "info4I", "ui_layout_I"},
            { "info5II", "ui_layout_II" }
        };

        internal PositionInfoControlViewModelMapper(TextResources tr)
        {
            TextResources = tr;
        }

        public override PositionInfoControlViewModel CreateViewModel(PositionInfoControlInfo layoutInfo)
        {
            // Only layout attributes are mapped here; readings arrive later through
            // MapControlData.
            PositionInfoControlViewModel viewModel = new PositionInfoControlViewModel();
            MapLayoutAttributes(viewModel, layoutInfo);
            return viewModel;
        }

        public override void MapControlData(ControlDataInfo controlDataInfo, PositionInfoControlViewModel controlViewModel)
        {
            if (controlDataInfo.Tag != "positionInfo")
            {
                double dValue;

                // Parsed values print with two decimals (12.3456 becomes 12.35 in the provider's
                // notation); unparseable input shows "--".
                string value = Conversion.ParseFloat(controlDataInfo.Value, out dValue) ? dValue.ToString("0.00", Conversion.FloatFormatProvider) : "--";

                string label = controlDataInfo.Label;

                if (labelOverrideMap.ContainsKey(controlDataInfo.Tag))
                {
                    label = labelOverrideMap[controlDataInfo.Tag];
                    label = TextResources.TranslateText(label);
                }

                // Assigning Info stores the reading by tag and raises the change the UI listens
                // for.
                controlViewModel.Info = new PositionInfo
                {
                    Value = value,
                    Tag =  controlDataInfo.Tag,
                    Label = label,
                    Unit = controlDataInfo.Unit
                };
            }

        }

    }
}
