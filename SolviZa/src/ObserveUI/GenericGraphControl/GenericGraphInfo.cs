/*
 * Holds a generic graph control's layout attributes from XML as raw strings. GenericGraphMapper
 * parses Width, Height, Anchor and ExtendedZoomYMax into typed view-model values, and copies
 * XLabel, XColumns and ImageFileName across; a value that fails to parse is skipped.
 */
using System.Xml.Serialization;
using SolviZa.DtmIntegration.XmlEntities;

namespace SolviZa.ObserveUI.GenericGraphControl
{
    /// <summary>
    /// Generic Graph DTM layout info.
    /// </summary>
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
        /// Semicolon-separated column labels; HistogramUi splits this on ';' to build one x-axis
        /// label per column.
        /// </summary>
        [XmlAttribute(AttributeName = "xColumns")]
        public string XColumns { get; set; }

        [XmlAttribute(AttributeName = "xMax")]
        public string XMax { get; set; }

        [XmlAttribute(AttributeName = "extendedZoomYMax")]
        public string ExtendedZoomYMax { get; set; }

        [XmlAttribute(AttributeName = "imageFileName")]
        public string ImageFileName { get; set; }
    }
}
