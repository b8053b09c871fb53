namespace SolviZa.DtmIntegration.XmlEntities
{
	using System.IO;
	using System.Resources;
	using System.Xml;
	using System.Xml.Serialization;

	/// <summary>
	/// Info xml structure element. Contains the UI layout description.
	/// Example usage:
	///  XmlSerializer xmls = new XmlSerializer(typeof (UiLayoutDescriptionInfo));
	/// XmlTextReader xtr = new XmlTextReader(new StringReader([xml to convert]));
	/// UiLayoutDescriptionInfo info = xmls.Deserialize(xtr) as UiLayoutDescriptionInfo;
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	[XmlRoot(ElementName = "UILayoutDescription")]
	public class UiLayoutDescriptionInfo
	{
		/// <summary>
		/// Gets or sets application area.
		/// </summary>
		/// <value>The application area.</value>
		[XmlElement]
		public ApplicationAreaInfo ApplicationArea { get; set; }

		/// <summary>
		/// Gets or sets the navigation area.
		/// </summary>
		/// <value>The navigation area.</value>
		[XmlElement]
		public NavigationAreaInfo NavigationArea { get; set; }
	}
}
