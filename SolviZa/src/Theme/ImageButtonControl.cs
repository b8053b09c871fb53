/*
 * Shows a bitmap on an inner button found among the base control's children under the name
 * "_button", sizing both that button and this control to the bitmap. Mouse handlers swap the
 * displayed image for highlighted copies made by ExtendedImage (factor 0.9 on enter and release,
 * 0.7 while pressed) and restore the stored bitmap on leave. The handlers read the stored bitmap,
 * so they are only attached once ButtonBitmap is set.
 */
using System.Drawing;
using System.Windows.Forms;

namespace SolviZa.Theme
{
	class ImageButtonControl : SolviZa.Theme.FdtButtonControl2
	{
		private Image _imageSource;
		private Button _buttonControl;

		public ImageButtonControl()
		{
			this.BackColor = Color.Transparent;
			this.Font = new Font("Arial", 10F); ;
			this.ForeColor = Color.FromArgb(58, 58, 58);

			// The as cast gives null when no Button named "_button" exists; ButtonBitmap then only
			// stores the image and resizes this control.
			this._buttonControl = this.Controls["_button"] as Button;

			this.Priority = ActionStyle.Secondary;


		}

		public Bitmap ButtonBitmap
		{
			get
			{
				return (Bitmap)_imageSource;
			}
			set
			{
				_imageSource = value;

				if (_buttonControl != null)
				{
					_buttonControl.Image = _imageSource;
					// The button is fixed to the bitmap size, so setting ButtonBitmap to null
					// throws here.
					_buttonControl.Size = _imageSource.Size;

					_buttonControl.MaximumSize = _buttonControl.Size;
					_buttonControl.BackgroundImageLayout = ImageLayout.None;

					// Removing each handler before adding it keeps exactly one subscription per
					// event when ButtonBitmap is set more than once.
					_buttonControl.Click -= _buttonControl_Click;
					_buttonControl.MouseEnter -= _buttonControl_MouseEnter;
					_buttonControl.MouseLeave -= _buttonControl_MouseLeave;
					_buttonControl.MouseDown -= _buttonControl_MouseDown;
					_buttonControl.MouseUp -= _buttonControl_MouseUp;

					_buttonControl.Click += _buttonControl_Click;
					_buttonControl.MouseEnter += _buttonControl_MouseEnter;
					_buttonControl.MouseLeave += _buttonControl_MouseLeave;
					_buttonControl.MouseDown += _buttonControl_MouseDown;
					_buttonControl.MouseUp += _buttonControl_MouseUp;
				}

				// The outer control follows the bitmap size even when no inner button was found.
				base.Size = new Size(_imageSource.Width, _imageSource.Height);
			}
		}

		private void _buttonControl_MouseUp(object sender, MouseEventArgs e)
		{
			_buttonControl.Image = new ExtendedImage(_imageSource).GetHighlightImage(0.9f, 0, true);
		}

		private void _buttonControl_MouseDown(object sender, MouseEventArgs e)
		{
			_buttonControl.Image = new ExtendedImage(_imageSource).GetHighlightImage(0.7f, 0, true);
		}

		void _buttonControl_MouseEnter(object sender, System.EventArgs e)
		{
			_buttonControl.Image = new ExtendedImage(_imageSource).GetHighlightImage(0.9f, 0, true);
		}

		void _buttonControl_MouseLeave(object sender, System.EventArgs e)
		{
			_buttonControl.Image = _imageSource;
		}

		void _buttonControl_Click(object sender, System.EventArgs e)
		{
			// Re-raises the inner button's click as this control's own Click, so subscribers to
			// ImageButtonControl receive it.
			this.OnClick(e);
		}

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources.
		/// </summary>
		/// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			// The IsDisposed check keeps a second Dispose call from disposing the font created in
			// the constructor again.
			if (!IsDisposed && this.Font != null)
			{
				this.Font.Dispose();
				this.Font = null;
			}
			base.Dispose(disposing);
		}
	}
}
