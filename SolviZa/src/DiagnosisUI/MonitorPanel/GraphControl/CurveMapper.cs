/*
 * Turns a curve's layout description into a CurveViewModel, then keeps that model current from
 * incoming control data. CreateViewModel runs on the layout alone and takes the initial visibility
 * from it. MapControlData runs for each data item: it parses the point value, copies unit and
 * label when they are present, and reads a show flag from the extra XML attributes.
 */
using System.Linq;
using SolviZa.DtmIntegration;
using SolviZa.DtmIntegration.Mapping;
using SolviZa.DtmIntegration.XmlEntities;

namespace SolviZa.DiagnosisUI.MonitorPanel.GraphControl
{
    class CurveMapper : ViewModelControlMapper<CurveInfo, ControlDataInfo, CurveViewModel>
    {
        public override CurveViewModel CreateViewModel(CurveInfo layoutInfo)
        {
            var viewModel = new CurveViewModel();
            
            MapLayoutAttributes(viewModel, layoutInfo);
            viewModel.Show = layoutInfo.Show;
            return viewModel; 
        }

        public override void MapControlData(ControlDataInfo controlDataInfo, CurveViewModel controlViewModel)
        {
            double value;
            
            // The value is parsed with invariant culture, so "1.5" reads as 1.5 whatever the UI
            // locale. NumberStyles.Any also accepts signs, exponents and thousands separators.
            if (double.TryParse(controlDataInfo.Value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out value))
            {
                controlViewModel.PointValue = value;
            }
            else
            {
                // An unparsable value becomes NaN rather than leaving the previous point in place.
                controlViewModel.PointValue = double.NaN;
            }

            // A null unit or label leaves the current one in place, so data that omits them does
            // not clear them.
            if (controlDataInfo.Unit != null)
            {
                controlViewModel.Unit = controlDataInfo.Unit;
            }

            if (controlDataInfo.Label != null)
            {
                controlViewModel.Label = controlDataInfo.Label;
            }

            if (controlDataInfo.XAttributes != null)
            {
                foreach (System.Xml.XmlAttribute attr in controlDataInfo.XAttributes)
                {
                    if (attr.Name == "show" )
                    {
                        // Only "0", "False" or "false" hide the curve; any other value, such as
                        // "FALSE" or "no", shows it.
                        if (attr.Value == "0" || attr.Value == "False" || attr.Value == "false")
                        {
                            controlViewModel.Show = false;
                        }
                        else
                        {
                            controlViewModel.Show = true;
                        }
                    }
                }
            }
        }
    }
}
