/*
 * Restyles the caption label of the base control with a bold theme font and colour. It frees that
 * font when the control is disposed.
 */
using System.Drawing;
using System.Windows.Forms;
using SydaRio.DtmManager.DtmUi.ViewModel;
using SydaRio.DtmManager.DtmUi.WinFormsControls;

namespace SolviZa.Theme
{
    /// <summary>
    /// Control for the FDT screen which displays the caption information.
    /// </summary>
    class FdtCaptionControl2 : FdtCaptionControl
    {
        Label _label;

        public FdtCaptionControl2()
        {
            // Looks up the child named "_label". If none exists the result is null and the styling
            // is skipped.
            _label = (Label)this.Controls["_label"];

            if (_label != null)
            {
                _label.Font = new System.Drawing.Font(Constants.DTMFontName, 8.25F,
                    System.Drawing.FontStyle.Bold);
                _label.ForeColor = Constants.DTMEnabledForeColor;
            }
        }

        /// <summary>
        /// Detaches the view model, then frees the font made in the constructor before the base
        /// control disposes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            ReleaseViewModelElement();

            if (!IsDisposed && _label != null && _label.Font != null)
            {
                _label.Font.Dispose();
                _label.Font = null;
            }

            base.Dispose(disposing);
        }
    }
}
