using System.Xml.Serialization;
using SolviZa.DtmIntegration.XmlEntities;

namespace SolviZa.DiagnosisUI.OfflineTestParametersControl
{
    /// <summary>
    /// Offline test layout settings, read from the XML attributes of the control's layout entry.
    /// Each value is one comma separated string.
    /// </summary>
    public class OfflineTestParametersInfo : FdtControlInfo
    {
        /// <summary>
        /// Multipoint parameter names as comma separated string.
        /// </summary>
        [XmlAttribute(AttributeName = "multipointParamNames")]
        public string MultipointParams { get; set; }

        /// <summary>
        /// Multipoint default values as comma separated string.
        /// </summary>
        [XmlAttribute(AttributeName = "multipointDefaultValues")]
        public string MultipointDefaults { get; set; }

        /// <summary>
        /// Deadband parameter names as a comma separated string.
        /// </summary>
        [XmlAttribute(AttributeName = "deadbandParamNames")]
        public string DeadbandParams { get; set; }

        /// <summary>
        /// Deadband default values as a comma separated string.
        /// </summary>
        [XmlAttribute(AttributeName = "deadbandDefaultValues")]
        public string DeadbandDefaults { get; set; }

        /// <summary>
        /// Signature parameter names as comma separated string.
        /// </summary>
        [XmlAttribute(AttributeName = "signatureParamNames")]
        public string SignatureParams { get; set; }

        /// <summary>
        /// Signature default values as a comma separated string.
        /// </summary>
        [XmlAttribute(AttributeName = "signatureDefaultValues")]
        public string SignatureDefaults { get; set; }


        /// <summary>
        /// PST parameter names as comma separated string.
        /// </summary>
        [XmlAttribute(AttributeName = "pstParamNames")]
        public string PstParams { get; set; }

        /// <summary>
        /// PST default values.
        /// </summary>
        [XmlAttribute(AttributeName = "pstDefaultValues")]
        public string PstDefaults { get; set; }

        /// <summary>
        /// Multipoint key figure names as comma separated string.
        /// </summary>
        [XmlAttribute(AttributeName = "multipointKeyFigureNames")]
        public string MultipointKeyFigures { get; set; }

        /// <summary>
        /// Deadband key figure names as comma separated string.
        /// </summary>
        [XmlAttribute(AttributeName = "deadbandKeyFigureNames")]
        public string DeadbandKeyFigures { get; set; }

        /// <summary>
        /// Signature names as comma separated string.
        /// </summary>
        [XmlAttribute(AttributeName = "signatureKeyFigureNames")]
        public string SignatureKeyFigures { get; set; }

        /// <summary>
        /// PST key figure names as comma separated string.
        /// </summary>
        [XmlAttribute(AttributeName = "pstKeyFigureNames")]
        public string PstKeyFigures { get; set; }

    }
}
