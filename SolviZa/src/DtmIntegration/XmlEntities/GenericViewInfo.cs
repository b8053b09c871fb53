/*
 * Describes one generic view as read from layout XML by XmlSerializer. Each child element name
 * selects the concrete FdtControlInfo subclass stored in FdtControls, in document order, while
 * attributes give the label, layout manager name, vertical divider flag, auto layout and logic
 * manager. The mapper reads AutoLayout to rewrite zero coordinates of FdtControls before building
 * the view model. It reads LogicManager in InjectUILogic to choose which logic manager to attach
 * to that view model. Both enums use None for an empty attribute value, and None is also their
 * default when the attribute is absent.
 */
namespace SolviZa.DtmIntegration.XmlEntities
{
	using System;
	using System.Xml;
	using System.Xml.Serialization;
	using SolviZa.DiagnosisUI.GenericGraphControl;
	using SolviZa.DiagnosisUI.HistogramControl;
	using SolviZa.DiagnosisUI.MonitorPanel.GraphControl;
	using SolviZa.DiagnosisUI.OfflineTestGraphControl;
	using SolviZa.DiagnosisUI.OfflineTestParametersControl;
	using SolviZa.DiagnosisUI.OnlineSignatureControl;
	using SolviZa.DiagnosisUI.OnlineValveSignatureControl;
	using SolviZa.DiagnosisUI.TrendControl;
	using SolviZa.DiagnosisUI.TrendGraphControl;
	using SolviZa.DiagnosisUI.EventPanel.Event;
	using SolviZa.ParameterizeUI.DatePickerControl;
	using SolviZa.ParameterizeUI.SignalModificationControl;
	using SolviZa.ParameterizeUI.TimestampControl;
	using SolviZa.ParameterizeUI.PerformanceControl;
	using SolviZa.ParameterizeUI.PositionInfoControl;
	using SolviZa.ParameterizeUI.ProgressControl;
	using SolviZa.StatusBitControl;
	using SolviZa.Wizard.WizardStepControl;

