/*
 * Builds the view model for the online valve signature graph from its layout info and feeds
 * control data into it, adding no behavior of its own: creation maps the layout attributes, and
 * both mapping steps defer entirely to GenericGraphMapper.
 */
using SolviZa.Common;
using SolviZa.DtmIntegration.XmlEntities;
using SolviZa.ObserveUI.GenericGraphControl;

namespace SolviZa.ObserveUI.OnlineValveSignatureControl
{
    class OnlineValveSignatureMapper : GenericGraphMapper<OnlineValveSignatureInfo, ControlDataInfo, OnlineValveSignatureViewModel>
    {
        public override OnlineValveSignatureViewModel CreateViewModel(OnlineValveSignatureInfo layoutInfo)
        {
            OnlineValveSignatureViewModel result = new OnlineValveSignatureViewModel();
            // Layout attributes are applied at creation, so the returned view model is configured
            // before any control data is mapped onto it.
            MapLayoutAttributes(result, layoutInfo);

            return result;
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
