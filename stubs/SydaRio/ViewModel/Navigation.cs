// Stand-in for the SydaRio DtmManager UI framework, which is not here; written from its callers in
// SolviZa/VallaZa.

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace SydaRio.DtmManager.DtmUi.ViewModel
{
    /// <summary>
    /// A node of the navigation tree; ApplicationViewId names the view it shows.
    /// </summary>
    public class NavigationElementViewModel : ViewModelElement
    {
        private string _label;
        private string _applicationViewId;
        private ReadOnlyCollection<NavigationElementViewModel> _childItems = new List<NavigationElementViewModel>().AsReadOnly();

        public NavigationElementViewModel()
        {
        }

        public string Label
        {
            get { return _label; }
            set { SetProperty(ref _label, value); }
        }

        public string ApplicationViewId
        {
            get { return _applicationViewId; }
            set { SetProperty(ref _applicationViewId, value); }
        }

        public ReadOnlyCollection<NavigationElementViewModel> ChildItems
        {
            get { return _childItems; }
        }

        public void SetChildItems(IEnumerable<NavigationElementViewModel> items)
        {
            _childItems = Adopt(items);
            InvokePropertyChanged("ChildItems");
        }

        /// <summary>
        /// Makes this the active element: the NavigationViewModel above it raises
        /// NavigationElementActivated. Nothing happens when the element is in no tree.
        /// </summary>
        public void Activate()
        {
            for (ViewModelElement e = Parent; e != null; e = e.Parent)
            {
                NavigationViewModel navigation = e as NavigationViewModel;
                if (navigation != null)
                {
                    navigation.OnElementActivated(this);
                    return;
                }
            }
        }

        public static class PropertyNames
        {
            public const string ApplicationViewId = "ApplicationViewId";
            public const string ChildItems = "ChildItems";
            public const string Label = "Label";
        }
    }

    /// <summary>
    /// The navigation tree.
    /// </summary>
    public class NavigationViewModel : ViewModelElement
    {
        private ReadOnlyCollection<NavigationElementViewModel> _rootElements = new List<NavigationElementViewModel>().AsReadOnly();

        public NavigationViewModel()
        {
        }

        public event EventHandler<NavigationElementActivatedEventArgs> NavigationElementActivated;

        public ReadOnlyCollection<NavigationElementViewModel> RootElements
        {
            get { return _rootElements; }
        }

        /// <summary>The element last activated, or null.</summary>
        internal NavigationElementViewModel ActiveElement { get; private set; }

        public void SetRootElements(IEnumerable<NavigationElementViewModel> elements)
        {
            _rootElements = Adopt(elements);
            InvokePropertyChanged("RootElements");
        }

        /// <summary>All elements of the tree (depth first) that show the given view.</summary>
        public NavigationElementViewModel[] FindElementsByViewId(string viewId)
        {
            List<NavigationElementViewModel> found = new List<NavigationElementViewModel>();
            Collect(_rootElements, viewId, found);
            return found.ToArray();
        }

        private static void Collect(IEnumerable<NavigationElementViewModel> elements, string viewId, List<NavigationElementViewModel> found)
        {
            foreach (NavigationElementViewModel element in elements)
            {
                if (element.ApplicationViewId == viewId)
                {
                    found.Add(element);
                }
                Collect(element.ChildItems, viewId, found);
            }
        }

        /// <summary>
        /// The root view model navigates first (AutoNavigate), so listeners of
        /// NavigationElementActivated already see the new CurrentViewId.
        /// </summary>
        internal void OnElementActivated(NavigationElementViewModel element)
        {
            ActiveElement = element;
            DtmUiViewModel root = Root as DtmUiViewModel;
            if (root != null)
            {
                root.OnNavigationElementActivated(element);
            }
            EventHandler<NavigationElementActivatedEventArgs> handler = NavigationElementActivated;
            if (handler != null)
            {
                handler(this, new NavigationElementActivatedEventArgs(element));
            }
        }
    }

    public class NavigationElementActivatedEventArgs : EventArgs
    {
        public NavigationElementActivatedEventArgs(NavigationElementViewModel navigationElement)
        {
            NavigationElement = navigationElement;
        }

        public NavigationElementViewModel NavigationElement { get; private set; }
    }
}
