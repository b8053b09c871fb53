/*
 * Extends the generic graph layout with the y-axis bounds and unit as raw strings. HistogramMapper
 * parses YMax and YMin as floats with the invariant culture and copies YUnit unchanged.
 */
using System.Xml.Serialization;
using SolviZa.ObserveUI.GenericGraphControl;

namespace SolviZa.ObserveUI.HistogramControl
{
    /// <summary>
    /// Histogram DTM layout info.
    /// </summary>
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
