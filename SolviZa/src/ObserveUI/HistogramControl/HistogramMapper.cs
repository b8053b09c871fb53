/*
 * Maps histogram layout and control data onto a HistogramViewModel, reusing the generic graph
 * mapping and adding the y-axis range and unit from layout.
 */
using System.Globalization;
using SolviZa.ObserveUI.GenericGraphControl;
using SolviZa.DtmIntegration.XmlEntities;

namespace SolviZa.ObserveUI.HistogramControl
{
    internal class HistogramMapper : GenericGraphMapper<HistogramInfo, ControlDataInfo, HistogramViewModel>
    {
        /// <summary>
        /// Constructs the HistogramViewModel itself so its derived properties exist, then runs the
        /// overridden layout mapping below.
        /// </summary>
        public override HistogramViewModel CreateViewModel(HistogramInfo layoutInfo)
        {
            HistogramViewModel viewModel = new HistogramViewModel();
            MapLayoutAttributes(viewModel, layoutInfo);
            return viewModel;
        }

        /// <summary>
        /// Control data handling is the same as in the generic graph mapper.
        /// </summary>
        public override void MapControlData(ControlDataInfo controlDataInfo, HistogramViewModel controlViewModel)
        {
            base.MapControlData(controlDataInfo, controlViewModel);
        }

        protected override void MapLayoutAttributes(HistogramViewModel viewModel, HistogramInfo layoutInfo)
        {
            base.MapLayoutAttributes(viewModel, layoutInfo);
            float temp = 0;

            // A missing or unparsable bound keeps the view model's default, 100 for YMax and 0 for
            // YMin; NumberStyles.Any accepts input such as "1,000.5", giving 1000.5.
            if (float.TryParse(layoutInfo.YMax, NumberStyles.Any, CultureInfo.InvariantCulture, out temp))
            {
                viewModel.YMax = temp;
            }

            if (float.TryParse(layoutInfo.YMin, NumberStyles.Any, CultureInfo.InvariantCulture, out temp))
            {
                viewModel.YMin = temp;
            }

            // Copied without checking, so an absent yUnit attribute sets YUnit to null.
            viewModel.YUnit = layoutInfo.YUnit;
        }
    }
}
