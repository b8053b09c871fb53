/*
 * Shows a device's event history in a grid. The grid is fed by one event view model whose Event
 * string carries a batch of up to eight events. AttachViewModelElement hands the child view models
 * to their controls and subscribes HandleEventPropertyChanged, which parses each batch into rows.
 * A batch with ordinal 0 clears the grid first, later batches are appended, and btnMore is enabled
 * only when a batch came back full. Rows store raw values, and eventGrid_CellFormatting turns them
 * into the class icon, the timestamp text and hours for display. Copying works through the context
 * menu, which writes every row as tab-separated text, or through Ctrl+C on the selection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using SydaRio.DtmManager.DtmUi.ViewModel;
using SydaRio.DtmManager.DtmUi.WinFormsControls;
using System.Text;
using SolviZa.ObserveUI.EventPanel.Event;
using SolviZa.ParameterizeUI.PositionInfoControl;
using SolviZa.Properties;
using SolviZa.Theme;

namespace SolviZa.ObserveUI.EventPanel
{
    // The main UI User Control which renders the UI for the application UI area you author.
    // This user control should do nothing more than consume the IDtmUiArea<ViewModel> interface.
    // All events should be handled via *Command members of your ViewModel, and all rendering
    // should be performed via data binding.

    public class EventPanelUi : UserControl, IDtmUiArea<EventPanelViewModel>, IApplicationView
    {
        /// <summary>
        /// Gaps kept between the grid and the control's right and bottom edges when OnLayout
        /// resizes the grid.
        /// </summary>
        protected ushort _bottomMargin = 20;
        protected ushort _rightMargin = 40;
        #region Fields

        private EventPanelViewModel _viewModel;

        #endregion

        #region Constructors

        public EventPanelUi()
        {
            // Designer setup must run first, because the statements below read and restyle the
            // controls it creates.
            InitializeComponent();

            // Instead of resizing based on initial constraints (which may have been skewed
            // by tooltips, other user controls, etc), we just allow this container to
            // grow with the content added to it, and define the maximum scroll limits
            // to include the right most control and the maximum height needed to show all controls
            AutoSize = true;
            // The scroll width reaches 8 pixels past the position info control's right edge; with
            // its designer values this is 8 + 680 + 8 = 696.
            AutoScrollMinSize = new Size(positionInfoControlUi1.Left
                                         + positionInfoControlUi1.MinimumSize.Width + 8, MinimumSize.Height);

            // These colours and the font replace the designer's cell style from
            // InitializeComponent, because they are assigned after it.
            eventGrid.BackgroundColor = Constants.DTMEnabledBackground;
            positionInfoControlUi1.BackColor = SystemColors.ControlLight;
            eventGrid.DefaultCellStyle.BackColor = Constants.DTMEnabledBackground;
            eventGrid.DefaultCellStyle.Font = new Font("Aeonik Light", 10);
            eventGrid.DefaultCellStyle.ForeColor = Constants.DTMEnabledForeColor;
            eventGrid.DefaultCellStyle.SelectionBackColor = Constants.DTMControlGreen;
            eventGrid.DefaultCellStyle.SelectionForeColor = Constants.DTMEnabledBackground;
            eventGrid.ShowCellToolTips = true;


            // Hooked here rather than in the designer; this handler turns the stored class number,
            // offset string and seconds into what the grid shows.
            eventGrid.CellFormatting += new DataGridViewCellFormattingEventHandler(eventGrid_CellFormatting);

            // Keys are the class number strings that arrive in each event's class field;
            // eventGrid_CellFormatting looks the icon up by that key.
            imageListNamur.Images.Add("1", Resources.Namur_1maintenance_required);
            imageListNamur.Images.Add("2", Resources.Namur_2out_of_specification);
            imageListNamur.Images.Add("4", Resources.Namur_3function_check);
            imageListNamur.Images.Add("8", Resources.Namur_4failure);
            imageListNamur.Images.Add("0", Resources.Namur_5disabled);
            imageListNamur.Images.Add("15", Resources.Namurlike_6info);
        }

        #endregion

        #region DataGridView Events

        /// <summary>
        /// Changes only the displayed value; the cell keeps its stored value, and that stored value
        /// is what copyToClipboard reads.
        /// </summary>
        private void eventGrid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        { 
            string columnName = eventGrid.Columns[e.ColumnIndex].Name;
            if (columnName.Equals(ClassColumn.Name))
            {
                // The stored class number string becomes the icon that the constructor registered
                // under the same key.
                e.Value = imageListNamur.Images[e.Value as string];
            }
            else if (columnName.Equals(OffsetColumn.Name))
            {
                // The stored value starts with the event time as eight hex digits, added in
                // HandleEventPropertyChanged; dropping them leaves the timestamp text. For
                // non-negative times, that fixed-width prefix makes the stored strings sort in the
                // same order as the times.
                e.Value = (e.Value as string).Remove(0, 8);
            }
            else if (columnName.Equals(TimeColumn.Name))
            {
                // The stored value is the event time in seconds as a boxed int, shown in hours
                // with four decimals, so 5400 becomes "1.5000".
                double number = (int)e.Value;
                number = number / 3600;
                e.Value = number.ToString("F4");
            }

        }

        #endregion

        #region IDtmUiArea<EventDtmUiViewModel> Members

        /// <summary>
        /// Does nothing when no view model is attached, so it can run both before attaching and
        /// from Dispose.
        /// </summary>
        public void ReleaseViewModelElement()
        {
            if (_viewModel != null)
            {
                ReleaseControlViewModels();

                _viewModel = null;
            }

        }
        public void AttachViewModelElement(EventPanelViewModel viewModelElement)
        {
            // Releasing first detaches the handler from any previous view model, so a re-attach
            // does not stack a second subscription.
            ReleaseViewModelElement();

            // Attach all the ControlViewModels with their *Ui controls
            _viewModel = viewModelElement;

            // Must follow the assignment above, since AttachControlViewModels iterates
            // _viewModel.Controls.
            AttachControlViewModels();

            // Turn off context menu if private dialogs are disabled
            if (_viewModel.GrandParent != null && !_viewModel.GrandParent.PrivateDialogEnabled)
            {
                // Removes only the copy menu; Ctrl+C copying in eventGrid_KeyUp stays available.
                eventGrid.ContextMenuStrip = null;
            }
        }


        public EventPanelViewModel ViewModelElement
        {
            get { return _viewModel; }
        }

        #endregion

        #region IApplicationView Members

        int IApplicationView.GetLabelWidth(int defaultWidth)
        {
            // Returns 0 whatever default width is passed in.
            return 0;
        }

        void IApplicationView.SetTooltip(Control control, string caption)
        {
            toolTipController.SetToolTip(control, caption);
        }
		
        #endregion

        #region Attach/Release FDT Controls

        /// <summary>
        /// Dispatches each child view model first by type and then by Tag; children that match no
        /// branch are ignored.
        /// </summary>
        private void AttachControlViewModels()
        {
            foreach (ControlViewModel controlViewModel in _viewModel.Controls)
            {
                if (controlViewModel is ButtonControlViewModel)
                {
                    if (controlViewModel.Tag == "eventsMore")
                    {
                        // This is the attachment point between controls and their view models
                        btnMore.AttachViewModelElement(controlViewModel as ButtonControlViewModel);
                    }
                }
                else if (controlViewModel is StaticTextControlViewModel)
                {
                    // This is a plain if rather than else if, but the tags are distinct, so at
                    // most one branch runs for a child.
                    if (controlViewModel.Tag == "eventHeaderTime")
                    {
                        TimeColumn.HeaderText = controlViewModel.Label;
                    }
                    if (controlViewModel.Tag == "eventHeaderOffset")
                    {
                        OffsetColumn.HeaderText = controlViewModel.Label;
                    }
                    else if (controlViewModel.Tag == "eventHeaderText")
                    {
                        EventColumn.HeaderText = controlViewModel.Label;
                    }
                    else if (controlViewModel.Tag == "eventHeaderClass")
                    {
                        ClassColumn.HeaderText = controlViewModel.Label;
                    }
                    else if (controlViewModel.Tag == "eventMenuCopy")
                    {
                        copyToClipboardToolStripMenuItem.Text = controlViewModel.Label;
                    }
                }
                // This is the attachment point between controls and their view models
                else if (controlViewModel is PositionInfoControlViewModel)
                {
                    positionInfoControlUi1.AttachViewModelElement(controlViewModel as PositionInfoControlViewModel);
                }
                // look for event panel
                else if (controlViewModel.Tag.StartsWith("events"))
                {
                    // Any other child whose tag starts with "events" is subscribed, and
                    // HandleEventPropertyChanged then keeps only an EventViewModel tagged exactly
                    // "events". The "eventsMore" button is caught by the first branch and never
                    // reaches here.
                    controlViewModel.PropertyChanged += new PropertyChangedEventHandler(HandleEventPropertyChanged);
                }
            }
        }

        private void ReleaseControlViewModels()
        {
            // Uses the same tag-prefix rule as the subscription; removing a handler that was never
            // added, as for the "eventsMore" button, has no effect.
            foreach (ControlViewModel controlViewModel in _viewModel.Controls)
            {
                if (controlViewModel.Tag.StartsWith("events"))
                {
                    // Remove event handler
                    controlViewModel.PropertyChanged -= HandleEventPropertyChanged;
                }
            }
        }

        /// <summary>
        /// Reacts to any property change on the events view model, not only Event, and each time
        /// reads the whole Event string again.
        /// </summary>
        private void HandleEventPropertyChanged(object sender,
                                                PropertyChangedEventArgs eventArgs)
        {
            EventViewModel modelEvent = sender as EventViewModel;
            if (modelEvent != null && modelEvent.Tag == "events")
            {
               // Expected layout: ordinal;total operation time;batch size, followed by eight
               // groups of text;class description;class number;event time, making 35 fields in
               // all.
               string[] args= modelEvent.Event.Split(';');
               int ordinal = int.Parse(args[0]);
                string totalOperationTime = args[1];
                int size = int.Parse(args[2]);

                // Ordinal 0 marks the first batch, so the grid restarts; any other ordinal appends
                // after the rows already shown.
                if(ordinal ==0)
                eventGrid.Rows.Clear();

                // Always reads eight groups whatever the batch size says, so a shorter batch still
                // supplies all 35 fields, with empty text in unused slots.
                for (int i = 0; i < 8; ++i)
                {
                    // Group i starts at field 3 + 4*i, so the second group (i = 1) uses fields 7
                    // to 10.
                    string text = args[3 + 4*i];
                    string classDescr = args[3 + 4 * i + 1];
                    string classNo = args[3 + 4 * i + 2];
                    int time = int.Parse(args[3+4*i+3]);

                    // Puts the event time as eight hex digits in front of the computed timestamp.
                    // With a total of 10000 and a time of 4000, this gives "00000FA0" followed by
                    // the moment 6000 seconds before now; a time of 0 gives "00000000--".
                    string formattedOperationTime = (time.ToString("X8") + _viewModel.GetTimeStamp(int.Parse(totalOperationTime), time));
                    // Running ordinal of this event across batches, kept in the hidden Ordinal
                    // column; the batch at ordinal 8 gives 8 to 15.
                    int idx = ordinal + i;
                    // Slots with empty text are skipped, so one batch can add fewer than eight
                    // rows.
                    if (text != "")
                    {
                        // Values follow the column order Class, Offset, Event, Time, Ordinal;
                        // eventGrid_CellFormatting formats them later for display.
                        int rowIndex = eventGrid.Rows.Add(new object[] { classNo, formattedOperationTime, text, time, idx });
                        // The class description becomes the icon's tooltip, and copyToClipboard
                        // also uses it as the class column's text.
                        eventGrid.Rows[rowIndex].Cells["ClassColumn"].ToolTipText = classDescr;

                    }
                }

                eventGrid.ClearSelection();
                // A batch of fewer than eight events disables btnMore; a full batch enables it and
                // gives it the primary style.
                if (size < 8)
                {
                    btnMore.Enabled = false;
                }
                else
                {
                    btnMore.Priority = ActionStyle.Primary;
                    btnMore.Enabled = true;
                }
            }
        }

        private void contextMenuForGrid_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Runs the copy only when the clicked item is the copy entry, matched by name.
            if(e.ClickedItem.Name.Equals(copyToClipboardToolStripMenuItem.Name))
                copyToClipboard();
        }

        /// <summary>
        /// Writes every row, including the hidden Ordinal cell, as tab-separated values ending in
        /// CRLF. It reads stored values, so the offset keeps its hex prefix and the time stays in
        /// seconds.
        /// </summary>
        private void copyToClipboard()
        {
            string lineshift = "\r\n";
            string tab = "\t";
            StringBuilder builder = new StringBuilder();
            String cellContent;
            foreach (DataGridViewRow dataRow in eventGrid.Rows)
            {
                for (int i = 0; i < dataRow.Cells.Count; i++)
                {
                    // Image cells have no text of their own, so the class description held in the
                    // tooltip is copied instead.
                    if (dataRow.Cells[i].ValueType == typeof(System.Drawing.Image))
                    {
                        cellContent = dataRow.Cells[i].ToolTipText;
                    }
                    else
                    {
                        cellContent = dataRow.Cells[i].Value.ToString();
                    }
                    // The last cell of a row ends the line instead of adding a tab.
                    if (i == dataRow.Cells.Count - 1)
                    {
                        builder.Append(cellContent + lineshift);
                    }
                    else
                    {
                        builder.Append(cellContent + tab);
                    }

                }
            }
            Clipboard.SetText(builder.ToString());
       }

        private void eventGrid_KeyUp(object sender, KeyEventArgs e)
        {
            // Ctrl+C copies the grid's selected cells through its own clipboard content; null
            // content is not placed on the clipboard.
            if (e.KeyCode == Keys.C && e.Control)
            {
                DataObject content = eventGrid.GetClipboardContent();
                if (content != null)
                {
                    Clipboard.SetDataObject(content);
                }
            }
        }
        #endregion

        #region Layout Handling

        /// <summary>
        /// Keeps the grid filling the area right of and below its own top-left corner, less the
        /// margins. With the designer's size of 671×439 and the grid at (42, 102), the grid becomes
        /// 589×317. The null check covers any layout pass that runs before InitializeComponent has
        /// created the grid and the button.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);

            // event._grid should expand or contract in acordance with the control's Size.
            if (eventGrid != null && btnMore != null)
            {
                eventGrid.Size = new Size(Width - eventGrid.Left - _rightMargin, Height - eventGrid.Top - _bottomMargin);
                // Right-aligns btnMore with the grid's right edge after the resize.
                btnMore.Left = eventGrid.Left + eventGrid.Width - btnMore.Width;
            }
        }

        #endregion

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

            // Unsubscribes from the events view model so that it no longer calls back into this
            // disposed control.
            ReleaseViewModelElement();
            // Detaches the handlers that InitializeComponent attached.
            eventGrid.KeyUp -= new KeyEventHandler(eventGrid_KeyUp);
            contextMenuForGrid.ItemClicked -= new ToolStripItemClickedEventHandler(contextMenuForGrid_ItemClicked);

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.toolTipController = new System.Windows.Forms.ToolTip(this.components);
            this.eventGrid = new System.Windows.Forms.DataGridView();
            this.contextMenuForGrid = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.copyToClipboardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.imageListNamur = new System.Windows.Forms.ImageList(this.components);
            this.btnMore = new SolviZa.Theme.FdtButtonControl2();
            this.positionInfoControlUi1 = new SolviZa.ParameterizeUI.PositionInfoControl.PositionInfoControlUi();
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
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Arial", 10F);
            dataGridViewCellStyle1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(58)))), ((int)(((byte)(58)))));
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(66)))), ((int)(((byte)(150)))), ((int)(((byte)(130)))));
            this.eventGrid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.eventGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.eventGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ClassColumn,
            this.OffsetColumn,
            this.EventColumn,
            this.TimeColumn,
            this.Ordinal});
            this.eventGrid.ContextMenuStrip = this.contextMenuForGrid;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Arial", 8.25F);
            dataGridViewCellStyle2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(58)))), ((int)(((byte)(58)))));
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(66)))), ((int)(((byte)(150)))), ((int)(((byte)(130)))));
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.eventGrid.DefaultCellStyle = dataGridViewCellStyle2;
            this.eventGrid.Location = new System.Drawing.Point(42, 102);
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
            this.btnMore.Location = new System.Drawing.Point(503, 58);
            this.btnMore.Name = "btnMore";
            this.btnMore.Priority = SolviZa.Theme.ActionStyle.Secondary;
            this.btnMore.Size = new System.Drawing.Size(157, 25);
            this.btnMore.TabIndex = 2;
            // 
            // positionInfoControlUi1
            // 
            this.positionInfoControlUi1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.positionInfoControlUi1.BackColor = System.Drawing.Color.White;
            this.positionInfoControlUi1.Location = new System.Drawing.Point(8, 8);
            this.positionInfoControlUi1.MinimumSize = new System.Drawing.Size(680, 32);
            this.positionInfoControlUi1.Name = "positionInfoControlUi1";
            this.positionInfoControlUi1.Size = new System.Drawing.Size(680, 32);
            this.positionInfoControlUi1.TabIndex = 4;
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
            this.OffsetColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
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
            dataGridViewCellStyle3.NullValue = "-1";
            this.Ordinal.DefaultCellStyle = dataGridViewCellStyle3;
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
            this.Controls.Add(this.btnMore);
            this.Controls.Add(this.eventGrid);
            this.Controls.Add(positionInfoControlUi1);
            this.MinimumSize = new System.Drawing.Size(400, 250);
            this.Name = "EventPanelUi";
            this.Size = new System.Drawing.Size(671, 439);
            ((System.ComponentModel.ISupportInitialize)(this.eventGrid)).EndInit();
            this.contextMenuForGrid.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components;
        private ToolTip toolTipController;
        private Theme.FdtButtonControl2 btnMore;
        private DataGridView eventGrid;
        private PositionInfoControlUi positionInfoControlUi1;
        private ImageList imageListNamur;
        /// <summary>
        /// Stores the class number string but shows the icon chosen in eventGrid_CellFormatting.
        /// </summary>
        private DataGridViewImageColumn ClassColumn;
        private DataGridViewTextBoxColumn OffsetColumn;
        private DataGridViewTextBoxColumn EventColumn;
        private DataGridViewTextBoxColumn TimeColumn;
        /// <summary>
        /// Hidden column that holds each event's running ordinal from HandleEventPropertyChanged.
        /// </summary>
        private DataGridViewTextBoxColumn Ordinal;
        private ContextMenuStrip contextMenuForGrid;
        private ToolStripMenuItem copyToClipboardToolStripMenuItem;

        #endregion


    }
}
