/*
 * Builds image view models from the layout, then overlays whatever values are present in control
 * data, so control data changes only what it specifies.
 */
namespace SolviZa.DtmIntegration.Mapping
{
    using SolviZa.DtmIntegration.XmlEntities;

    using SydaRio.DtmManager.DtmUi.ViewModel;

    internal class ImageControlDataMapper : ViewModelControlMapper<FdtImageControlInfo, ControlDataInfo, ImageControlViewModel>
    {
        public override void MapControlData(ControlDataInfo controlDataInfo, ImageControlViewModel viewModel)
        {
            base.MapControlData(controlDataInfo, viewModel);
            // Height and Width are applied only when their Specified flag is set, so a default
            // value sent without the flag is ignored; the path and resource id use null to mean
            // absent.
            if (controlDataInfo.HeightSpecified)
            {
                viewModel.Height = controlDataInfo.Height;
            }
            if (controlDataInfo.ImagePath != null)
            {
                viewModel.ImagePath = controlDataInfo.ImagePath;
            }
            if (controlDataInfo.ResourceId != null)
            {
                viewModel.ResourceId = controlDataInfo.ResourceId;
            }
            if (controlDataInfo.WidthSpecified)
            {
                viewModel.Width = controlDataInfo.Width;
            }
        }

        public override ImageControlViewModel CreateViewModel(FdtImageControlInfo fdtImageControlInfo)
        {
            var viewModel = new ImageControlViewModel();

            this.MapLayoutAttributes(viewModel, fdtImageControlInfo);
            viewModel.ActionId = fdtImageControlInfo.ActionId;
            // All four layout values are copied unconditionally, nulls included, unlike the
            // selective update in MapControlData.
            viewModel.Height = fdtImageControlInfo.Height;
            viewModel.ImagePath = fdtImageControlInfo.ImagePath;
            viewModel.ResourceId = fdtImageControlInfo.ResourceId;
            viewModel.Width = fdtImageControlInfo.Width;

            return viewModel;
        }
    }
}
