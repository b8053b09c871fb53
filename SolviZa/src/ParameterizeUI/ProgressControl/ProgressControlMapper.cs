/*
 * Turns progress layout info into a view model and then fills it with data: CreateViewModel copies
 * the layout attributes, and MapControlData converts the incoming data value into the integer
 * progress value.
 */
using SolviZa.DtmIntegration.Mapping;
using SolviZa.DtmIntegration.XmlEntities;
using System;

namespace SolviZa.ParameterizeUI.ProgressControl
{
    internal class ProgressControlMapper : ViewModelControlMapper<ProgressControlInfo, ControlDataInfo, ProgressControlViewModel>
    {

        public override ProgressControlViewModel CreateViewModel(ProgressControlInfo layoutInfo)
        {
            ProgressControlViewModel viewModel = new ProgressControlViewModel();
            MapLayoutAttributes(viewModel, layoutInfo);

            return viewModel;
        }

        public override void MapControlData(ControlDataInfo controlDataInfo, ProgressControlViewModel controlViewModel)
        {
            // A null Value converts to 0, and a value that Convert cannot turn into an int makes
            // this throw.
            controlViewModel.ProgressValue = Convert.ToInt32(controlDataInfo.Value);
        }
    }
}
