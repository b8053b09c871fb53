using System.Xml.Serialization;
using SolviZa.DtmIntegration.XmlEntities;

namespace SolviZa.ParameterizeUI.DatePickerControl
{
	/// <summary>
	/// Layout XML entity for the <see cref="Theme.CalendarControl">date picker control</see>.
	/// </summary>
	public class DatePickerInfo : FdtTextControlInfo
	{
		////*********************************************
		//// Public Properties
		////*********************************************

		/// <summary>
		/// Gets or sets the time source device tag id.
		/// If tag exists time offset is calculated and added on devices time to achieve synced time
		/// </summary>
		/// <value>The time synced tag.</value>
		[XmlAttribute(AttributeName = "timeSyncSource")]
		public string TimeSyncSource { get; set; }

		/// <summary>
		/// Gets or sets the linked device tag id.
		/// If set then timestamps are calculated based on tags value
		/// </summary>
		/// <value>The time synced tag.</value>
		[XmlAttribute(AttributeName = "linkedTag")]
		public string LinkedTag { get; set; }
	}
}
