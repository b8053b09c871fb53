/*
 * Layout element for the trend graph, read by XmlSerializer from lowercase XML attributes. Every
 * value stays a string here; TrendMapper parses the axis limits and copies the tags.
 */
using System.Xml.Serialization;
using SolviZa.DiagnosisUI.GenericGraphControl;

namespace SolviZa.DiagnosisUI.TrendControl
{
    public class TrendInfo : GenericGraphInfo
    {
        [XmlAttribute(AttributeName = "yMax")]
        public string YMax { get; set; }
        [XmlAttribute(AttributeName = "yMin")]
        public string YMin { get; set; }
        [XmlAttribute(AttributeName = "yUnit")]
        public string YUnit { get; set; }
        /// <summary>
        /// The tag attributes name the data tags that TrendMapper compares incoming control data
        /// against.
        /// </summary>
        [XmlAttribute(AttributeName = "hours")]
        public string hoursTag { get; set; }
        [XmlAttribute(AttributeName = "days")]
        public string daysTag { get; set; }
        [XmlAttribute(AttributeName = "months")]
        public string monthsTag { get; set; }
        [XmlAttribute(AttributeName = "years")]
        public string yearsTag { get; set; }
        [XmlAttribute(AttributeName = "ref")]
        public string refTag { get; set; }
        [XmlAttribute(AttributeName = "highLimit")]
        public string highLimitTag { get; set; }
    }
}
