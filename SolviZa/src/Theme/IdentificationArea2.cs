using System;
using System.Drawing;
using System.Windows.Forms;

namespace SolviZa.Theme
{
	/// <summary>
	/// Class used to customize identification area for Dtm UI
	/// </summary>
	class IdentificationArea2 : SydaRio.DtmManager.DtmUi.WinFormsControls.IdentificationArea
	{
		private Label _dtmTitle;
		private Label _uiTitle;

		/// <summary>
		/// Initializes a new instance of the <see cref="IdentificationArea2"/> class.
		/// </summary>
		public IdentificationArea2() : base()
		{
			// Layout stays suspended while the base control's child labels are restyled and the
			// two title labels are added, so positions are computed once at ResumeLayout.
			this.SuspendLayout();
			//register our paint event
			this.Paint += MyPaint;
			// setup the default identification area

			this.Font = new System.Drawing.Font("Maven Pro Light", 8F);
			this.DevicePicture = Properties.Resources.Device;
			this.CompanyLogo = Properties.Resources.CompanyLogo;


			//do not scale down or we won't fit in the top 70px
			float scaleFactor = Constants.ScaleFactor();

			// The child labels belong to the base control and are looked up by name, so each is
			// checked before use. The later lookups assume "_deviceNameLabel" and
			// "_devicePictureBox" exist.
			if (Controls.ContainsKey("_deviceNameLabel"))
			{
				Controls["_deviceNameLabel"].Font = new System.Drawing.Font("Maven Pro Light", 12F * scaleFactor, FontStyle.Bold);
				// Height is divided by the scale factor while the font is multiplied by it. At a
				// factor of 1.25, the font is 15pt and the height is Ceiling(14.4) = 15px.
				Controls["_deviceNameLabel"].Height = (int)Math.Ceiling(18F / scaleFactor);
			}
			if (Controls.ContainsKey("_deviceDescriptionLabel"))
			{
				Controls["_deviceDescriptionLabel"].Font = new System.Drawing.Font("Maven Pro Light", 8F);
				Controls["_deviceDescriptionLabel"].Height = (int)Math.Ceiling(12F / scaleFactor);
				//if we didn't scale down we have leftover space due to flooring above. Add that to the top border
				Controls["_deviceDescriptionLabel"].Top = Controls["_deviceNameLabel"].Bottom +
					(int)Math.Floor(4F * scaleFactor);
			}

			if (Controls.ContainsKey("_dtmSpecificLineLabel"))
			{
				Controls["_dtmSpecificLineLabel"].Visible = false;
			}

			_dtmTitle = new System.Windows.Forms.Label();

			//Dtm label
			this._dtmTitle.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)
				| AnchorStyles.Right));
			this._dtmTitle.AutoSize = true;
			this._dtmTitle.Font = new System.Drawing.Font("Maven Pro Light", 12F, FontStyle.Bold);
			this._dtmTitle.ForeColor = Constants.MimelixDarkGray;
			// The title sits 30 scaled pixels above the bottom of the device picture. At a factor
			// of 1.5 that is Floor(45) = 45px.
			this._dtmTitle.Top = Controls["_devicePictureBox"].Bottom - (int)Math.Floor(30F * scaleFactor);
			this._dtmTitle.Name = "_dtmTitle";
			this._dtmTitle.Size = new System.Drawing.Size(200, 27);
			this._dtmTitle.TabIndex = 4;
			this._dtmTitle.Text = "Telnovo Valve Manager™";
			this.Controls.Add(this._dtmTitle);
			var version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
			new ToolTip().SetToolTip(_dtmTitle, "UI rev " + version);

			_uiTitle = new System.Windows.Forms.Label();

			this._uiTitle.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)
				| AnchorStyles.Right));
			this._uiTitle.AutoSize = true;
			this._uiTitle.Font = new System.Drawing.Font("Maven Pro Light", 12F, FontStyle.Bold);
			this._uiTitle.ForeColor = Constants.DTMEnabledForeColor;
			// The UI title shares the DTM title's top edge, so it must be positioned after
			// _dtmTitle.Top is set.
			this._uiTitle.Location = new System.Drawing.Point(400, _dtmTitle.Top);
			this._uiTitle.Name = "_uiTitle";
			this._uiTitle.Size = new System.Drawing.Size(200, 27);
			this._uiTitle.TabIndex = 45;
			this.Controls.Add(this._uiTitle);


			//resume layout
			this.ResumeLayout(false);

		}

		private void MyPaint(object sender, PaintEventArgs e)
		{
			// The edge rectangle is taken from the sender's size so the border follows the current
			// bounds.
			var vb = new Rectangle(0, 0, ((SydaRio.DtmManager.DtmUi.WinFormsControls.IdentificationArea)sender).Width, ((SydaRio.DtmManager.DtmUi.WinFormsControls.IdentificationArea)sender).Height);

			//the dtmMANAGER UI is painted black, so we override with our Ui
			using (var p = new Pen(Color.FromArgb(162, 162, 162)))
			{//Edge color
				//bottom line
				e.Graphics.DrawLine(p, vb.Left, vb.Bottom - 1, vb.Right, vb.Bottom - 1);

			}

		}

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources.
		/// </summary>
		/// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (!IsDisposed && this.Font != null)
			{
				this.Font.Dispose();
				this.Font = null;
			}
			// This assumes "_deviceNameLabel" exists; the constructor only sets its font when it
			// does.
			if (!IsDisposed && Controls["_deviceNameLabel"].Font != null)
			{
				Controls["_deviceNameLabel"].Font.Dispose();
				Controls["_deviceNameLabel"].Font = null;
			}
			if (!IsDisposed && _dtmTitle.Font != null)
			{
				_dtmTitle.Font.Dispose();
				_dtmTitle.Font = null;
			}

			if (!IsDisposed && _uiTitle.Font != null)
			{
				_uiTitle.Font.Dispose();
				_uiTitle.Font = null;
			}
			// Fonts are disposed and cleared before base disposal; each is cleared so a repeated
			// Dispose skips it.
			this.Paint -= MyPaint;
			base.Dispose(disposing);
		}

		/// <summary>
		/// Raises the resize event
		/// </summary>
		/// <param name="e">The event arguments</param>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			if (Controls.ContainsKey("_deviceNameLabel"))
			{
				var deviceNameLeft = Controls["_deviceNameLabel"].Left;
				if (Controls.ContainsKey("_deviceDescriptionLabel"))
				{
					float scaleFactor = Constants.ScaleFactor();
					// The description is indented 2px divided by the scale factor. At a factor of
					// 1.0 that is 2px, and at 1.5 it is Floor(1.33) = 1px.
					Controls["_deviceDescriptionLabel"].Left = deviceNameLeft + (int)Math.Floor(2F / scaleFactor);
				}
				// A resize can fire during base construction, before _dtmTitle is created, so it
				// may still be null here.
				if (this._dtmTitle != null)
				{

					this._dtmTitle.Left = deviceNameLeft;
				}
			}
		}
		public void SetUiTitle(string text)
		{
			_uiTitle.Text = text;
			// Refresh repaints immediately instead of waiting for the next paint message.
			this.Refresh();
		}


	}
}
