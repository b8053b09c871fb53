/*
 * Static drawing helpers shared by the themed controls. DrawEnabledBorder paints a one-pixel frame
 * with diagonal corner accents straight onto a bitmap, while DrawBorder and DrawRoundRect stroke
 * the rounded outline that GetRoundRect builds. The two public static fields set the corner size
 * and the inset from the right and bottom edges. The text and combo box controls read these fields
 * to size their offscreen images and place their inner controls, so changing them moves those
 * layouts too. DebugScaling only writes the scaling and DPI values of a control and of the screen
 * to the trace output.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Diagnostics;

namespace SolviZa.Theme
{
    public static class DTMControlPaint
    {
        /// <summary>
        /// Size in pixels of each corner: it is the leg length of the diagonal corner lines and the
        /// radius of the rounded outline.
        /// </summary>
        public static int borderRounding = 1;
        /// <summary>
        /// Pixels taken off width and height so that the right and bottom strokes land on the last
        /// pixel column and row rather than outside the image.
        /// </summary>
        public static int borderWidth = 1;

        public static void DrawEnabledBorder(Image offscreenImage, Rectangle rect)
        {
            var left = rect.Left;
            var top = rect.Top;
            // Right and bottom come from Width and Height rather than from Right and Bottom, and
            // are passed below as the rectangle size. For a 100 by 20 rectangle at 0,0 they are 99
            // and 19, so the frame covers pixels 0 to 99 across and 0 to 19 down.
            var right = rect.Width - borderWidth;
            var bottom = rect.Height - borderWidth;
            using (Graphics graphics = Graphics.FromImage(offscreenImage))
            {
                using (Pen penBorder = new Pen(Constants.DTMEnabledBorder))
                {
                    using (Pen penBorderRounding = new Pen(Constants.DTMEnabledBorderRounding))
                    {
                        using (Pen penBorderCorner = new Pen(Constants.DTMEnabledBorderCorner))
                        {
                            // The square frame is drawn first, and the diagonals are drawn over
                            // its corners. The rounding colour goes on the short diagonal joining
                            // the points borderRounding pixels along each edge, then the corner
                            // colour on the diagonal running from the corner point inward.
                            graphics.DrawRectangle(penBorder, left, top, right, bottom);

                            // outer border
                            graphics.DrawLine(penBorderRounding, left, top + borderRounding, left + borderRounding, top);
                            graphics.DrawLine(penBorderRounding, right, top + borderRounding, right - borderRounding, top);
                            graphics.DrawLine(penBorderRounding, right, bottom - borderRounding, right - borderRounding, bottom);
                            graphics.DrawLine(penBorderRounding, left, bottom - borderRounding, left + borderRounding, bottom);

                            // second border
                            graphics.DrawLine(penBorderCorner, left, top, left + borderRounding, top + borderRounding);
                            graphics.DrawLine(penBorderCorner, right, top, right - borderRounding, top + borderRounding);
                            graphics.DrawLine(penBorderCorner, right, bottom, right - borderRounding, bottom - borderRounding);
                            graphics.DrawLine(penBorderCorner, left, bottom, left + borderRounding, bottom - borderRounding);
                        }
                    }
                }
            }
        }

        public static void DrawBorder(Graphics offscreenGraphics, Rectangle rect)
        {

            using (Pen penBorder = new Pen(Constants.DTMEnabledBorder))
                using (Pen penBorderRounding = new Pen(Constants.DTMEnabledBorderRounding))
                    using (Pen penBorderCorner = new Pen(Constants.DTMEnabledBorderCorner))
                    {
                        // Anti-aliasing is set on the caller's Graphics and stays set after this
                        // method returns.
                        offscreenGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                        DTMControlPaint.DrawRoundRect(offscreenGraphics, penBorder, rect.Left, rect.Top, rect.Width - borderWidth, rect.Height - borderWidth, borderRounding);
                    }
        }

        public static void DrawRoundRect(System.Drawing.Graphics g, System.Drawing.Pen p, float X, float Y, float width, float height, float radius)
        {
            // The path is disposed after stroking, because GetRoundRect hands ownership of it to
            // its caller.
            using (GraphicsPath roundRect = GetRoundRect(X, Y, width, height, radius))
            {
                g.DrawPath(p, roundRect);
            }
        }

        public static GraphicsPath GetRoundRect(float X, float Y, float width, float height, float radius)
        {
            // Builds the outline clockwise from the top edge. Each AddArc uses a square of side 2
            // * radius, and GraphicsPath joins the end of each segment to the start of the next
            // with a straight line. For X 0, Y 0, width 10, height 5 and radius 1, the top line
            // runs from 1,0 to 8,0, the top-right arc spans the box 8,0 to 10,2 from 270 to 360
            // degrees, and the right edge runs from 10,1 to 10,3.
            GraphicsPath gp = new GraphicsPath();
            gp.AddLine(X + radius, Y, X + width - (radius * 2), Y);
            gp.AddArc(X + width - (radius * 2), Y, radius * 2, radius * 2, 270, 90);
            gp.AddLine(X + width, Y + radius, X + width, Y + height - (radius * 2));
            gp.AddArc(X + width - (radius * 2), Y + height - (radius * 2), radius * 2, radius * 2, 0, 90);
            gp.AddLine(X + width - (radius * 2), Y + height, X + radius, Y + height);
            gp.AddArc(X, Y + height - (radius * 2), radius * 2, radius * 2, 90, 90);
            gp.AddLine(X, Y + height - (radius * 2), X, Y + radius);
            gp.AddArc(X, Y, radius * 2, radius * 2, 180, 90);
            // Closing the figure joins the last arc back to the start of the top line.
            gp.CloseFigure();
            // The caller owns the returned path and must dispose it.
            return gp;
        }

        public static void DebugScaling(UserControl ctrl)
        {
            Trace.WriteLine("**** " + ctrl);
            Trace.WriteLine("Theme.Constants.ScaleFactor = " + Constants.ScaleFactor());
            Trace.WriteLine("Font = " + ctrl.Font);
            Trace.WriteLine("CurrentAutoScaleDimensions = " + ctrl.CurrentAutoScaleDimensions);
            Trace.WriteLine("AutoScaleMode = " + ctrl.AutoScaleMode);
            Trace.WriteLine("AutoScaleDimensions = " + ctrl.AutoScaleDimensions);
            Trace.WriteLine("AutoSize = " + ctrl.AutoSize);
            Trace.WriteLine("AutoSizeMode = " + ctrl.AutoSizeMode);
            // A Graphics made for the zero window handle reports the screen's DPI, not the
            // control's.
            using (var graphics = Graphics.FromHwnd(IntPtr.Zero))
            {
                Trace.WriteLine("DPIx = " + graphics.DpiX);
                Trace.WriteLine("DPIy = " + graphics.DpiY);
            }
        }

    }
}
