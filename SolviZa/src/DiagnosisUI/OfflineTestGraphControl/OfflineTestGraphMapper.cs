using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Windows.Forms;

using SolviZa.Common;
using SolviZa.DtmIntegration;
using SolviZa.DtmIntegration.XmlEntities;
using SolviZa.DiagnosisUI.GenericGraphControl;

namespace SolviZa.DiagnosisUI.OfflineTestGraphControl
{
    /// <summary>
        /// Class used for mapping the <see cref="OfflineTestGraphInfo"/> to the <see cref="OfflineTestGraphViewModel"/>
        /// </summary>
    class OfflineTestGraphMapper : GenericGraphMapper<OfflineTestGraphInfo, ControlDataInfo, OfflineTestGraphViewModel>
    {
        private TextResources textResources;

        /// <summary>
        /// Constructor for OfflineTestGraphMapper
        /// </summary>
        /// <param name="tr">TextResources object for mapping instance's reference</param>
        public OfflineTestGraphMapper(TextResources tr)
        {
            textResources = tr;
        }

        /// <summary>
        /// Creates the ViewModel, maps values to it and returns it.
        /// </summary>
        /// <param name="layoutInfo">The DTM layout info for this control</param>
        /// <returns></returns>
        public override OfflineTestGraphViewModel CreateViewModel(OfflineTestGraphInfo layoutInfo)
        {
            // The view model is created fresh for every call, so no series from an earlier layout
            // carries over.
            OfflineTestGraphViewModel viewModel = new OfflineTestGraphViewModel();
            // MapLayoutAttributes is inherited; any series mapping happens through it, not
            // directly here.
            MapLayoutAttributes(viewModel, layoutInfo);
            return viewModel;
        }

        /// <summary>
        /// Converts the XML attribute with format as "{Label}#{Unit}#{Value}"
        /// to the <see cref="ControlDataInfo"/> object.
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        private ControlDataInfo ConvertXattributeToControlDataInfo(string source)
        {
            ControlDataInfo temp = new ControlDataInfo();
            // Split keeps empty parts, so "Flow##1;2" gives an empty unit but still three parts
            // and is accepted.
            string[] array = source.Split('#');

            // Any other part count, such as a label that itself contains '#', leaves Label, Unit
            // and Value at their defaults rather than throwing.
            if (array.Length == 3)
            {
                temp.Label = array[0];
                temp.Unit = array[1];
                temp.Value = array[2];
            }

            return temp;
        }

        /// <summary>
        /// Maps the relevant parametres. 
        /// </summary>
        /// <param name="controlDataInfo">The object containing the relevant dync data which is mapped to ViewModel.</param>
        /// <param name="controlViewModel">The ViewModel which is used to map the relevant data.</param>
        protected override void MapGraphData(ControlDataInfo controlDataInfo, OfflineTestGraphViewModel controlViewModel)
        {
            // Check if the table data is supplied as XAttribute
            if (controlDataInfo.XAttributes.Length == 0)
            {
                // Send clear signal to the ViewModel
                controlViewModel.ClearGraphs();
            }

            // Store x & y series separately as key-value pairs, e.g. "x01", "x02" AND "y01-x01", "y01-x02"
            Dictionary<string, ControlDataInfo> xSeries = new Dictionary<string, ControlDataInfo>();
            // Keys are the raw attribute names, so a later attribute with the same name overwrites
            // an earlier one.
            Dictionary<string, ControlDataInfo> ySeries = new Dictionary<string, ControlDataInfo>();

            // Traverse the XAttributes only to extract the graph series
            foreach (XmlAttribute attr in controlDataInfo.XAttributes)
            {
                // Check if the value if of format {Label}#{Unit}#{Value}
                if (attr.Value.Contains("#"))
                {
                    // The prefix test is case-sensitive, and an attribute named "x" with no suffix
                    // lands here too; it supplies the shared x-axis label below.
                    if (attr.Name.StartsWith("x"))
                    {
                        xSeries[attr.Name] = ConvertXattributeToControlDataInfo(attr.Value);
                    }
                    else if (attr.Name.StartsWith("y"))
                    {
                        // Only attributes whose value contains '#' reach this point, so a plain y
                        // attribute never becomes a series.
                        ySeries[attr.Name] = ConvertXattributeToControlDataInfo(attr.Value);
                    }
                }
            }

            // For each "ySeries" object get its corresponding "xSeries" object and save that as a ViewModel object
            foreach (KeyValuePair<string,ControlDataInfo> series in ySeries)
            {
                // The key for "ySeries" is "{Tag}-{x}", where x distinguishes which xSeries should be used for that ySeries
                string[] keyStr = series.Key.Split('-');

                // A key with no '-' or with more than one, such as "y01" or "y01-x01-b", is
                // skipped without notice.
                if (keyStr.Length == 2)
                {
                    // The tag is the y part of the key, e.g. "y01" from "y01-x01".
                    string tag = keyStr[0];
                    // The x key is the part after the dash, e.g. "x01" from "y01-x01", and must
                    // match an x attribute name exactly.
                    string xKey = keyStr[1];

                    ControlDataInfo xValue;
                    // A y series whose x series is absent is dropped, so both attributes must be
                    // present for a curve to appear.
                    if (xSeries.TryGetValue(xKey, out xValue))
                    {

                        // Get the parent x label (if any)
                        string xLabel = null;
                        // The plain "x" entry is looked up again for every y series; when it is
                        // absent the series carries a null x label.
                        if (xSeries.ContainsKey("x"))
                        {
                            xLabel = textResources.TranslateText(xSeries["x"].Label);
                        }

                        // Get the x & y value
                        List<float> xValues = Conversion.DelimitedStringToFloatList(xValue.Value, ";");
                        // Both lists come from ';'-separated values; nothing here checks that the
                        // x and y counts match.
                        List<float> yValues = Conversion.DelimitedStringToFloatList(series.Value.Value, ";");

                        // Save the Series Data in the ViewModel
                        controlViewModel.GraphSeries = new GenericGraphSeries()
                        {
                            Tag = tag,
                            Label = textResources.TranslateText(series.Value.Label),
                            XValues = new System.Collections.ArrayList(xValues),
                            YValues = yValues,
                            XUnit = xValue.Unit,
                            YUnit = series.Value.Unit,
                            XLabel = xLabel
                        };
                    }
                }
            }
        }
    }
}
