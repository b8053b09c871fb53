namespace SolviZa.ObserveUI.OfflineTestParametersControl
{
    partial class OfflineTestParametersUi
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle columnHeaderStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle cellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            this.parameterGrid = new System.Windows.Forms.DataGridView();
            this.Parameter = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Step1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Step2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.infoToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.openTemplateDialog = new System.Windows.Forms.OpenFileDialog();
            this.saveTemplateDialog = new System.Windows.Forms.SaveFileDialog();
            ((System.ComponentModel.ISupportInitialize)(this.parameterGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // parameterGrid
            // 
            this.parameterGrid.AllowUserToAddRows = false;
            this.parameterGrid.AllowUserToDeleteRows = false;
            this.parameterGrid.AllowUserToResizeRows = false;
            this.parameterGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.parameterGrid.BackgroundColor = System.Drawing.SystemColors.Window;
            this.parameterGrid.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.parameterGrid.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            columnHeaderStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            columnHeaderStyle.BackColor = System.Drawing.SystemColors.Window;
            columnHeaderStyle.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            columnHeaderStyle.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            columnHeaderStyle.SelectionBackColor = System.Drawing.SystemColors.GradientActiveCaption;
            columnHeaderStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            columnHeaderStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.parameterGrid.ColumnHeadersDefaultCellStyle = columnHeaderStyle;
            this.parameterGrid.ColumnHeadersHeight = 24;
            this.parameterGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.parameterGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Parameter,
            this.Step1,
            this.Step2});
            cellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            cellStyle.BackColor = System.Drawing.SystemColors.Window;
            cellStyle.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            cellStyle.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            cellStyle.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(255)))), ((int)(((byte)(128)))));
            cellStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            cellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.parameterGrid.DefaultCellStyle = cellStyle;
            this.parameterGrid.Location = new System.Drawing.Point(0, 0);
            this.parameterGrid.MultiSelect = false;
            this.parameterGrid.Name = "parameterGrid";
            this.parameterGrid.RowHeadersVisible = false;
            this.parameterGrid.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.parameterGrid.Size = new System.Drawing.Size(430, 142);
            this.parameterGrid.TabIndex = 6;
            this.parameterGrid.TabStop = false;
            // 
            // Parameter
            // 
            this.Parameter.HeaderText = "Parameter";
            this.Parameter.Name = "Parameter";
            this.Parameter.ReadOnly = true;
            this.Parameter.Width = 140;
            // 
            // Step1
            // 
            this.Step1.HeaderText = "Step 1";
            this.Step1.Name = "Step1";
            this.Step1.Width = 70;
            // 
            // Step2
            // 
            this.Step2.HeaderText = "Step 2";
            this.Step2.Name = "Step2";
            this.Step2.Width = 70;
            // 
            // OfflineTestParametersUi
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlLight;
            this.Controls.Add(this.parameterGrid);
            this.Name = "OfflineTestParametersUi";
            this.Size = new System.Drawing.Size(430, 142);
            ((System.ComponentModel.ISupportInitialize)(this.parameterGrid)).EndInit();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.DataGridView parameterGrid;
        private System.Windows.Forms.ToolTip infoToolTip;
        private System.Windows.Forms.DataGridViewTextBoxColumn Parameter;
        private System.Windows.Forms.DataGridViewTextBoxColumn Step1;
        private System.Windows.Forms.DataGridViewTextBoxColumn Step2;
        private System.Windows.Forms.OpenFileDialog openTemplateDialog;
        private System.Windows.Forms.SaveFileDialog saveTemplateDialog;
    }
}
