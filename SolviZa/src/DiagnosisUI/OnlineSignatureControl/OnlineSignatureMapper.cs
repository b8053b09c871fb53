using SolviZa.DiagnosisUI.GenericGraphControl;
using SolviZa.DtmIntegration.XmlEntities;

namespace SolviZa.DiagnosisUI.OnlineSignatureControl
{
    /// <summary>
    /// Maps control data to the online signature view model.
    /// </summary>
    class OnlineSignatureMapper : GenericGraphMapper<OnlineSignatureInfo, ControlDataInfo, OnlineSignatureViewModel>
    {

        #region IUiMapper

        /// <summary>
        /// Creates and initializes a control view model.
        /// </summary>
        /// <param name="layoutInfo">Layout information to use for initializing the control view model.</param>
        /// <returns>Returns an instance of empty data.</returns>
        public override OnlineSignatureViewModel CreateViewModel(OnlineSignatureInfo layoutInfo)
        {
            // The view model is created empty. Only the layout attributes are mapped here, and the
            // control data comes later through MapControlData.
            OnlineSignatureViewModel viewModel = new OnlineSignatureViewModel();
            MapLayoutAttributes(viewModel, layoutInfo);
            return viewModel;
        }

        /// <summary>
        /// Passes straight to the base mapping; there is no signature-specific mapping.
        /// </summary>
        public override void MapControlData(ControlDataInfo controlDataInfo, OnlineSignatureViewModel controlViewModel)
        {
            base.MapControlData(controlDataInfo, controlViewModel);
        }


        /// <summary>
        /// Maps layout attributes to view model.
        /// </summary>
        /// <param name="viewModel">Parameters for view model.</param>
        /// <param name="layoutInfo">Layout information to read when createing view model.</param>
        protected override void MapLayoutAttributes(OnlineSignatureViewModel viewModel, OnlineSignatureInfo layoutInfo)
        {
            // Only the generic graph attributes are read from the layout.
            base.MapLayoutAttributes(viewModel, layoutInfo);
        }
        #endregion
    }
}
