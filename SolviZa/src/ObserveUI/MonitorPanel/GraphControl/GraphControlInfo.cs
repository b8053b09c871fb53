/*
 * Holds GraphControl layout attributes as raw strings. GraphControlMapper copies xLabel and xTag
 * to the view model and converts maxPointCount to an integer.
 */
using System.Xml.Serialization;
using SolviZa.DtmIntegration.XmlEntities;

namespace SolviZa.ObserveUI.MonitorPanel.GraphControl
{
    /// <summary>
    /// GraphControl DTM layout info.
    /// </summary>
    public class GraphControlInfo : FdtControlInfo
    {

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
