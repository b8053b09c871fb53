namespace SolviZa.DtmIntegration.XmlEntities
{
	using System.Resources;
	using System.Xml;
	using System.Xml.Serialization;

	/// <summary>
	/// Navigation part of the layout description; each Entry element becomes one item of Entries,
	/// in document order.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class NavigationAreaInfo
	{
		/// <summary>
		/// Gets or sets the menu items.
		/// </summary>
		/// <value>The menu items.</value>
		[XmlElement(Type = typeof(EntryInfo), ElementName = "Entry")]
		public EntryInfo[] Entries { get; set; }

		/// <summary>
		/// Gets or sets the hide.
		/// </summary>
		/// <value>The hide.</value>
		[XmlAttribute(AttributeName = "hide")]
		public string Hide { get; set; }
	}
}
