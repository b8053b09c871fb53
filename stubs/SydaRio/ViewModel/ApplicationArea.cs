// Stand-in for the SydaRio DtmManager UI framework, which is not here; written from its callers in
// SolviZa/VallaZa.

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace SydaRio.DtmManager.DtmUi.ViewModel
{
    /// <summary>
    /// One page of the application area, shown when ApplicationAreaViewModel.CurrentViewId equals
    /// its ApplicationViewId.
    /// </summary>
    public abstract class ApplicationViewBaseViewModel : ViewModelElement
    {
        private string _applicationViewId;
        private string _label;
        private string _helpContextId;

        public string ApplicationViewId
        {
            get { return _applicationViewId; }
            set { SetProperty(ref _applicationViewId, value); }
        }

        public string Label
        {
            get { return _label; }
            set { SetProperty(ref _label, value); }
        }

        public string HelpContextId
        {
            get { return _helpContextId; }
            set { SetProperty(ref _helpContextId, value); }
        }

        /// <summary>Every control of this view (and of its child views) with the given tag.</summary>
        public ControlViewModel[] FindControlsByTag(string tag)
        {
            return AllControls().Where(c => string.Equals(c.Tag, tag, StringComparison.Ordinal)).ToArray();
        }

        internal virtual IEnumerable<ControlViewModel> AllControls()
        {
            return Enumerable.Empty<ControlViewModel>();
        }

        /// <summary>True when this view or one of its child views has the id.</summary>
        internal virtual bool ContainsView(string viewId)
        {
            return ApplicationViewId == viewId;
        }
    }

    /// <summary>A view holding a flat list of controls.</summary>
    public class ApplicationViewViewModel : ApplicationViewBaseViewModel
    {
        private ReadOnlyCollection<ControlViewModel> _controls = new List<ControlViewModel>().AsReadOnly();

        public ReadOnlyCollection<ControlViewModel> Controls
        {
            get { return _controls; }
        }

        public void SetControls(IEnumerable<ControlViewModel> controls)
        {
            _controls = Adopt(controls);
            InvokePropertyChanged("Controls");
            DtmUiViewModel root = Root as DtmUiViewModel;
            if (root != null)
            {
                root.OnParameterStateInputChanged();
            }
        }

        internal override IEnumerable<ControlViewModel> AllControls()
        {
            return _controls;
        }
    }

    /// <summary>How a generic view places controls that have no position of their own.</summary>
    public enum LayoutManager
    {
        /// <summary>Controls go where LocationX/LocationY say; those without a position flow in rows.</summary>
        Absolute,

        /// <summary>All controls flow in rows; NewRow starts a new row.</summary>
        Flow,
    }

    /// <summary>The view model of a generic view (controls placed by the framework).</summary>
    public class GenericApplicationViewViewModel : ApplicationViewViewModel
    {
        private bool _autoSizeLabels;
        private bool _verticalDivider;
        private LayoutManager _layoutManager;

        public GenericApplicationViewViewModel()
        {
        }

        /// <summary>All labels of the view get the width of the widest one.</summary>
        public bool AutoSizeLabels
        {
            get { return _autoSizeLabels; }
            set { SetProperty(ref _autoSizeLabels, value); }
        }

        /// <summary>A vertical line divides the view in two halves.</summary>
        public bool VerticalDivider
        {
            get { return _verticalDivider; }
            set { SetProperty(ref _verticalDivider, value); }
        }

        public LayoutManager LayoutManager
        {
            get { return _layoutManager; }
            set { SetProperty(ref _layoutManager, value); }
        }
    }

    /// <summary>A view made of child views shown as tab pages.</summary>
    public class TabbedApplicationViewViewModel : ApplicationViewBaseViewModel
    {
        private ReadOnlyCollection<ApplicationViewBaseViewModel> _applicationViews = new List<ApplicationViewBaseViewModel>().AsReadOnly();

        public ReadOnlyCollection<ApplicationViewBaseViewModel> ApplicationViews
        {
            get { return _applicationViews; }
        }

        internal void SetChildViews(IEnumerable<ApplicationViewBaseViewModel> views)
        {
            _applicationViews = Adopt(views);
            InvokePropertyChanged("ApplicationViews");
        }

        internal override IEnumerable<ControlViewModel> AllControls()
        {
            return _applicationViews.SelectMany(v => v.AllControls());
        }

        internal override bool ContainsView(string viewId)
        {
            return base.ContainsView(viewId) || _applicationViews.Any(v => v.ContainsView(viewId));
        }
    }

    public class GenericTabbedApplicationViewViewModel : TabbedApplicationViewViewModel
    {
        public GenericTabbedApplicationViewViewModel()
        {
        }

        public void SetApplicationViews(IEnumerable<ApplicationViewBaseViewModel> views)
        {
            SetChildViews(views);
        }
    }

    /// <summary>
    /// All application views of the DTM UI; CurrentViewId selects the one shown.
    /// </summary>
    public class ApplicationAreaViewModel : ViewModelElement
    {
        private ReadOnlyCollection<ApplicationViewBaseViewModel> _applicationViews = new List<ApplicationViewBaseViewModel>().AsReadOnly();
        private string _currentViewId;
        private int _cacheSize;
        private bool _enableIconTooltip;

        public ApplicationAreaViewModel()
        {
        }

        public ReadOnlyCollection<ApplicationViewBaseViewModel> ApplicationViews
        {
            get { return _applicationViews; }
        }

        public string CurrentViewId
        {
            get { return _currentViewId; }
            set { SetProperty(ref _currentViewId, value); }
        }

        /// <summary>How many views, besides the one shown, are kept built for a quick return.</summary>
        public int CacheSize
        {
            get { return _cacheSize; }
            set { SetProperty(ref _cacheSize, value); }
        }

        public bool EnableIconTooltip
        {
            get { return _enableIconTooltip; }
            set { SetProperty(ref _enableIconTooltip, value); }
        }

        /// <summary>
        /// The top-level view whose id is CurrentViewId, or else the tabbed view holding a page
        /// with that id; null when there is none.
        /// </summary>
        internal ApplicationViewBaseViewModel CurrentView
        {
            get { return FindView(_currentViewId); }
        }

        internal ApplicationViewBaseViewModel FindView(string viewId)
        {
            if (string.IsNullOrEmpty(viewId))
            {
                return null;
            }
            return _applicationViews.FirstOrDefault(v => v.ApplicationViewId == viewId)
                ?? _applicationViews.FirstOrDefault(v => v.ContainsView(viewId));
        }

        public void SetApplicationViews(IEnumerable<ApplicationViewBaseViewModel> views)
        {
            _applicationViews = Adopt(views);
            InvokePropertyChanged("ApplicationViews");
            DtmUiViewModel root = Root as DtmUiViewModel;
            if (root != null)
            {
                root.OnParameterStateInputChanged();
            }
        }

        /// <summary>Every control of every view (tab pages included) with the given tag.</summary>
        public ControlViewModel[] FindControlsByTag(string tag)
        {
            return _applicationViews.SelectMany(v => v.FindControlsByTag(tag)).ToArray();
        }

        internal IEnumerable<ControlViewModel> AllControls()
        {
            return _applicationViews.SelectMany(v => v.AllControls());
        }
    }
}
