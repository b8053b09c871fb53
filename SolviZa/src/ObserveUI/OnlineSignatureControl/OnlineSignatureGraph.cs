namespace SolviZa.ObserveUI.OnlineSignatureControl
{
    /// <summary>
    /// Control attributes
    /// </summary>
    public class OnlineSignatureInfo : GenericGraphControl.GenericGraphInfo
    {

    }

    /// <summary>
    /// Maps layout attributes and control data to the online signature viewmodel.
    /// </summary>
    class OnlineSignatureMapper : GenericGraphControl.GenericGraphMapper<OnlineSignatureInfo, DtmIntegration.XmlEntities.ControlDataInfo, OnlineSignatureViewModel>
    {
        /// <summary>
        /// Fills the control viewmodel from layout info, which is attributes loaded from the dtm project.
        /// </summary>
        /// <param name="layoutInfo">Layout attributes</param>
        /// <returns>Viewmodel for the control</returns>
        public override OnlineSignatureViewModel CreateViewModel(OnlineSignatureInfo layoutInfo)
        {
            // The viewmodel starts empty here; everything shown on the chart comes from the layout
            // attributes mapped next.
            OnlineSignatureViewModel vm = new OnlineSignatureViewModel();
            // Layout attributes must be mapped before the viewmodel is returned, so callers always
            // get a viewmodel with its layout already set.
            MapLayoutAttributes(vm, layoutInfo);
            return vm;
        }

        /// <summary>
        /// Sets control data to the viewmodel
        /// </summary>
        /// <param name="controlDataInfo">Control data (x,y,time stamp)</param>
        /// <param name="controlViewModel">Control viewmodel</param>
        public override void MapControlData(DtmIntegration.XmlEntities.ControlDataInfo controlDataInfo, OnlineSignatureViewModel controlViewModel)
        {
            // No signature-specific handling of the x, y and time stamp data; the generic graph
            // mapping is used as it is.
            base.MapControlData(controlDataInfo, controlViewModel);
        }

        /// <summary>
        /// Sets layout values from control info to the viewmodel, inner properties are mapped here as well.
        /// </summary>
        /// <param name="viewModel">The viewmodel where we will get our values.</param>
        /// <param name="layoutInfo">The control info to which layout values will be mapped to from viewModel</param>
        protected override void MapLayoutAttributes(OnlineSignatureViewModel viewModel, OnlineSignatureInfo layoutInfo)
        {
            // All layout attributes, inner properties included, are handled by the generic graph
            // mapper.
            base.MapLayoutAttributes(viewModel, layoutInfo);
        }
    }

    /// <summary>
    /// Viewmodel for the online signature control, used to compose the linechart bindings.
    /// </summary>
    public class OnlineSignatureViewModel : GenericGraphControl.GenericGraphViewModel
    {
        
    }
}
