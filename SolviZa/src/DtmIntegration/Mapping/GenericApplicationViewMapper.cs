/*
 * Builds the generic application view view model by copying view-level layout settings and then
 * mapping the view's controls through the base class.
 */
namespace SolviZa.DtmIntegration.Mapping
{
    using System;

    using SolviZa.DtmIntegration.XmlEntities;

    using SydaRio.DtmManager.DtmUi.ViewModel;

    internal class GenericApplicationViewMapper : ApplicationViewDataMapper<GenericViewInfo, GenericApplicationViewViewModel>
    {
        public GenericApplicationViewMapper(ViewModelMapper viewModelMapper)
            : base(viewModelMapper)
        {
        }

        public override GenericApplicationViewViewModel CreateViewModel(GenericViewInfo layoutInfo, ApplicationAreaInfo applicationAreaInfo)
        {
            // Enum.Parse is case-sensitive here. It throws ArgumentException when the
            // LayoutManager string names no LayoutManager member, and ArgumentNullException when
            // the string is null.
            GenericApplicationViewViewModel viewModel = new GenericApplicationViewViewModel
            {
                ApplicationViewId = layoutInfo.ViewId,
                AutoSizeLabels = layoutInfo.AutoSizeLabelWidths,
                HelpContextId = layoutInfo.HelpContextId,
                Label = layoutInfo.Label,
                LayoutManager = (LayoutManager)Enum.Parse(typeof(LayoutManager), layoutInfo.LayoutManager),
                VerticalDivider = layoutInfo.VerticalDivider
            };

            // MapFdtControls fills the control list of the new view model, and the application
            // area supplies the icon tooltip setting for each parameter control.
            this.MapFdtControls(viewModel, layoutInfo, applicationAreaInfo);

            return viewModel;
        }
    }
}
