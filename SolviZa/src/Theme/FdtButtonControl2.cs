/*
 * Themes the base button control by restyling its child button: a flat look with no built-in
 * border, colours chosen by Priority, and a one-pixel rounded border painted on this control
 * around the button. The constructor looks up the child named _button; if there is none, every
 * styling step is skipped and painting adds nothing. Enabling or disabling the child button swaps
 * between the priority colours and the disabled colours through HandleEnabledChanged. Each colour
 * change invalidates the control, so OnPaint redraws the border in the colour held in
 * _borderColor.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace SolviZa.Theme
{
    public class FdtButtonControl2 : SydaRio.DtmManager.DtmUi.WinFormsControls.FdtButtonControl
    {
        private Button _buttonControl = null;
        private ActionStyle _priority = ActionStyle.Primary;
        /// <summary>
        /// Colour of the border stroked in OnPaint. It is set by Priority and by
        /// HandleEnabledChanged.
        /// </summary>
        private Color _borderColor = Constants.DTMDisabledBorder;

        public FdtButtonControl2()
        {
            _buttonControl = base.Controls["_button"] as Button;
            if (_buttonControl != null)
            {
                _buttonControl.Font = new Font("Maven Pro Light", 10F);
                _buttonControl.FlatAppearance.BorderSize = 0;
                _buttonControl.FlatStyle = FlatStyle.Flat;
                _buttonControl.EnabledChanged += HandleEnabledChanged;
                // Assigned through the setter even though the field already holds Primary, so that
                // the primary colours are actually applied to the button.
                Priority = ActionStyle.Primary;
            }
        }

        public ActionStyle Priority
        {
            get
            {
                return _priority;
            }
            set
            {
                _priority = value;
                if (_buttonControl != null)
                {
                    switch (_priority)
                    {
                        case ActionStyle.Primary:
                            _buttonControl.ForeColor = Constants.DTMButtonForeColor;
                            _buttonControl.BackColor = Constants.DTMPrimaryButtonBackground;
                            // The border takes the same colour as the background, so the frame
                            // blends with the button face.
                            _borderColor = Constants.DTMPrimaryButtonBackground;
                            this.Invalidate();
                            break;
                        case ActionStyle.Secondary:
                        // Any value other than Primary lands here and gets the secondary colours.
                        default:
                            _buttonControl.ForeColor = Constants.DTMButtonForeColor;
                            _buttonControl.BackColor = Constants.DTMSecondaryButtonBackground;
                            _borderColor = Constants.DTMSecondaryButtonBackground;
                            this.Invalidate();
                            break;
                    }
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_buttonControl != null)
            {
                int borderSize = 1;
                // The clip region is inset by borderSize on every side. For an 80 by 24 button the
                // path spans 1,1 to 79,23, so the button's outer ring of pixels is cut away.
                int buttonWidth = _buttonControl.Width - (2 * borderSize);
                int buttonHeight = _buttonControl.Height - (2 * borderSize);
                int Radius = 1;
                using (System.Drawing.Drawing2D.GraphicsPath RoundRect = DTMControlPaint.GetRoundRect(borderSize, borderSize, buttonWidth, buttonHeight, Radius))
                {
                    // The button keeps this region and clips each paint with it, so it is not
                    // disposed here.
                    _buttonControl.Region = new Region(RoundRect);
                }

                // The border is sized from the button but drawn from this control's origin, with
                // width and height reduced by one. For an 80 by 24 button it runs from 0,0 to
                // 79,23 and its corners use a radius of 2.
                int borderRadius = 2;
                int width = _buttonControl.Width - borderSize;
                int height = _buttonControl.Height - borderSize;
                e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                using (var borderPen = new Pen(_borderColor, (float)borderSize))
                {
                    DTMControlPaint.DrawRoundRect(e.Graphics, borderPen, 0, 0, width, height, borderRadius);
                }

                // draw "grayed out" text on the button when disabled
                if (!_buttonControl.Enabled)
                {
                    // When the button is disabled, the rectangle is filled and the text drawn
                    // again on this control's own surface, using the disabled colours that
                    // HandleEnabledChanged set on the button.
                    Rectangle bounds = new Rectangle(0, 0, width, height);
                    using (var graybackBrush = new SolidBrush(_buttonControl.BackColor))
                    {
                        e.Graphics.FillRectangle(graybackBrush, bounds);
                    }
                    using (var grayTextBrush = new SolidBrush(_buttonControl.ForeColor))
                    {
                        using (StringFormat format = new StringFormat() { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                        {
                            e.Graphics.DrawString(_buttonControl.Text, _buttonControl.Font, grayTextBrush, bounds, format);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The handler is subscribed only on _buttonControl, so sender is that button.
        /// </summary>
        private void HandleEnabledChanged(object sender, EventArgs e)
        {
            var isenabled = (sender as Button).Enabled;
            if (isenabled)
            {
                // Assigning Priority to itself re-runs the setter, which restores the enabled
                // colours and invalidates the control.
                this.Priority = this.Priority;
                _buttonControl.Visible = true;
            }
            else
            {
                _borderColor = Constants.DTMDisabledBorder;
                _buttonControl.BackColor = Constants.DTMDisabledBackground;
                _buttonControl.ForeColor = Constants.DTMDisabledForeColor;
                this.Invalidate();
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the font created in the constructor and detaches the handler before base
            // disposal.
            if (!IsDisposed && _buttonControl.Font != null)
            {
                _buttonControl.Font.Dispose();
                _buttonControl.Font = null;
            }
            _buttonControl.EnabledChanged -= HandleEnabledChanged;
            base.Dispose(disposing);

        }

    }
}
