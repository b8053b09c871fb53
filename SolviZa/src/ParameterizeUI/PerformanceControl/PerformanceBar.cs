/*
 * Shows one image as a clickable bar with a caption under it. Hovering or pressing swaps in a
 * highlighted copy of the image, and leaving restores the stored original. The constructor sizes
 * the picture box from the image and the display scale factor, then stacks the label underneath.
 * OnSizeChanged recenters the bar and widens the label whenever the control is resized.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SolviZa.Theme;

namespace SolviZa.ParameterizeUI.PerformanceControl
{
    public partial class PerformanceBar : UserControl
    {
        /// <summary>
        /// Unhighlighted image, kept so each mouse handler can build its highlight from it and
        /// MouseLeave can restore it.
        /// </summary>
        private Image _image;
        private Font _labelFont;
        public PerformanceBar(string name, Image image)
        {
            InitializeComponent();
            BarLabel = name;
            PerformanceIndex = 3;
            BarImage = image;

            float scaleFactor = Constants.ScaleFactor();

            // Image size is divided by the scale factor and rounded up: an 88x418 image at factor
            // 2 gives a 44x209 box. The image must be non-null here.
            barPictureBox.Size = new Size((int)Math.Ceiling(image.Width / scaleFactor), (int)Math.Ceiling(image.Height / scaleFactor));

            _labelFont = new Font("Maven Pro Light", 9.75f, FontStyle.Regular);
            nameLabel.Font = _labelFont;
            nameLabel.Width = (int)Math.Ceiling(nameLabel.Width / scaleFactor);
            // The label sits 4 pixels below the bar's bottom edge.
            nameLabel.Location = new Point(0, barPictureBox.Top + barPictureBox.Height + 4);
        }

        public string BarLabel
        {
            get { return nameLabel.Text; }
            set { nameLabel.Text = value; }
        }

        public string Description { get; set; }

        public string Instruction { get; set; }

        public string StatusText { get; set; }

        public int Status { get; set; }

        public int PerformanceIndex { get; set; }

        public PictureBox BarPictureBox
        {
            get { return barPictureBox; }
        }

        public Image BarImage
        {
            set { _image = value;
                barPictureBox.Image = value; }
        }

        private void barPictureBox_MouseEnter(object sender, System.EventArgs e)
        {
            // Each handler builds a fresh highlighted copy. Pressing uses 0.7 instead of 0.9, and
            // release returns to the hover look.
            barPictureBox.Image = new ExtendedImage(_image, Color.White).GetHighlightImage(0.9f, 2, true);
        }

        private void barPictureBox_MouseLeave(object sender, System.EventArgs e)
        {
            barPictureBox.Image = _image;
        }

        private void barPictureBox_MouseDown(object sender, MouseEventArgs e)
        {
            barPictureBox.Image = new ExtendedImage(_image, Color.White).GetHighlightImage(0.7f, 2, true);
        }

        private void barPictureBox_MouseUp(object sender, MouseEventArgs e)
        {
            barPictureBox.Image = new ExtendedImage(_image, Color.White).GetHighlightImage(0.9f, 2, true);
        }

        protected override void OnSizeChanged(System.EventArgs e)
        {
            base.OnSizeChanged(e);
            // Centers the bar horizontally: at width 80 and bar width 44, Left becomes 40 - 22 =
            // 18.
            barPictureBox.Left = (this.Width/2) - (barPictureBox.Width/2);
            nameLabel.Width = this.Width;
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (_labelFont != null)
            {
                // The label is detached from the font before the font is disposed, so it never
                // holds a disposed font.
                nameLabel.Font = null;
                _labelFont.Dispose();
                _labelFont = null;
            }
            base.Dispose(disposing);
        }
    }
}
