using System.IO;
using System.Resources;
using System.Xml;
using System.Xml.Serialization;

namespace SolviZa.DtmIntegration.XmlEntities
{
	/// <summary>
	/// Turns layout and status XML strings into entity objects; each serializer is built on first
	/// use and kept for the life of the process.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class XmlEntityDeserializer
	{
		/// <summary>
		/// The dtm info serializer
		/// </summary>
		private static XmlSerializer _dtmInfoSerializer;

		/// <summary>
		/// The UI Layout Description serializer
		/// </summary>
		private static XmlSerializer _uiLayoutDescriptionSerializer;

		/// <summary>
		/// View data serializer
		/// </summary>
		private static XmlSerializer _viewDataSerializer;

		/// <summary>
		/// Notification info serializer
		/// </summary>
		private static XmlSerializer _notificationInfoSerializer;

		/// <summary>
		/// Log configuration info serializer
		/// </summary>
		private static XmlSerializer _logConfigurationInfoSerializer;

		/// <summary>
		/// Reads the dtm status info.
		/// </summary>
		/// <param name="xml">The XML.</param>
		/// <returns>DtmInfo</returns>
		public DtmInfo ReadDtmStatusInfo(string xml)
		{
			// Building an XmlSerializer is costly, so it is created once and reused; the unlocked
			// check lets two threads both build one, and the last assignment wins.
			if (_dtmInfoSerializer == null)
			{
				_dtmInfoSerializer = new XmlSerializer(typeof (DtmInfo));
			}

			using (StringReader sr = new StringReader(xml))
			using (XmlTextReader xtr = new XmlTextReader(sr))
			{
				// With no resolver, external entities and DTDs are never fetched while reading.
				xtr.XmlResolver = null;
				// Returns null when the root element deserializes to a different type; malformed
				// XML throws InvalidOperationException.
				return _dtmInfoSerializer.Deserialize(xtr) as DtmInfo;
			}
		}

		/// <summary>
		/// Reads the UI layout description info.
		/// </summary>
		/// <param name="xml">The XML.</param>
		/// <returns>UiLayoutDescriptionInfo</returns>
		public UiLayoutDescriptionInfo ReadUiLayoutDescriptionInfo(string xml)
		{
			// Created lazily like the other serializers and shared by every instance.
			if (_uiLayoutDescriptionSerializer == null)
			{
				_uiLayoutDescriptionSerializer = new XmlSerializer(typeof (UiLayoutDescriptionInfo));
			}

			using (StringReader sr = new StringReader(xml))
			using (XmlTextReader xtr = new XmlTextReader(sr))
			{
				// External resources are not resolved, as in the other readers.
				xtr.XmlResolver = null;
				return _uiLayoutDescriptionSerializer.Deserialize(xtr) as UiLayoutDescriptionInfo;
			}
		}

		/// <summary>
		/// Reads the view data info.
		/// </summary>
		/// <param name="xml">The XML.</param>
		/// <returns>ViewDataInfo</returns>
		public ViewDataInfo ReadViewDataInfo(string xml)
		{
			// Cached for reuse across calls.
			if (_viewDataSerializer == null)
			{
				_viewDataSerializer = new XmlSerializer(typeof (ViewDataInfo));
			}

			using (StringReader sr = new StringReader(xml))
			using (XmlTextReader xtr = new XmlTextReader(sr))
			{
				xtr.XmlResolver = null;
				return _viewDataSerializer.Deserialize(xtr) as ViewDataInfo;
			}
		}

		/// <summary>
		/// Reads the notification info.
		/// </summary>
		/// <param name="xml">The XML.</param>
		/// <returns>NotificationInfo</returns>
		public NotificationInfo ReadNotificationInfo(string xml)
		{
			// Cached for reuse across calls.
			if (_notificationInfoSerializer == null)
			{
				_notificationInfoSerializer = new XmlSerializer(typeof(NotificationInfo));
			}

			using (StringReader sr = new StringReader(xml))
			using (XmlTextReader xtr = new XmlTextReader(sr))
			{
				xtr.XmlResolver = null;
				return _notificationInfoSerializer.Deserialize(xtr) as NotificationInfo;
			}
		}

		/// <summary>
		/// Reads the log configuration info.
		/// </summary>
		/// <param name="xml">The XML.</param>
		/// <returns>LogConfigurationInfo</returns>
		public LogConfigurationInfo ReadLogConfigInfo(string xml)
		{
			// Cached for reuse across calls.
			if (_logConfigurationInfoSerializer == null)
			{
				_logConfigurationInfoSerializer = new XmlSerializer(typeof (LogConfigurationInfo));
			}

			using (StringReader sr = new StringReader(xml))
			using (XmlTextReader xtr = new XmlTextReader(sr))
			{
				xtr.XmlResolver = null;
				return _logConfigurationInfoSerializer.Deserialize(xtr) as LogConfigurationInfo;
			}
		}
	}
}
