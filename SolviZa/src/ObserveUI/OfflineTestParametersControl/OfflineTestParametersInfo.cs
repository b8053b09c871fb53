using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using SolviZa.DtmIntegration.XmlEntities;
using SydaRio.DtmManager.DtmUi.ViewModel;

namespace SolviZa.ObserveUI.OfflineTestParametersControl
{
    /// <summary>
    /// Static access to the custom action area buttons.
    /// </summary>
    public static class CustomButtonAccess
    {
        /// <summary>
        /// One list shared by every user of this class; Set replaces it for all of them, and Get
        /// returns null until Set is called.
        /// </summary>
        private static List<ActionAreaCustomButtonViewModel> _customButtons;

        public static List<ActionAreaCustomButtonViewModel> Get()
        {
            return _customButtons;
        }

        public static void Set(List<ActionAreaCustomButtonViewModel> value)
        {
            _customButtons = value;
        }
    }

    /// <summary>
    /// Holds one offline test's parameters, default, executed and file values, and key figures,
    /// selected by TestType.
    /// </summary>
    public class OfflineTestConfiguration : ICloneable, IEquatable<OfflineTestConfiguration>
    {
        public int TestType { get; set; }
        public List<string> ParamNames { get; set; }
        public List<float> DefaultValues { get; set; }
        public List<float> ExecutedValues { get; set; }
        public List<float> FileValues { get; set; }
        public string FileName { get; set; }
        public List<string> KeyFigureNames { get; set; }
        public List<float> KeyFigureValues { get; set; }
        public string Unit { get; set; }

        public object Clone()
        {
            // The copy shares the same list instances as this object, so changing a list's
            // contents changes both. All properties, including FileValues, FileName and the key
            // figure lists, are carried over.
            return new OfflineTestConfiguration() { TestType = this.TestType, ParamNames = this.ParamNames, DefaultValues = this.DefaultValues, ExecutedValues = this.ExecutedValues, FileValues = this.FileValues, FileName = this.FileName, KeyFigureNames = this.KeyFigureNames, KeyFigureValues = this.KeyFigureValues, Unit = this.Unit };
        }

        public bool Equals(OfflineTestConfiguration other)
        {
            // True when exactly one side has a null list; such a pair never compares equal.
            bool exactlyOneIsNull = (other.ExecutedValues == null && ExecutedValues != null) || (other.ExecutedValues != null && ExecutedValues == null);
            // True when both sides have a null list, which counts as equal without a sequence
            // check.
            bool bothAreNull = (other.ExecutedValues == null && ExecutedValues == null);

            // Executed values must match element by element and in order. For example, [1, 2] and
            // [2, 1] are not equal.
            bool isEqual = (other.TestType.Equals(this.TestType) && (bothAreNull || (!exactlyOneIsNull && other.ExecutedValues.SequenceEqual(ExecutedValues))));

            // Key figures are only checked once the type and executed values already match.
            if (isEqual)
            {
                exactlyOneIsNull = (other.KeyFigureValues == null && KeyFigureValues != null) || (other.KeyFigureValues != null && KeyFigureValues == null);
                bothAreNull = (other.KeyFigureValues == null && KeyFigureValues == null);

                // Parameter names, default values, file values, file name and unit are left out of
                // equality. Two configurations with different defaults but the same type, executed
                // values and key figure values are equal.
                isEqual = (other.TestType.Equals(this.TestType) && (bothAreNull || (!exactlyOneIsNull && other.KeyFigureValues.SequenceEqual(KeyFigureValues))));
            }
            return isEqual;
        }
    }

    /// <summary>
    /// Offline test parameters control attributes, holding parameter, default value and key figure names per test type.
    /// </summary>
    public class OfflineTestParametersInfo : FdtControlInfo
    {
        #region multipoint test attributes

        /// <summary>
        /// Multipoint test param list in xml form for config and control data mapping
        /// </summary>
        [XmlAttribute(AttributeName = "multipointParamNames")]
        public string MultipointParams{ get; set; }
        
        /// <summary>
        /// Default values for the multipoint parameters
        /// </summary>
        [XmlAttribute(AttributeName = "multipointDefaultValues")]
        public string MultipointDefaults { get; set; }

        #endregion

        #region deadband test attributes

        /// <summary>
        /// Deadband test param list in xml form for config and control data mapping
        /// </summary>
        [XmlAttribute(AttributeName = "deadbandParamNames")]
        public string DeadbandParams { get; set; }

        /// <summary>
        /// Default values for the deadband parameters
        /// </summary>
        [XmlAttribute(AttributeName = "deadbandDefaultValues")]
        public string DeadbandDefaults { get; set; }
        #endregion

        #region Valve signature test attributes

        /// <summary>
        /// Valve signature test param list in xml form for config and control data mapping
        /// </summary>
        [XmlAttribute(AttributeName = "signatureParamNames")]
        public string SignatureParams { get; set; }

        /// <summary>
        /// Default values for the valve signature parameters
        /// </summary>
        [XmlAttribute(AttributeName = "signatureDefaultValues")]
        public string SignatureDefaults { get; set; }
        #endregion

        #region PST test attributes

        /// <summary>
        /// Pst test param list in xml form for config and control data mapping
        /// </summary>
        [XmlAttribute(AttributeName = "pstParamNames")]
        public string PstParams { get; set; }

        /// <summary>
        /// Default values for the pst parameters
        /// </summary>
        [XmlAttribute(AttributeName = "pstDefaultValues")]
        public string PstDefaults { get; set; }
        #endregion

        #region Multipoint keyfigures attributes

        /// <summary>
        /// Contains the multipoint test keyfigure names
        /// </summary>
        [XmlAttribute(AttributeName = "multipointKeyFigureNames")]
        public string MultipointKeyFigures { get; set; }

        #endregion

        #region Deadband keyfigures attributes

        /// <summary>
        /// Contains the deadband test keyfigure names
        /// </summary>
        [XmlAttribute(AttributeName = "deadbandKeyFigureNames")]
        public string DeadbandKeyFigures { get; set; }

        #endregion

        #region Signature keyfigures attributes

        /// <summary>
        /// Contains the valve signature test keyfigure names
        /// </summary>
        [XmlAttribute(AttributeName = "signatureKeyFigureNames")]
        public string SignatureKeyFigures { get; set; }

        #endregion

        #region PST keyfigures attributes

        /// <summary>
        /// Contains the PST test keyfigure names
        /// </summary>
        [XmlAttribute(AttributeName = "pstKeyFigureNames")]
        public string PstKeyFigures { get; set; }

        #endregion
    }
}
