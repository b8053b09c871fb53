/*
 * Defines the classes that XmlSerializer maps to and from the XML describing DTM user interfaces:
 * application areas and their views, layout entries for each kind of control, runtime control
 * data, entry trees, DTM state, notifications and log configuration. Control layout classes build
 * on FdtControlInfo and FdtParameterControlInfo and add nested elements such as choice
 * collections, size and label-line overrides and validators. Several bool and int attributes are
 * paired with a matching *Specified property that decides whether the attribute is written. Each
 * class is marked ComVisible(false).
 */
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System;
using System.Collections.Generic;

namespace SolviZa.DtmIntegration.XmlEntities
{
    /// <summary>
    /// One selectable bit: its label, tooltip and the unsigned value it stands for, read as a
    /// BitEnumerator element.
    /// </summary>
    [ComVisible(false)]
    public class BitEnumeratorInfo
    {
        [XmlAttribute("label")] public string Label { get; set; }

        [XmlAttribute("tooltip")] public string Tooltip { get; set; }

        [XmlAttribute("value")] public uint Value { get; set; }
    }

    [ComVisible(false)]
    public class BitEnumeratorListInfo
    {
        /// <summary>
        /// XmlElement on an array makes each BitEnumerator child a direct item, with no wrapper
        /// element around the list.
        /// </summary>
        [XmlElement("BitEnumerator", Type = typeof (BitEnumeratorInfo))]
        public BitEnumeratorInfo[] BitEnumerators { get; set; }
    }

    [ComVisible(false)]
    public class DestinationControlInfo
    {
        [XmlAttribute("tag")] public string Tag { get; set; }
    }

    /// <summary>
    /// Button layout: adds the action id it triggers and a tooltip to the common control
    /// attributes.
    /// </summary>
    [ComVisible(false)]
    public class FdtButtonControlInfo : FdtControlInfo
    {
        [XmlAttribute("actionId")] public Int32 ActionId { get; set; }

        [XmlAttribute("tooltip")] public string Tooltip { get; set; }
    }

    /// <summary>
    /// Adds no members; it differs from FdtParameterControlInfo only by its type.
    /// </summary>
    [ComVisible(false)]
    public class FdtIpAddressControlInfo : FdtParameterControlInfo
    {
    }

    [ComVisible(false)]
    public class FdtOptionControlInfo : FdtParameterControlInfo
    {
        [XmlElement] public ChoiceCollectionInfo ChoiceCollection { get; set; }

        [XmlElement] public OverwriteLabelLinesInfo OverwriteLabelLines { get; set; }
    }

    /// <summary>
    /// Bit-enumerated layout: carries its bit list plus optional label-line override and validator,
    /// each null when the element is absent.
    /// </summary>
    [ComVisible(false)]
    public class FdtBitEnumeratedControlInfo : FdtParameterControlInfo
    {
        [XmlElement] public BitEnumeratorListInfo BitEnumeratorList { get; set; }

        [XmlElement] public OverwriteLabelLinesInfo OverwriteLabelLines { get; set; }

        [XmlElement] public ValidatorInfo Validator { get; set; }
    }

    /// <summary>
    /// Image layout: width and height are plain ints, so a missing attribute reads as 0.
    /// </summary>
    [ComVisible(false)]
    public class FdtImageControlInfo : FdtControlInfo
    {
        [XmlAttribute("actionId")] public Int32 ActionId { get; set; }

        [XmlAttribute("height")] public Int32 Height { get; set; }

        [XmlAttribute("imagePath")] public string ImagePath { get; set; }

        [XmlAttribute("resourceId")] public string ResourceId { get; set; }

        [XmlAttribute("width")] public Int32 Width { get; set; }
    }

    [ComVisible(false)]
    public class FdtCaptionControlInfo : FdtControlInfo
    {
        [XmlElement] public OverwriteSizeInfo OverwriteSize { get; set; }
    }

    /// <summary>
    /// Adds nothing to FdtTextControlInfo; only its type differs.
    /// </summary>
    [ComVisible(false)]
    public class FdtPackedAsciiControlInfo : FdtTextControlInfo
    {
    }

