/*
 * Registry of control mappers indexed two ways, by layout type and by view model type, so a mapper
 * can be found from either side of the mapping.
 */
namespace SolviZa.DtmIntegration.Mapping
{
    using System;
    using System.Collections.Generic;

    using SolviZa.DtmIntegration.XmlEntities;

    using SydaRio.DtmManager.DtmUi.ViewModel;

    internal class ControlMappersLookup
    {
        private readonly Dictionary<Type, IViewModelControlMapper> _indexedByLayoutModelType = [];
        private readonly Dictionary<Type, IViewModelControlMapper> _indexedByViewModelType = [];

        public void AddControlMapper<TLayoutInfo, TControlInfo, TViewModel>(ViewModelControlMapper<TLayoutInfo, TControlInfo, TViewModel> controlMapper)
            where TLayoutInfo : FdtControlInfo
            where TControlInfo : ControlDataInfo
            where TViewModel : ControlViewModel
        {
            // Each layout type and each view model type may be registered only once, and
            // Dictionary.Add throws ArgumentException on a repeat. A repeat found in the second
            // index comes after the first index has already gained its entry.
            this._indexedByLayoutModelType.Add(typeof(TLayoutInfo), controlMapper);
            this._indexedByViewModelType.Add(typeof(TViewModel), controlMapper);
        }

        public IViewModelControlMapper? GetByLayoutType(Type layoutType)
        {
            if (this._indexedByLayoutModelType.ContainsKey(layoutType))
            {
                return this._indexedByLayoutModelType[layoutType];
            }

            return null;
        }

        /// <summary>
        /// Matching is on the exact type, so a view model subclass does not find its base type's
        /// mapper.
        /// </summary>
        public IViewModelControlMapper? GetByViewModelType(Type viewModelType)
        {
            if (this._indexedByViewModelType.ContainsKey(viewModelType))
            {
                return this._indexedByViewModelType[viewModelType];
            }
            return null;
        }
    }
}
