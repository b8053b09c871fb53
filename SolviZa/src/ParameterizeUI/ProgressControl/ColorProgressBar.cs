/*
 * Paints a progress bar itself: a bordered background, then a filled bar whose width is the inner
 * width times Value/Maximum. Everything is drawn into an off-screen bitmap and copied to the
 * screen in one step.
 */
using System.Drawing;
using System.Windows.Forms;
using SolviZa.Theme;

namespace SolviZa.ParameterizeUI.ProgressControl
{
    public class ColorProgressBar : ProgressBar
    {
        public ColorProgressBar()
        {
            // UserPaint makes the control call OnPaint instead of drawing the native bar.
            this.SetStyle(ControlStyles.UserPaint, true);
            this.BackColor = Constants.DTMEnabledBackground;
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // do nothing here to prevent background flickering
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            TilePaint(e);
        }

        private void TilePaint(PaintEventArgs e)
        {
            using (Image backBuffer = new System.Drawing.Bitmap(this.Width, this.Height))
            {
                using (Graphics backBuffGraphics = Graphics.FromImage(backBuffer))
                {
                    var barBackRectangle = new Rectangle(0, 0, this.Width, this.Height);
                    using (var barBackBrush = new SolidBrush(Constants.DTMEnabledBackground))
                    {
                        backBuffGraphics.FillRectangle(barBackBrush, barBackRectangle);
                    }
                    DTMControlPaint.DrawEnabledBorder(backBuffer, barBackRectangle);

                    // Shrinks the rectangle by 2 on each side to stay inside the border. With
                    // Width 104, Value 30 and Maximum 100, the inner 100 pixels give a 30-pixel
                    // fill starting at (2,2).
                    barBackRectangle.Inflate(new Size(-2, -2));
                    barBackRectangle.Width = (int)(barBackRectangle.Width * ((double)Value / Maximum));
                    // An empty progress draws no fill at all.
                    if (barBackRectangle.Width > 0)
                    {
                        using (var barBrush = new SolidBrush(this.ForeColor))
                        {
                            backBuffGraphics.FillRectangle(barBrush, 2, 2, barBackRectangle.Width, barBackRectangle.Height);
                        }
                    }
                    // drawing base
                    e.Graphics.DrawImage(backBuffer, 0, 0);
                }
            }
        }
    }
}
