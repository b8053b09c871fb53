#if DD_UI || DD_UI_CLASSIC_WPF

using SolviZa.Theme;
using SydaRio.DtmManager.DtmUi.ViewModel;
using SydaRio.DtmManager.DtmUi.WinFormsControls;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace SolviZa.ParameterizeUI.PerformanceControl
{
    public class PerformanceControlUi : FdtControl, IDtmUiArea<PerformanceControlViewModel>
    {
        private PerformanceControlViewModel _viewModel;
        private Dictionary<string, PerformanceBar> _performanceBars;
        private bool _autoBarSelection = true;
        private PerformanceBar _selectedBar;

        public PerformanceControlUi()
        {
            InitializeComponent();
            this.Size = new Size((int)(this.Width / Constants.ScaleFactor()), (int)(this.Height / Constants.ScaleFactor()));
            this.BackColor = Color.FromArgb(255, 255, 255);
            InitializeControls();
        }

        private void InitializeControls()
        {
            imageListOk.Images.Add(Properties.Resources.PerformanceBarOK1);
            imageListOk.Images.Add(Properties.Resources.PerformanceBarOK2);
            imageListOk.Images.Add(Properties.Resources.PerformanceBarOK3);
            imageListFail.Images.Add(Properties.Resources.PerformanceBarMaintenanceReq);
            imageListFail.Images.Add(Properties.Resources.PerformanceBarOutOfSpec);
            imageListFail.Images.Add(Properties.Resources.PerformanceBarFunctionCheck);
            imageListFail.Images.Add(Properties.Resources.PerformanceBarFailure);
            imageListFail.Images.Add(Properties.Resources.PerformanceBarDisabled);

            imageListNamur.Images.Add(Properties.Resources.Namur_0normal);
            imageListNamur.Images.Add(Properties.Resources.Namur_1maintenance_required);
            imageListNamur.Images.Add(Properties.Resources.Namur_2out_of_specification);
            imageListNamur.Images.Add(Properties.Resources.Namur_3function_check);
            imageListNamur.Images.Add(Properties.Resources.Namur_4failure);
            imageListNamur.Images.Add(Properties.Resources.Namur_5disabled);

            float scale_factor = Constants.ScaleFactor();
            this.statusPictureBox.Image = this.imageListNamur.Images[this.imageListNamur.Images.Count - 1];
            this.statusPictureBox.Location = new Point((int)(statusPictureBox.Location.X * scale_factor), (int)(statusPictureBox.Location.Y * scale_factor)); //changing the status location to 15,12 is messing the bar layout
            this.statusPictureBox.Size = new Size((int)Math.Ceiling((double)(statusPictureBox.Width / scale_factor)), (int)Math.Ceiling((double)(statusPictureBox.Height / scale_factor))); 
            InitializePerformanceBarControls();
            this.infoDataGridView.RowsDefaultCellStyle.Font = new Font("Maven Pro Light", 9.75f);
            int col0 = this.infoDataGridView.Columns.Add("info", "");
            this.infoDataGridView.Columns[col0].Width = this.infoDataGridView.Width;
            this.infoDataGridView.RowsDefaultCellStyle.SelectionForeColor = this.infoDataGridView.DefaultCellStyle.ForeColor;
            this.infoDataGridView.RowsDefaultCellStyle.SelectionBackColor = this.infoDataGridView.DefaultCellStyle.BackColor;
            this.infoDataGridView.RowTemplate.Height = 20;
            this.statusLabel.Font = new Font("Maven Pro Light", 9.75f);
            this.statusLabel.Location = new Point((int)(statusLabel.Location.X / scale_factor), (int)(statusLabel.Location.Y / scale_factor)); 
            this.pointBackPictureBox.Size = new Size((int)(pointBackPictureBox.Width / scale_factor), (int)(pointBackPictureBox.Height / scale_factor)); 
            this.infoPanel.Location = new Point((int)(infoPanel.Location.X / scale_factor), (int)(infoPanel.Location.Y / scale_factor) + (int)((1 - scale_factor) * 100)); 
        }

        private void InitializePerformanceBarControls()
        {
            _performanceBars = new Dictionary<string, PerformanceBar>
            {
                { "perf_control", new PerformanceBar("ui_layout_perf_control", Properties.Resources.PerformanceBarDisabled)},
                { "perf_positioner", new PerformanceBar("ui_layout_perf_positioner", Properties.Resources.PerformanceBarDisabled)},
                { "perf_actuator", new PerformanceBar("ui_layout_perf_actuator", Properties.Resources.PerformanceBarDisabled)},
                { "perf_valve", new PerformanceBar("ui_layout_perf_valve", Properties.Resources.PerformanceBarDisabled)},
                { "perf_env", new PerformanceBar("ui_layout_perf_env", Properties.Resources.PerformanceBarDisabled)}
            };
            this.controls_localized = false;
            int index = 0;
            Point panelPoint = infoPanel.PointToScreen(Point.Empty);
            float scale_factor = Constants.ScaleFactor();
            foreach (PerformanceBar bar in _performanceBars.Values)
            {
                //the x-offset (18) is needed for some reason
                bar.BarPictureBox.MouseClick += PerformanceControlUi_BarMouseClick;
                bar.Location = new Point((int)((panelPoint.X + 18 + index * bar.Width) / scale_factor), (int)((panelPoint.Y - 20 - bar.Height) / scale_factor));
                bar.Size = new Size((int)(bar.Width / scale_factor), (int)(bar.Height / scale_factor));
                this.Controls.Add(bar);
                index++;
            }
        }
        
        private void OnStatusBarClick(PerformanceBar bar)
        {
            string title = "";
            string instructions = "";
            string statusText = "";
            if (bar.Description != null)
            {
                if (bar.Description.Length > 0)
                {
                    string[] descriptionParts = bar.Description.Split(new char[]
                    {
                        ';'
                    }, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < descriptionParts.Length; i++)
                    {
                        string descriptionPart = descriptionParts[i];
                        title = title + bar.BarLabel + ": " + descriptionPart + ";";
                    }
                }
                else
                {
                    title = bar.BarLabel;
                }
            }
            if (bar.Instruction != null)
            {
                foreach (string instructionPart in bar.Instruction.Split(new char[]
                {
                    ';'
                }, StringSplitOptions.RemoveEmptyEntries))
                {
                    instructions = instructions + instructionPart + ";";
                }
            }
            if (bar.StatusText != null)
            {
                string[] statusTextParts = bar.StatusText.Split(new char[]
                {
                    ';'
                }, StringSplitOptions.RemoveEmptyEntries);
                for (int k = 0; k < statusTextParts.Length; k++)
                {
                    string statusTextPart = statusTextParts[k];
                    statusText = statusText + statusTextPart + ";";
                }
            }
            this.infoDataGridView.Rows.Clear();
            string[] titleTextRows = title.Split(new char[]
            {
                ';'
            }, StringSplitOptions.RemoveEmptyEntries);
            string[] statusTextRows = statusText.Split(new char[]
            {
                ';'
            }, StringSplitOptions.RemoveEmptyEntries);
            string[] instructionRows = instructions.Split(new char[]
            {
                ';'
            }, StringSplitOptions.RemoveEmptyEntries);
            int rowCount = 0;
            for (int l = 0; l < titleTextRows.Length; l++)
            {
                this.infoDataGridView.Rows.Add();
                this.infoDataGridView.Rows.Add();
                this.infoDataGridView.Rows.Add();
                this.infoDataGridView.Rows[rowCount + 2].DefaultCellStyle.Font = new Font(this.infoDataGridView.DefaultCellStyle.Font.Name, 9.75f, FontStyle.Bold);
                this.infoDataGridView.Rows[rowCount].Cells[0].Value = titleTextRows[l];
                this.infoDataGridView.Rows[rowCount + 1].Cells[0].Value = ((statusTextRows.Length > l) ? statusTextRows[l] : string.Empty);
                this.infoDataGridView.Rows[rowCount + 2].Cells[0].Value = ((instructionRows.Length > l) ? instructionRows[l] : string.Empty);
                if (titleTextRows.Length > 1 && l < titleTextRows.Length - 1)
                {
                    DataGridViewCell cell = this.infoDataGridView.Rows[rowCount + 2].Cells[0];
                    cell.Value = ((cell.Value != null) ? cell.Value.ToString() : null) + Environment.NewLine;
                }
                rowCount += 3;
            }
            if (titleTextRows.Length < 1)
            {
                this.infoDataGridView.Rows.Add();
                this.infoDataGridView.Rows.Add();
                this.infoDataGridView.Rows.Add();
            }
            this.infoDataGridView.ClearSelection();
            int height;
            height = this.infoDataGridView.Height;
            height -= this.infoDataGridView.Margin.Top;
            height -= this.infoDataGridView.Margin.Bottom;
            for (int m = 0; m < this.infoDataGridView.Rows.Count - 1; m++)
            {
                height -= this.infoDataGridView.Rows[m].Height;
            }
            height -= this.infoDataGridView.Rows[this.infoDataGridView.Rows.Count - 1].Cells[0].ContentBounds.Height;
            this.infoDataGridView.Height -= height;
            this.infoPanel.Height -= height;
            this.Height -= height;
            Point barPoint = bar.BarPictureBox.PointToScreen(Point.Empty);
            int panelOffsetX = this.infoPanel.PointToScreen(Point.Empty).X;
            this.pointPictureBox.Location = new Point(barPoint.X - panelOffsetX, this.pointPictureBox.Location.Y);
            _selectedBar = bar;
        }

        private void PerformanceControlUi_BarMouseClick(object sender, MouseEventArgs e)
        {
            _autoBarSelection = false;
            PerformanceBar bar = ((PictureBox)sender).Parent as PerformanceBar;
            this.OnStatusBarClick(bar);
        }
        public void ReleaseViewModelElement()
        {
            if (_viewModel != null)
            {
                _viewModel.PropertyChanged -= HandleViewModelPropertyChanged;
                _viewModel = null;
            }
        }

        public void AttachViewModelElement(PerformanceControlViewModel viewModelElement)
        {
            ReleaseViewModelElement();
            _viewModel = viewModelElement;
            _viewModel.PropertyChanged += HandleViewModelPropertyChanged;
            if (!this.controls_localized)
            {
                foreach (var bar in _performanceBars.Values)
                    bar.BarLabel = _viewModel.Translate(bar.BarLabel);
                this.controls_localized = true;
            }

            UpdateProperty(null);
        }

        private void HandleViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateProperty(e.PropertyName);
        }

        private void UpdateProperty(string propertyName)
        {
            bool update_all = string.IsNullOrEmpty(propertyName);

            if (_viewModel.Data != null && propertyName == PerformanceControlViewModel.PropertyNames.Data)
            {
                string barTag = _viewModel.Data.Tag;
                if (_performanceBars.ContainsKey(barTag) && Array.Exists(_viewModel.Data.XAttributes, attr => attr.Name.Equals("status")))
                {
                    int perfIndex = 0;
                    int.TryParse(_viewModel.Data.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out perfIndex);
                    _performanceBars[barTag].PerformanceIndex = perfIndex;
                    // Description ja i jos sisältää puolipisteitä, halkaistaan rivit
                    string description = Array.Find(_viewModel.Data.XAttributes, attr => attr.Name.Equals("description")).Value;
                    // lokalisoidaan osat erikseen:
                    if (description.Length > 0)
                    {
                        var splitted = description.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                        description = "";
                        foreach (var part in splitted)
                        {
                            description = description + _viewModel.Translate(part) + ";";
                        }
                        if (description.Contains(@"\n"))
                        {
                            description = description.Replace(@"\n", Environment.NewLine);
                        }
                    }
                    _performanceBars[barTag].Description = description;

                    string instruction = Array.Find(_viewModel.Data.XAttributes, attr => attr.Name.Equals("instruction")).Value;
                    // lokalisoidaan osat erikseen:
                    if (instruction.Length > 0)
                    {
                        var splitted = instruction.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                        instruction = "";
                        foreach (var part in splitted)
                        {
                            instruction = instruction + _viewModel.Translate(part) + ";";
                        }
                        if (instruction.Contains(@"\n"))
                        {
                            instruction = instruction.Replace(@"\n", Environment.NewLine);
                        }
                    }
                    _performanceBars[barTag].Instruction = instruction;

                    string statusText = Array.Find(_viewModel.Data.XAttributes, attr => attr.Name.Equals("statusText")).Value;
                    // lokalisoidaan osat erikseen:
                    if (statusText.Length > 0)
                    {
                        var splitted = statusText.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                        statusText = "";
                        foreach (var part in splitted)
                        {
                            statusText = statusText + _viewModel.Translate(part) + ";";
                        }
                        if (statusText.Contains(@"\n"))
                        {
                            statusText = statusText.Replace(@"\n", Environment.NewLine);
                        }
                    }
                    _performanceBars[barTag].StatusText = statusText;

                    _performanceBars[barTag].Status = int.Parse(Array.Find(_viewModel.Data.XAttributes, attr => attr.Name.Equals("status")).Value);
                    _performanceBars[barTag].BarImage = (perfIndex > 0) ? this.imageListOk.Images[perfIndex - 1] : this.imageListFail.Images[(_performanceBars[barTag].Status > 0) ? (_performanceBars[barTag].Status - 1) : 0];

                    if (_autoBarSelection)
                    {
                        int worstStatus = _performanceBars.Values.Max(p => p.Status);
                        if (worstStatus == 0)
                        {
                            int worstIndex = _performanceBars.Values.Min(p => p.PerformanceIndex);
                            OnStatusBarClick(_performanceBars.Values.First(b => b.PerformanceIndex.Equals(worstIndex)));
                        } else
                        {
                            OnStatusBarClick(_performanceBars.Values.First(b => b.Status.Equals(worstStatus)));
                        }
                    } else
                    { // update if selected bar
                        if (_selectedBar.BarLabel == _performanceBars[barTag].BarLabel)
                        {
                            OnStatusBarClick(_performanceBars[barTag]);
                        }
                    }

                }
            }

            if (propertyName == PerformanceControlViewModel.PropertyNames.Status || update_all)
            {
                int index = (_viewModel.Status < this.imageListNamur.Images.Count) ? _viewModel.Status : this.imageListNamur.Images.Count - 1;
                this.statusPictureBox.Image = imageListNamur.Images[index];
            }
            if (propertyName == PerformanceControlViewModel.PropertyNames.StatusText || update_all)
            {
                string prefix = _viewModel.Translate("deviceStatus");
                string postFix = _viewModel.Translate(_viewModel.StatusText);
                statusLabel.Text = prefix + ": " + postFix;
            }

            if (propertyName == PerformanceControlViewModel.PropertyNames.SaveImage && _viewModel.SaveImage)
            {
                if (_viewModel.ImagePath != null && _viewModel.ImageFileName != null)
                {
                    _viewModel.SaveImage = false;
                    using (var bitmap = new Bitmap(this.Width, this.infoPanel.Top))
                    {
                        this.DrawToBitmap(bitmap, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
                        bitmap.Save(_viewModel.ImagePath + @"\" + _viewModel.ImageFileName, System.Drawing.Imaging.ImageFormat.Png);
                    }
                }
            }
        }
    
        public PerformanceControlViewModel ViewModelElement
        {
            get { return _viewModel; }
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            ReleaseViewModelElement();
            if (this.infoDataGridView.Rows.Count > 1)
            {
                if( this.infoDataGridView.Rows[1].DefaultCellStyle.Font != null)
                {
                    this.infoDataGridView.Rows[1].DefaultCellStyle.Font.Dispose();                    
                    this.infoDataGridView.Rows[1].DefaultCellStyle.Font = null;
                }
            }
            if (!IsDisposed && this.statusLabel.Font != null)
            {
                this.statusLabel.Font.Dispose();                
                this.statusLabel.Font = null;
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.infoPanel = new System.Windows.Forms.Panel();
            this.infoDataGridView = new System.Windows.Forms.DataGridView();
            this.pointPictureBox = new System.Windows.Forms.PictureBox();
            this.pointBackPictureBox = new System.Windows.Forms.PictureBox();
            this.imageListOk = new System.Windows.Forms.ImageList(this.components);
            this.imageListFail = new System.Windows.Forms.ImageList(this.components);
            this.imageListNamur = new System.Windows.Forms.ImageList(this.components);
            this.statusLabel = new System.Windows.Forms.Label();
            this.statusPictureBox = new System.Windows.Forms.PictureBox();
            this.infoPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.infoDataGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pointPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pointBackPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // infoPanel
            // 
            this.infoPanel.Controls.Add(this.infoDataGridView);
            this.infoPanel.Controls.Add(this.pointPictureBox);
            this.infoPanel.Controls.Add(this.pointBackPictureBox);
            this.infoPanel.Location = new System.Drawing.Point(4, 321);
            this.infoPanel.Margin = new System.Windows.Forms.Padding(4);
            this.infoPanel.Name = "infoPanel";
            this.infoPanel.Size = new System.Drawing.Size(742, 187);
            this.infoPanel.TabIndex = 13;
            // 
            // infoDataGridView
            // 
            this.infoDataGridView.AllowUserToAddRows = false;
            this.infoDataGridView.AllowUserToDeleteRows = false;
            this.infoDataGridView.AllowUserToResizeColumns = false;
            this.infoDataGridView.AllowUserToResizeRows = false;
            this.infoDataGridView.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.infoDataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
            this.infoDataGridView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.infoDataGridView.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.infoDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.infoDataGridView.ColumnHeadersVisible = false;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.TopLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.infoDataGridView.DefaultCellStyle = dataGridViewCellStyle1;
            this.infoDataGridView.GridColor = System.Drawing.SystemColors.Window;
            this.infoDataGridView.Location = new System.Drawing.Point(5, 35);
            this.infoDataGridView.Margin = new System.Windows.Forms.Padding(4);
            this.infoDataGridView.MultiSelect = false;
            this.infoDataGridView.Name = "infoDataGridView";
            this.infoDataGridView.ReadOnly = true;
            this.infoDataGridView.RowHeadersVisible = false;
            this.infoDataGridView.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.infoDataGridView.RowsDefaultCellStyle = dataGridViewCellStyle2;
            this.infoDataGridView.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.infoDataGridView.Size = new System.Drawing.Size(733, 148);
            this.infoDataGridView.TabIndex = 9;
            // 
            // pointPictureBox
            // 
            this.pointPictureBox.Image = global::SolviZa.Properties.Resources.Performance_pointer;
            this.pointPictureBox.Location = new System.Drawing.Point(117, 4);
            this.pointPictureBox.Margin = new System.Windows.Forms.Padding(4);
            this.pointPictureBox.Name = "pointPictureBox";
            this.pointPictureBox.Size = new System.Drawing.Size(36, 20);
            this.pointPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pointPictureBox.TabIndex = 8;
            this.pointPictureBox.TabStop = false;
            // 
            // pointBackPictureBox
            // 
            this.pointBackPictureBox.Image = global::SolviZa.Properties.Resources.Performance_pointer_back;
            this.pointBackPictureBox.Location = new System.Drawing.Point(5, 4);
            this.pointBackPictureBox.Margin = new System.Windows.Forms.Padding(4);
            this.pointBackPictureBox.Name = "pointBackPictureBox";
            this.pointBackPictureBox.Size = new System.Drawing.Size(441, 28);
            this.pointBackPictureBox.TabIndex = 4;
            this.pointBackPictureBox.TabStop = false;
            // 
            // imageListOk
            // 
            this.imageListOk.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageListOk.ImageSize = new System.Drawing.Size(44, 209);
            this.imageListOk.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // imageListFail
            // 
            this.imageListFail.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageListFail.ImageSize = new System.Drawing.Size(44, 209);
            this.imageListFail.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // imageListNamur
            // 
            this.imageListNamur.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageListNamur.ImageSize = new System.Drawing.Size(24, 24);
            this.imageListNamur.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // statusLabel
            // 
            this.statusLabel.AutoSize = true;
            this.statusLabel.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.statusLabel.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.statusLabel.Location = new System.Drawing.Point(132, 15);
            this.statusLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(100, 16);
            this.statusLabel.TabIndex = 16;
            this.statusLabel.Text = "Device status: ?";
            // 
            // statusPictureBox
            // 
            this.statusPictureBox.Location = new System.Drawing.Point(98, 12);
            this.statusPictureBox.Margin = new System.Windows.Forms.Padding(4);
            this.statusPictureBox.Name = "statusPictureBox";
            this.statusPictureBox.Size = new System.Drawing.Size(24, 24);
            this.statusPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.statusPictureBox.TabIndex = 15;
            this.statusPictureBox.TabStop = false;
            // 
            // PerformanceControlUi
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(this.statusPictureBox);
            this.Controls.Add(this.infoPanel);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "PerformanceControlUi";
            this.Size = new System.Drawing.Size(750, 512);
            this.infoPanel.ResumeLayout(false);
            this.infoPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.infoDataGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pointPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pointBackPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusPictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        private bool controls_localized;

        //Required designer variable.
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel infoPanel;
        private System.Windows.Forms.ImageList imageListOk;
        private System.Windows.Forms.PictureBox pointBackPictureBox;
        private System.Windows.Forms.ImageList imageListFail;
        private System.Windows.Forms.PictureBox pointPictureBox;
        private System.Windows.Forms.ImageList imageListNamur;
        private System.Windows.Forms.PictureBox statusPictureBox;
        private System.Windows.Forms.Label statusLabel;
        private System.Windows.Forms.DataGridView infoDataGridView;
    }
}
#endif
