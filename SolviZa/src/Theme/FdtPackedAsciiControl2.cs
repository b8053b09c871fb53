/*
 * Themes the base packed ASCII control. The inner text box loses its own border and is shrunk and
 * shifted inside a rounded frame that OnPaint draws on this control on every paint. Key presses
 * for backspace, carriage return and the copy, cut and paste shortcuts bypass the base key
 * handling. A change to the text box's read-only state forces an immediate repaint.
 */
using System.Windows.Forms;
using System;

namespace SolviZa.Theme
{
    using System.Drawing;
    using Theme;

    /// <summary>
    /// Concrete implementation of the FdtPackedAsciiControlView for Windows Forms.
    /// </summary>
    class FdtPackedAsciiControl2 : SydaRio.DtmManager.DtmUi.WinFormsControls.FdtPackedAsciiControl
    {
        /// <summary>
        /// _topPadding is not used; the layout uses the literal value.
        /// </summary>
        const int _leftPadding = 5;
        const int _topPadding = 2;
        int _cornerHeight = DTMControlPaint.borderRounding + 1;
        /// <summary>
        /// A value of -1 marks a value not yet captured. OnPaint records the text box's first
        /// position and size here, so later paints, which move and shrink the box, start again from
        /// the originals instead of shrinking it further each time.
        /// </summary>
        int _leftOriginal = -1;
        int _widthOriginal = -1;
        int _heightOriginal = -1;

        public FdtPackedAsciiControl2()
        {
            base.Font = new Font("Maven Pro Light", 10F);
            base.ForeColor = Constants.DTMEnabledForeColor;
            base.TextControl.BorderStyle = BorderStyle.None;
            base.TextControl.Font = new Font("Maven Pro Light", 10F);
            base.TextControl.ForeColor = Constants.DTMEnabledForeColor;
            base.TextControl.ReadOnlyChanged += TextControl_ReadOnlyChanged;
        }

        private void TextControl_ReadOnlyChanged(object sender, EventArgs e)
        {
            this.Refresh();
        }

        protected override void HandleKeyPress(KeyPressEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }

            // These characters are left unhandled for the text box and never reach
            // base.HandleKeyPress.
            if (e.KeyChar == 8 ||   // BACKSPACE
                e.KeyChar == 13 ||   // CARRIAGE RETURN
                e.KeyChar == 24 ||  // crtl + x
                e.KeyChar == 22 ||  // crtl + v
                e.KeyChar == 3)  // crtl + c
            {
                e.Handled = false;
                return;
            }

            base.HandleKeyPress(e);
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

            // For a text box first at Left 100 and sized 150 by 22, w is 154 and h is 22. The box
            // moves to Top 4, size 143 by 16 and Left 104, and the frame is drawn at X 98, so the
            // frame starts 2 pixels left of the box's original position.
            var w = _widthOriginal + _leftPadding - DTMControlPaint.borderWidth;
            var h = _heightOriginal;

            var textBoxBoundsInternal = new Rectangle(0, 0, w, h);

            base.TextControl.Top = _cornerHeight + 2;
            base.TextControl.Size = new System.Drawing.Size(_widthOriginal - (2 * DTMControlPaint.borderWidth) - _leftPadding, h - (2 * _cornerHeight) - 2);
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
                e.Graphics.DrawImage(offscreenImage, base.TextControl.Location.X - DTMControlPaint.borderWidth - _leftPadding, 0);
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

            // Both fonts were created in the constructor, so both are disposed here.
            if (!IsDisposed && base.TextControl.Font != null)
            {
                base.TextControl.Font.Dispose();
                base.TextControl.Font = null;
            }
            base.TextControl.ReadOnlyChanged -= TextControl_ReadOnlyChanged;
            base.Dispose(disposing);
        }
    }
}
