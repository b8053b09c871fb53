// Stand-in for the SydaRio DtmManager UI framework, which is not here; written from its callers in
// SolviZa/VallaZa.

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SydaRio.DtmManager.DtmUi.ViewModel;

namespace SydaRio.DtmManager.DtmUi.WinFormsControls
{
    /// <summary>
    /// The navigation tree on the left, a splitter, and the application area showing the current
    /// view.
    /// </summary>
    public class AdvancedApplicationArea : UserControl
    {
        private readonly NavigationAreaControl _navigationArea;
        private readonly Splitter _splitter;
        private readonly ApplicationAreaControl _applicationArea;

        public AdvancedApplicationArea()
        {
            _applicationArea = new ApplicationAreaControl { Name = "_applicationArea", Dock = DockStyle.Fill };
            _splitter = new Splitter { Name = "_splitter", Dock = DockStyle.Left, Width = 3 };
            _navigationArea = new NavigationAreaControl { Name = "_navigationArea", Dock = DockStyle.Left, Width = 200 };
            Controls.Add(_applicationArea);
            Controls.Add(_splitter);
            Controls.Add(_navigationArea);
        }

        public NavigationAreaControl NavigationArea
        {
            get { return _navigationArea; }
        }

        public ApplicationAreaControl ApplicationArea
        {
            get { return _applicationArea; }
        }

        public Splitter Splitter
        {
            get { return _splitter; }
        }

        /// <summary>Shows or hides the navigation tree (and its splitter).</summary>
        public bool NavigationAreaVisible
        {
            get { return _navigationArea.Visible; }
            set
            {
                _navigationArea.Visible = value;
                _splitter.Visible = value;
            }
        }
    }

    /// <summary>
    /// The panel where the UiManager puts the view whose id is the view model's CurrentViewId;
    /// it follows changes of CurrentViewId and of the views.
    /// </summary>
    public class ApplicationAreaControl : Panel
    {
        private ApplicationAreaViewModel _viewModel;

        public ApplicationAreaControl()
        {
        }

        internal UiManager Manager { get; set; }

        internal ApplicationAreaViewModel ViewModel
        {
            get { return _viewModel; }
        }

        public void AttachViewModelElement(ApplicationAreaViewModel viewModelElement)
        {
            ReleaseViewModelElement();
            _viewModel = viewModelElement;
            if (_viewModel != null)
            {
                _viewModel.PropertyChanged += HandleViewModelPropertyChanged;
            }
            ShowCurrentView();
        }

        public void ReleaseViewModelElement()
        {
            if (_viewModel != null)
            {
                _viewModel.PropertyChanged -= HandleViewModelPropertyChanged;
                _viewModel = null;
            }
            if (Manager != null)
            {
                Manager.ClearArea(this);
            }
        }

        private void HandleViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ApplicationViews" || string.IsNullOrEmpty(e.PropertyName))
            {
                if (Manager != null)
                {
                    Manager.ClearArea(this);
                }
                ShowCurrentView();
            }
            else if (e.PropertyName == "CurrentViewId")
            {
                ShowCurrentView();
            }
        }

        internal void ShowCurrentView()
        {
            if (Manager != null)
            {
                Manager.ShowCurrentView(this);
            }
        }
    }

    /// <summary>
    /// The navigation tree: one node per element (root nodes in the order of RootElements).
    /// Selecting a node activates its element; an element activated elsewhere gets its node
    /// selected, or the collapsed node that holds it.
    /// </summary>
    public class NavigationAreaControl : TreeView
    {
        private readonly Dictionary<TreeNode, NavigationElementViewModel> _elements = new Dictionary<TreeNode, NavigationElementViewModel>();
        private NavigationViewModel _viewModel;
        private bool _selecting;

        public NavigationAreaControl()
        {
            HideSelection = false;
            FullRowSelect = true;
        }

        public void AttachViewModelElement(NavigationViewModel viewModelElement)
        {
            ReleaseViewModelElement();
            _viewModel = viewModelElement;
            if (_viewModel == null)
            {
                return;
            }
            _viewModel.PropertyChanged += HandleNavigationPropertyChanged;
            _viewModel.NavigationElementActivated += HandleNavigationElementActivated;
            BuildNodes();
        }

        public void ReleaseViewModelElement()
        {
            if (_viewModel != null)
            {
                _viewModel.PropertyChanged -= HandleNavigationPropertyChanged;
                _viewModel.NavigationElementActivated -= HandleNavigationElementActivated;
                _viewModel = null;
            }
            ClearNodes();
        }

        private void HandleNavigationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "RootElements" || string.IsNullOrEmpty(e.PropertyName))
            {
                ClearNodes();
                BuildNodes();
            }
        }

        private void HandleElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NavigationElementViewModel element = (NavigationElementViewModel)sender;
            if (e.PropertyName == "Label")
            {
                foreach (KeyValuePair<TreeNode, NavigationElementViewModel> pair in _elements)
                {
                    if (pair.Value == element)
                    {
                        pair.Key.Text = element.Label ?? string.Empty;
                    }
                }
            }
            else if (e.PropertyName == "ChildItems")
            {
                ClearNodes();
                BuildNodes();
            }
        }

        private void HandleNavigationElementActivated(object sender, NavigationElementActivatedEventArgs e)
        {
            foreach (KeyValuePair<TreeNode, NavigationElementViewModel> pair in _elements)
            {
                if (pair.Value == e.NavigationElement)
                {
                    // A node under a collapsed parent is not shown: its outermost collapsed ancestor is selected.
                    TreeNode shown = pair.Key;
                    for (TreeNode parent = shown.Parent; parent != null; parent = parent.Parent)
                    {
                        if (!parent.IsExpanded)
                        {
                            shown = parent;
                        }
                    }
                    if (SelectedNode != shown)
                    {
                        _selecting = true;
                        try
                        {
                            SelectedNode = shown;
                        }
                        finally
                        {
                            _selecting = false;
                        }
                    }
                    return;
                }
            }
        }

        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            base.OnAfterSelect(e);
            NavigationElementViewModel element;
            if (!_selecting && e.Node != null && _elements.TryGetValue(e.Node, out element))
            {
                element.Activate();
            }
        }

        private void BuildNodes()
        {
            BeginUpdate();
            try
            {
                AddNodes(Nodes, _viewModel.RootElements);
                ExpandAll();
            }
            finally
            {
                EndUpdate();
            }
            NavigationElementViewModel active = _viewModel.ActiveElement;
            if (active != null)
            {
                HandleNavigationElementActivated(this, new NavigationElementActivatedEventArgs(active));
            }
        }

        private void AddNodes(TreeNodeCollection nodes, IEnumerable<NavigationElementViewModel> elements)
        {
            foreach (NavigationElementViewModel element in elements)
            {
                TreeNode node = new TreeNode(element.Label ?? string.Empty);
                nodes.Add(node);
                _elements[node] = element;
                element.PropertyChanged += HandleElementPropertyChanged;
                AddNodes(node.Nodes, element.ChildItems);
            }
        }

        private void ClearNodes()
        {
            foreach (NavigationElementViewModel element in _elements.Values)
            {
                element.PropertyChanged -= HandleElementPropertyChanged;
            }
            _elements.Clear();
            _selecting = true;
            try
            {
                Nodes.Clear();
            }
            finally
            {
                _selecting = false;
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
