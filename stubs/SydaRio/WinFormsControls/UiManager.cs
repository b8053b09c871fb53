// Stand-in for the SydaRio DtmManager UI framework, which is not here; written from its callers in
// SolviZa/VallaZa.

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SydaRio.DtmManager.DtmUi.ViewModel;

namespace SydaRio.DtmManager.DtmUi.WinFormsControls
{
    /// <summary>
    /// Builds the application views of a DTM UI. It holds the control and view templates (view
    /// model type to WinForms type), finds the application areas inside its owner and puts the
    /// view of their CurrentViewId there: the view is made from its template, and each control of
    /// the view from the template of the control's view model type (or of the nearest base type
    /// that has one). Up to ApplicationAreaViewModel.CacheSize views that were shown before are
    /// kept built (hidden). Dispose releases and disposes all views it built. The help provider
    /// needs no wiring here: the action area's Help button reaches it through the root view model.
    /// </summary>
    public class UiManager : IDisposable
    {
        private readonly LogService _logService;
        private readonly string _applicationPath;
        private readonly Dictionary<Type, IControlTemplate> _controlTemplates = new Dictionary<Type, IControlTemplate>();
        private readonly Dictionary<Type, IViewTemplate> _viewTemplates = new Dictionary<Type, IViewTemplate>();
        private readonly Dictionary<Control, IControlTemplate> _controls = new Dictionary<Control, IControlTemplate>();
        private readonly Dictionary<Control, IViewTemplate> _views = new Dictionary<Control, IViewTemplate>();
        private readonly Dictionary<ApplicationAreaControl, AreaState> _areas = new Dictionary<ApplicationAreaControl, AreaState>();
        private bool _disposed;

        public UiManager(Control owner, OnlineHelpProviderViewModel helpProvider, LogService logService, string applicationPath)
        {
            _logService = logService;
            _applicationPath = applicationPath;
            foreach (ApplicationAreaControl area in FindAreas(owner))
            {
                area.Manager = this;
                _areas[area] = new AreaState();
            }
        }

        public void RegisterControlTemplate<TViewModel, TControl>(WinFormsControlTemplate<TViewModel, TControl> template)
            where TViewModel : ControlViewModel
            where TControl : Control, new()
        {
            _controlTemplates[typeof(TViewModel)] = template;
        }

        public void RegisterApplicationViewTemplate<TViewModel, TView>(WinFormsApplicationViewTemplate<TViewModel, TView> template)
            where TViewModel : ApplicationViewBaseViewModel
            where TView : Control, new()
        {
            _viewTemplates[typeof(TViewModel)] = template;
        }

        private static IEnumerable<ApplicationAreaControl> FindAreas(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                ApplicationAreaControl area = child as ApplicationAreaControl;
                if (area != null)
                {
                    yield return area;
                }
                foreach (ApplicationAreaControl inner in FindAreas(child))
                {
                    yield return inner;
                }
            }
        }

        private static T FindTemplate<T>(Dictionary<Type, T> templates, Type viewModelType) where T : class
        {
            for (Type type = viewModelType; type != null; type = type.BaseType)
            {
                T template;
                if (templates.TryGetValue(type, out template))
                {
                    return template;
                }
            }
            return null;
        }

        private void LogMissingTemplate(string kind, Type viewModelType)
        {
            if (_logService != null)
            {
                _logService.LogMessage(LogLevel.Warning, "UiManager", "No " + kind + " template for " + viewModelType.FullName + "; it is not shown.");
            }
        }

        /// <summary>Makes the control for a control view model (not yet attached), or null.</summary>
        internal Control CreateControl(ControlViewModel viewModel)
        {
            IControlTemplate template = FindTemplate(_controlTemplates, viewModel.GetType());
            if (template == null)
            {
                LogMissingTemplate("control", viewModel.GetType());
                return null;
            }
            Control control = template.CreateControl();
            FdtImageControl image = control as FdtImageControl;
            if (image != null)
            {
                image.BasePath = _applicationPath;
            }
            _controls[control] = template;
            return control;
        }

        internal void AttachControl(Control control, ControlViewModel viewModel)
        {
            IControlTemplate template;
            if (_controls.TryGetValue(control, out template))
            {
                template.Attach(control, viewModel);
            }
        }

        internal void ReleaseControl(Control control)
        {
            IControlTemplate template;
            if (_controls.TryGetValue(control, out template))
            {
                _controls.Remove(control);
                template.Release(control);
            }
        }

        /// <summary>
        /// Makes the view for a view model, fills the host with it and attaches the view model;
        /// null when there is no template.
        /// </summary>
        internal Control BuildView(ApplicationViewBaseViewModel viewModel, Control host)
        {
            IViewTemplate template = FindTemplate(_viewTemplates, viewModel.GetType());
            if (template == null)
            {
                LogMissingTemplate("view", viewModel.GetType());
                return null;
            }
            Control view = template.CreateView();
            GenericApplicationView generic = view as GenericApplicationView;
            if (generic != null)
            {
                generic.Manager = this;
            }
            GenericTabbedApplicationView tabbed = view as GenericTabbedApplicationView;
            if (tabbed != null)
            {
                tabbed.Manager = this;
            }
            _views[view] = template;
            view.Dock = DockStyle.Fill;
            host.Controls.Add(view);
            template.Attach(view, viewModel);
            return view;
        }

        /// <summary>Releases a view built by BuildView, takes it out of its host and disposes it.</summary>
        internal void DiscardView(Control view)
        {
            IViewTemplate template;
            if (_views.TryGetValue(view, out template))
            {
                _views.Remove(view);
                template.Release(view);
            }
            if (view.Parent != null)
            {
                view.Parent.Controls.Remove(view);
            }
            view.Dispose();
        }

