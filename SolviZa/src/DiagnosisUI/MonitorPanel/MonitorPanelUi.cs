/*
 * WinForms panel that shows one embedded graph and binds it to a MonitorPanelViewModel. Attaching
 * releases any earlier model and subscribes to the new model's property changes. It then takes the
 * first GraphControlViewModel among the child controls, adds each CurveViewModel to it and hands
 * it to the graph. Curve changes are routed to the graph's legend, series visibility or unit,
 * using the curve's index in the graph's curve list. Resizing stretches the graph to fill the
 * panel minus fixed right and bottom margins.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using SolviZa.DiagnosisUI.MonitorPanel.GraphControl;
using SydaRio.DtmManager.DtmUi.ViewModel;
using SydaRio.DtmManager.DtmUi.WinFormsControls;


namespace SolviZa.DiagnosisUI.MonitorPanel
{
    public partial class MonitorPanelUi : UserControl, IDtmUiArea<MonitorPanelViewModel>, IApplicationView
    {
        /// <summary>
        /// Space in pixels kept free below and to the right of the graph when the panel is resized.
        /// </summary>
        protected ushort _bottomMargin = 20;
        protected ushort _rightMargin = 30;

        MonitorPanelViewModel _viewModel = null;

        public MonitorPanelUi() 
        { 
            InitializeComponent(); 
        } 
        
        #region IDtmUiArea<MonitorPanelViewModel> Members
        
        public void ReleaseViewModelElement()
        {
            if (_viewModel != null)
            {
                if (monitorGraph.ViewModelElement != null)
                {
                    // Curve handlers are removed only when the graph was attached, because
                    // AttachControlViewModels subscribes them only in that case.
                    foreach (var curve in _viewModel.Controls.Where(c => c is SolviZa.DiagnosisUI.MonitorPanel.GraphControl.CurveViewModel))
                    {
                        ((SolviZa.DiagnosisUI.MonitorPanel.GraphControl.CurveViewModel)curve).PropertyChanged -= HandleCurveChanged;
                    }
                }
                _viewModel.PropertyChanged -= HandleViewModelPropertyChanged;
                _viewModel = null;
            }
            // Runs even when no panel model is held, so the graph is always detached.
            monitorGraph.ReleaseViewModelElement();
        }

        public void AttachViewModelElement(MonitorPanelViewModel viewModelElement) 
        { 
            // Releasing first keeps handlers from piling up when a new model replaces an old one.
            ReleaseViewModelElement();

            _viewModel = viewModelElement; 
            _viewModel.PropertyChanged += HandleViewModelPropertyChanged;
            // A null property name requests a refresh of every property.
            UpdateProperty(null);

            AttachControlViewModels();
        } 

        public MonitorPanelViewModel ViewModelElement 
        { 
            get { return _viewModel; } 
        }

        #endregion

        #region IApplicationView Members

        int IApplicationView.GetLabelWidth(int defaultWidth) { return 0; }

        void IApplicationView.SetTooltip(Control control, string caption) { toolTipController.SetToolTip(control, caption); }


        #endregion

        private void HandleViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            UpdateProperty(e.PropertyName);
        }

        private void UpdateProperty(string propertyName)
        {

        }

        private void AttachControlViewModels()
        {
            GraphControlViewModel graphControl = null;
            try
            {
                // First throws when no graph model exists. The catch turns that into an early
                // return, which leaves the curves unsubscribed and the graph unattached.
                graphControl = _viewModel.Controls.OfType<GraphControlViewModel>().First();            
            }
            catch (InvalidOperationException)
            {
                return;
            }
            
            foreach(var curve in _viewModel.Controls.OfType<CurveViewModel>())
            {
                curve.PropertyChanged += HandleCurveChanged;
                // The index check keeps a curve from being added twice when the same model is
                // attached again.
                if (graphControl.Curves.IndexOf(curve) < 0)
                {
                    graphControl.AddCurve(curve);
                }
            }
            monitorGraph.AttachViewModelElement(graphControl);
        }

        void HandleCurveChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var curve = sender as CurveViewModel;
            if (curve != null)
            {
                if (monitorGraph != null && monitorGraph.ViewModelElement != null )
                {
                    // The curve's position in the graph's list selects the legend entry and the
                    // series. A curve that is not in the list gives -1.
                    var index = monitorGraph.ViewModelElement.Curves.IndexOf(curve);
                    // "Label" is matched in this casing, while show and unit use the lower-case
                    // names from CurveViewModel.PropertyNames.
                    if (e.PropertyName == "Label")
                    {
                        monitorGraph.UpdateLegend(index, curve.Label);
                    }

                    if (e.PropertyName == "show")
                    {
                        monitorGraph.EnableSeries(index, curve.Show);
                    }

                    if (e.PropertyName == "unit")
                    {
                        monitorGraph.UpdateUnit(index, curve.Unit);
                    }
                }           
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (monitorGraph != null)
            {
                // Example: a 671 by 469 panel with the graph at (0, 43) gives a graph of 671-0-30
                // by 469-43-20, that is 641 by 406.
                monitorGraph.Size = new System.Drawing.Size(this.Width - monitorGraph.Left - _rightMargin, this.Height - monitorGraph.Top - _bottomMargin);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Runs on every Dispose call, whatever the value of disposing, so the handlers on the
            // view models are removed.
            ReleaseViewModelElement();
            base.Dispose(disposing);
        }
    }
}
