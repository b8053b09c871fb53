namespace VallaZa {
    partial class MainForm {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.panel1 = new System.Windows.Forms.Panel();
            this.labelTitle = new System.Windows.Forms.Label();
            this.pictureBoxDevice = new System.Windows.Forms.PictureBox();
            this.labelInfo = new System.Windows.Forms.Label();
            this.labelAdvanced = new System.Windows.Forms.Label();
            this.panelAdvanced = new System.Windows.Forms.Panel();
            this.buttonExpand = new System.Windows.Forms.Button();
            this.labelDataFolderCaption = new System.Windows.Forms.Label();
            this.labelDataFolder = new System.Windows.Forms.Label();
            this.panelSettings = new System.Windows.Forms.Panel();
            this.groupBoxDivider = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxDevice)).BeginInit();
            this.panelSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.labelTitle);
            this.panel1.Controls.Add(this.pictureBoxDevice);
            this.panel1.Location = new System.Drawing.Point(-3, -4);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(440, 80);
            this.panel1.TabIndex = 5;
            // 
            // labelTitle
            // 
            this.labelTitle.AutoSize = true;
            this.labelTitle.Location = new System.Drawing.Point(98, 28);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(72, 13);
            this.labelTitle.TabIndex = 1;
            this.labelTitle.Text = "DTM Settings";
            // 
            // pictureBoxDevice
            // 
            this.pictureBoxDevice.Location = new System.Drawing.Point(7, 8);
            this.pictureBoxDevice.Name = "pictureBoxDevice";
            this.pictureBoxDevice.Size = new System.Drawing.Size(72, 62);
            this.pictureBoxDevice.TabIndex = 0;
            this.pictureBoxDevice.TabStop = false;
            // 
            // labelInfo
            // 
            this.labelInfo.AutoSize = true;
            this.labelInfo.Location = new System.Drawing.Point(12, 447);
            this.labelInfo.Name = "labelInfo";
            this.labelInfo.Size = new System.Drawing.Size(24, 13);
            this.labelInfo.TabIndex = 9;
            this.labelInfo.Text = "info";
            // 
            // labelAdvanced
            // 
            this.labelAdvanced.AutoSize = true;
            this.labelAdvanced.Location = new System.Drawing.Point(63, 253);
            this.labelAdvanced.Name = "labelAdvanced";
            this.labelAdvanced.Size = new System.Drawing.Size(95, 13);
            this.labelAdvanced.TabIndex = 11;
            this.labelAdvanced.Text = "Advanced settings";
            // 
            // panelAdvanced
            // 
            this.panelAdvanced.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.panelAdvanced.Location = new System.Drawing.Point(0, 277);
            this.panelAdvanced.Name = "panelAdvanced";
            this.panelAdvanced.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.panelAdvanced.Size = new System.Drawing.Size(429, 150);
            this.panelAdvanced.TabIndex = 12;
            this.panelAdvanced.Visible = false;
            // 
            // buttonExpand
            // 
            this.buttonExpand.BackColor = System.Drawing.Color.WhiteSmoke;
            this.buttonExpand.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonExpand.Location = new System.Drawing.Point(18, 248);
            this.buttonExpand.Name = "buttonExpand";
            this.buttonExpand.Size = new System.Drawing.Size(43, 23);
            this.buttonExpand.TabIndex = 14;
            this.buttonExpand.UseVisualStyleBackColor = false;
            this.buttonExpand.Click += new System.EventHandler(this.buttonExpand_Click);
            // 
            // labelDataFolderCaption
            // 
            this.labelDataFolderCaption.AutoSize = true;
            this.labelDataFolderCaption.Location = new System.Drawing.Point(15, 59);
            this.labelDataFolderCaption.Name = "labelDataFolderCaption";
            this.labelDataFolderCaption.Size = new System.Drawing.Size(59, 13);
            this.labelDataFolderCaption.TabIndex = 15;
            this.labelDataFolderCaption.Text = "Data folder";
            // 
            // labelDataFolder
            // 
            this.labelDataFolder.Location = new System.Drawing.Point(196, 59);
            this.labelDataFolder.Name = "labelDataFolder";
            this.labelDataFolder.Size = new System.Drawing.Size(219, 49);
            this.labelDataFolder.TabIndex = 16;
            // 
            // panelSettings
            // 
            this.panelSettings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.panelSettings.Controls.Add(this.labelDataFolderCaption);
            this.panelSettings.Controls.Add(this.labelDataFolder);
            this.panelSettings.Location = new System.Drawing.Point(0, 82);
            this.panelSettings.Name = "panelSettings";
            this.panelSettings.Size = new System.Drawing.Size(437, 140);
            this.panelSettings.TabIndex = 17;
            // 
            // groupBoxDivider
            // 
            this.groupBoxDivider.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxDivider.BackColor = System.Drawing.Color.LightGray;
            this.groupBoxDivider.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.groupBoxDivider.ForeColor = System.Drawing.Color.White;
            this.groupBoxDivider.Location = new System.Drawing.Point(18, 238);
            this.groupBoxDivider.Name = "groupBoxDivider";
            this.groupBoxDivider.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.groupBoxDivider.Size = new System.Drawing.Size(392, 1);
            this.groupBoxDivider.TabIndex = 19;
            this.groupBoxDivider.TabStop = false;
            // 
            // label1
            // 
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(394, 237);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(10, 13);
            this.label1.TabIndex = 20;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(434, 545);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.groupBoxDivider);
            this.Controls.Add(this.panelSettings);
            this.Controls.Add(this.buttonExpand);
            this.Controls.Add(this.labelAdvanced);
            this.Controls.Add(this.panelAdvanced);
            this.Controls.Add(this.labelInfo);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "NDX DTM Configurator";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxDevice)).EndInit();
            this.panelSettings.ResumeLayout(false);
            this.panelSettings.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private SolviZa.Theme.FdtButtonControl2 buttonOk;
        private SolviZa.Theme.FdtButtonControl2 buttonCancel;
        private SolviZa.Theme.FdtButtonControl2 buttonDataFolder;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.PictureBox pictureBoxDevice;
        private System.Windows.Forms.Label labelTitle;
        private SolviZa.Theme.FdtComboBoxControl2 comboBoxLanguage;
        private SolviZa.Theme.FdtComboBoxControl2 comboBoxLogging;
        private SolviZa.Theme.FdtComboBoxControl2 comboBoxMode;
        private System.Windows.Forms.Label labelInfo;
        private System.Windows.Forms.Label labelAdvanced;
        private System.Windows.Forms.Panel panelAdvanced;
        private System.Windows.Forms.Button buttonExpand;
        private System.Windows.Forms.Label labelDataFolderCaption;
        private System.Windows.Forms.Label labelDataFolder;
        private System.Windows.Forms.Panel panelSettings;
        private System.Windows.Forms.GroupBox groupBoxDivider;
        private System.Windows.Forms.Label label1;
        private SolviZa.Theme.FdtTextControl2 monitorInterval;
        private SolviZa.Theme.FdtTextControl2 positionInfoInterval;
        private SolviZa.Theme.FdtTextControl2 deviceStatusInterval;
        private SolviZa.Theme.FdtTextControl2 performanceInterval;
        private SolviZa.Theme.FdtComboBoxControl2 comboBoxDtmVendor;
    }
}
