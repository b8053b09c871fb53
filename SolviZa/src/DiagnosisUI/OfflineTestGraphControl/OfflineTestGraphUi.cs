/*
 * Declares an empty internal class whose constructor does nothing and which holds no state.
 */
using System.Windows.Forms.DataVisualization.Charting;
using System.Windows.Forms;
using SolviZa.DiagnosisUI.GenericGraphControl;

namespace SolviZa.DiagnosisUI.OfflineTestGraphControl
{
    class OfflineTestGraphUi
    {
        public OfflineTestGraphUi()
        {

        }
    }
}
