/*
 * Builds one application view model from a layout entry plus its enclosing area info;
 * ViewModelMapper picks the implementation by layout type.
 */
using SolviZa.DtmIntegration.XmlEntities;
using SydaRio.DtmManager.DtmUi.ViewModel;

namespace SolviZa.DtmIntegration.Mapping
{
    internal interface IApplicationViewDataMapper
    {
        ApplicationViewBaseViewModel CreateViewModel(ViewLayoutInfo layoutInfo, ApplicationAreaInfo applicationAreaInfo);
    }
}
