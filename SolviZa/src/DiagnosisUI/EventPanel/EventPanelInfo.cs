using System.Linq;
using SolviZa.DtmIntegration.XmlEntities;
using System.Xml.Serialization;

namespace SolviZa.DiagnosisUI.EventPanel
{
    /// <summary>
    /// Context class that represents the generic view metadata parsed from the
    /// application layout.
    /// </summary>
    public class EventPanelInfo : GenericViewInfo 
    {
    }
}
