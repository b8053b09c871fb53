/*
 * Displays position readings in a single-row grid, with three cells per reading tag (label, value,
 * unit) after a leading image column. That column shows a failure icon while any failed
 * notification with details exists. AttachViewModelElement subscribes to the view model's
 * PropertyChanged and the application view's Resize, then pulls a full refresh.
 * ReleaseViewModelElement undoes both and runs before each attach and on Dispose, so handlers are
 * never added twice. Hovering the icon column shows an owner-drawn tooltip listing the failure
 * details.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using SolviZa.Properties;
using SolviZa.Theme;
using SydaRio.DtmManager.DtmUi.WinFormsControls;

namespace SolviZa.ParameterizeUI.PositionInfoControl
{
    public partial class PositionInfoControlUi : FdtControl, IDtmUiArea<PositionInfoControlViewModel>
    {
        private PositionInfoControlViewModel _viewModel;

        /// <summary>
        /// Header drawn at the top of the tooltip; it is also counted in the tooltip's measured
        /// size.
        /// </summary>
        private string _tooltipHeaderText = "Error notifications";
        /// <summary>
        /// Whether the failure icon is currently shown, so the column image is swapped only when
        /// the state changes.
        /// </summary>
        private bool _notificationActive = false;
        /// <summary>
        /// Gap in pixels kept between this control's right edge and the application view's client
        /// edge when stretching.
        /// </summary>
        protected ushort _rightMargin = 8;

        public PositionInfoControlUi()
        {
            InitializeComponent();

            // A 1x1 bitmap serves as the blank icon until the failure image replaces it.
            var imageColumn = new DataGridViewImageColumn
            {
                Image = new Bitmap(1,1),
                Name = "infoImage"
            };

            controlDataGridView.MinimumSize = new Size(680, 30);

            this.MinimumSize = new Size(680, 32);

            this.Size = MinimumSize;

            controlDataGridView.Size = controlDataGridView.MinimumSize;
            controlDataGridView.RowsDefaultCellStyle.Font = new Font("Maven Pro Light", 9.5f);
            controlDataGridView.Columns.Add(imageColumn);
            controlDataGridView.Columns[0].Width = 30;
            // The grid holds exactly one row; every later write goes to Rows[0].
            controlDataGridView.Rows.Add();
            controlDataGridView.Rows[0].Height = controlDataGridView.MinimumSize.Height;
            this.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        }

        /// <summary>
        /// Can be called repeatedly: each step checks its own state, so a second call finds nothing
        /// to undo.
        /// </summary>
        public void ReleaseViewModelElement()
        {
            if (_viewModel != null)
            {
                _viewModel.PropertyChanged -= HandleViewModelPropertyChanged;
                _viewModel = null;
            }

            if (this.ApplicationView != null
                && this.ApplicationView is GenericApplicationView)
            {
                ((GenericApplicationView) this.ApplicationView).Resize -= PositionInfoControlUi_Resize;
            }
        }

        public void AttachViewModelElement(PositionInfoControlViewModel viewModelElement)
        {
            // Detaching first keeps a previous view model and the Resize handler from staying
            // subscribed when a new model is attached.
            this.ReleaseViewModelElement();

            _viewModel = viewModelElement;

            _viewModel.PropertyChanged += HandleViewModelPropertyChanged;
            if (this.ApplicationView != null
                && this.ApplicationView is GenericApplicationView)
            {
                ((GenericApplicationView) this.ApplicationView).Resize += PositionInfoControlUi_Resize;
            }

            // A null property name asks UpdateProperty for a full refresh.
            this.UpdateProperty(null);
        }

        private void HandleViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            UpdateProperty(e.PropertyName);
        }

        /// <summary>
        /// A null or empty name repaints everything; otherwise only the named property is applied.
        /// Names match the view model's PropertyNames constants plus "Enabled".
        /// </summary>
        private void UpdateProperty(string propertyName)
        {
            if (String.IsNullOrEmpty(propertyName))
            {
                if (_viewModel.AllInfoData != null)
                {
                    foreach (PositionInfo info in _viewModel.AllInfoData.Values)
                    {
                        // Each stored reading gets its columns on first sight, so a full refresh
                        // also builds any missing columns.
                        this.UpdateDataGrid(info);
                    }
                }

                if (_viewModel.Notifications != null)
                {
                    this.UpdateNotificationIcon();
                }

                Visible = _viewModel.Enabled;

                return;
            }

            // Only the most recently set reading is redrawn; the other readings keep their cells.
            if (propertyName == "Info" && _viewModel.AllInfoData != null)
            {
                this.UpdateDataGrid(_viewModel.Info);
                return;
            }

            if (propertyName == "Notification")
            {
                this.UpdateNotificationIcon();
                return;
            }

            if (propertyName == "Enabled")
            {
                this.Visible = _viewModel.Enabled;
            }
        }

        public PositionInfoControlViewModel ViewModelElement
        {
            get { return _viewModel; }
        }

        /// <summary>
        /// Joins the details of every failed notification that has non-empty details, one per line.
        /// An empty result makes ShowInfoToolTip hide the tooltip instead of showing it.
        /// </summary>
        private string GetErrorNotifications()
        {
            if (_viewModel.Notifications == null)
            {
                return "";
            }

            return String.Join(Environment.NewLine,
                _viewModel.Notifications.Values
                    .Where(n => n.DtmActionEvent == (int)SharedEnums.DtmActionEvent.Failed && n.Details.Length > 0)
                    .Select(n => n.Details).ToArray());
        }

        private void UpdateNotificationIcon()
        {
            // True when at least one notification is Failed and has details, using the same filter
            // as GetErrorNotifications.
            var activeNotification = _viewModel.Notifications.Values
                .Count(n => n.DtmActionEvent == (int)SharedEnums.DtmActionEvent.Failed && n.Details.Length > 0) > 0;

            if (activeNotification && !_notificationActive)
            {
                (controlDataGridView.Columns[0] as DataGridViewImageColumn).Image = Resources.CommFail;
                _notificationActive = true;
            }
            else if (!activeNotification && _notificationActive)
            {
                (controlDataGridView.Columns[0] as DataGridViewImageColumn).Image = new Bitmap(1, 1);
                _notificationActive = false;
            }

            // Mono's grid draws a cell's own value (an error glyph while it is null), not the column's
            // Image, so the cell holds that image too.
            controlDataGridView.Rows[0].Cells[0].Value = (controlDataGridView.Columns[0] as DataGridViewImageColumn).Image;
        }

        private void UpdateDataGrid(PositionInfo info)
        {
            int index = 0;
            
            // Columns are looked up by name. The first reading with a given tag appends tag,
            // tag_value and tag_unit columns in that order, and later readings with that tag reuse
            // them.
            if(!controlDataGridView.Columns.Contains(info.Tag))
            {
                index = controlDataGridView.Columns.Add(info.Tag, "");
                controlDataGridView.Columns[index].Width = 50;
                controlDataGridView.Columns[index].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                controlDataGridView.Columns[index].ReadOnly = true;

                index = controlDataGridView.Columns.Add(info.Tag + "_value", "");
                // Only the value column sizes to its displayed content; the label and unit columns
                // keep fixed widths of 50 and 40.
                controlDataGridView.Columns[index].AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCellsExceptHeader;
                controlDataGridView.Columns[index].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                controlDataGridView.Columns[index].ReadOnly = true;

                index = controlDataGridView.Columns.Add(info.Tag + "_unit", "");
                controlDataGridView.Columns[index].Width = 40;
                controlDataGridView.Columns[index].ReadOnly = true;
            }

            // The +1 and +2 offsets below rely on the three columns having been added
            // consecutively. After the image column, the first tag occupies columns 1 to 3 and the
            // second tag 4 to 6.
            index = controlDataGridView.Columns[info.Tag].Index;

            controlDataGridView.Rows[0].Cells[index].Value = info.Label;
            controlDataGridView.Rows[0].Cells[index + 1].Value = info.Value;
            controlDataGridView.Rows[0].Cells[index + 2].Value = info.Unit;

            // Clears any selection so no cell appears highlighted after the update.
            controlDataGridView.ClearSelection();
        }

        #region stylingCode

        /// <summary>
        /// Stretches the control to the application view's client width minus its left offset and
        /// right margin, only when that exceeds the minimum width. With client width 1000 and Left
        /// 10, 1000 &gt; 10 + 680 + 8, so Width becomes 982. At client width 600 the width is left
        /// unchanged.
        /// </summary>
        void PositionInfoControlUi_Resize(object sender, EventArgs e)
        {
            Constants.ScaleFactor();
            //calculate maxWidth for resize
            int clientWidth = ((GenericApplicationView) ApplicationView).ClientSize.Width;
            int maxWidth = clientWidth - this.Left - _rightMargin;
            //set size
            if (clientWidth > this.Left + this.MinimumSize.Width + _rightMargin)
                this.Width = maxWidth;                      //set Width
        }

        /// <summary>
        /// Sizes the popup from the header text, three line breaks and the tooltip text, all
        /// measured in the 10-point font, leaving room for the body below the header band.
        /// </summary>
        private void infoToolTip_Popup(object sender, PopupEventArgs e)
        {
            using (Font font = new Font("Maven Pro Light", 10))
            {
                e.ToolTipSize = TextRenderer.MeasureText(new StringBuilder(_tooltipHeaderText).AppendLine().AppendLine().AppendLine().Append(infoToolTip.GetToolTip(e.AssociatedControl)).ToString(), font);
            }
        }

        /// <summary>
        /// Draws a colored 25-pixel header band inside a 1-pixel border, then the body text on a
        /// light background below it. For 200x100 bounds the header is (1,1,198,25) and the body is
        /// (1,26,198,73).
        /// </summary>
        private void infoToolTip_Draw(object sender, DrawToolTipEventArgs e)
        {
            const int headerHeight = 25;
            const int textPadding = 5;
            const int borderWidth = 1;

            infoToolTip.BackColor = Constants.MimelixDarkGray;

            e.DrawBackground();

            var borderBounds = new Rectangle(borderWidth, borderWidth, e.Bounds.Width - (2 * borderWidth), headerHeight);
            var bodyBounds = new Rectangle(borderWidth, headerHeight + borderWidth, e.Bounds.Width - (2 * borderWidth), e.Bounds.Height - headerHeight - (2 * borderWidth));

            using (var sf = new StringFormat())
            {
                sf.Alignment = StringAlignment.Near;
                sf.LineAlignment = StringAlignment.Center;

                using (var backgroundBrush = new SolidBrush(Constants.DTMCommFailRed))
                {
                    e.Graphics.FillRectangle(backgroundBrush, borderBounds);

                    // Text is inset 5 pixels from the left and centered vertically in each band.
                    var textPosition = new Rectangle(borderBounds.X + textPadding, borderBounds.Y, borderBounds.Width - textPadding, borderBounds.Height);
                    using (var tooltipFont = new Font("Maven Pro Light", 10))
                    {
                        using (var fontBrush = new SolidBrush(Color.White))
                        {
                            e.Graphics.DrawString(_tooltipHeaderText, tooltipFont, fontBrush, textPosition, sf);
                        }
                    }
                }
                using (var backgroundBrush = new SolidBrush(Constants.MimelixLightGray))
                {
                    e.Graphics.FillRectangle(backgroundBrush, bodyBounds);

                    var textPosition = new Rectangle(bodyBounds.X + textPadding, bodyBounds.Y, bodyBounds.Width - textPadding, bodyBounds.Height);
                    using (var tooltipFont = new Font("Maven Pro Light", 9))
                    {
                        using (var fontBrush = new SolidBrush(Constants.DTMEnabledForeColor))
                        {
                            e.Graphics.DrawString(e.ToolTipText, tooltipFont, fontBrush, textPosition, sf);
                        }
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Shows the text just under the control's bottom edge for 15 seconds, or hides the tooltip
        /// when the text is empty.
        /// </summary>
        void ShowInfoToolTip(string text)
        {
            if (text.Length > 0)
            {
                infoToolTip.Show(text, this, 5, this.Height - 2, 15000);
            }
            else
            {
                infoToolTip.Hide(this);
            }
        }

        private void controlDataGridView_CellMouseEnter(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == 0)
            {
                ShowInfoToolTip(GetErrorNotifications());
            }
        }

        private void controlDataGridView_CellMouseLeave(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == 0)
            {
                infoToolTip.Hide(this);
            }
        }

        private void controlDataGridView_SelectionChanged(object sender, EventArgs e)
        {
            // Any selection is removed at once, so clicks never leave a highlighted cell.
            controlDataGridView.ClearSelection();
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            // While the control sits at the origin and a view model is attached, it takes its
            // position from the view model. A control at exactly (0,0) is treated as not yet
            // placed.
            if (this.Location.Equals(new Point(0, 0)) && _viewModel != null)
            {
                this.Location = new Point(_viewModel.LocationX, _viewModel.LocationY);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Unsubscribes from the view model and Resize before the base control is torn down.
            this.ReleaseViewModelElement();
            if (controlDataGridView.RowsDefaultCellStyle.Font != null)
            {
                // Disposes the row font assigned in the constructor and clears the reference.
                controlDataGridView.RowsDefaultCellStyle.Font.Dispose();
                controlDataGridView.RowsDefaultCellStyle.Font = null;
            }
            base.Dispose(disposing);
        }
    }
}
