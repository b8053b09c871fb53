namespace SolviZa.ParameterizeUI.PerformanceControl
{
    partial class PerformanceBar
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.PictureBox barPictureBox;
        private System.Windows.Forms.Label nameLabel;

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.barPictureBox = new System.Windows.Forms.PictureBox();
            this.nameLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.barPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // barPictureBox
            // 
            this.barPictureBox.Location = new System.Drawing.Point(18, 10);
            this.barPictureBox.Margin = new System.Windows.Forms.Padding(4);
            this.barPictureBox.Name = "barPictureBox";
            this.barPictureBox.Size = new System.Drawing.Size(44, 209);
            this.barPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.barPictureBox.TabIndex = 0;
            this.barPictureBox.TabStop = false;
            this.barPictureBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.barPictureBox_MouseDown);
            this.barPictureBox.MouseEnter += new System.EventHandler(this.barPictureBox_MouseEnter);
            this.barPictureBox.MouseLeave += new System.EventHandler(this.barPictureBox_MouseLeave);
            this.barPictureBox.MouseUp += new System.Windows.Forms.MouseEventHandler(this.barPictureBox_MouseUp);
            // 
            // nameLabel
            // 
            this.nameLabel.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.nameLabel.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.nameLabel.Location = new System.Drawing.Point(0, 225);
            this.nameLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.nameLabel.Name = "nameLabel";
            this.nameLabel.Size = new System.Drawing.Size(80, 23);
            this.nameLabel.TabIndex = 1;
            this.nameLabel.Text = "Environment";
            this.nameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // PerformanceBar
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.nameLabel);
            this.Controls.Add(this.barPictureBox);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "PerformanceBar";
            this.Size = new System.Drawing.Size(80, 252);
            ((System.ComponentModel.ISupportInitialize)(this.barPictureBox)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
