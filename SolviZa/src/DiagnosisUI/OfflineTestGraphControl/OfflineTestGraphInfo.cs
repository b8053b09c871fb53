/*
 * Layout-info type for the offline test graph, adding nothing to the inherited graph info.
 */
using SolviZa.DiagnosisUI.GenericGraphControl;

namespace SolviZa.DiagnosisUI.OfflineTestGraphControl
{
    public class OfflineTestGraphInfo : GenericGraphInfo
    {
    }
}
