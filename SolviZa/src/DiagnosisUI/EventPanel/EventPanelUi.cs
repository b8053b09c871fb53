using System.Windows.Forms;
using SolviZa.DtmIntegration;
using SolviZa.DtmIntegration.Mapping;
using SolviZa.DtmIntegration.XmlEntities;
using SolviZa.Theme;
using SydaRio.DtmManager.DtmUi.ViewModel;
using SolviZa.DiagnosisUI.EventPanel.Event;
using SolviZa.ParameterizeUI.TimestampControl;
using SydaRio.DtmManager.DtmUi.WinFormsControls;


namespace SolviZa.DiagnosisUI.EventPanel
{
    /// <summary>
    /// Implement a custom UI for the DTM View Reference Application by implementing
    /// the IApplicationView interface.
    /// </summary>
    public partial class EventPanelUi : UserControl, IDtmUiArea<EventPanelViewModel>, IApplicationView
    {
    }
}
