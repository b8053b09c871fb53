/*
 * Layout description for the monitor panel view, adding nothing to the generic view layout.
 */
using SolviZa.DtmIntegration.XmlEntities;

namespace SolviZa.DiagnosisUI.MonitorPanel
{
    public class MonitorPanelInfo : GenericViewInfo
    {
    }
}