	/// <summary>
	/// Keeps the type out of COM type libraries; the XmlElement list on FdtControls is what lets
	/// the serializer accept a mix of control elements in one array, and an element name not listed
	/// there is not read into it.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class GenericViewInfo : ViewLayoutInfo
	{
		/// <summary>
		/// Auto layout type
		/// </summary>
		public enum AutoLayoutType
		{
			/// <summary>
			/// An autoLayout attribute written as an empty string maps here, as does a missing
			/// attribute since None is the default; CreateViewModel then leaves every coordinate as
			/// given in the XML.
			/// </summary>
			[XmlEnum("")]
			None,
			/// <summary>
			/// Selects the status configuration grid: rows start at y 60 and step 40, default
			/// columns sit at x 8, 40, 282 and 517, and caption controls use their own columns 40,
			/// 558 and 794 with 20 extra before their row.
			/// </summary>
			[XmlEnum("StatusConfig")]
			StatusConfig,
			/// <summary>
			/// Selects the diagnosis limit grid: rows start at y 70 and step 34, columns sit at x
			/// 8, 40, 282 and 495 for every control type, and caption rows get 10 extra. An
			/// attribute value other than the three listed makes XmlSerializer fail the whole
			/// deserialization.
			/// </summary>
			[XmlEnum("DiagLimit")]
			DiagLimit,
		}

		/// <summary>
		/// Gets or sets the controls.
		/// </summary>
		/// <value>The controls.</value>
		[XmlElement(ElementName = "FdtTextControl", Type = typeof(FdtTextControlInfo))]
		[XmlElement(ElementName = "FdtComboBoxControl", Type = typeof(FdtComboBoxControlInfo))]
		[XmlElement(ElementName = "FdtStaticTextControl", Type = typeof(FdtStaticTextControlInfo))]
		[XmlElement(ElementName = "FdtCaptionControl", Type = typeof(FdtCaptionControlInfo))]
		[XmlElement(ElementName = "FdtImageControl", Type = typeof(FdtImageControlInfo))]
		[XmlElement(ElementName = "FdtBitEnumeratedControl", Type = typeof(FdtBitEnumeratedControlInfo))]
		[XmlElement(ElementName = "FdtOptionControl", Type = typeof(FdtOptionControlInfo))]
		[XmlElement(ElementName = "FdtPackedAsciiControl", Type = typeof(FdtPackedAsciiControlInfo))]
		[XmlElement(ElementName = "FdtButtonControl", Type = typeof(FdtButtonControlInfo))]
		[XmlElement(ElementName = "FdtIPAddressControl", Type = typeof(FdtIpAddressControlInfo))]
		[XmlElement(ElementName = "StatusBitControl", Type = typeof(StatusBitControlInfo))]
		[XmlElement(ElementName = "PerformanceControl", Type = typeof(PerformanceControlInfo))]
		[XmlElement(ElementName = "PositionInfoControl", Type = typeof(PositionInfoControlInfo))]
		[XmlElement(ElementName = "ProgressControl", Type = typeof(ProgressControlInfo))]
		[XmlElement(ElementName = "GraphControl", Type = typeof(GraphControlInfo))]
		[XmlElement(ElementName = "Curve", Type = typeof(CurveInfo))]
		[XmlElement(ElementName = "Event", Type = typeof(EventInfo))]
		[XmlElement(ElementName = "WizardStepControl", Type = typeof(WizardStepControlInfo))]
		[XmlElement(ElementName = "TrendControl", Type = typeof(TrendInfo))]
		[XmlElement(ElementName = "TrendGraphControl", Type = typeof(TrendGraphInfo))]
		[XmlElement(ElementName = "HistogramControl", Type = typeof(HistogramInfo))]
		[XmlElement(ElementName = "OfflineTestParametersControl", Type = typeof(OfflineTestParametersInfo))]
		[XmlElement(ElementName = "OfflineTestGraphControl", Type = typeof(OfflineTestGraphInfo))]
		[XmlElement(ElementName = "OnlineSignatureControl", Type = typeof(OnlineSignatureInfo))]
		[XmlElement(ElementName = "OnlineValveSignatureControl", Type = typeof(OnlineValveSignatureInfo))]
		[XmlElement(ElementName = "GenericGraphControl", Type = typeof(GenericGraphInfo))]
		[XmlElement(ElementName = "DatePickerControl", Type = typeof(DatePickerInfo))]
		[XmlElement(ElementName = "SignalModificationControl", Type = typeof(SignalModificationInfo))]
		[XmlElement(ElementName = "TimestampControl", Type = typeof(TimestampControlInfo))]
		public FdtControlInfo[] FdtControls { get; set; }

		/// <summary>
		/// Gets or sets the label.
		/// </summary>
		/// <value>The label.</value>
		[XmlAttribute(AttributeName = "label")]
		public string Label { get; set; }

		/// <summary>
		/// Gets or sets the layout manager.
		/// </summary>
		/// <value>The layout manager.</value>
		[XmlAttribute(AttributeName = "layoutManager")]
		public string LayoutManager { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether [vertical divider].
		/// </summary>
		/// <value><c>true</c> if [vertical divider]; otherwise, <c>false</c>.</value>
		[XmlAttribute(AttributeName = "verticalDivider")]
		public bool VerticalDivider { get; set; }

		/// <summary>
		/// Gets or sets a value indicating which layout type to use.
		/// </summary>
		/// <value>Layout type.</value>
		[XmlAttribute(AttributeName = "autoLayout")]
		public AutoLayoutType AutoLayout { get; set; }

		/// <summary>
		/// Logic Manager type
		/// </summary>
		public enum LogicManagerType
		{
			/// <summary>
			/// An empty or absent logicManager attribute makes InjectUILogic create no manager,
			/// leaving its logicManager field unchanged.
			/// </summary>
			[XmlEnum("")]
			None,
			/// <summary>
			/// Makes InjectUILogic construct an OfflineTestSetupLogicManager for the view.
			/// </summary>
			[XmlEnum("OfflineTestConfiguration")]
			OfflineTestConfiguration,
			/// <summary>
			/// The XML value is OfflineTestResults while the member name is OfflineTestSetup;
			/// InjectUILogic maps this member to OfflineTestResultsLogicManager, which needs
			/// controls tagged offlineExecutedTestParameters and offlineTestType in the view.
			/// </summary>
			[XmlEnum("OfflineTestResults")]
			OfflineTestSetup,
		}

		/// <summary>
		/// Which logic manager to use
		/// </summary>
		[XmlAttribute(AttributeName = "logicManager")]
		public LogicManagerType LogicManager { get; set; }
	}
}
