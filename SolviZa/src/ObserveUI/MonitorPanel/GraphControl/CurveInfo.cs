using System;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

using SolviZa.DtmIntegration.XmlEntities;

namespace SolviZa.ObserveUI.MonitorPanel.GraphControl
{
    /// <summary>
    /// Layout info for a graph curve.
    /// </summary>
    [ComVisible(false)]
    public class CurveInfo : FdtControlInfo
    {
        /// <summary>
        /// Name of resource key for localization.
        /// </summary>
        [XmlAttribute(AttributeName = "nameKey")]
        public String NameKey { get; set; }

        /// <summary>
        /// Initial visibility of the curve in the graph.
        /// </summary>
        [XmlAttribute(AttributeName = "show")]
        public Boolean Show { get; set; }

    }
}
