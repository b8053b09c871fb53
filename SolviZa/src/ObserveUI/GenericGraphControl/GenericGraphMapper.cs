/*
 * Turns generic graph XML into a GenericGraphViewModel in two stages. CreateViewModel builds the
 * view model and runs MapLayoutAttributes once on the static layout attributes. MapControlData
 * then applies runtime control data, whose named XAttributes can override values taken from
 * layout, such as XLabel, XMax and ImageFileName. Series data is built only when a "yValues"
 * attribute is present; otherwise the base mapping runs, but only for controls without destination
 * controls.
 */
using System.Globalization;
using System.Collections.Generic;
using SolviZa.DtmIntegration.Mapping;
using SolviZa.DtmIntegration.XmlEntities;
using SolviZa.Common;

namespace SolviZa.ObserveUI.GenericGraphControl
{
    internal class GenericGraphMapper<TLayoutInfo, TControlInfo, TViewModel> : ViewModelControlMapper<TLayoutInfo, TControlInfo, TViewModel> 
        where TLayoutInfo : GenericGraphInfo
        where TControlInfo : ControlDataInfo
        where TViewModel : GenericGraphViewModel
    {
        /// <summary>
        /// Builds the base view model type and maps layout onto it; subclasses with a derived view
        /// model type, such as HistogramMapper, override this to construct their own type.
        /// </summary>
        public override TViewModel CreateViewModel(TLayoutInfo layoutInfo)
        {
            GenericGraphViewModel viewModel = new GenericGraphViewModel();
            MapLayoutAttributes(viewModel as TViewModel, layoutInfo);
            return viewModel as TViewModel;
        }

        public override void MapControlData(TControlInfo controlDataInfo, TViewModel controlViewModel)
        {
            // The presence of "yValues" alone selects the series branch; "xValues" is then read
            // from the same attribute array.
            if (controlDataInfo.XAttributes != null && System.Array.Exists(controlDataInfo.XAttributes, attr => attr.Name.Equals("yValues")))
            {
                string xValuesString = System.Array.Find(controlDataInfo.XAttributes, attr => attr.Name.Equals("xValues")).Value;
                string yValuesString = System.Array.Find(controlDataInfo.XAttributes, attr => attr.Name.Equals("yValues")).Value;

                // A FormatException raised inside this block is caught, so assignments made before
                // it remain and the method goes on to the image attributes below.
                try
                {
                    // Values are ';'-separated, so "1;2;3" gives three points; an empty string
                    // yields an empty list instead of being passed to the parser.
                    List<float> xValues = xValuesString.Length > 0 ? Conversion.DelimitedStringToFloatList(xValuesString, ";") : new List<float>();
                    List<float> yValues = yValuesString.Length > 0 ? Conversion.DelimitedStringToFloatList(yValuesString, ";") : new List<float>();
                    string sLabel = controlDataInfo.Label;

                    // An "sLabel" attribute replaces the control's own Label as the series label.
                    if (System.Array.Exists(controlDataInfo.XAttributes, attr => attr.Name.Equals("sLabel")))
                    {
                        sLabel = System.Array.Find(controlDataInfo.XAttributes, attr => attr.Name.Equals("sLabel")).Value;
                    }

                    // A new series object replaces the previous one on each call rather than
                    // appending points; units default to an empty string when their attribute is
                    // absent.
                    controlViewModel.GraphSeries = new GenericGraphSeries
                    {
                        Tag = controlDataInfo.Tag,
                        Label = sLabel,
                        XValues = new System.Collections.ArrayList(xValues),
                        YValues = yValues,
                        XUnit = System.Array.Exists(controlDataInfo.XAttributes, attr => attr.Name.Equals("xUnit")) ? System.Array.Find(controlDataInfo.XAttributes, attr => attr.Name.Equals("xUnit")).Value : "",
                        YUnit = System.Array.Exists(controlDataInfo.XAttributes, attr => attr.Name.Equals("yUnit")) ? System.Array.Find(controlDataInfo.XAttributes, attr => attr.Name.Equals("yUnit")).Value : ""
                    };

                    // Overrides the x-axis label that was set from layout.
                    if (System.Array.Exists(controlDataInfo.XAttributes, attr => attr.Name.Equals("xLabel")))
                    {
                        string xLabel = System.Array.Find(controlDataInfo.XAttributes, attr => attr.Name.Equals("xLabel")).Value;
                        controlViewModel.XLabel = xLabel;
                    }

                    if (System.Array.Exists(controlDataInfo.XAttributes, attr => attr.Name.Equals("xMax")))
                    {
                        double temp;
                        // XMax changes only if parsing succeeds; an unparsable value leaves the
                        // earlier value in place.
                        if (Conversion.ParseFloat(System.Array.Find(controlDataInfo.XAttributes, attr => attr.Name.Equals("xMax")).Value, out temp))
                        {
                            controlViewModel.XMax = temp;
                        }
                    }
                }
                catch (System.FormatException)
                {

                }
            }
            else if (controlDataInfo.DestinationControls == null)
            {
                // Reached only when there is no "yValues" attribute and DestinationControls is
                // null; when destination controls are present, no data value is mapped here.
                base.MapControlData(controlDataInfo, controlViewModel);
            }

            if (controlDataInfo.XAttributes != null)
            {
                // Checked independently of the series branch, so image settings apply whether or
                // not series data came with this call; an empty name keeps the file name taken
                // from layout.
                if (System.Array.Exists(controlDataInfo.XAttributes, attr => attr.Name.Equals("imageFileName")))
                {
                    string fileName = System.Array.Find(controlDataInfo.XAttributes, attr => attr.Name.Equals("imageFileName")).Value;
                    if (fileName.Length > 0)
                    {
                        controlViewModel.ImageFileName = fileName;
                    }
                }
            }

            if (controlDataInfo.ImagePath != null)
            {
                controlViewModel.ImagePath = controlDataInfo.ImagePath;
            }

            // Only the exact value "SaveImage" sets the flag, and this method never sets it back
            // to false.
            if ("SaveImage".Equals(controlDataInfo.Value))
            {
                controlViewModel.SaveImage = true;
            }

        }
        /// <summary>
        /// Base attributes are mapped first, then each graph attribute; a numeric or boolean
        /// attribute that is missing or fails to parse leaves the view model's current value
        /// unchanged.
        /// </summary>
        protected override void MapLayoutAttributes(TViewModel viewModel, TLayoutInfo layoutInfo)
        {
            base.MapLayoutAttributes(viewModel, layoutInfo);
            int temp = 0;

            // NumberStyles.Any with the invariant culture accepts forms such as " 300 " or "1,200"
            // (giving 1200), but a fractional width such as "300.5" fails and is skipped.
            if (int.TryParse(layoutInfo.Width, NumberStyles.Any, CultureInfo.InvariantCulture, out temp))
            {
                viewModel.Width = temp;
            }

            if (int.TryParse(layoutInfo.Height, NumberStyles.Any, CultureInfo.InvariantCulture, out temp))
            {
                viewModel.Height = temp;
            }

            bool temp1;
            // bool.TryParse accepts "true" or "false" in any letter case; other text, such as "1",
            // leaves Anchor unchanged.
            if (bool.TryParse(layoutInfo.Anchor, out temp1))
            {
                viewModel.Anchor = temp1;
            }

            // Unlike the parsed attributes, these two are copied as they are, so a missing
            // attribute sets them to null.
            viewModel.XLabel = layoutInfo.XLabel;
            viewModel.XColumns = layoutInfo.XColumns;

            double temp2;
            if (Conversion.ParseFloat(layoutInfo.ExtendedZoomYMax, out temp2))
            {
                viewModel.ExtendedZoomYMax = temp2;
            }

            // A null file name is skipped, so any existing value is kept.
            if (layoutInfo.ImageFileName != null)
            {
                viewModel.ImageFileName = layoutInfo.ImageFileName;
            }
        }
    }
}
