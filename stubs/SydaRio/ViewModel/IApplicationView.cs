// Stand-in for the SydaRio DtmManager UI framework, which is not here; written from its callers in
// SolviZa/VallaZa.

using System.Windows.Forms;

namespace SydaRio.DtmManager.DtmUi.ViewModel
{
    /// <summary>
    /// Services an application view offers to the controls it holds: the common label width and
    /// tooltips.
    /// </summary>
    public interface IApplicationView
    {
        int GetLabelWidth(int defaultWidth);

        void SetTooltip(Control control, string caption);
    }
}
