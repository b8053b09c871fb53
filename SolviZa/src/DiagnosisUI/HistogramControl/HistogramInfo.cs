/*
 * Histogram layout attributes. These add the y-axis range and unit on top of the generic graph
 * attributes.
 */
using System.Xml.Serialization;
using SolviZa.DiagnosisUI.GenericGraphControl;

namespace SolviZa.DiagnosisUI.HistogramControl
{
    public class HistogramInfo : GenericGraphInfo
    {
        [XmlAttribute(AttributeName = "yMax")]
        public string YMax { get; set; }

        [XmlAttribute(AttributeName = "yMin")]
        public string YMin { get; set; }
        
        [XmlAttribute(AttributeName = "yUnit")]
        public string YUnit { get; set; }
    }
}
