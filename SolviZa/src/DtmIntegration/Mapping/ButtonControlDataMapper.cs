/*
 * Builds button view models from the layout and refreshes their tooltip from control data.
 */
namespace SolviZa.DtmIntegration.Mapping
{
    using SolviZa.DtmIntegration.XmlEntities;

    using SydaRio.DtmManager.DtmUi.ViewModel;

    internal class ButtonControlDataMapper : ViewModelControlMapper<FdtButtonControlInfo, ControlDataInfo, ButtonControlViewModel>
    {
        public override ButtonControlViewModel CreateViewModel(FdtButtonControlInfo fdtButtonControlInfo)
        {
            var viewModel = new ButtonControlViewModel();
            MapLayoutAttributes(viewModel, fdtButtonControlInfo);
            viewModel.ActionId = fdtButtonControlInfo.ActionId;
            // Enabled is derived from ReadOnly as it stands after MapLayoutAttributes, so this
            // line depends on coming after that call; a read-only button starts disabled.
            viewModel.Enabled = !viewModel.ReadOnly;
            viewModel.Tooltip = fdtButtonControlInfo.Tooltip;

            return viewModel;
        }

        public override void MapControlData(ControlDataInfo controlDataInfo, ButtonControlViewModel controlViewModel)
        {
            base.MapControlData(controlDataInfo, controlViewModel);
            // A null tooltip in the control data keeps the tooltip taken from the layout.
            if (controlDataInfo.Tooltip != null)
            {
                controlViewModel.Tooltip = controlDataInfo.Tooltip;
            }
        }
    }
}
