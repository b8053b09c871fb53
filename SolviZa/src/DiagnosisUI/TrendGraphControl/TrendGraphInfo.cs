/*
 * Describes, for XML serialization, a trend graph's layout; the limit attributes name the tags of
 * other parameters, whose values the mapper routes into the graph, rather than holding numbers.
 */
using SolviZa.DtmIntegration.XmlEntities;
using System.Xml;
using System.Xml.Serialization;

namespace SolviZa.DiagnosisUI.TrendGraphControl
{
    public class TrendGraphInfo : FdtParameterControlInfo
    {
        [XmlAttribute(AttributeName = "selector")]
        public string Selector { get; set; }

        [XmlAttribute(AttributeName = "highLimit")]
        public string HighLimit { get; set; }

        [XmlAttribute(AttributeName = "lowLimit")]
        public string LowLimit { get; set; }

        [XmlAttribute(AttributeName = "windowLimit")]
        public string WindowLimit { get; set; }

        [XmlAttribute(AttributeName = "warnLimit")]
        public string WarnLimit { get; set; }

        [XmlAttribute(AttributeName = "alarmLimit")]
        public string AlarmLimit { get; set; }

        /// <summary>
        /// Copied to the view model as AbsAvgLabel.
        /// </summary>
        [XmlAttribute(AttributeName = "label-avg")]
        public string LabelAvg { get; set; }
    }
}
