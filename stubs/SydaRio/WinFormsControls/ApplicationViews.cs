// Stand-in for the SydaRio DtmManager UI framework, which is not here; written from its callers in
// SolviZa/VallaZa.

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SydaRio.DtmManager.DtmUi.ViewModel;

namespace SydaRio.DtmManager.DtmUi.WinFormsControls
{
    /// <summary>
    /// Shows the controls of a GenericApplicationViewViewModel, each made by the UiManager's
    /// template for its view model. A control with LocationX/LocationY goes there (Absolute layout);
    /// the others flow in rows, NewRow starting a new row. The view scrolls when the controls do
    /// not fit.
    /// </summary>
    public class GenericApplicationView : UserControl, IDtmUiArea<GenericApplicationViewViewModel>, IApplicationView
    {
        private const int Inset = 8;
        private const int Spacing = 6;

        private readonly List<KeyValuePair<Control, ControlViewModel>> _controls = new List<KeyValuePair<Control, ControlViewModel>>();
        private readonly ToolTip _toolTip = new ToolTip();
        private GenericApplicationViewViewModel _viewModel;
        private int _labelWidth;

        public GenericApplicationView()
        {
            AutoScroll = true;
        }

        internal UiManager Manager { get; set; }

        public GenericApplicationViewViewModel ViewModelElement
        {
            get { return _viewModel; }
        }

        public void AttachViewModelElement(GenericApplicationViewViewModel viewModelElement)
        {
            ReleaseViewModelElement();
            _viewModel = viewModelElement;
            if (_viewModel == null)
            {
                return;
            }
            _viewModel.PropertyChanged += HandleViewModelPropertyChanged;
            BuildControls();
        }

        public void ReleaseViewModelElement()
        {
            if (_viewModel != null)
            {
                _viewModel.PropertyChanged -= HandleViewModelPropertyChanged;
                _viewModel = null;
            }
            ClearControls();
        }

        private void HandleViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Controls" || string.IsNullOrEmpty(e.PropertyName))
            {
                ClearControls();
                BuildControls();
            }
            else if (e.PropertyName == "AutoSizeLabels" || e.PropertyName == "LayoutManager")
            {
                ArrangeControls();
            }
            else if (e.PropertyName == "VerticalDivider")
            {
                Invalidate();
            }
        }

        private void BuildControls()
        {
            if (Manager == null)
            {
                return;
            }
            SuspendLayout();
            try
            {
                _labelWidth = FdtControl.DefaultLabelWidth;
                foreach (ControlViewModel controlViewModel in _viewModel.Controls)
                {
                    Control control = Manager.CreateControl(controlViewModel);
                    if (control == null)
                    {
                        continue;
                    }
                    if (UsesOwnLocation(controlViewModel))
                    {
                        control.Location = new Point(controlViewModel.LocationX + AutoScrollPosition.X, controlViewModel.LocationY + AutoScrollPosition.Y);
                    }
                    _controls.Add(new KeyValuePair<Control, ControlViewModel>(control, controlViewModel));
                    Controls.Add(control);
                    Manager.AttachControl(control, controlViewModel);
                    controlViewModel.PropertyChanged += HandleControlViewModelPropertyChanged;
                }
            }
            finally
            {
                ResumeLayout(false);
            }
            ArrangeControls();
        }

        private void ClearControls()
        {
            foreach (KeyValuePair<Control, ControlViewModel> pair in _controls)
            {
                pair.Value.PropertyChanged -= HandleControlViewModelPropertyChanged;
                if (Manager != null)
                {
                    Manager.ReleaseControl(pair.Key);
                }
                Controls.Remove(pair.Key);
                pair.Key.Dispose();
            }
            _controls.Clear();
        }

