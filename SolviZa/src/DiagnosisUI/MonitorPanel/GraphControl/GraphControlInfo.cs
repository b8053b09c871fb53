/*
 * XML layout attributes for a monitor-panel graph, kept as raw strings. GraphControlMapper
 * converts maxPointCount and copies xLabel.
 */
using System.Xml.Serialization;
using SolviZa.DtmIntegration.XmlEntities;

namespace SolviZa.DiagnosisUI.MonitorPanel.GraphControl
{
    public class GraphControlInfo : FdtControlInfo
    {
        /// <summary>
        /// This is converted with Convert.ToInt32, which turns null into 0.
        /// </summary>
        [XmlAttribute(AttributeName = "maxPointCount")]
        public string maxPointCount { get; set; }
        
        [XmlAttribute(AttributeName = "xLabel")]
        public string xLabel { get; set; }

        [XmlAttribute(AttributeName = "xTag")]
        public string xTag { get; set; }

        [XmlAttribute(AttributeName = "draw")]
        public string draw { get; set; }
    }
}
