using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Text;
using SolviZa.DtmIntegration.Mapping;
using SolviZa.DtmIntegration.XmlEntities;
using SolviZa.DtmIntegration;
using SydaRio.DtmManager.DtmUi.ViewModel;
using SolviZa.DiagnosisUI.EventPanel.Event;
using SolviZa.ParameterizeUI.TimestampControl;

namespace SolviZa.DiagnosisUI.EventPanel
{
    public partial class EventPanelUi
    {
        #region Layout

        protected ushort _bottomMargin = 20;
        protected ushort _rightMargin = 40;

        #endregion Layout

        #region Ctor and ViewModel
        /// <summary>
        /// Initializes a new instance of the <see cref="EventPanelUi"/> class.
        /// </summary>
        public EventPanelUi()
        {
            InitializeComponent();

            eventGrid.BackgroundColor = Theme.Constants.DTMEnabledBackground;
            eventGrid.DefaultCellStyle.BackColor = Theme.Constants.DTMEnabledBackground;
            eventGrid.DefaultCellStyle.Font = new Font("Maven Pro Light", 10f);
            eventGrid.DefaultCellStyle.ForeColor = Theme.Constants.DTMEnabledForeColor;
            eventGrid.DefaultCellStyle.SelectionBackColor = Theme.Constants.DTMControlGreen;
            eventGrid.DefaultCellStyle.SelectionForeColor = Theme.Constants.DTMEnabledBackground;
            eventGrid.ShowCellToolTips = true;
            eventGrid.CellFormatting += new DataGridViewCellFormattingEventHandler(eventGrid_CellFormatting);

            imageListNamur.Images.Add("1", SolviZa.Properties.Resources.Namur_1maintenance_required);
            imageListNamur.Images.Add("2", SolviZa.Properties.Resources.Namur_2out_of_specification);
            imageListNamur.Images.Add("4", SolviZa.Properties.Resources.Namur_3function_check);
            imageListNamur.Images.Add("8", SolviZa.Properties.Resources.Namur_4failure);
            imageListNamur.Images.Add("0", SolviZa.Properties.Resources.Namur_5disabled);
            imageListNamur.Images.Add("15", SolviZa.Properties.Resources.Namurlike_6info);
        }

        /// <summary>
        /// Formats the class, offset and operation time cells for display.
        /// </summary>
        private void eventGrid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            string columnName = eventGrid.Columns[e.ColumnIndex].Name;

            if (columnName.Equals(ClassColumn.Name))
            {
                string key = e.Value as string;
                e.Value = imageListNamur.Images[key];
            }
            else if (columnName.Equals(OffsetColumn.Name))
            {
                e.Value = (e.Value as string).Remove(0, 8);
            }
            else if (columnName.Equals(TimeColumn.Name))
            {
                double value = (int)e.Value;
                value /= 3600;
                e.Value = value.ToString("F4");
            }
        }
        /// <summary>
        /// Releases the view model element.
        /// </summary>
        public void ReleaseViewModelElement()
        {
            if(_viewModel != null)
            {
                ReleaseControlViewModels();
                _viewModel = null;
            }
        }

        /// <summary>
        /// Attaches the view model element.
        /// </summary>
        /// <param name="viewModelElement">The view model element.</param>
        public void AttachViewModelElement(EventPanelViewModel viewModelElement)
        {
            ReleaseViewModelElement();
            _viewModel = viewModelElement;
            AttachControlViewModels();

            //"Class" column is hidden for views with an id above 500.
            if (Int32.Parse(_viewModel.ApplicationViewId) > 500)
            {
                eventGrid.Columns["ClassColumn"].Visible = false;
            }

            if (_viewModel.GrandParent != null && !_viewModel.GrandParent.PrivateDialogEnabled)
            {
                eventGrid.ContextMenuStrip = null;
            }
        }

        /// <summary>
        /// Gets the view model element.
        /// </summary>
        /// <value>The view model element.</value>
        public EventPanelViewModel ViewModelElement
        {
            get
            {
                return _viewModel;
            }
        }

        private EventPanelViewModel _viewModel;

        #endregion Ctor and ViewModel
        
        #region IApplicationView Members

        /// <summary>
        /// Call method used by the layout framework to determine the rendering layout
        /// phase for hosted Win Forms user controls.  In this view, we don't require 
        /// measuring on default width value.
        /// </summary>
        int IApplicationView.GetLabelWidth(int defaultWidth)
        {
            return 0;
        }

        void IApplicationView.SetTooltip(Control control, string caption)
        {
            toolTipController.SetToolTip(control, caption);
        }

