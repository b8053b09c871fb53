/*
 * Builds a caption view model from caption control info by copying its layout attributes and, when
 * an override size is present, dividing that size by the theme scale factor and rounding up.
 */
namespace SolviZa.DtmIntegration.Mapping
{
    using System;

    using SolviZa.DtmIntegration.XmlEntities;
    using SolviZa.Theme;

    using SydaRio.DtmManager.DtmUi.ViewModel;

    internal class CaptionControlDataMapper : ViewModelControlMapper<FdtCaptionControlInfo, ControlDataInfo, CaptionControlViewModel>
    {
        public override CaptionControlViewModel CreateViewModel(FdtCaptionControlInfo fdtCaptionControlInfo)
        {
            var viewModel = new CaptionControlViewModel();
            // Layout attributes are mapped first so that an override size, when present, replaces
            // the height and width they set.
            MapLayoutAttributes(viewModel, fdtCaptionControlInfo);

            // Example: with a scale factor of 1.5 a height of 100 gives Ceiling(66.67) = 67;
            // rounding up keeps the caption from shrinking below its size.
            if (fdtCaptionControlInfo.OverwriteSize != null)
            {
                var scale_factor = Theme.Constants.ScaleFactor();
                viewModel.ControlHeight = (int)Math.Ceiling(fdtCaptionControlInfo.OverwriteSize.ControlHeight / scale_factor);
                viewModel.ControlWidth = (int)Math.Ceiling(fdtCaptionControlInfo.OverwriteSize.ControlWidth / scale_factor);
            }

            return viewModel;
        }
    }
}
