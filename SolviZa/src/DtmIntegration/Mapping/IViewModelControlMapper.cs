/*
 * Declares two operations: creating a control view model from its layout info, and filling an
 * existing one with control data, which ViewModelMapper does.
 */
using SolviZa.DtmIntegration.XmlEntities;
using SydaRio.DtmManager.DtmUi.ViewModel;

namespace SolviZa.DtmIntegration.Mapping
{
    internal interface IViewModelControlMapper
    {
        void MapControlData(ControlDataInfo controlDataInfo, ControlViewModel controlViewModel);

        ControlViewModel CreateViewModel(FdtControlInfo fdtControlInfo);
    }
}
