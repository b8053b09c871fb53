/*
 * Base for mappers that turn a parsed view layout into an application view view model. A caller
 * that holds only the untyped interface goes through the explicit interface method. That method
 * casts the layout to the mapper's own layout type and forwards it to the typed abstract
 * CreateViewModel that each subclass implements. Subclasses call MapFdtControls to fill the view's
 * control list, and each control's mapper is found in the shared ViewModelMapper by the control's
 * runtime type.
 */
namespace SolviZa.DtmIntegration.Mapping
{
    using System.Collections.Generic;

    using SolviZa.DtmIntegration.XmlEntities;

    using SydaRio.DtmManager.DtmUi.ViewModel;

    internal abstract class ApplicationViewDataMapper<TLayoutInfo, TViewModel> : IApplicationViewDataMapper
        where TLayoutInfo : ViewLayoutInfo
        where TViewModel : ApplicationViewBaseViewModel
    {
        protected ApplicationViewDataMapper(ViewModelMapper viewModelMapper)
        {
            this.ViewModelMapper = viewModelMapper;
        }

        protected ViewModelMapper ViewModelMapper { get; private set; }

        public abstract TViewModel CreateViewModel(TLayoutInfo layoutInfo, ApplicationAreaInfo applicationAreaInfo);

        ApplicationViewBaseViewModel IApplicationViewDataMapper.CreateViewModel(ViewLayoutInfo layoutInfo, ApplicationAreaInfo applicationAreaInfo)
        {
            // The cast throws InvalidCastException when the layout is not a TLayoutInfo, so the
            // mapper must be chosen to match the layout's type.
            return this.CreateViewModel((TLayoutInfo)layoutInfo, applicationAreaInfo);
        }
        /// <summary>
        /// Map the view controls from GenericViewInfo to GenericApplicationViewViewModel
        /// </summary>
        /// <param name="applicationViewViewModel">Reference to the application ViewModel to be modified with contents of the controls</param>
        /// <param name="viewLayoutInfo">Layout info of the view</param>
        protected void MapFdtControls(ApplicationViewViewModel applicationViewViewModel, GenericViewInfo viewLayoutInfo, ApplicationAreaInfo applicationAreaInfo)
        {
            List<ControlViewModel> controls = new List<ControlViewModel>();

            if (viewLayoutInfo.FdtControls != null)
            {
                foreach (FdtControlInfo fdtControl in viewLayoutInfo.FdtControls)
                {
                    ControlViewModel? controlViewModel = this.MapFdtControl(fdtControl);
                    // A control whose type has no registered mapper comes back null and is left
                    // out of the list, and mapping carries on with the rest.
                    if (controlViewModel != null)
                    {
                        if (controlViewModel is ParameterControlViewModel parameterControlViewModel)
                        {
                            parameterControlViewModel.EnableIconTooltip = applicationAreaInfo.EnableIconTooltip;
                        }
                        controls.Add(controlViewModel);
                    }
                }
            }
            // SetControls is still called when FdtControls is null, and then it gets an empty
            // list.
            applicationViewViewModel.SetControls(controls);
        }

        protected ControlViewModel? MapFdtControl(FdtControlInfo fdtControlInfo)
        {
            ControlViewModel? controlViewModel = null;
            // The lookup uses the exact runtime type, so a subclass of a registered layout type
            // finds no mapper unless it is registered itself.
            IViewModelControlMapper? controlMapper = ViewModelMapper.ControlMappers.GetByLayoutType(fdtControlInfo.GetType());
            if (controlMapper != null)
            {
                controlViewModel = controlMapper.CreateViewModel(fdtControlInfo);
            }
            return controlViewModel;
        }
    }
}
