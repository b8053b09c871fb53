/*
 * Turns trend layout info and incoming control data into a TrendViewModel. Creation copies the
 * generic layout attributes, then parses yMax and yMin with invariant culture and copies the unit.
 * Each control data item is checked by tag suffix if its tag starts with the view model's tag and
 * its value is non-empty. High-limit and reference values are parsed onto the view model, and
 * other items get generated x-axis labels when their xValues attribute is empty. Every accepted
 * item is then handed to the base mapper.
 */
using System;
using System.Globalization;
using System.Linq;
using SolviZa.Common;
using SolviZa.DtmIntegration.XmlEntities;
using SolviZa.ObserveUI.GenericGraphControl;

namespace SolviZa.ObserveUI.TrendControl
{
    class TrendMapper : GenericGraphMapper<TrendInfo, ControlDataInfo, TrendViewModel>
    {
        public override TrendViewModel CreateViewModel(TrendInfo layoutInfo)
        {
            TrendViewModel result = new TrendViewModel();
            MapLayoutAttributes(result, layoutInfo);

            return result;
        }

        public override void MapControlData(ControlDataInfo controlDataInfo, TrendViewModel controlViewModel)
        {
            // Items for other controls, or with an empty value, are dropped without reaching the
            // base mapper; Tag and Value must be non-null here.
            if (controlDataInfo.Tag.StartsWith(controlViewModel.Tag) 
                && controlDataInfo.Value.Length > 0)
            {
                double parsedNumber;

                if (controlDataInfo.Tag.EndsWith(TrendViewModel.PropertyNames.HighLimit))
                {
                    // An unparsable value leaves the previous HighLimit in place, while the
                    // enabled flag is still applied whenever EnabledSpecified is set.
                    if (Conversion.ParseFloat(controlDataInfo.Value, out parsedNumber))
                    {
                        controlViewModel.HighLimit = parsedNumber;
                    }
                    if (controlDataInfo.EnabledSpecified)
                    {
                        controlViewModel.HighLimitEnabled = controlDataInfo.Enabled;
                    }
                }          
                // Any tag not ending in Ref, including a HighLimit tag, continues into the x-value
                // branch below.
                if (controlDataInfo.Tag.EndsWith(TrendViewModel.PropertyNames.Ref))
                {
                    if (Conversion.ParseFloat(controlDataInfo.Value, out parsedNumber))
                    {
                        controlViewModel.Ref = parsedNumber;
                    }
                }                
                else
                {
                    if (controlDataInfo.XAttributes != null)
                    {
                        // Create x value data
                        if (Array.Exists(controlDataInfo.XAttributes, attr => attr.Name.Equals("xValues")))
                        {
                            string xValues = Array.Find(controlDataInfo.XAttributes, attr => attr.Name.Equals("xValues")).Value;
                            // Generated labels are filled in only when the xValues attribute
                            // exists but is empty; a supplied list is kept as is.
                            if (xValues.Length == 0)
                            {
                                // The Hours test stands apart from the else-if chain that follows;
                                // a tag matching none of the four suffixes keeps an empty list.
                                if (controlDataInfo.Tag.EndsWith("Hours"))
                                {
                                    xValues = CreateTrendXData(75, 98);
                                }
                                if (controlDataInfo.Tag.EndsWith("Days"))
                                {
                                    xValues = CreateTrendXData(44, 73);
                                }
                                else if (controlDataInfo.Tag.EndsWith("Months"))
                                {
                                    xValues = CreateTrendXData(31, 42);
                                }
                                else if (controlDataInfo.Tag.EndsWith("Years"))
                                {
                                    xValues = CreateTrendXData(0, 29);
                                }
                                
                                // The attribute object itself is updated, so the base mapper sees
                                // the generated labels; the trailing separator left by
                                // CreateTrendXData is trimmed off here.
                                Array.Find(controlDataInfo.XAttributes, attr => attr.Name.Equals("xValues")).Value =
                                    xValues.TrimEnd(";".ToCharArray());
                            }                           
                        }
                    }
                }

                base.MapControlData(controlDataInfo, controlViewModel);
            }
        }

        protected override void MapLayoutAttributes(TrendViewModel viewModel, TrendInfo layoutInfo)
        {
            base.MapLayoutAttributes(viewModel, layoutInfo);

            Double d;
            // NumberStyles.Any with invariant culture reads '12.5' as 12.5 and treats a comma as a
            // group separator, so '12,5' reads as 125. A null or unparsable string leaves the view
            // model's default, which is NaN for YMax and 0 for YMin.
            if (Double.TryParse(layoutInfo.YMax, 
                                NumberStyles.Any, 
                                CultureInfo.InvariantCulture,
                                out d))
            {
                viewModel.YMax = d;
            }

            if (Double.TryParse(layoutInfo.YMin, 
                                NumberStyles.Any,
                                CultureInfo.InvariantCulture,
                                out d))
            {
                viewModel.YMin = d;
            }

            viewModel.YUnit = layoutInfo.YUnit;
        }

        /// <summary>
        /// Builds a descending, semicolon-terminated label list from newest down to oldest
        /// inclusive: CreateTrendXData(0, 2) gives '2;1;0;', so the caller must trim the final
        /// semicolon.
        /// </summary>
        private String CreateTrendXData(int oldest, int newest)
        {
            String xValues = "";

            for (int i = newest; i >= oldest; i--)
            {
                xValues += i.ToString() + ";";
            }

            return xValues;
        }
    }
}
