namespace SolviZa.ObserveUI.GenericGraphControl
{
    partial class GenericGraphUi
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            this.ReleaseViewModelElement();
            foreach (System.Windows.Forms.DataVisualization.Charting.Title title in _graphChart.Titles)
            {
                if (title.Font != null)
                {
                    title.Font.Dispose();
                    title.Font = null;
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;

            // GenericGraphUi

            this.Name = "GenericGraphUi";
            this.Size = new System.Drawing.Size(655, 292);

            this.ResumeLayout(false);
        }

        #endregion
    }
}
