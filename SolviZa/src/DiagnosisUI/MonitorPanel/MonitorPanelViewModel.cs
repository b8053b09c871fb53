/*
 * View model for the monitor panel, with no members beyond the application view base.
 */
using SydaRio.DtmManager.DtmUi.ViewModel;

namespace SolviZa.DiagnosisUI.MonitorPanel
{
    public class MonitorPanelViewModel : ApplicationViewViewModel
    {
    }
}
