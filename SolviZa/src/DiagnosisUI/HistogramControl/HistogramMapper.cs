/*
 * Specialises the generic graph mapper for histograms. It creates a HistogramViewModel and adds
 * the y-axis range and unit after the generic layout mapping. Control data mapping is left
 * entirely to the base class.
 */
using System.Globalization;
using SolviZa.DiagnosisUI.GenericGraphControl;
using SolviZa.DtmIntegration.XmlEntities;

namespace SolviZa.DiagnosisUI.HistogramControl
{
    class HistogramMapper : GenericGraphMapper<HistogramInfo, ControlDataInfo, HistogramViewModel>
    {
        /// <summary>
        /// This override is needed so that the view model passed to MapLayoutAttributes is a real
        /// HistogramViewModel.
        /// </summary>
        public override HistogramViewModel CreateViewModel(HistogramInfo layoutInfo)
        {
            HistogramViewModel viewModel = new HistogramViewModel();
            MapLayoutAttributes(viewModel, layoutInfo);
            return viewModel;
        }

        public override void MapControlData(ControlDataInfo controlDataInfo, HistogramViewModel controlViewModel)
        {
            base.MapControlData(controlDataInfo, controlViewModel);
        }

        protected override void MapLayoutAttributes(HistogramViewModel viewModel, HistogramInfo layoutInfo)
        {
            base.MapLayoutAttributes(viewModel, layoutInfo);
            float f;
            // The values are parsed with invariant culture, so "12.5" is read with a dot on every
            // locale. Unparseable bounds keep the view model defaults of 100 and 0.
            if (float.TryParse(layoutInfo.YMax, NumberStyles.Any, CultureInfo.InvariantCulture, out f))
            {
                viewModel.YMax = f;
            }
            if (float.TryParse(layoutInfo.YMin, NumberStyles.Any, CultureInfo.InvariantCulture, out f))
            {
                viewModel.YMin = f;
            }
            // YUnit is copied even when it is null.
            viewModel.YUnit = layoutInfo.YUnit;            
        }
    }
}
