/*
 * Gives the base static text control a fixed font and the theme's enabled fore colour, and
 * disposes that font on disposal after releasing the view model element.
 */
using System.Drawing;

namespace SolviZa.Theme
{
    public class FdtStaticTextControl2 : SydaRio.DtmManager.DtmUi.WinFormsControls.FdtStaticTextControl
    {

        public FdtStaticTextControl2()
        {
            Font = new Font("Maven Pro Light", 10F);
            ForeColor = Constants.DTMEnabledForeColor;
        }

        protected override void Dispose(bool disposing)
        {
            base.ReleaseViewModelElement();
            if (!IsDisposed && this.Font != null)
            {
                this.Font.Dispose();
                this.Font = null;
            }
            base.Dispose(disposing);

        }
    }
}
