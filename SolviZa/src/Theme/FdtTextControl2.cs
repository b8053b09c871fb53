/*
 * Themes the base text control the same way as the packed ASCII control, drawing a rounded frame
 * around a borderless, shifted text box, and adds three behaviours. Dropping a file on an editable
 * text box writes the first path to the view model. Label text containing a backslash followed by
 * n has that pair turned into a real line break. HandleTextChanged swaps the banned decimal
 * separator for the allowed one and rounds typed decimals to at most two fraction digits.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using SydaRio.DtmManager.DtmUi.WinFormsControls;
using SydaRio.DtmManager.DtmUi.ViewModel;
using SolviZa.Common;
using System.Linq;


namespace SolviZa.Theme
{
    using System.Drawing;
    using Theme;

    /// <summary>
    /// Concrete implementation of the FdtTextControlView for Windows Forms.
    /// </summary>
    public class FdtTextControl2 : SydaRio.DtmManager.DtmUi.WinFormsControls.FdtTextControl
    {
        /// <summary>
        /// _topPadding is not used; the layout uses the literal value.
        /// </summary>
        const int _leftPadding = 5;
        const int _topPadding = 2;
        int _cornerHeight = DTMControlPaint.borderRounding + 1;
        int _leftOriginal = -1;
        int _widthOriginal = -1;
        int _heightOriginal = -1;

        public FdtTextControl2()
        {
            base.Font = new Font("Maven Pro Light", 10F);
            base.ForeColor = Constants.DTMEnabledForeColor;
            base.TextControl.BorderStyle = BorderStyle.None;
            base.TextControl.Font = new Font("Maven Pro Light", 10F);
            base.TextControl.ForeColor = Constants.DTMEnabledForeColor;
            base.TextControl.ReadOnlyChanged += TextControl_ReadOnlyChanged;
            base.LabelControl.TextChanged += LabelControl_TextChanged;

            base.TextControl.AllowDrop = true;
            base.TextControl.DragEnter += TextControl_DragEnter;
            base.TextControl.DragDrop += TextControl_DragDrop;
        }

        /// <summary>
        /// An enabled text box that is not read-only accepts file drops as a copy and refuses any
        /// other data; otherwise the effect is left unchanged.
        /// </summary>
        private void TextControl_DragEnter(object sender, DragEventArgs e)
        {
            if (TextControl.Enabled && !TextControl.ReadOnly)
            {
                if (e.Data.GetDataPresent(DataFormats.FileDrop))
                    e.Effect = DragDropEffects.Copy;
                else
                    e.Effect = DragDropEffects.None;
            }
        }

        private void TextControl_DragDrop(object sender, DragEventArgs e)
        {
            if (TextControl.Enabled && !TextControl.ReadOnly)
            {
                // The path goes to the view model's Value rather than straight into the text box,
                // and only the first of several dropped files is used.
                string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
                if (files.Length != 0)
                {
                    (this.ViewModelElement as TypedParameterControlViewModel<string>).Value = files[0];
                }
            }
        }

        /// <summary>
        /// Replacing the text raises TextChanged again, but the new text no longer contains the
        /// sequence, so the handler stops after one repeat.
        /// </summary>
        private void LabelControl_TextChanged(object sender, EventArgs e)
        {
            var l = sender as Label;
            if (l.Text.Contains("\\n"))
            {
                base.LabelControl.Text = l.Text.Replace("\\n", Environment.NewLine);
            }
        }

        private void TextControl_ReadOnlyChanged(object sender, EventArgs e)
        {
            // If ReadOnly/Enabled is changed after initialization then the control is refreshed. 
            // There might be better (faster) ways of doing this, but this works.
            this.Refresh();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (_leftOriginal < 0)
            {
                _leftOriginal = base.TextControl.Left;
            }

            if (_widthOriginal < 0)
            {
                _widthOriginal = base.TextControl.Width;
            }

            if (_heightOriginal < 0)
            {
                _heightOriginal = base.TextControl.Height;
            }

            var w = _widthOriginal + _leftPadding - DTMControlPaint.borderWidth;
            var h = _heightOriginal;

            var textBoxBoundsInternal = new Rectangle(0, 0, w, h);

            // The layout mirrors FdtPackedAsciiControl2: with borderRounding at 1, the text box
            // sits at Top 4 and is 6 pixels shorter than its original height.
            base.TextControl.Top = _cornerHeight + 2;
            base.TextControl.Size = new System.Drawing.Size(_widthOriginal - ( 2 * DTMControlPaint.borderWidth) - _leftPadding , h - (2 * _cornerHeight) - 2);
            base.TextControl.Left = _leftOriginal + _leftPadding - DTMControlPaint.borderWidth;

            using (Image offscreenImage = new Bitmap(w, h))
            {
                using (SolidBrush bg = new SolidBrush(base.TextControl.BackColor))
                {
                    using (Graphics offscreenGraphics = Graphics.FromImage(offscreenImage))
                    {
                        offscreenGraphics.FillRectangle(bg, textBoxBoundsInternal);
                        DTMControlPaint.DrawBorder(offscreenGraphics, textBoxBoundsInternal);
                    }
                }
                e.Graphics.DrawImage(offscreenImage, base.TextControl.Location.X  - DTMControlPaint.borderWidth - _leftPadding, 0);
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.ReleaseViewModelElement();
            if (!IsDisposed && this.Font != null)
            {
                this.Font.Dispose();
                this.Font = null;
            }

            if (!IsDisposed && base.TextControl.Font != null)
            {
                base.TextControl.Font.Dispose();
                base.TextControl.Font = null;
            }
            base.TextControl.ReadOnlyChanged -= TextControl_ReadOnlyChanged;
            base.Dispose(disposing);
        }

        protected override bool HandleTextChanged()
        {
            try
            {
                // text keeps the value captured on entry, so the checks below still see it as it
                // was before the separator swap.
                string text = base.TextControl.Text;
                int oriSelectionStart = base.TextControl.SelectionStart;

                if (this.Visible && this.Enabled)
                {
                    if (text.IndexOf(SolviZa.Common.Conversion.BannedDecimalSeparator) >= 0)
                    {
                        base.TextControl.Text = text.Replace(SolviZa.Common.Conversion.BannedDecimalSeparator, SolviZa.Common.Conversion.AllowedDecimalSeparator);
                        // Setting Text moves the caret, so the original caret position is put
                        // back.
                        base.TextControl.SelectionStart = oriSelectionStart;
                    }
                }

                double num;
                int decimalSeparatorIndex = text.IndexOf(SolviZa.Common.Conversion.AllowedDecimalSeparator);
                // Reformats only when all of these hold: a separator is present and is not the
                // last character, the text parses, it has no exponent, and it does not end in '0'.
                // Partial entries such as a trailing separator or a trailing zero are therefore
                // left alone while the user is typing.
                if (
                    decimalSeparatorIndex >= 0 && decimalSeparatorIndex < (base.TextControl.TextLength - 1)
                    && Conversion.ParseFloat(text, out num) && !text.Contains("e") && !text.Contains("E")
                    && text.LastIndexOf('0') < (base.TextControl.TextLength - 1))
                {
                    // The pattern ##0.## keeps at least one integer digit and at most two fraction
                    // digits, so 3.14159 becomes 3.14 and 2.5 stays 2.5.
                    string textReplace = string.Format(Conversion.FloatFormatProvider, "{0:##0.##}", num);
                    if (textReplace != base.TextControl.Text)
                    {
                        base.TextControl.Text = textReplace;
                        (this.ViewModelElement as TypedParameterControlViewModel<string>).Value = textReplace;
                        int newDecimalSeparatorIndex = base.TextControl.Text.IndexOf(SolviZa.Common.Conversion.AllowedDecimalSeparator);
                        // Keeps the caret at the same offset from the separator: a caret two
                        // characters after the separator before reformatting is placed two
                        // characters after it again.
                        base.TextControl.SelectionStart = newDecimalSeparatorIndex + oriSelectionStart - decimalSeparatorIndex;
                    }
                }
            }
            catch (Exception)
            {
            }
            // Any exception above is caught and ignored, and the method returns true in every
            // case.
            return true;

        }

    }
}
