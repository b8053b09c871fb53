/*
 * Builds graph view models from layout XML and then fills them from incoming control data.
 * CreateViewModel applies the typed layout attributes once. MapControlData is called for each data
 * update: it maps base control data only when the tags match, builds a GenericGraphSeries from the
 * XML attributes in MapGraphData, and then applies image settings. Several values have two
 * sources: a layout or primary field is used first, and the named XML attribute is used otherwise.
 * The Extract methods are virtual, so subclasses can change how values and units are read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Windows.Forms.DataVisualization.Charting;
using SolviZa.Common;
using SolviZa.DtmIntegration.Mapping;
using SolviZa.DtmIntegration.XmlEntities;
using SolviZa.DiagnosisUI.TrendGraphControl;

namespace SolviZa.DiagnosisUI.GenericGraphControl
{
    /// <summary>
    /// TLayoutInfo, TControlInfo and TViewModel are kept generic so that histogram and other graph
    /// types can reuse this mapping with their own layout and view model subclasses.
    /// </summary>
    class GenericGraphMapper<TLayoutInfo,TControlInfo,TViewModel> : ViewModelControlMapper<TLayoutInfo, TControlInfo, TViewModel>
        where TControlInfo : ControlDataInfo
        where TLayoutInfo : GenericGraphInfo
        where TViewModel : GenericGraphViewModel
    {
        

        public override TViewModel CreateViewModel(TLayoutInfo layoutInfo)
        {
            // The instance created here is always a GenericGraphViewModel. HistogramMapper
            // overrides this method to create its own view model type before mapping the layout.
            GenericGraphViewModel viewModel = new GenericGraphViewModel();
            MapLayoutAttributes(viewModel as TViewModel, layoutInfo);
            return viewModel as TViewModel;
        }

        /// <summary>
        /// Extract an ArrayList of x values for a graph from the ControlDataInfo
        /// </summary>
        public virtual ArrayList ExtractXValues(TControlInfo controlDataInfo, TViewModel controlViewModel)
        {
            GenericGraphViewModel viewModel = controlViewModel as GenericGraphViewModel;
            string delimitedFloatString = "";
            // Layout-defined columns take precedence over any xValues attribute in the data. An
            // empty XColumns string counts as absent.
            if (viewModel != null && viewModel.XColumns != null && viewModel.XColumns.Length > 0)
            {
                delimitedFloatString = viewModel.XColumns;
            }
            else
            {
                XmlAttribute xValuesXmlAttr = System.Array.Find(controlDataInfo.XAttributes,
                    (XmlAttribute attr) => attr.Name.Equals("xValues"));
                delimitedFloatString = xValuesXmlAttr == null ? "" : xValuesXmlAttr.Value;
            }

            // The values are parsed as floats where possible. If the float conversion throws
            // FormatException, each segment is kept as a string label instead, so "1;2;3" gives
            // floats 1, 2 and 3, while "Jan;Feb" gives the strings "Jan" and "Feb".
            try
            {
                return new ArrayList(Conversion.DelimitedStringToFloatList(delimitedFloatString, ";"));
            }
            catch (System.FormatException)
            {
                return new ArrayList(delimitedFloatString.Split(new[] { ";" }, System.StringSplitOptions.None).ToList());
            }
        }

        /// <summary>
        /// Extract a List of float values from the ControlDataInfo
        /// </summary>
        public virtual List<float> ExtractYValues(TControlInfo controlDataInfo, TViewModel controlViewModel)
        {
            string delimitedFloatString = "";
            // The control's Value is used before the yValues attribute. Unlike the x values, a
            // string that fails to parse is not caught here.
            if (!string.IsNullOrEmpty(controlDataInfo.Value))
            {
                delimitedFloatString = controlDataInfo.Value;
            }
            else
            {
                XmlAttribute yValuesXmlAttr = System.Array.Find(controlDataInfo.XAttributes,
                    (XmlAttribute attr) => attr.Name.Equals("yValues"));
                delimitedFloatString = yValuesXmlAttr == null ? "" : yValuesXmlAttr.Value;
            }

            return Conversion.DelimitedStringToFloatList(delimitedFloatString, ";");            
        }        

        /// <summary>
        /// Get the x unit from the ControlDataInfo
        /// </summary>
        public virtual string ExtractXUnit(TControlInfo controlDataInfo)
        {
            XmlAttribute xUnitXmlAttr = System.Array.Find(controlDataInfo.XAttributes,
                (XmlAttribute attr) => attr.Name.Equals("xUnit"));
            return xUnitXmlAttr == null ? "" : xUnitXmlAttr.Value;
        }

        /// <summary>
        /// Get the y unit from the ControlDataInfo
        /// </summary>
        public virtual string ExtractYUnit(TControlInfo controlDataInfo)
        {
            // A non-empty Unit on the control data takes precedence over the yUnit attribute.
            if (!string.IsNullOrEmpty(controlDataInfo.Unit))
            {
                return controlDataInfo.Unit;
            }

            XmlAttribute yUnitXmlAttr = System.Array.Find(controlDataInfo.XAttributes,
                                                          (XmlAttribute attr) => attr.Name.Equals("yUnit"));
            return yUnitXmlAttr == null ? "" : yUnitXmlAttr.Value;
        }

        protected virtual void MapGraphData(TControlInfo controlDataInfo, TViewModel controlViewModel)
        {
            // When the data's tag equals the view model's tag, no series is built. Graph data
            // therefore only comes from control data that carries a different tag, and
            // MapControlData handles the matching-tag case through the base mapper instead.
            if (controlDataInfo.Tag == controlViewModel.Tag) return;

            ArrayList xValues = ExtractXValues(controlDataInfo, controlViewModel);
            List<float> yValues = ExtractYValues(controlDataInfo, controlViewModel);
            string xUnit = ExtractXUnit(controlDataInfo);
            string yUnit = ExtractYUnit(controlDataInfo);
            // This is null when there is no date attribute, and the series stores that null as it
            // is.
            string date = System.Array.Find(controlDataInfo.XAttributes, (XmlAttribute attr) => attr.Name.Equals("date"))?.Value;
           

            // A new series replaces the previous one on every call, so only the latest data is
            // shown.
            controlViewModel.GraphSeries = new GenericGraphSeries
            {
                Tag = controlDataInfo.Tag,
                Label = controlDataInfo.Label,
                XValues = xValues,
                YValues = yValues,
                XUnit = xUnit,
                YUnit = yUnit,
                Date = date
            };

            var xLabel = System.Array.Find(controlDataInfo.XAttributes, (XmlAttribute attr) => attr.Name.Equals("xLabel"))?.Value;
            // An xLabel from the data overrides the layout label only when the attribute is
            // present. If it is absent, the existing label is kept.
            if (xLabel != null)
            {
                controlViewModel.XLabel = xLabel;
            }


            var xMaxString = System.Array.Find(controlDataInfo.XAttributes, (XmlAttribute attr) => attr.Name.Equals("xMax"))?.Value;
            double xMax;
            // xMax is only applied when the string parses, so an invalid value leaves the layout's
            // XMax in place.
            if (xMaxString != null && Conversion.ParseFloat(xMaxString, out xMax))
            {
                controlViewModel.XMax = xMax;
            }

        }

        public override void MapControlData(TControlInfo controlDataInfo, TViewModel controlViewModel)
        {
            // This runs before any XAttributes lookup, both in this method and in MapGraphData.
            controlDataInfo.EnsureXAttributesExist();

            if (controlDataInfo.Tag == controlViewModel.Tag)
            {
                base.MapControlData(controlDataInfo, controlViewModel);
            }

            // MapGraphData is called whatever the tag comparison above returned. It makes its own
            // tag check and returns early on a match.
            MapGraphData(controlDataInfo, controlViewModel);

            var imageFile = System.Array.Find(controlDataInfo.XAttributes,
                                                     (XmlAttribute attr) => attr.Name.Equals("imageFileName"))?.Value ?? "";
            // A missing or empty imageFileName attribute leaves the layout's file name in place.
            if (imageFile.Length > 0)
            {
                controlViewModel.ImageFileName = imageFile;
            }

            if (controlDataInfo.ImagePath != null)
            {
                controlViewModel.ImagePath = controlDataInfo.ImagePath;
            }

            // SaveImage is only ever set to true here and is never reset to false by this mapper.
            if ("SaveImage".Equals(controlDataInfo.Value))
            {
                controlViewModel.SaveImage = true;
            }
        }

        /// <summary>
        /// Each numeric or boolean attribute is applied only if it parses, so absent or invalid
        /// attributes keep the view model's defaults. Integers use invariant culture, so a width of
        /// "400" becomes 400 on any locale.
        /// </summary>
        protected override void MapLayoutAttributes(TViewModel viewModel, TLayoutInfo layoutInfo)
        {
            base.MapLayoutAttributes(viewModel, layoutInfo);

            int i;
            if (Int32.TryParse(layoutInfo.Width, NumberStyles.Any, CultureInfo.InvariantCulture, out i))
            {
                viewModel.Width = i;
            }
            if (Int32.TryParse(layoutInfo.Height, NumberStyles.Any, CultureInfo.InvariantCulture, out i))
            {
                viewModel.Height = i;
            }
            Boolean b;
            // Boolean.TryParse accepts "true" or "false" in any letter case, so a value such as
            // "yes" is ignored.
            if (Boolean.TryParse(layoutInfo.Anchor, out b))
            {
                viewModel.Anchor = b;
            }
            if (Boolean.TryParse(layoutInfo.HideLegend, out b))
            {
                viewModel.HideLegend = b;
            }
            // Unlike the parsed attributes, XLabel and XColumns are copied unconditionally,
            // including null values.
            viewModel.XLabel = layoutInfo.XLabel;
            viewModel.XColumns = layoutInfo.XColumns;
            
            double d;
            if (Conversion.ParseFloat(layoutInfo.ExtendedZoomYMax, out d))
            {
                viewModel.ExtendedZoomYMax = d;
            }

            if (Conversion.ParseFloat(layoutInfo.XMin, out d))
            {
                viewModel.XMin = d;
            }
            if (Conversion.ParseFloat(layoutInfo.XMax, out d))
            {
                viewModel.XMax = d;
            }

            if (layoutInfo.ImageFileName != null)
            {
                viewModel.ImageFileName = layoutInfo.ImageFileName;
            }

            if (!string.IsNullOrEmpty(layoutInfo.ChartType))
            {
                // The comparisons are exact and case-sensitive.
                if (layoutInfo.ChartType == "line")
                {
                    viewModel.ChartType = SeriesChartType.Line;
                }
                else if (layoutInfo.ChartType == "spline")
                {
                    viewModel.ChartType = SeriesChartType.Spline;
                }
                else if (layoutInfo.ChartType == "column")
                {
                    viewModel.ChartType = SeriesChartType.Column;
                }
            }

        }



    }
}
