using System.Drawing;
using System.Drawing.Imaging;
using SolviZa.Theme;

namespace SolviZa.Theme
{
    /// <summary>
    /// Provides extended image processing functionality.
    /// </summary>
    class ExtendedImage
    {
        private Image _image;

        /// <summary>
        /// Constructor for setting the internal image to the provided <see cref="Image"/>.
        /// </summary>
        /// <param name="image">Image to be stored as an <see cref="Image"/></param>
        public ExtendedImage(Image image)
        {
            _image = image;
        }

        /// <summary>
        /// The image must be a Bitmap, otherwise the cast yields null and MakeTransparent throws.
        /// The caller's image is changed in place, not copied.
        /// </summary>
        public ExtendedImage(Image image, Color transparentColor)
        {
            _image = image;
            var realImage = _image as Bitmap;
            realImage.MakeTransparent(transparentColor);
        }

        /// <summary>
        /// Returns a copy of the internal image with its brightness adjusted for highlighting.
        /// When rounding is applied, the four corner pixels at the given margin are set
        /// to the original color of the pixel at (margin, margin).
        /// </summary>
        /// <param name="brightness">Brightness factor used for highlighting</param>
        /// <param name="margin">Distance between rounded corners and image border</param>
        /// <param name="rounding">Whether or not to apply rounded corners</param>
        public Image GetHighlightImage(float brightness, int margin = 0, bool rounding = true)
        {
            // This works on a copy, so the stored image stays unchanged between highlight calls.
            var image = new Bitmap(_image);
            // Taken before the brightness change so the corners can be restored to the
            // unhighlighted colour. Margin must lie inside the image, or GetPixel throws.
            Color color = image.GetPixel(margin, margin);//original color

            // A gamma of 1 leaves the colours unchanged, so only the colour matrix has an effect.
            float contrast = 1.0f; // For now, don't change contrast
            using (var imageAttributes = new ImageAttributes())
            {
                imageAttributes.ClearColorMatrix();
                imageAttributes.SetColorMatrix(this.GetHighlightColorMatrix(brightness), ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
                imageAttributes.SetGamma(contrast, ColorAdjustType.Bitmap);
                using (var graphics = Graphics.FromImage(image))
                    graphics.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, imageAttributes);
            }

            if (rounding)
            {
                // Keeping the original colour at the four inset corner pixels keeps the corners
                // looking rounded after brightening. A margin larger than half the width or height
                // makes these coordinates invalid.
                image.SetPixel(margin, margin, color);
                image.SetPixel(image.Width - margin - 1, margin, color);
                image.SetPixel(margin, image.Height - margin - 1, color);
                image.SetPixel(image.Width - margin - 1, image.Height - margin - 1, color);
            }

            return image;
        }

        /// <summary>
        /// Returns a <see cref="ColorMatrix"/> to create the highlight effect based on the
        /// specified highlight brightness.
        /// </summary>
        private System.Drawing.Imaging.ColorMatrix GetHighlightColorMatrix(float brightness)
        {
            float factor = 1f;
            float bias = brightness - 1f;
            float[][] colorMatrixElements =
            {
                    new float[]{factor,  0,  0,  0, 0},//r
                    new float[]{ 0, factor,  0,  0, 0},//g
                    new float[]{ 0,  0, factor,  0, 0},//b
                    new float[]{ 0,  0,  0,  1f, 0},//alpha
                    new float[]{bias,bias,bias,  0, 1}
                };

            return new System.Drawing.Imaging.ColorMatrix(colorMatrixElements);
        }

    }
}
