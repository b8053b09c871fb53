using System.Xml.Serialization;
using SolviZa.DtmIntegration.XmlEntities;

namespace SolviZa.StatusBitControl
{
    /// <summary>
    /// Defines the StatusBit Control Lyout Information
    /// </summary>
    public class StatusBitControlInfo : FdtControlInfo
    {        
        /// <summary>
        /// Allows turing the lamp, sets this as on
        /// </summary>
        [XmlAttribute("bitSet")]
        public bool BitSet { get; set; }
        
        /// <summary>
        /// Default constructor
        /// </summary>
        public StatusBitControlInfo()
        {
        }
    }
}
