/*
 * Themes the base combo box control. The child named _comboBox is made flat and owner-drawn, each
 * list item is painted by DrawItemHandler, and OnPaint draws a framed background on this control
 * around the combo box. HandleEnabledChanged switches the combo box between enabled and disabled
 * colours. Dispose releases the view model element, disposes the font set in the constructor and
 * detaches both handlers.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using SolviZa.Theme;

namespace SolviZa.Theme
{
    public class FdtComboBoxControl2 : SydaRio.DtmManager.DtmUi.WinFormsControls.FdtComboBoxControl
    {
        private ComboBox _comboBoxControl = null;
        /// <summary>
        /// With borderRounding at 1 this is 2. Together with _padding it sets how far the frame
        /// reaches beyond the combo box.
        /// </summary>
        private int _cornerWidth = DTMControlPaint.borderRounding + 1;
        private int _padding = 2;

        public FdtComboBoxControl2()
        {
            Font = new Font("Maven Pro Light", 10F);
            ForeColor = Constants.DTMEnabledForeColor;
            _comboBoxControl = base.Controls["_comboBox"] as ComboBox;
            if (_comboBoxControl != null)
            {
                _comboBoxControl.FlatStyle = FlatStyle.Flat;
                _comboBoxControl.EnabledChanged += HandleEnabledChanged;
                _comboBoxControl.DrawMode = DrawMode.OwnerDrawFixed;
                _comboBoxControl.DrawItem += new DrawItemEventHandler(DrawItemHandler);
            }
        }

        private void DrawItemHandler(object sender, DrawItemEventArgs e)
        {
            var cbo = sender as ComboBox;
            if (cbo != null && cbo.Items.Count > 0)
            {
                Color backColor;
                // Selected items get the themed highlight colour; all others get the combo box's
                // own background.
                if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
                {
                    backColor = Constants.DTMControlGreen;
                }
                else
                {
                    backColor = _comboBoxControl.BackColor;
                }
                using (SolidBrush backBrush = new SolidBrush(backColor))
                {
                    e.Graphics.FillRectangle(backBrush, e.Bounds);
                }
                // An index of -1, such as the edit area with nothing selected, gets only the
                // background and no text.
                if (e.Index >= 0)
                {
                    using (SolidBrush foreBrush = new SolidBrush(_comboBoxControl.ForeColor))
                    {
                        e.Graphics.DrawString(cbo.Items[e.Index].ToString(), e.Font, foreBrush, new Point(e.Bounds.X, e.Bounds.Y));
                    }
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_comboBoxControl != null)
            {
                // For a 120 by 21 combo box, w is 124 and h is 25. The frame is drawn at the
                // combo's X minus 2, so it reaches 2 pixels past the combo on the left and right.
                // With Top set to 2 it also reaches 2 pixels above and below.
                var w = _comboBoxControl.Width + _cornerWidth + _padding;
                var h = _comboBoxControl.Height + (2 * _padding);

                _comboBoxControl.Top = _padding;
                // The control only grows here, never shrinks, so the frame's full height always
                // fits.
                if (this.Height < h)
                {
                    this.Height = h;
                }

                var textBoxBoundsInternal = new Rectangle(0, 0, w, h);

                using (Image offscreenImage = new Bitmap(w, h))
                {
                    using (Graphics offscreenGraphics = Graphics.FromImage(offscreenImage))
                    {
                        using (SolidBrush bg = new SolidBrush(_comboBoxControl.BackColor))
                        {
                            offscreenGraphics.FillRectangle(bg, textBoxBoundsInternal);
                        }
                        // DrawEnabledBorder opens its own Graphics on the same bitmap, drawing
                        // over the fill made just before.
                        DTMControlPaint.DrawEnabledBorder(offscreenImage, textBoxBoundsInternal);
                        e.Graphics.DrawImage(offscreenImage, _comboBoxControl.Location.X - _cornerWidth, 0);
                    }
                }
            }
        }

        private void HandleEnabledChanged(object sender, EventArgs e)
        {
            var isenabled = (sender as ComboBox).Enabled;
            if (isenabled)
            {
                _comboBoxControl.BackColor = Constants.DTMEnabledBackground;
                _comboBoxControl.ForeColor = Constants.DTMEnabledForeColor;
            }
            else
            {
                _comboBoxControl.BackColor = Constants.DTMDisabledBackground;
                _comboBoxControl.ForeColor = Constants.DTMDisabledForeColor;
                this.Invalidate();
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
            _comboBoxControl.EnabledChanged -= HandleEnabledChanged;
            _comboBoxControl.DrawItem -= DrawItemHandler;
            base.Dispose(disposing);

        }
    }
}