        #endregion IApplicationView Members

        #region Member Helpers

        /// <summary>
        /// Match up view model controls with respective rendered Win Forms controls and
        /// bind to associated Win Forms property change event OR set flag to push data 
        /// as needed when the display is rendering.
        /// </summary>
        private void AttachControlViewModels()
        {
            foreach (var model in _viewModel.Controls)
            {
                if (model is ButtonControlViewModel)
                {
                    if (model.Tag == "eventsMore")
                    {
                        btnMore.AttachViewModelElement(model as ButtonControlViewModel);
                    }      
                }

                else if (model is TimestampControlViewModel)
                {
                    timeStamp.AttachViewModelElement(model as TimestampControlViewModel);
                }
                
               else if(model.Tag.StartsWith("events"))
                {
                    model.PropertyChanged += HandleEventPropertyChanged;
                    eventGrid.DataBindingComplete += eventGrid_HandleDataBindingComplete;
                    var tr = (model as EventViewModel).TextResources;
                    TimeColumn.HeaderText = tr.TranslateText("observe_layout_EventHeaderTime");
                    OffsetColumn.HeaderText = tr.TranslateText("observe_layout_EventHeaderOffset");
                    EventColumn.HeaderText = tr.TranslateText("observe_layout_EventHeaderText");
                    ClassColumn.HeaderText = tr.TranslateText("observe_layout_EventHeaderClass");
                    copyToClipboardToolStripMenuItem.Text = tr.TranslateText("observe_layout_EventMenuCopy");
                    UpdateEventGrid(model as EventViewModel);
                }  
            }
        }