    /// <summary>
    /// Shared base for layouts with tooltip and unit; IP address, option, bit-enumerated, combo box
    /// and text layouts derive from it, packed ASCII through FdtTextControlInfo.
    /// </summary>
    [ComVisible(false)]
    public class FdtParameterControlInfo : FdtControlInfo
    {
        [XmlAttribute("tooltip")] public string Tooltip { get; set; }

        [XmlAttribute("unit")] public string Unit { get; set; }
    }

    [ComVisible(false)]
    public class FdtStaticTextControlInfo : FdtControlInfo
    {
        [XmlElement] public OverwriteSizeInfo OverwriteSize { get; set; }

        [XmlElement] public OverwriteLabelLinesInfo OverwriteLabelLines { get; set; }
    }

    /// <summary>
    /// Root element Configuration; the log level is kept as text, with no parsing here.
    /// </summary>
    [XmlRoot(ElementName = "Configuration")]
    [ComVisible(false)]
    public class LogConfigurationInfo
    {
        [XmlAttribute(AttributeName = "outFile")]
        public string LogFile { get; set; }

        [XmlAttribute(AttributeName = "logLevel")]
        public string LogLevel { get; set; }
    }

    [XmlRoot(ElementName = "NotificationInfo")]
    [ComVisible(false)]
    public class NotificationInfo
    {
        /// <summary>
        /// DtmNotificationAction.Id
        /// </summary>
        [XmlAttribute(AttributeName = "dtmActionId")]
        public int DtmActionId { get; set; }

        /// <summary>
        /// DtmNotificationAction.Event
        /// </summary>
        [XmlAttribute(AttributeName = "dtmActionEvent")]
        public int DtmActionEvent { get; set; }

        [XmlAttribute(AttributeName = "details")]
        public string Details { get; set; }
    }

    /// <summary>
    /// Wraps a value read from element text so an explicit nil element can be told apart from a
    /// present value.
    /// </summary>
    [ComVisible(false)]
    public class OptionalAttribute<TBaseType> : IXmlSerializable
    {
        public bool HasValue { get; private set; }
        public TBaseType Value { get; private set; }

        XmlSchema IXmlSerializable.GetSchema()
        {
            // IXmlSerializable expects null here; no schema is provided.
            return null;
        }

        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            // With nil="true" the whole element is skipped, HasValue becomes false and Value keeps
            // whatever it held before.
            if (reader.GetAttribute("nil") == "true")
            {
                HasValue = false;
                reader.Skip();
                return;
            }

