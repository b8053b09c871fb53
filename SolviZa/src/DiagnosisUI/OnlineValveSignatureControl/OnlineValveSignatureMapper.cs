/*
 * Builds the online valve signature view model from its layout element and fills it with control
 * data. Every override here hands straight to the generic graph mapper, so the behaviour is the
 * shared graph mapping.
 */
using SolviZa.DiagnosisUI.GenericGraphControl;
using SolviZa.DtmIntegration.XmlEntities;

namespace SolviZa.DiagnosisUI.OnlineValveSignatureControl
{
    class OnlineValveSignatureMapper : GenericGraphMapper<OnlineValveSignatureInfo, ControlDataInfo, OnlineValveSignatureViewModel>
    {
        /// <summary>
        /// Layout attributes are applied right after construction, before any control data can be
        /// mapped into the view model.
        /// </summary>
        public override OnlineValveSignatureViewModel CreateViewModel(OnlineValveSignatureInfo layoutInfo)
        {
            var viewModel = new OnlineValveSignatureViewModel();
            MapLayoutAttributes(viewModel, layoutInfo);
            return viewModel;
        }

        public override void MapControlData(ControlDataInfo controlDataInfo, OnlineValveSignatureViewModel controlViewModel)
        {
            base.MapControlData(controlDataInfo, controlViewModel);
        }

        protected override void MapLayoutAttributes(OnlineValveSignatureViewModel viewModel, OnlineValveSignatureInfo layoutInfo)
        {
            base.MapLayoutAttributes(viewModel, layoutInfo);
        }
    }
}
