/*
 * Registry that maps each view layout type to the mapper that builds its view model, keyed on the
 * exact layout type.
 */
namespace SolviZa.DtmIntegration.Mapping
{
    using System;
    using System.Collections.Generic;

    using SolviZa.DtmIntegration.XmlEntities;

    using SydaRio.DtmManager.DtmUi.ViewModel;

    internal class ApplicationViewMappersLookup
    {
        private readonly Dictionary<Type, IApplicationViewDataMapper> _mappers;

        public ApplicationViewMappersLookup()
        {
            this._mappers = [];
        }

        public void AddApplicationViewMapper<TLayoutInfo, TViewModel>(ApplicationViewDataMapper<TLayoutInfo, TViewModel> mapper)
            where TLayoutInfo : ViewLayoutInfo
            where TViewModel : ApplicationViewBaseViewModel
        {
            // Dictionary.Add throws ArgumentException if a mapper for the same layout type is
            // already registered.
            this._mappers.Add(typeof(TLayoutInfo), mapper);
        }

        public IApplicationViewDataMapper? GetByLayoutType(Type layoutType)
        {
            // An unknown type yields null instead of throwing.
            if (this._mappers.ContainsKey(layoutType))
            {
                return this._mappers[layoutType];
            }
            return null;
        }
    }
}