            // The element text is converted to TBaseType, e.g. "42" with TBaseType int gives 42;
            // text that cannot be converted throws.
            Value = (TBaseType)Convert.ChangeType(reader.ReadElementContentAsString(), typeof(TBaseType));
            HasValue = true;
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            // Without a value nothing is written, leaving the element empty; no nil attribute is
            // emitted.
            if (HasValue)
                writer.WriteString(Convert.ToString(Value));
        }
    }

    [ComVisible(false)]
    public class ChoiceInfo
    {
        [XmlAttribute("caption")] public string Caption { get; set; }

        [XmlAttribute("tag")] public string Tag { get; set; }
    }

    /// <summary>
    /// Choices is a flat list of Choice elements with no wrapper element.
    /// </summary>
    [ComVisible(false)]
    public class ChoiceCollectionInfo
    {
        [XmlElement("Choice", Type = typeof (ChoiceInfo))]
        public ChoiceInfo[] Choices { get; set; }
    }

    /// <summary>
    /// Runtime state of one control as exchanged in ViewData: value, limits, flags, errors and
    /// targets, plus any attributes not mapped to a member.
    /// </summary>
    [ComVisible(false)]
    public class ControlDataInfo
    {
        /// <summary>
        /// This extra member tells Xml Serialization that the control data can contain an arbitrary number of
        /// extra attributes: unit, label...
        /// </summary>
        [XmlAnyAttribute] public XmlAttribute[] XAttributes;

        /// <summary>
        /// By the *Specified convention, available is written only when AvailableSpecified is true,
        /// so leaving it false omits the attribute rather than writing available="false"; the same
        /// holds for each member below that has a Specified partner.
        /// </summary>
        [XmlAttribute(AttributeName = "available")]
        public bool Available { get; set; }

        //force to only write available when it has been set to true
        [XmlIgnore]
        public bool AvailableSpecified { get; set; }

        [XmlElement] public ChoiceCollectionInfo ChoiceCollection { get; set; }

        [XmlAttribute(AttributeName = "dynamic")]
        public bool Dynamic { get; set; }

        [XmlIgnore]
        public bool DynamicSpecified { get; set; }

        [XmlAttribute(AttributeName = "enabled")]
        public bool Enabled { get; set; }

        [XmlIgnore]
        public bool EnabledSpecified { get; set; }

        [XmlAttribute(AttributeName = "height")]
        public Int32 Height { get; set; }

        [XmlIgnore]
        public bool HeightSpecified { get; set; }

        [XmlAttribute(AttributeName = "imagePath")]
        public string ImagePath { get; set; }

        [XmlAttribute(AttributeName = "label")]
        public string Label { get; set; }

        [XmlAttribute(AttributeName = "modified")]
        public bool Modified { get; set; }

        [XmlIgnore]
        public bool ModifiedSpecified { get; set; }

        [XmlAttribute(AttributeName = "refreshing")]
        public bool Refreshing { get; set; }

        [XmlIgnore]
        public bool RefreshingSpecified { get; set; }

        [XmlAttribute(AttributeName = "resourceId")]
        public string ResourceId { get; set; }

        /// <summary>
        /// String attributes have no Specified partner; XmlSerializer omits them when they are
        /// null.
        /// </summary>
        [XmlAttribute(AttributeName = "semanticError")]
        public string SemanticError { get; set; }

        [XmlAttribute(AttributeName = "inconsistentFlag")]
        public string InconsistentFlag { get; set; }

        /// <summary>
        /// Min and max are kept as strings, so their numeric meaning is left to the code that reads
        /// them.
        /// </summary>
        [XmlAttribute(AttributeName = "max")]
        public string Max { get; set; }

        [XmlAttribute(AttributeName = "min")]
        public string Min { get; set; }

        [XmlAttribute(AttributeName = "name")]
        public string Name { get; set; }

        [XmlAttribute(AttributeName = "parameterID")]
        public string ParameterId { get; set; }

        [XmlAttribute(AttributeName = "stringLength")]
        public Int32 StringLength { get; set; }

        [XmlIgnore]
        public bool StringLengthSpecified { get; set; }

        [XmlAttribute(AttributeName = "tag")]
        public string Tag { get; set; }

        [XmlAttribute(AttributeName = "tooltip")]
        public string Tooltip { get; set; }

        [XmlAttribute(AttributeName = "unit")]
        public string Unit { get; set; }

        [XmlElement] public ValidatorInfo Validator { get; set; }

        [XmlAttribute(AttributeName = "value")]
        public string Value { get; set; }

        [XmlAttribute(AttributeName = "valueType")]
        public string ValueType { get; set; }

        [XmlAttribute(AttributeName = "visible")]
        public bool Visible { get; set; }

        [XmlIgnore]
        public bool VisibleSpecified { get; set; }

        [XmlAttribute(AttributeName = "width")]
        public Int32 Width { get; set; }

        [XmlIgnore]
        public bool WidthSpecified { get; set; }

        /// <summary>
        /// OleDateTime has no Specified partner, so it is always written, as 0 when never set.
        /// </summary>
        [XmlAttribute(AttributeName = "OleDateTime")]
        public double OleDateTime { get; set; }

        /// <summary>
        /// Each DestinationControl child becomes one item holding just a tag.
        /// </summary>
        [XmlElement(ElementName = "DestinationControl", Type = typeof (DestinationControlInfo))]
        public DestinationControlInfo[] DestinationControls { get; set; }

        /// <summary>
        /// Replaces a null XAttributes with an empty array so callers can iterate or read Length
        /// without a null check; an existing array is left as it is.
        /// </summary>
        public void EnsureXAttributesExist()
        {
            if(XAttributes == null)
                XAttributes = new List<XmlAttribute>().ToArray();
        }
    }

    /// <summary>
    /// Root element DTMInfo; the states and user level are plain strings, not enums.
    /// </summary>
    [XmlRoot(ElementName = "DTMInfo")] [ComVisible(false)]
    public class DtmInfo
    {
        [XmlAttribute(AttributeName = "dataSetState")]
        public string DataSetState { get; set; }

        [XmlAttribute(AttributeName = "name")]
        public string DtmName { get; set; }

        [XmlAttribute(AttributeName = "isCommunicating")]
        public bool IsCommunicating { get; set; }

        public bool IsCommunicatingSpecified { get; set; }

        [XmlAttribute(AttributeName = "isPrivateDialogEnabled")]
        public bool IsPrivateDialogEnabled { get; set; }

        public bool IsPrivateDialogEnabledSpecified { get; set; }

        [XmlAttribute(AttributeName = "modifiedInDevice")]
        public string ModifiedInDevice { get; set; }

        [XmlAttribute(AttributeName = "state")]
        public string State { get; set; }

        [XmlAttribute(AttributeName = "userLevel")]
        public string UserLevel { get; set; }
    }

    [ComVisible(false)]
    public class FdtComboBoxControlInfo : FdtParameterControlInfo
    {
        [XmlElement] public ChoiceCollectionInfo ChoiceCollection { get; set; }

        [XmlElement] public OverwriteLabelLinesInfo OverwriteLabelLines { get; set; }

        [XmlElement] public OverwriteSizeInfo OverwriteSize { get; set; }
    }

    /// <summary>
    /// XmlSerializer runs this constructor before applying attributes, so a Location element
    /// without column or newRow reads as column 0 on a new row.
    /// </summary>
    [ComVisible(false)]
    public class LocationInfo
    {
        public LocationInfo()
        {
            Column = 0;
            NewRow = true;
        }

        [XmlAttribute(AttributeName = "column")]
        public Int32 Column { get; set; }

        [XmlAttribute(AttributeName = "x")]
        public Int32 LocationX { get; set; }

        [XmlAttribute(AttributeName = "y")]
        public Int32 LocationY { get; set; }

        [XmlAttribute(AttributeName = "newRow")]
        public bool NewRow { get; set; }
    }

    [ComVisible(false)]
    public class OverwriteLabelLinesInfo
    {
        [XmlAttribute(AttributeName = "labelLines")]
        public int LabelLines { get; set; }
    }

    /// <summary>
    /// Both sizes default to 0 when their attributes are missing.
    /// </summary>
    [ComVisible(false)]
    public class OverwriteSizeInfo
    {
        public OverwriteSizeInfo()
        {
            ControlWidth = 0;
            ControlHeight = 0;
        }

        [XmlAttribute(AttributeName = "controlHeight")]
        public int ControlHeight { get; set; }

        [XmlAttribute(AttributeName = "controlWidth")]
        public int ControlWidth { get; set; }
    }

    /// <summary>
    /// Tab container whose nested GenericView elements are read as GenericViewInfo items in a
    /// ViewLayoutInfo array.
    /// </summary>
    [ComVisible(false)]
    public class TabbedViewInfo : ViewLayoutInfo
    {
        [XmlElement(ElementName = "GenericView", Type = typeof (GenericViewInfo))]
        public ViewLayoutInfo[] TabbedViews { get; set; }
    }

    [ComVisible(false)]
    public class ValidatorInfo
    {
        [XmlAttribute(AttributeName = "type")]
        public string Type { get; set; }

        [XmlAttribute(AttributeName = "min")]
        public string Min { get; set; }

        [XmlAttribute(AttributeName = "max")]
        public string Max { get; set; }
    }

    /// <summary>
    /// Root element ViewData: a flat list of ControlData elements, one ControlDataInfo each.
    /// </summary>
    [XmlRoot(ElementName = "ViewData")]
    [ComVisible(false)]
    public class ViewDataInfo
    {
        [XmlElement(ElementName = "ControlData", Type = typeof (ControlDataInfo))]
        public ControlDataInfo[] ControlData { get; set; }
    }

    [ComVisible(false)]
    public class ViewLayoutInfo
    {
        /// <summary>
        /// The XML attribute is spelled autoSizeLables; documents must use that exact spelling for
        /// the value to be read.
        /// </summary>
        [XmlAttribute(AttributeName = "autoSizeLables")]
        public bool AutoSizeLabelWidths { get; set; }

        [XmlAttribute(AttributeName = "helpContextId")]
        public string HelpContextId { get; set; }

        [XmlAttribute(AttributeName = "viewId")]
        public string ViewId { get; set; }
    }

    [ComVisible(false)]
    public class ApplicationAreaInfo
    {
        [XmlAttribute(AttributeName = "enableIconTooltip")]
        public bool EnableIconTooltip { get; set; }

        /// <summary>
        /// The element name picks the concrete type, so GenericView, TabbedContainer, EventPanel
        /// and MonitorPanel children land in one array in document order.
        /// </summary>
        [XmlElement(ElementName = "GenericView", Type = typeof (GenericViewInfo))]
        [XmlElement(ElementName = "TabbedContainer", Type = typeof (TabbedViewInfo))]
        [XmlElement(ElementName = "EventPanel", Type = typeof(DiagnosisUI.EventPanel.EventPanelInfo))]
        [XmlElement(ElementName = "MonitorPanel", Type = typeof(DiagnosisUI.MonitorPanel.MonitorPanelInfo))]
        public ViewLayoutInfo[] ApplicationViews { get; set; }
    }

    /// <summary>
    /// action entries in tbl table
    /// </summary>
    [ComVisible(false)]
    public class EntryInfo
    {
        /// <summary>
        /// An empty connState maps to None and None writes back as an empty string; XmlSerializer
        /// rejects any other unlisted text when reading.
        /// </summary>
        public enum ConnStateType
        {
            [XmlEnum("")] None,
            [XmlEnum("online")] Online,
            [XmlEnum("offline")] Offline
        }

        [XmlAttribute(AttributeName = "assignedApplicationViewId")]
        public string AssignedApplicationViewId { get; set; }

        /// <summary>
        /// Each Entry child is itself an EntryInfo, so entries nest to any depth.
        /// </summary>
        [XmlElement(Type = typeof (EntryInfo), ElementName = "Entry")]
        public EntryInfo[] Entries { get; set; }

        [XmlAttribute(AttributeName = "label")]
        public string Label { get; set; }

        [XmlAttribute(AttributeName = "tag")]
        public string Tag { get; set; }

        [XmlAttribute(AttributeName = "connState")]
        public ConnStateType ConnState { get; set; }

        [XmlAttribute(AttributeName = "refresh")]
        public bool Refresh { get; set; }

        [XmlAttribute(AttributeName = "disableApply")]
        public bool DisableApply { get; set; }
    }

    [ComVisible(false)]
    public class FdtControlInfo
    {
        /// <summary>
        /// Enabled starts true, so a layout without an enabled attribute gives an enabled control.
        /// </summary>
        public FdtControlInfo()
        {
            Enabled = true;
        }

        [XmlAttribute(AttributeName = "controlId")]
        public string ControlId { get; set; }

        [XmlAttribute(AttributeName = "groupType")]
        public string GroupType { get; set; }

        [XmlAttribute(AttributeName = "label")] 
        public string Label { get; set; }

        [XmlAttribute(AttributeName = "tag")]
        public string Tag { get; set; }

        [XmlAttribute(AttributeName = "enabled")]
        public bool Enabled { get; set; }

        [XmlElement] public LocationInfo Location { get; set; }

        /// <summary>
        /// Reuses EntryInfo.ConnStateType, so controls and entries share the same online, offline
        /// and empty values.
        /// </summary>
        [XmlAttribute(AttributeName = "connState")]
        public EntryInfo.ConnStateType ConnState { get; set; }
    }

    /// <summary>
    /// Text layout: adds string length, auto-size and optional size, label-line and validator
    /// elements to the parameter attributes.
    /// </summary>
    [ComVisible(false)]
    public class FdtTextControlInfo : FdtParameterControlInfo
    {
        /// <summary>
        /// Unlike ControlDataInfo.StringLength, this has no Specified partner, so it is always
        /// written, as 0 when unset.
        /// </summary>
        [XmlAttribute(AttributeName = "stringLength")] 
        public int StringLength { get; set; }

        [XmlAttribute(AttributeName = "autoSize")] 
        public bool AutoSize { get; set; }

        [XmlElement] public OverwriteSizeInfo OverwriteSize { get; set; }

        [XmlElement] public OverwriteLabelLinesInfo OverwriteLabelLines { get; set; }

        [XmlElement] public ValidatorInfo Validator { get; set; }
    }
}