        private void eventGrid_HandleDataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            eventGrid.ClearSelection();
        }

        /// <summary>
        /// Clean up all control ViewModels
        /// </summary>
        private void ReleaseControlViewModels()
        {
            foreach (var model in _viewModel.Controls)
            {
                if (model.Tag.StartsWith("events"))
                {
                    model.PropertyChanged -= HandleEventPropertyChanged;
                }
            }
        }

        /// <summary>
        /// Update the events grid.
        /// </summary>
        /// <param name="model">The model.</param>
        void UpdateEventGrid(EventViewModel model)
        {
            if (model != null && model.Tag == "events")
            {
                if (model.Event.Equals(string.Empty))
                {
                    return;
                }

                string[] events = model.Event.Split('#');
                double dTimeStamp;
                if (!Double.TryParse(model.UpdateOADate, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out dTimeStamp))
                {
                    dTimeStamp = DateTime.Now.ToOADate();
                }

                /* This is a root event. Remove if we updated events (not the later root ones) */
                if (events.Length <= 9)
                {
                    eventGrid.Rows.Clear();
                }

                int totalOperationTime = int.Parse(events[0]);
                int initialRow = eventGrid.Rows.Count + 1;	//Skip root	event.
                DateTime updateTime = DateTime.FromOADate(dTimeStamp);
                for (int i = initialRow; i < events.Length; i++)
                {
                    try
                    {
                        string[] values = events[i].Split(';');
                       
                        string eventText = model.TextResources.TranslateText("event"+values[0]);

                        string eventClassTextKey = values[1];
              
                        int eventTime = Int32.Parse(values[2]);
                        string offsetTimeStamp = eventTime.ToString("X8") + _viewModel.GetTimeStamp(updateTime, totalOperationTime, eventTime); //Add offset to hex value. For sorting.
                        // The row gets its values before it is added: Mono's Rows.Add(values) formats the new
                        // row's cells before it sets the values, and the cell formatting needs them.
                        DataGridViewRow eventRow = new DataGridViewRow();
                        eventRow.CreateCells(eventGrid, eventClassTextKey, offsetTimeStamp, eventText, eventTime, i);
                        int rowindex = eventGrid.Rows.Add(eventRow);

                        eventGrid.Rows[rowindex].Cells["ClassColumn"].ToolTipText = model.TextResources.TranslateText("eventNamurClass" + eventClassTextKey);
                    }
                    catch
                    {
                        string concatenatedEvents = string.Join("#", events);
                        throw new Exception(string.Format("Failed to process event row at index {0}. Raw data: '{1}'",
                            i, concatenatedEvents));
                    }
                }
                if ((events.Length - initialRow) < 8)
                {
                    btnMore.Enabled = false;
                }
                else
                {
                    btnMore.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Handles the event text property changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        void HandleEventPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if(e.PropertyName == "Event")
            {
                var model = sender as EventViewModel;
                UpdateEventGrid(model);
            }
        }

        private void contextMenuForGrid_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem.Name.Equals("copyToClipboardToolStripMenuItem"))
            {          
               copyToClipboard();
            }
        }

        private void copyToClipboard()
        {
            string lineEnding = Environment.NewLine;
            string delimiter = "\t";
            StringBuilder sb = new StringBuilder();
            string toClip;

            //Build tab-separated clipboard contents
            foreach (DataGridViewRow row in eventGrid.Rows)
            {
                for (int i = 0; i < row.Cells.Count; i++)
                {
                    if(row.Cells[i].ValueType == typeof(Image)) //NAMUR stored type is image
                    {
                        toClip = row.Cells[i].ToolTipText;
                    }
                    else
                    {
                        toClip = row.Cells[i].Value.ToString();
                    }
                    
                    if (i == row.Cells.Count - 1) //At end of cells, add next line, else add deliminator
                    {
                        sb.Append(toClip + lineEnding);
                    }
                    else
                    {
                        sb.Append(toClip + delimiter);
                    }
                }
            }

            //Check that the buffer contains something before copy to clipboard
            if (sb.Length > 0)
            {
                Clipboard.SetText(sb.ToString());
            }
        }


        private void eventGrid_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.C && e.Control)
            {
                DataObject content = eventGrid.GetClipboardContent();
                if (content != null)
                    Clipboard.SetDataObject(content);
            }
        }

        #region Event List Formatting
        
        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);

            if (eventGrid != null && btnMore != null)
            {
                eventGrid.Size = new Size(this.Width - eventGrid.Left - _rightMargin, this.Height - eventGrid.Top - _bottomMargin);
                btnMore.Left = (eventGrid.Left + eventGrid.Width) - (btnMore.Width);
            }
            eventGrid.ClearSelection();
        }
        #endregion
        #endregion Member Helpers

        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ToolTip toolTipController;
        private System.Windows.Forms.DataGridView eventGrid;
        private SolviZa.Theme.FdtButtonControl2 btnMore;
        private SolviZa.ParameterizeUI.TimestampControl.TimestampControlUi timeStamp;
        private System.Windows.Forms.ImageList imageListNamur;
        private System.Windows.Forms.ContextMenuStrip contextMenuForGrid;
        private System.Windows.Forms.ToolStripMenuItem copyToClipboardToolStripMenuItem;
        private System.Windows.Forms.DataGridViewImageColumn ClassColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn OffsetColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn EventColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn TimeColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn Ordinal;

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
            ReleaseViewModelElement();
            eventGrid.KeyUp -= new System.Windows.Forms.KeyEventHandler(this.eventGrid_KeyUp);
            contextMenuForGrid.ItemClicked -= new System.Windows.Forms.ToolStripItemClickedEventHandler(this.contextMenuForGrid_ItemClicked);
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle headerCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle defaultCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle ordinalCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            this.toolTipController = new System.Windows.Forms.ToolTip(this.components);
            this.eventGrid = new System.Windows.Forms.DataGridView();
            this.contextMenuForGrid = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.copyToClipboardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.imageListNamur = new System.Windows.Forms.ImageList(this.components);
            this.btnMore = new SolviZa.Theme.FdtButtonControl2();
            this.timeStamp = new SolviZa.ParameterizeUI.TimestampControl.TimestampControlUi();
            this.ClassColumn = new System.Windows.Forms.DataGridViewImageColumn();
            this.OffsetColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.EventColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TimeColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Ordinal = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.eventGrid)).BeginInit();
            this.contextMenuForGrid.SuspendLayout();
            this.SuspendLayout();
            // 
            // eventGrid
            // 
            this.eventGrid.AllowUserToAddRows = false;
            this.eventGrid.AllowUserToDeleteRows = false;
            this.eventGrid.AllowUserToResizeRows = false;
            this.eventGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.eventGrid.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.eventGrid.BackgroundColor = System.Drawing.Color.White;
            this.eventGrid.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.eventGrid.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            headerCellStyle.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            headerCellStyle.Font = new System.Drawing.Font("Arial", 10F);
            headerCellStyle.ForeColor = System.Drawing.Color.FromArgb(58, 58, 58);
            headerCellStyle.SelectionBackColor = System.Drawing.Color.FromArgb(66, 150, 130);
            this.eventGrid.ColumnHeadersDefaultCellStyle = headerCellStyle;
            this.eventGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.eventGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ClassColumn,
            this.OffsetColumn,
            this.EventColumn,
            this.TimeColumn,
            this.Ordinal});
            this.eventGrid.ContextMenuStrip = this.contextMenuForGrid;
            defaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            defaultCellStyle.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            defaultCellStyle.Font = new System.Drawing.Font("Arial", 8.25F);
            defaultCellStyle.ForeColor = System.Drawing.Color.FromArgb(58, 58, 58);
            defaultCellStyle.SelectionBackColor = System.Drawing.Color.FromArgb(66, 150, 130);
            defaultCellStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            defaultCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.eventGrid.DefaultCellStyle = defaultCellStyle;
            this.eventGrid.Location = new System.Drawing.Point(8, 54);
            this.eventGrid.MinimumSize = new System.Drawing.Size(358, 58);
            this.eventGrid.Name = "eventGrid";
            this.eventGrid.ReadOnly = true;
            this.eventGrid.RowHeadersVisible = false;
            this.eventGrid.Size = new System.Drawing.Size(609, 309);
            this.eventGrid.TabIndex = 3;
            this.eventGrid.KeyUp += new System.Windows.Forms.KeyEventHandler(this.eventGrid_KeyUp);
            // 
            // contextMenuForGrid
            // 
            this.contextMenuForGrid.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.copyToClipboardToolStripMenuItem});
            this.contextMenuForGrid.Name = "contextMenuForGrid";
            this.contextMenuForGrid.Size = new System.Drawing.Size(172, 26);
            this.contextMenuForGrid.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.contextMenuForGrid_ItemClicked);
            // 
            // copyToClipboardToolStripMenuItem
            // 
            this.copyToClipboardToolStripMenuItem.Name = "copyToClipboardToolStripMenuItem";
            this.copyToClipboardToolStripMenuItem.Size = new System.Drawing.Size(171, 22);
            this.copyToClipboardToolStripMenuItem.Text = "Copy to Clipboard";
            // 
            // imageListNamur
            // 
            this.imageListNamur.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.imageListNamur.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListNamur.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // btnMore
            // 
            this.btnMore.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnMore.Location = new System.Drawing.Point(503, 10);
            this.btnMore.Name = "btnMore";
            this.btnMore.Priority = SolviZa.Theme.ActionStyle.Primary;
            this.btnMore.Size = new System.Drawing.Size(157, 25);
            this.btnMore.TabIndex = 2;
            // 
            // timeStamp
            // 
            this.timeStamp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.timeStamp.Name = "timeStamp";
            this.timeStamp.Location = new System.Drawing.Point(8, 10);
            this.timeStamp.Width = 160;
            // 
            // ClassColumn
            // 
            this.ClassColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
            this.ClassColumn.HeaderText = "NAMUR Class";
            this.ClassColumn.Name = "ClassColumn";
            this.ClassColumn.ReadOnly = true;
            this.ClassColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.ClassColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.ClassColumn.Width = 120;
            // 
            // OffsetColumn
            // 
            this.OffsetColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.OffsetColumn.HeaderText = "Time Estimate";
            this.OffsetColumn.Name = "OffsetColumn";
            this.OffsetColumn.ReadOnly = true;
            this.OffsetColumn.Width = 121;
            // 
            // EventColumn
            // 
            this.EventColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.EventColumn.HeaderText = "Event";
            this.EventColumn.Name = "EventColumn";
            this.EventColumn.ReadOnly = true;
            // 
            // TimeColumn
            // 
            this.TimeColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
            this.TimeColumn.HeaderText = "Operation Time";
            this.TimeColumn.Name = "TimeColumn";
            this.TimeColumn.ReadOnly = true;
            this.TimeColumn.Width = 130;
            // 
            // Ordinal
            // 
            ordinalCellStyle.NullValue = "-1";
            this.Ordinal.DefaultCellStyle = ordinalCellStyle;
            this.Ordinal.HeaderText = "Event Ordinal";
            this.Ordinal.Name = "Ordinal";
            this.Ordinal.ReadOnly = true;
            this.Ordinal.Visible = false;
            // 
            // EventPanelUi
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoSize = true;
            this.Controls.Add(this.timeStamp);
            this.Controls.Add(this.btnMore);
            this.Controls.Add(this.eventGrid);
            this.MinimumSize = new System.Drawing.Size(400, 250);
            this.Name = "EventPanelUi";
            this.Size = new System.Drawing.Size(671, 439);
            ((System.ComponentModel.ISupportInitialize)(this.eventGrid)).EndInit();
            this.contextMenuForGrid.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

    }
}
