using SolviZa.Theme;

namespace SolviZa.DiagnosisUI
{
    partial class DiagnosisDtmUi
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer _components = null;
       
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (_components != null))
            {
                _components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._advancedApplicationArea = new AdvancedApplicationArea2();
            this._actionArea = new SydaRio.DtmManager.DtmUi.WinFormsControls.ActionArea();
            this._statusArea = new SydaRio.DtmManager.DtmUi.WinFormsControls.StatusArea();
            this._identificationArea = new IdentificationArea2();
            this.SuspendLayout();
            // 
            // _advancedApplicationArea
            // 
            this._advancedApplicationArea.Dock = System.Windows.Forms.DockStyle.Fill;
            this._advancedApplicationArea.Location = new System.Drawing.Point(0, 83);
            this._advancedApplicationArea.Name = "_advancedApplicationArea";
            this._advancedApplicationArea.NavigationAreaVisible = true;
            this._advancedApplicationArea.Size = new System.Drawing.Size(755, 210);
            this._advancedApplicationArea.TabIndex = 2;
            // 
            // _actionArea
            // 
            this._actionArea.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._actionArea.Location = new System.Drawing.Point(0, 293);
            this._actionArea.Name = "_actionArea";
            this._actionArea.Size = new System.Drawing.Size(755, 48);
            this._actionArea.TabIndex = 3;
            // 
            // _statusArea
            // 
            this._statusArea.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._statusArea.Location = new System.Drawing.Point(0, 341);
            this._statusArea.Name = "_statusArea";
            this._statusArea.Size = new System.Drawing.Size(755, 25);
            this._statusArea.TabIndex = 4;
            this._statusArea.TabStop = false;
            // 
            // _identificationArea
            // 
            this._identificationArea.BackColor = System.Drawing.SystemColors.Window;
            this._identificationArea.Dock = System.Windows.Forms.DockStyle.Top;
            this._identificationArea.DtmSpecificArea = null;
            this._identificationArea.Location = new System.Drawing.Point(0, 0);
            this._identificationArea.Name = "_identificationArea";
            this._identificationArea.Size = new System.Drawing.Size(755, 83);
            this._identificationArea.TabIndex = 0;
            this._identificationArea.TabStop = false;
            this._identificationArea.TextColor = System.Drawing.SystemColors.ControlText;
            // 
            // DiagnosisDtmUi
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this._advancedApplicationArea);
            this.Controls.Add(this._actionArea);
            this.Controls.Add(this._statusArea);
            this.Controls.Add(this._identificationArea);
            this.Name = "DiagnosisDtmUi";
            this.Size = new System.Drawing.Size(755, 366);
            this.ResumeLayout(false);

        }
        #endregion
        #region private variables

        /// <summary>
        /// This flag indicates wether a device is attached or not.
        /// </summary>
        private bool _dataSetLocked;

        /// <summary>
        /// This is the DTM controller.
        /// </summary>
        private DiagnosisDtmController _dtmController;

        private static DiagnosisDtmController _dtmController_static;

        /// <summary>
        /// This variable holds the user interface instance (windows forms) in order to communicate with the viewmodel
        /// </summary>
        private SydaRio.DtmManager.DtmUi.WinFormsControls.UiManager _uiManager;

        #endregion

        #region Windows Forms controls

        private IdentificationArea2 _identificationArea;
        private SydaRio.DtmManager.DtmUi.WinFormsControls.StatusArea _statusArea;
        private SydaRio.DtmManager.DtmUi.WinFormsControls.ActionArea _actionArea;
        private AdvancedApplicationArea2 _advancedApplicationArea;
        #endregion
    }
}
