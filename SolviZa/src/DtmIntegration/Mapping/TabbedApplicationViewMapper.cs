/*
 * Builds a tabbed application view by creating one child view model per nested view, each through
 * the mapper registered for that view's runtime type, and passes the same application area to
 * every child.
 */
using System.Collections.Generic;
using SolviZa.DtmIntegration.XmlEntities;
using SydaRio.DtmManager.DtmUi.ViewModel;

namespace SolviZa.DtmIntegration.Mapping
{
  class TabbedApplicationViewMapper : ApplicationViewDataMapper<TabbedViewInfo, GenericTabbedApplicationViewViewModel>
  {
    public TabbedApplicationViewMapper(ViewModelMapper viewModelMapper)
      : base(viewModelMapper)
    {
    }

        public override GenericTabbedApplicationViewViewModel CreateViewModel(TabbedViewInfo layoutInfo, ApplicationAreaInfo applicationAreaInfo)
        {

            var result = new GenericTabbedApplicationViewViewModel()
            {
                ApplicationViewId = layoutInfo.ViewId,

            };

            var applicationViews = new List<ApplicationViewBaseViewModel>();

            foreach (var tabbedView in layoutInfo.TabbedViews)
            {
                var mapper = ViewModelMapper.ApplicationViewMappers.GetByLayoutType(tabbedView.GetType());
                // Nested views with no registered mapper are skipped without error, so the tab
                // list can be shorter than TabbedViews; the order of the rest is kept.
                if (mapper != null)
                {
                    var applicationViewModel = mapper.CreateViewModel(tabbedView, applicationAreaInfo);
                    applicationViews.Add(applicationViewModel);
                }
            }

            result.SetApplicationViews(applicationViews);

            return result;
        }
    }
}
