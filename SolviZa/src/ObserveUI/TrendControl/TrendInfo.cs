/*
 * Layout description for a trend graph that adds the Y-axis bounds and unit as raw XML attribute
 * strings, which TrendMapper then parses into numbers.
 */
using SolviZa.ObserveUI.GenericGraphControl;
using System.Xml.Serialization;

namespace SolviZa.ObserveUI.TrendControl
{
    public class TrendInfo : GenericGraphInfo
    {
        [XmlAttribute(AttributeName="yMax")]
        public string YMax { get; set; }

        [XmlAttribute(AttributeName="yMin")]
        public string YMin { get; set; }

        [XmlAttribute(AttributeName = "yUnit")]
        public string YUnit { get; set; }
    }
}
