/*
 * Describes one graph curve in the XML layout, adding a nameKey and a show attribute to the base
 * control layout data that XML serialization reads.
 */
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using SolviZa.DtmIntegration.XmlEntities;

namespace SolviZa.DiagnosisUI.MonitorPanel.GraphControl
{
    #pragma warning disable 1591
    [ComVisible(false)]
    public class CurveInfo : FdtControlInfo
    {
        [XmlAttribute(AttributeName = "nameKey")]
        public string NameKey{set; get;}

        [XmlAttribute(AttributeName = "show")]        
        public bool Show {set; get;}
    }
    #pragma warning restore 1591
}
