/*
 * Builds the view model for an IP address control from its layout entry, copying only the layout
 * attributes shared by parameter controls; device values are applied later through the inherited
 * MapControlData.
 */
using SolviZa.DtmIntegration.XmlEntities;
using SolviZa.Theme;
using SydaRio.DtmManager.DtmUi.ViewModel;

namespace SolviZa.DtmIntegration.Mapping
{
    class IpAddressControlDataMapper : ParameterControlDataMapper<FdtIpAddressControlInfo, ControlDataInfo, IpAddressControlViewModel>
    {
        public override IpAddressControlViewModel CreateViewModel(FdtIpAddressControlInfo layoutInfo)
        {
            var viewModel = new IpAddressControlViewModel();
            MapLayoutAttributes(viewModel, layoutInfo);
            return viewModel;
        }
    }
}
