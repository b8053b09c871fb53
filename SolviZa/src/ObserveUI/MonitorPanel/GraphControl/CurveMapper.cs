/*
 * Turns curve layout entries and live control data into CurveViewModel objects for the monitor
 * graph. CreateViewModel runs once per curve, copying the common layout attributes plus the name
 * key and initial visibility. MapControlData runs for each data update and overwrites the plotted
 * value, and also the unit, label, name key and visibility when the data supplies them.
 */
using System;


using SolviZa.DtmIntegration;
using SolviZa.DtmIntegration.Mapping;
using SolviZa.DtmIntegration.XmlEntities;

namespace SolviZa.ObserveUI.MonitorPanel.GraphControl
{
    class CurveMapper : ViewModelControlMapper<CurveInfo, ControlDataInfo, CurveViewModel>
    {
        #region Implementation of abstract ViewModelControlMapper<...>
        
        public override CurveViewModel CreateViewModel(CurveInfo layoutInfo)
        {
            CurveViewModel viewModel = new CurveViewModel();

            MapLayoutAttributes(viewModel, layoutInfo);
            viewModel.NameKey = layoutInfo.NameKey;
            viewModel.Show = layoutInfo.Show;

            return viewModel;
        }

        public override void MapControlData(ControlDataInfo controlDataInfo, CurveViewModel controlViewModel)
        {
            Double d;
            // NumberStyles.Any with the invariant culture accepts signs, exponents and comma group
            // separators, so "1,234.5" becomes 1234.5. Any text that does not parse, including an
            // empty value, plots as NaN instead of keeping the previous point.
            if (Double.TryParse(controlDataInfo.Value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out d)) {
                controlViewModel.PointValue = d;
            } else {
                controlViewModel.PointValue = Double.NaN;
            }
            // A null unit or label leaves the value from an earlier update in place.
            if (controlDataInfo.Unit != null) {
                controlViewModel.Unit = controlDataInfo.Unit;
            }
            if (controlDataInfo.Label != null) {
                controlViewModel.Label = controlDataInfo.Label;
            }

            foreach (var attribute in controlDataInfo.XAttributes) {
                if (attribute.Name == "nameKey") {
                    controlViewModel.NameKey = attribute.Value;
                } else if (attribute.Name == "show") {
                    // Only "0", "False" or "false" hide the curve; any other text, such as "no" or
                    // "", shows it. When the attribute repeats, the last one wins.
                    if ((attribute.Value == "0") || (attribute.Value == "False") || (attribute.Value == "false")) {
                        controlViewModel.Show = false;
                    } else {
                        controlViewModel.Show = true;
                    }
                }
            }
        }

        #endregion
    }
}
