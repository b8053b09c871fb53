namespace SolviZa.ParameterizeUI.PositionInfoControl
{
    partial class PositionInfoControlUi
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.DataGridView controlDataGridView;
        private System.Windows.Forms.ToolTip infoToolTip;

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.controlDataGridView = new System.Windows.Forms.DataGridView();
            this.infoToolTip = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.controlDataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // controlDataGridView
            // 
            this.controlDataGridView.AllowUserToAddRows = false;
            this.controlDataGridView.AllowUserToDeleteRows = false;
            this.controlDataGridView.AllowUserToResizeColumns = false;
            this.controlDataGridView.AllowUserToResizeRows = false;
            this.controlDataGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.controlDataGridView.BackgroundColor = System.Drawing.Color.WhiteSmoke;
            this.controlDataGridView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.controlDataGridView.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.controlDataGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.controlDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.controlDataGridView.ColumnHeadersVisible = false;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.controlDataGridView.DefaultCellStyle = dataGridViewCellStyle2;
            this.controlDataGridView.Location = new System.Drawing.Point(0, 0);
            this.controlDataGridView.MultiSelect = false;
            this.controlDataGridView.Name = "controlDataGridView";
            this.controlDataGridView.RowHeadersVisible = false;
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.WhiteSmoke;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.Color.Gray;
            this.controlDataGridView.RowsDefaultCellStyle = dataGridViewCellStyle3;
            this.controlDataGridView.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.controlDataGridView.Size = new System.Drawing.Size(680, 30);
            this.controlDataGridView.TabIndex = 6;
            this.controlDataGridView.TabStop = false;
            this.controlDataGridView.CellMouseEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.controlDataGridView_CellMouseEnter);
            this.controlDataGridView.CellMouseLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.controlDataGridView_CellMouseLeave);
            this.controlDataGridView.SelectionChanged += new System.EventHandler(this.controlDataGridView_SelectionChanged);
            // 
            // infoToolTip
            // 
            this.infoToolTip.AutoPopDelay = 5000;
            this.infoToolTip.BackColor = System.Drawing.Color.IndianRed;
            this.infoToolTip.ForeColor = System.Drawing.Color.Gainsboro;
            this.infoToolTip.InitialDelay = 500;
            this.infoToolTip.OwnerDraw = true;
            this.infoToolTip.ReshowDelay = 40;
            this.infoToolTip.Draw += new System.Windows.Forms.DrawToolTipEventHandler(this.infoToolTip_Draw);
            this.infoToolTip.Popup += new System.Windows.Forms.PopupEventHandler(this.infoToolTip_Popup);
            // 
            // PositionInfoControlUi
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlLight;
            this.Controls.Add(this.controlDataGridView);
            this.Name = "PositionInfoControlUi";
            this.Size = new System.Drawing.Size(680, 32);
            ((System.ComponentModel.ISupportInitialize)(this.controlDataGridView)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
