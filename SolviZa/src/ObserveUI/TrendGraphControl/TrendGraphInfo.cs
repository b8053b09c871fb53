using System.Xml;
using System.Xml.Serialization; //needed for object serialization

namespace SolviZa.ObserveUI.TrendGraphControl
{
    /// <summary>
    /// The information contained in the XML layout specification file, that describes the user interface for the trendGraphControl 
    /// </summary>
    public class TrendGraphInfo : SolviZa.DtmIntegration.XmlEntities.FdtControlInfo
    {
        #region Private fields

        /// <summary>
        /// These fields hold XML attribute strings, and the limit fields hold tags, not numbers. An
        /// absent attribute leaves its field null.
        /// </summary>
        private string selector;
        private string highLimit;
        private string lowLimit;
        private string windowLimit;

        #endregion

        #region Public properties
        
        /// <summary>
        /// The selector string, which influences the way the subcontrols, contained in the trendGraphControl, appear on the user interface
        /// </summary>
        [XmlAttribute(AttributeName = "selector")]
        public string Selector
        {
            get { return this.selector; }
            set { this.selector = value; }
        }

        /// <summary>
        /// Tag that refers to the control that carries the limit value 
        /// </summary>
        [XmlAttribute(AttributeName = "highLimit")]
        public string HighLimit
        {
            get { return this.highLimit; }
            set { this.highLimit = value; }
        }

        /// <summary>
        /// Tag of the control that carries the low limit value. TrendGraphMapper compares incoming
        /// data tags against it.
        /// </summary>
        [XmlAttribute(AttributeName = "lowLimit")]
        public string LowLimit
        {
            get { return this.lowLimit; }
            set { this.lowLimit = value; }
        }

        /// <summary>
        /// Tag of the control that carries the window limit value. It is matched the same way as
        /// the high and low limit tags.
        /// </summary>
        [XmlAttribute(AttributeName = "windowLimit")]
        public string WindowLimit
        {
            get { return this.windowLimit; }
            set { this.windowLimit = value; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Default constructor for this class.
        /// </summary>
        public TrendGraphInfo() { }

        #endregion
    }
}
