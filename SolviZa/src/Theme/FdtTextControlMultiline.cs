/*
 * Turns the base text control into a bordered, multiline box with both scroll bars. On every text
 * change it moves the caret to the end and scrolls to it, so newly added text stays in view.
 */
using SolviZa.Common;
using SydaRio.DtmManager.DtmUi.WinFormsControls;
using System;
using System.Windows.Forms;

namespace SolviZa.Theme
{
    class FdtTextControlMultiline : FdtTextControl
    {
        public FdtTextControlMultiline()
            : base()
        {
            // no change of color based on ReadOnly/Enabled here
            base.TextControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            base.TextControl.Multiline = true;
            base.TextControl.ScrollBars = ScrollBars.Both;
            base.TextControl.TextChanged += TextControl_TextChanged;
 
        }

        private void TextControl_TextChanged(object sender, EventArgs e)
        {
            base.TextControl.SelectionStart = base.TextControl.Text.Length;
            base.TextControl.ScrollToCaret();

        }
    }
}
