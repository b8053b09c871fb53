namespace SolviZa.DiagnosisUI.MonitorPanel
{
    partial class MonitorPanelUi
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTipController = new System.Windows.Forms.ToolTip(this.components);
            this.monitorGraph = new SolviZa.DiagnosisUI.MonitorPanel.GraphControl.GraphControlUi();
            this.SuspendLayout();
            // 
            // monitorGraph
            // 
            this.monitorGraph.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.monitorGraph.Location = new System.Drawing.Point(0, 43);
            this.monitorGraph.Name = "monitorGraph";
            this.monitorGraph.Size = new System.Drawing.Size(666, 426);
            this.monitorGraph.TabIndex = 0;
            // 
            // MonitorPanelUi
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.monitorGraph);
            this.Name = "MonitorPanelUi";
            this.Size = new System.Drawing.Size(671, 469);
            this.ResumeLayout(false);

        }

        #endregion

        private GraphControl.GraphControlUi monitorGraph;
        private System.Windows.Forms.ToolTip toolTipController;
    }
}
