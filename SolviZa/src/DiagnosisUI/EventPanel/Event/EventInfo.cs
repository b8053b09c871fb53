/*
 * Layout entry for an event control: the control info plus an XML updateOADate attribute.
 */
using SolviZa.DtmIntegration.XmlEntities;
using System.Xml;
using System.Xml.Serialization;


namespace SolviZa.DiagnosisUI.EventPanel.Event
{
    public class EventInfo : FdtControlInfo
    {
        [XmlAttribute(AttributeName = "updateOADate")]
        public string updateOADate { get; set; }
    }
}
