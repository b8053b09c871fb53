/*
 * Describes a signal-modification control's layout for XML serialization: the text-control layout
 * attributes plus a columns setting and labels read from the xLabel and y1Label attributes.
 */
using System.Xml.Serialization;
using SolviZa.DtmIntegration.XmlEntities;

namespace SolviZa.ParameterizeUI.SignalModificationControl
{
    public class SignalModificationInfo : FdtTextControlInfo
    {
        [XmlAttribute(AttributeName="columns")]
        public string columns { get; set; }
        [XmlAttribute(AttributeName="xLabel")]
        public string XLabel
        {
            get; set;
        }
        [XmlAttribute(AttributeName="y1Label")]
        public string YLabel
        {
            get; set;
        }
    }
}
