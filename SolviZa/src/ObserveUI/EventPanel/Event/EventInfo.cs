using SolviZa.DtmIntegration.XmlEntities;

namespace SolviZa.ObserveUI.EventPanel.Event
{
    /// <summary>
    /// This class represents the layout information section of the XML data that the app DD provides to the host. 
    /// It reflects the layout information that the application developer authored in the DD.
    /// 
    /// It also serves as the data configuration for any PAT's, and is part of the data integration interface contract.
    /// It inherits from a FdtControlInfo, which is part of the public contract established between the plug-in and the host. 
    /// </summary>
    public class EventInfo : FdtControlInfo
    {
    }
}
