/*
 * Hosts a position info strip above a graph and wires a MonitorPanelViewModel's controls into
 * them. Attaching first releases any earlier view model, then walks the controls once. The control
 * tagged monitorVariables gives the graph its view model, curve view models become series, the
 * text control whose tag equals the graph's XTag feeds the X axis, and a position info view model
 * goes to the strip. Curve and time changes then arrive through PropertyChanged handlers, which
 * push legend, visibility, unit and X values into the graph.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;

using SydaRio.DtmManager.DtmUi.ViewModel;
using SydaRio.DtmManager.DtmUi.WinFormsControls;

using SolviZa.Common;
using SolviZa.DtmIntegration.XmlEntities;
using SolviZa.ParameterizeUI.PositionInfoControl;
using SolviZa.ObserveUI.MonitorPanel.GraphControl;

namespace SolviZa.ObserveUI.MonitorPanel
{
    public class MonitorPanelUi : UserControl, IDtmUiArea<MonitorPanelViewModel>, IApplicationView
    {
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public MonitorPanelUi()
        {
            InitializeComponent();

            this.AutoSize = true;
            // The scroll width reserves room for the position strip plus an 8 pixel margin. With
            // the strip's designer Left of 8 and, say, a minimum width of 600, scrolling starts
            // below 616 pixels.
            this.AutoScrollMinSize = new System.Drawing.Size(this.positionInfoControlUi1.Left + this.positionInfoControlUi1.MinimumSize.Width + 8, this.MinimumSize.Height);
            // Set after InitializeComponent so that it overrides the designer's White.
            this.positionInfoControlUi1.BackColor = System.Drawing.SystemColors.ControlLight;
        }

        #region Implementation of IDtmUiArea<MonitorPanelViewModel>

        public void ReleaseViewModelElement()
        {
            // Handlers are removed while the graph still holds its view model, because the time
            // control is found through the graph's XTag. The graph itself is released only at the
            // end.
            if (_viewModel != null) {
                if (this.monitorGraph.ViewModelElement != null) {
                    var timestamp = _viewModel.Controls.FirstOrDefault(c => c.Tag == this.monitorGraph.ViewModelElement.XTag) as TextControlViewModel;
                    if (timestamp != null) {
                        timestamp.PropertyChanged -= HandleTimeValueChanged;
                    }
                    foreach (var curve in _viewModel.Controls.Where(c => c is CurveViewModel)) {
                        ((CurveViewModel)curve).PropertyChanged -= HandleCurveChanged;
                    }
                }
                _viewModel.PropertyChanged -= HandleViewModelPropertyChanged;
                _viewModel = null;
            }
            this.monitorGraph.ReleaseViewModelElement();
        }

        public void AttachViewModelElement(MonitorPanelViewModel viewModelElement)
        {
            // Releasing first keeps handlers from being subscribed twice when a new view model
            // replaces the old one.
            ReleaseViewModelElement();
            _viewModel = viewModelElement;
            _viewModel.PropertyChanged +=  HandleViewModelPropertyChanged;
            UpdateProperty(null);

            AttachControlViewModels();
        }

        public MonitorPanelViewModel ViewModelElement
        {
            get { return _viewModel; }
        }

        #endregion

        #region Implementation of IApplicationView

        /// <summary>
        /// Reports zero whatever default width is asked for.
        /// </summary>
        int IApplicationView.GetLabelWidth(int defaultWidth)
        {
            return 0;
        }

        void IApplicationView.SetTooltip(Control control, string caption)
        {
            this.toolTipController.SetToolTip(control, caption);
        }

        #endregion

        #region Event handling

        private void HandleViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateProperty(e.PropertyName);
        }

        private void UpdateProperty(string propertyName)
        {
        }

        // Currently no way to dynamically add or remove controls to/from the view model.
        // Therefore call this method only while attaching the view model element.
        private void AttachControlViewModels()
        {
            // Curves and the X tag control reach the graph only if the graph has a view model at
            // that moment, which the monitorVariables control supplies when the loop meets it
            // earlier. Curves get the change handler in any case.
            foreach (var c in _viewModel.Controls) {
                if (c is CurveViewModel) {
                    c.PropertyChanged += HandleCurveChanged;
                    // The IndexOf check keeps a curve from being added to the graph twice.
                    if ((this.monitorGraph.ViewModelElement != null) && (this.monitorGraph.ViewModelElement.Curves.IndexOf(c as CurveViewModel) < 0)) {
                        this.monitorGraph.ViewModelElement.AddCurve(c as CurveViewModel);
                    }
                } else if (c is TextControlViewModel) {
                    if ((this.monitorGraph.ViewModelElement != null) && (c.Tag == this.monitorGraph.ViewModelElement.XTag)) {
                        c.PropertyChanged += HandleTimeValueChanged;
                        // The control's label becomes the X axis label only when no X label is set
                        // yet.
                        if (this.monitorGraph.ViewModelElement.XLabel == "") {
                            this.monitorGraph.ViewModelElement.XLabel = c.Label;
                        }
                    }
                } else if (c.Tag == "monitorVariables") {
                    this.monitorGraph.AttachViewModelElement(c as MonitorPanel.GraphControl.GraphControlViewModel);
                } else if (c is PositionInfoControlViewModel) {
                    this.positionInfoControlUi1.AttachViewModelElement(c as PositionInfoControlViewModel);
                }
            }
        }

        private void HandleCurveChanged(object sender, PropertyChangedEventArgs e)
        {
            var curve = sender as CurveViewModel;
            if ((curve != null) && (this.monitorGraph != null) && (this.monitorGraph.ViewModelElement != null)) {
                // The index is the curve's position among the graph's series, as added in
                // AttachControlViewModels. A "Parent" change refreshes legend, visibility and unit
                // together.
                var curveIndex = this.monitorGraph.ViewModelElement.Curves.IndexOf(curve);

                if ((e.PropertyName == "Parent") || (e.PropertyName == "Label"))
                {
                    this.monitorGraph.UpdateLegend(curveIndex, curve.Label);
                }
                if ((e.PropertyName == "Parent") || (e.PropertyName == "show"))
                {
                    this.monitorGraph.EnableSeries(curveIndex, curve.Show);
                }
                if ((e.PropertyName == "Parent") || (e.PropertyName == "unit"))
                {
                    this.monitorGraph.UpdateUnit(curveIndex, curve.Unit);
                }
            }
        }

        private void HandleTimeValueChanged(object sender, PropertyChangedEventArgs e)
        {
            var textControl = sender as TextControlViewModel;
            if ((textControl != null) && (this.monitorGraph != null) && (this.monitorGraph.ViewModelElement != null)) {
                if (e.PropertyName.Equals("Value")) {
                    Double t;
                    // Text that Conversion.ParseFloat rejects gives NaN for X. Either way, XStamp
                    // records the local time the value arrived.
                    if (Conversion.ParseFloat(textControl.Value, out t)) {
                        this.monitorGraph.ViewModelElement.XValue = t;
                    } else {
                        this.monitorGraph.ViewModelElement.XValue = Double.NaN;
                    }
                    this.monitorGraph.ViewModelElement.XStamp = DateTime.Now;
                }
            }
        }

        #endregion

        #region Overrides

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            if (this.monitorGraph != null) {
                // Example: at the designer size 671×469, with the graph at (0, 43), the graph
                // becomes 641×406, leaving 30 pixels to its right and 20 below it.
                this.monitorGraph.Size = new System.Drawing.Size(this.Width - this.monitorGraph.Left - _rightMargin, this.Height - this.monitorGraph.Top - _bottomMargin);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Unhooking the handlers stops the view models' events from keeping this control
            // reachable after disposal.
            ReleaseViewModelElement();
            base.Dispose(disposing);
        }

        #endregion

        #region Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTipController = new System.Windows.Forms.ToolTip(this.components);
            this.positionInfoControlUi1 = new SolviZa.ParameterizeUI.PositionInfoControl.PositionInfoControlUi();
            this.monitorGraph = new SolviZa.ObserveUI.MonitorPanel.GraphControl.GraphControlUi();
            this.SuspendLayout();
            // 
            // positionInfoControlUi1
            // 
            this.positionInfoControlUi1.BackColor = System.Drawing.Color.White;
            this.positionInfoControlUi1.Location = new System.Drawing.Point(8, 8);
            this.positionInfoControlUi1.Name = "positionInfoControlUi1";
            this.positionInfoControlUi1.Size = new System.Drawing.Size(655, 32);
            this.positionInfoControlUi1.TabIndex = 4;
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
            this.Controls.Add(this.positionInfoControlUi1);
            this.Controls.Add(this.monitorGraph);
            this.Name = "MonitorPanelUi";
            this.Size = new System.Drawing.Size(671, 469);
            this.ResumeLayout(false);

        }

        #endregion

        #region Members

        /// <summary>
        /// Margins that OnResize keeps free to the right of and below the graph.
        /// </summary>
        protected ushort _bottomMargin = 20;
        protected ushort _rightMargin = 30;
        private MonitorPanelViewModel _viewModel;
        private IContainer components;
        private ToolTip toolTipController;
        private PositionInfoControlUi positionInfoControlUi1;
        private GraphControlUi monitorGraph;

        #endregion
    }

    /// <summary>
    /// Adds no members to its base; MonitorPanelMapper creates it and MonitorPanelUi binds to it.
    /// </summary>
    public class MonitorPanelViewModel : ApplicationViewViewModel
    {
       public MonitorPanelViewModel()
        {
        }
    }

    /// <summary>
    /// Adds no members to its base; it is the layout type that MonitorPanelMapper reads.
    /// </summary>
    public class MonitorPanelInfo : GenericViewInfo
    {
        public MonitorPanelInfo()
        {
        }
    }
}
