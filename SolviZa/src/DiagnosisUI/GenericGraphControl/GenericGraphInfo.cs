/*
 * XML-serializable layout description of a generic graph control. Every attribute is held as a raw
 * string, and GenericGraphMapper.MapLayoutAttributes parses it into typed view model values,
 * skipping any value that fails to parse.
 */
using System.Xml.Serialization;
using SolviZa.DtmIntegration.XmlEntities;

namespace SolviZa.DiagnosisUI.GenericGraphControl
{
    public class GenericGraphInfo : FdtControlInfo
    {
        [XmlAttribute(AttributeName = "width")]
        public string Width { get; set; }

        [XmlAttribute(AttributeName = "height")]
        public string Height { get; set; }

        [XmlAttribute(AttributeName = "anchor")]
        public string Anchor { get; set; }
        
        [XmlAttribute(AttributeName = "xLabel")]
        public string XLabel { get; set; }

        /// <summary>
        /// Semicolon-separated column labels. When these are set, the mapper uses them as the x
        /// values instead of the data's xValues attribute.
        /// </summary>
        [XmlAttribute(AttributeName = "xColumns")]
        public string XColumns { get; set; }
        
        [XmlAttribute(AttributeName = "xMin")]
        public string XMin { get; set; }

        [XmlAttribute(AttributeName = "xMax")]
        public string XMax { get; set; }
        
        /// <summary>
        /// Only the exact strings "line", "spline" and "column" are recognised by the mapper. Any
        /// other value leaves the view model's chart type unchanged.
        /// </summary>
        [XmlAttribute(AttributeName = "chartType")]
        public string ChartType { get; set; }

        [XmlAttribute(AttributeName = "hideLegend")]
        public string HideLegend { get; set; }

        [XmlAttribute(AttributeName = "extendedZoomYMax")]
        public string ExtendedZoomYMax { get; set; }

        [XmlAttribute(AttributeName = "imageFileName")]
        public string ImageFileName { get; set; }

        [XmlAttribute(AttributeName = "date")]
        public string Date { get; set; }
    }
}