        private void HandleControlViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "LocationX":
                case "LocationY":
                case "NewRow":
                case "Column":
                case "Visible":
                case "Label":
                case "LabelLines":
                case "ControlWidth":
                case "ControlHeight":
                    ArrangeControls();
                    break;
            }
        }

        private bool UsesOwnLocation(ControlViewModel controlViewModel)
        {
            return _viewModel.LayoutManager == LayoutManager.Absolute
                && (controlViewModel.LocationX != 0 || controlViewModel.LocationY != 0);
        }

        /// <summary>Sizes the framework controls and places the controls without a location.</summary>
        private void ArrangeControls()
        {
            if (_viewModel == null)
            {
                return;
            }
            _labelWidth = FdtControl.DefaultLabelWidth;
            if (_viewModel.AutoSizeLabels)
            {
                int widest = _controls.Select(p => p.Key).OfType<FdtControl>().Select(c => c.PreferredLabelWidth).DefaultIfEmpty(0).Max();
                if (widest > 0)
                {
                    _labelWidth = widest;
                }
            }
            int x = Inset;
            int y = Inset;
            int rowBottom = Inset - Spacing;
            bool first = true;
            foreach (KeyValuePair<Control, ControlViewModel> pair in _controls)
            {
                Control control = pair.Key;
                ControlViewModel viewModel = pair.Value;
                FdtControl fdtControl = control as FdtControl;
                if (fdtControl != null)
                {
                    fdtControl.ApplyPreferredSize();
                    fdtControl.ArrangeChildren();
                }
                if (UsesOwnLocation(viewModel) || !viewModel.Visible)
                {
                    continue;
                }
                if (first || viewModel.NewRow)
                {
                    x = Inset;
                    y = rowBottom + Spacing;
                }
                control.Location = new Point(x + AutoScrollPosition.X, y + AutoScrollPosition.Y);
                x += control.Width + Spacing;
                rowBottom = Math.Max(rowBottom, y + control.Height);
                first = false;
            }
        }

        int IApplicationView.GetLabelWidth(int defaultWidth)
        {
            return _viewModel != null && _viewModel.AutoSizeLabels ? _labelWidth : defaultWidth;
        }

        void IApplicationView.SetTooltip(Control control, string caption)
        {
            _toolTip.SetToolTip(control, caption ?? string.Empty);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_viewModel != null && _viewModel.VerticalDivider)
            {
                int x = ClientSize.Width / 2;
                e.Graphics.DrawLine(SystemPens.ControlDark, x, Inset, x, ClientSize.Height - Inset);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ReleaseViewModelElement();
                _toolTip.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Shows the child views of a GenericTabbedApplicationViewViewModel as tab pages, each built
    /// by the UiManager. The page of the current view id is selected.
    /// </summary>
    public class GenericTabbedApplicationView : UserControl, IDtmUiArea<GenericTabbedApplicationViewViewModel>
    {
        private readonly TabControl _tabControl;
        private readonly List<KeyValuePair<TabPage, Control>> _pages = new List<KeyValuePair<TabPage, Control>>();
        private GenericTabbedApplicationViewViewModel _viewModel;

        public GenericTabbedApplicationView()
        {
            _tabControl = new TabControl { Name = "_tabControl", Dock = DockStyle.Fill };
            Controls.Add(_tabControl);
        }

        internal UiManager Manager { get; set; }

        public GenericTabbedApplicationViewViewModel ViewModelElement
        {
            get { return _viewModel; }
        }

        public void AttachViewModelElement(GenericTabbedApplicationViewViewModel viewModelElement)
        {
            ReleaseViewModelElement();
            _viewModel = viewModelElement;
            if (_viewModel == null)
            {
                return;
            }
            _viewModel.PropertyChanged += HandleViewModelPropertyChanged;
            BuildPages();
        }

        public void ReleaseViewModelElement()
        {
            if (_viewModel != null)
            {
                _viewModel.PropertyChanged -= HandleViewModelPropertyChanged;
                _viewModel = null;
            }
            ClearPages();
        }

        private void HandleViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ApplicationViews" || string.IsNullOrEmpty(e.PropertyName))
            {
                ClearPages();
                BuildPages();
            }
        }

        private void BuildPages()
        {
            if (Manager == null)
            {
                return;
            }
            foreach (ApplicationViewBaseViewModel child in _viewModel.ApplicationViews)
            {
                TabPage page = new TabPage(child.Label ?? string.Empty) { Tag = child.ApplicationViewId };
                _tabControl.TabPages.Add(page);
                Control view = Manager.BuildView(child, page);
                _pages.Add(new KeyValuePair<TabPage, Control>(page, view));
            }
        }

        private void ClearPages()
        {
            foreach (KeyValuePair<TabPage, Control> page in _pages)
            {
                if (page.Value != null && Manager != null)
                {
                    Manager.DiscardView(page.Value);
                }
                _tabControl.TabPages.Remove(page.Key);
                page.Key.Dispose();
            }
            _pages.Clear();
        }

        /// <summary>Selects the page showing the given view id, if there is one.</summary>
        internal void SelectView(string viewId)
        {
            foreach (KeyValuePair<TabPage, Control> page in _pages)
            {
                if ((string)page.Key.Tag == viewId)
                {
                    _tabControl.SelectedTab = page.Key;
                    return;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ReleaseViewModelElement();
            }
            base.Dispose(disposing);
        }
    }
}
