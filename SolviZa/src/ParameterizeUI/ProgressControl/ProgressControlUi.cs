/*
 * Shows an operation label and a progress bar driven by a ProgressControlViewModel.
 * AttachViewModelElement subscribes to the model's PropertyChanged and does one full refresh;
 * after that, each change updates only the label or bar it names. ReleaseViewModelElement
 * unsubscribes, and it runs before every attach and during Dispose, so one view model at a time
 * drives the control. UpdateProperty sets Visible from the progress value, and OnLayout then
 * places the control at the view model's location plus the container's scroll offset.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SolviZa.Theme;
using SydaRio.DtmManager.DtmUi.WinFormsControls;

namespace SolviZa.ParameterizeUI.ProgressControl
{
    /// <summary>
    /// Shows an operation name and its progress in percent; the control is shown only while the
    /// progress is 0 or more.
    /// </summary>
    public class ProgressControlUi : FdtControl, IDtmUiArea<ProgressControlViewModel>
    {
        /// <summary>
        /// Null before the first attach and after a release; UpdateProperty reads it without a null
        /// check, so it must only run while a model is attached.
        /// </summary>
        private ProgressControlViewModel _viewModel;
        private IContainer components;
        private Label lblAction;
        private Label lblProgress;
        private ColorProgressBar progressBar;

        public ProgressControlUi()
        {
            // The designer values for fonts, colours and range are set first and then overwritten
            // by the lines below.
            InitializeComponent();

            lblAction.Font = new Font("Maven Pro Light", 14f);
            lblAction.ForeColor = Constants.DTMEffectColor;

            progressBar.ForeColor = Constants.DTMControlGreen;
            // UpdateProperty compares the view model's value against these two bounds to choose
            // between hiding the control, clamping the value, or showing it as is.
            progressBar.Minimum = (int)SharedEnums.DtmProgress.Minimum;
            progressBar.Maximum = (int)SharedEnums.DtmProgress.Maximum;
            lblProgress.Font = new Font("Maven Pro Light", 10f);
            // Stays hidden until a view model reports a progress value at or above the minimum.
            Visible = false;
        }

        public void AttachViewModelElement(ProgressControlViewModel viewModelElement)
        {
            // Detaching first means that attaching a second model leaves no handler on the earlier
            // one.
            ReleaseViewModelElement();
            _viewModel = viewModelElement;
            _viewModel.PropertyChanged += HandleViewModelPropertyChanged;

            // A null name counts as "update all", so the new model's label and progress show at
            // once.
            UpdateProperty(null);
        }

        private void HandleViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateProperty(e.PropertyName);
        }

        private void UpdateProperty(string propertyName)
        {
            // An empty name, the usual PropertyChanged signal that all properties changed, is
            // handled the same as null.
            bool updateAll = string.IsNullOrEmpty(propertyName);

            if (updateAll || propertyName == ProgressControlViewModel.PropertyNames.Label)
            {
                lblAction.Text = _viewModel.Label;
            }

            if (updateAll || propertyName == ProgressControlViewModel.PropertyNames.ProgressValue)
            {
                // A negative progress value hides the control, while a value above 100 is shown as
                // 100 %.
                if (_viewModel.ProgressValue < progressBar.Minimum)
                {
                    // lblProgress keeps its last text here; the whole control is hidden, so the
                    // text is not seen.
                    progressBar.Value = progressBar.Minimum;
                    Visible = false;
                }
                else if (_viewModel.ProgressValue > progressBar.Maximum)
                {
                    progressBar.Value = progressBar.Maximum;
                    lblProgress.Text = progressBar.Value.ToString() + " %";
                    Visible = true;
                }
                else
                {
                    progressBar.Value = _viewModel.ProgressValue;
                    lblProgress.Text = progressBar.Value.ToString() + " %";
                    Visible = true;
                }
            }
        }

        #region IDtmUiArea

        /// <summary>
        /// Returns the attached model, or null when none is attached, which OnLayout checks before
        /// repositioning.
        /// </summary>
        public ProgressControlViewModel ViewModelElement => _viewModel;

        #endregion IDtmUiArea

        #region Method overrides

        /// <summary>
        /// Does nothing when no model is attached, so Dispose can call it after an earlier release.
        /// </summary>
        public void ReleaseViewModelElement()
        {
            if (_viewModel != null)
            {
                _viewModel.PropertyChanged -= HandleViewModelPropertyChanged;
                _viewModel = null;
            }
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            // These trace lines only write diagnostics and do not change the layout.
            System.Diagnostics.Trace.WriteLine("OnLayout affected component " + (e.AffectedComponent?.ToString()));
            System.Diagnostics.Trace.WriteLine("OnLayout affected property " + e.AffectedProperty);
            System.Diagnostics.Trace.WriteLine("OnLayout Location " + Location.ToString());

            // When the control is shown, it is placed at the view model's position shifted by the
            // container's scroll offset, so it lines up with the scrolled content.
            if (ViewModelElement != null && e.AffectedProperty == "Visible")
            {
                Point scrolledLocation;
                if (ApplicationView is GenericApplicationView mycontainer)
                {
                    System.Diagnostics.Trace.WriteLine("IsScrolled ApplicationView.AutoScrollPosition " + mycontainer.AutoScrollPosition.ToString());
                    scrolledLocation = mycontainer.AutoScrollPosition;
                }
                else
                {
                    // Containers of any other type give no scroll offset.
                    scrolledLocation = new Point(0, 0);
                }

                // For example, LocationX 20 and LocationY 50 with AutoScrollPosition (0, -30)
                // after scrolling down give (20, 20).
                Location = new Point(ViewModelElement.LocationX + scrolledLocation.X, ViewModelElement.LocationY + scrolledLocation.Y);
                System.Diagnostics.Trace.WriteLine("OnLayout CHANGED Location " + this.Location.ToString());
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // The view model handler is removed before the controls are disposed, so late change
            // events do not reach a disposed control.
            ReleaseViewModelElement();

            // These fonts were created in the constructor and are owned here, so they are disposed
            // together with the control.
            if (!IsDisposed && lblAction.Font != null)
            {
                lblAction.Font.Dispose();
                lblAction.Font = null;
            }

            if (!IsDisposed && lblProgress.Font != null)
            {
                lblProgress.Font.Dispose();
                lblProgress.Font = null;
            }

            // Base disposal comes last because it disposes the child labels, whose fonts are
            // released above.
            base.Dispose(disposing);
        }

        #endregion Method overrides

        private void InitializeComponent()
        {
            this.lblAction = new System.Windows.Forms.Label();
            this.lblProgress = new System.Windows.Forms.Label();
            this.progressBar = new SolviZa.ParameterizeUI.ProgressControl.ColorProgressBar();
            this.SuspendLayout();
            // 
            // lblAction
            // 
            this.lblAction.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.lblAction.Location = new System.Drawing.Point(0, 0);
            this.lblAction.Name = "lblAction";
            this.lblAction.Size = new System.Drawing.Size(300, 27);
            this.lblAction.TabIndex = 0;
            this.lblAction.Text = "Action Progress with long text extension and even more";
            this.lblAction.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblProgress
            // 
            this.lblProgress.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.lblProgress.Location = new System.Drawing.Point(251, 30);
            this.lblProgress.Name = "lblProgress";
            this.lblProgress.Size = new System.Drawing.Size(49, 14);
            this.lblProgress.TabIndex = 2;
            this.lblProgress.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // progressBar
            // 
            this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.progressBar.BackColor = System.Drawing.SystemColors.Control;
            this.progressBar.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(96)))), ((int)(((byte)(87)))));
            this.progressBar.Location = new System.Drawing.Point(0, 33);
            this.progressBar.Margin = new System.Windows.Forms.Padding(3, 30, 3, 30);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(245, 10);
            this.progressBar.TabIndex = 1;
            // 
            // ProgressControlUi
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.lblProgress);
            this.Controls.Add(this.lblAction);
            this.Name = "ProgressControlUi";
            this.Size = new System.Drawing.Size(300, 47);
            this.ResumeLayout(false);

        }
    }
}
