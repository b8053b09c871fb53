/*
 * Builds the view model for a static text control from its layout description. The shared base
 * fills tag, read-only state, label and scaled position, then this mapper applies an optional
 * scaled size and label line count. Live data uses the base mapping unchanged, so only Enabled and
 * Label can change after creation.
 */
using SolviZa.DtmIntegration.XmlEntities;
using SolviZa.Theme;
using SydaRio.DtmManager.DtmUi.ViewModel;
using System;

namespace SolviZa.DtmIntegration.Mapping
{
    class StaticTextControlDataMapper : ViewModelControlMapper<FdtStaticTextControlInfo, ControlDataInfo, StaticTextControlViewModel>
    {
        public override StaticTextControlViewModel CreateViewModel(FdtStaticTextControlInfo fdtStaticTextControlInfo)
        {
            var viewModel = new StaticTextControlViewModel();
            MapLayoutAttributes(viewModel, fdtStaticTextControlInfo);

            // Sizes are divided by the scale factor and rounded up, so 50 at 1.25 gives 40 and 51
            // gives 41.
            if (fdtStaticTextControlInfo.OverwriteSize != null)
            {
                // Read only when an override exists; otherwise the size stays as the new view
                // model sets it.
                var scaleFactor = Theme.Constants.ScaleFactor();
                viewModel.ControlHeight = (int)Math.Ceiling((fdtStaticTextControlInfo.OverwriteSize.ControlHeight / scaleFactor));
                viewModel.ControlWidth = (int)Math.Ceiling((fdtStaticTextControlInfo.OverwriteSize.ControlWidth / scaleFactor));
            }

            // Label lines change only when overridden.
            if (fdtStaticTextControlInfo.OverwriteLabelLines != null)
            {
                viewModel.LabelLines = fdtStaticTextControlInfo.OverwriteLabelLines.LabelLines;
            }

            return viewModel;
        }
    }
}