        /// <summary>Shows the view of the area's CurrentViewId (nothing when there is none).</summary>
        internal void ShowCurrentView(ApplicationAreaControl area)
        {
            AreaState state;
            if (_disposed || !_areas.TryGetValue(area, out state))
            {
                return;
            }
            ApplicationAreaViewModel areaViewModel = area.ViewModel;
            ApplicationViewBaseViewModel viewModel = areaViewModel != null ? areaViewModel.CurrentView : null;
            if (viewModel != state.CurrentViewModel)
            {
                if (state.CurrentView != null)
                {
                    state.CurrentView.Visible = false;
                    state.Cache.Insert(0, new KeyValuePair<ApplicationViewBaseViewModel, Control>(state.CurrentViewModel, state.CurrentView));
                }
                state.CurrentView = null;
                state.CurrentViewModel = viewModel;
                if (viewModel != null)
                {
                    int cached = state.Cache.FindIndex(p => p.Key == viewModel);
                    if (cached >= 0)
                    {
                        state.CurrentView = state.Cache[cached].Value;
                        state.Cache.RemoveAt(cached);
                        state.CurrentView.Visible = true;
                        state.CurrentView.BringToFront();
                    }
                    else
                    {
                        state.CurrentView = BuildView(viewModel, area);
                    }
                }
                int cacheSize = areaViewModel != null ? Math.Max(0, areaViewModel.CacheSize) : 0;
                while (state.Cache.Count > cacheSize)
                {
                    Control old = state.Cache[state.Cache.Count - 1].Value;
                    state.Cache.RemoveAt(state.Cache.Count - 1);
                    DiscardView(old);
                }
            }
            GenericTabbedApplicationView tabbedView = state.CurrentView as GenericTabbedApplicationView;
            if (tabbedView != null && areaViewModel != null)
            {
                tabbedView.SelectView(areaViewModel.CurrentViewId);
            }
        }

        /// <summary>Discards every view the area shows or keeps.</summary>
        internal void ClearArea(ApplicationAreaControl area)
        {
            AreaState state;
            if (!_areas.TryGetValue(area, out state))
            {
                return;
            }
            List<Control> views = state.Cache.Select(p => p.Value).ToList();
            if (state.CurrentView != null)
            {
                views.Insert(0, state.CurrentView);
            }
            state.Cache.Clear();
            state.CurrentView = null;
            state.CurrentViewModel = null;
            foreach (Control view in views)
            {
                DiscardView(view);
            }
        }

        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }
            foreach (ApplicationAreaControl area in _areas.Keys.ToList())
            {
                ClearArea(area);
                area.Manager = null;
            }
            _areas.Clear();
            _disposed = true;
        }

        private class AreaState
        {
            public readonly List<KeyValuePair<ApplicationViewBaseViewModel, Control>> Cache = new List<KeyValuePair<ApplicationViewBaseViewModel, Control>>();
            public ApplicationViewBaseViewModel CurrentViewModel;
            public Control CurrentView;
        }
    }

    internal interface IControlTemplate
    {
        Control CreateControl();

        void Attach(Control control, ControlViewModel viewModel);

        void Release(Control control);
    }

    internal interface IViewTemplate
    {
        Control CreateView();

        void Attach(Control view, ApplicationViewBaseViewModel viewModel);

        void Release(Control view);
    }

    /// <summary>
    /// Makes a TControl for a TViewModel and attaches the view model through
    /// IDtmUiArea&lt;TViewModel&gt;.
    /// </summary>
    public class WinFormsControlTemplate<TViewModel, TControl> : IControlTemplate
        where TViewModel : ControlViewModel
        where TControl : Control, new()
    {
        public WinFormsControlTemplate()
        {
        }

        Control IControlTemplate.CreateControl()
        {
            return new TControl();
        }

        void IControlTemplate.Attach(Control control, ControlViewModel viewModel)
        {
            IDtmUiArea<TViewModel> area = control as IDtmUiArea<TViewModel>;
            if (area == null)
            {
                throw new InvalidOperationException(typeof(TControl).FullName + " does not show " + typeof(TViewModel).FullName + ".");
            }
            area.AttachViewModelElement((TViewModel)viewModel);
        }

        void IControlTemplate.Release(Control control)
        {
            IDtmUiArea area = control as IDtmUiArea;
            if (area != null)
            {
                area.ReleaseViewModelElement();
            }
        }
    }

    /// <summary>
    /// Makes a TView for a TViewModel and attaches the view model through
    /// IDtmUiArea&lt;TViewModel&gt;.
    /// </summary>
    public class WinFormsApplicationViewTemplate<TViewModel, TView> : IViewTemplate
        where TViewModel : ApplicationViewBaseViewModel
        where TView : Control, new()
    {
        public WinFormsApplicationViewTemplate()
        {
        }

        Control IViewTemplate.CreateView()
        {
            return new TView();
        }

        void IViewTemplate.Attach(Control view, ApplicationViewBaseViewModel viewModel)
        {
            IDtmUiArea<TViewModel> area = view as IDtmUiArea<TViewModel>;
            if (area == null)
            {
                throw new InvalidOperationException(typeof(TView).FullName + " does not show " + typeof(TViewModel).FullName + ".");
            }
            area.AttachViewModelElement((TViewModel)viewModel);
        }

        void IViewTemplate.Release(Control view)
        {
            IDtmUiArea area = view as IDtmUiArea;
            if (area != null)
            {
                area.ReleaseViewModelElement();
            }
        }
    }
}
