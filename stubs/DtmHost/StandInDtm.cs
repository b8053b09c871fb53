// Stand-in for the DTM object of the DTM driver (the host program, which is not here); written
// from what the user controls of SolviZa call on it. It serves the layouts, log configuration
// and data set from the XML files in Data, keeps the data set as the UI changes it, and pushes
// updates to the registered controls through IUpdateUI.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using Interop.dtmMANAGERSatellite_01;
using Jigfdt.Fdt100;

namespace DtmHost
{
    /// <summary>
    /// The DTM a device UI talks to. GetItem answers the layout items and LogConfiguration with
    /// the file of that name, and CompleteDataSet with its data set; GetDTMInfo answers its DTMInfo.
    /// Texts come from Texts.xml, else "##" + key. Every SetItem is logged (key, value).
    /// </summary>
    public class StandInDtm : IDtm, IDTMBaseServices, IPrivateActiveXCommunication
    {
        /// <summary>UpdateUI reasons the controls handle.</summary>
        public const int ReasonDtmInfo = 1;
        public const int ReasonViewData = 100;
        public const int ReasonNotification = 101;
        public const int ReasonLayout = 102;

        /// <summary>DtmActionId DownloadViewParameters, reported for a DownloadView item.</summary>
        private const int DownloadViewParametersActionId = 7;

        private readonly string _dataDirectory;
        private readonly XmlDocument _dataSet = new XmlDocument();
        private readonly XmlDocument _dtmInfo = new XmlDocument();
        private readonly Dictionary<string, string> _texts = new Dictionary<string, string>();
        private readonly Dictionary<string, IUpdateUI> _controls = new Dictionary<string, IUpdateUI>();
        private readonly List<KeyValuePair<string, string>> _setItemLog = new List<KeyValuePair<string, string>>();

        public StandInDtm(string dataDirectory)
        {
            _dataDirectory = dataDirectory;
            _dataSet.Load(DataFile("CompleteDataSet"));
            _dtmInfo.Load(DataFile("DTMInfo"));
            XmlDocument texts = new XmlDocument();
            texts.Load(DataFile("Texts"));
            foreach (XmlElement text in texts.DocumentElement.SelectNodes("Text"))
            {
                _texts[text.GetAttribute("key")] = text.InnerText;
            }
        }

        /// <summary>
        /// True (the default): an Action or DownloadView item is reported Started, then Succeeded
        /// at once. False: it is reported Started only and runs on, as a device action that takes
        /// time; its progress and end are then reported with UpdateUi(101).
        /// </summary>
        public bool CompleteActions { get; set; } = true;

        /// <summary>Raised by CloseRequest: the host closes the window of the UI.</summary>
        public event EventHandler CloseRequested;

        /// <summary>Every SetItem received, in order: key and value as text.</summary>
        public IList<KeyValuePair<string, string>> SetItemLog
        {
            get { return _setItemLog.AsReadOnly(); }
        }

        /// <summary>Invoke ids of the controls registered now.</summary>
        public ICollection<string> RegisteredControls
        {
            get { return _controls.Keys; }
        }

        /// <summary>Goes online as a DTM does: GoingOnline, then Online, each sent as UpdateUI(1).</summary>
        public void Connect()
        {
            SetState("GoingOnline");
            SetState("Online");
        }

        /// <summary>Goes offline as a DTM does: GoingOffline, then Configured (offline).</summary>
        public void Disconnect()
        {
            SetState("GoingOffline");
            SetState("Configured");
        }

        /// <summary>Changes the state in the DTMInfo and sends the DTMInfo with UpdateUI(1).</summary>
        public void SetState(string state)
        {
            _dtmInfo.DocumentElement.SetAttribute("state", state);
            UpdateUi(ReasonDtmInfo, GetDTMInfo());
        }

        /// <summary>
        /// Stores a value in the data set (a new ControlData when the tag has none) and sends the
        /// changed ControlData with UpdateUI(100).
        /// </summary>
        public void SetValue(string tag, string value)
        {
            XmlElement controlData = FindControlData(tag);
            if (controlData == null)
            {
                controlData = _dataSet.CreateElement("ControlData");
                controlData.SetAttribute("tag", tag);
                _dataSet.DocumentElement.AppendChild(controlData);
            }
            controlData.SetAttribute("value", value);
            UpdateUi(ReasonViewData, "<ViewData>" + controlData.OuterXml + "</ViewData>");
        }

        /// <summary>Calls UpdateUI on every registered control.</summary>
        public void UpdateUi(int reason, object details)
        {
            foreach (IUpdateUI control in new List<IUpdateUI>(_controls.Values))
            {
                control.UpdateUI(reason, details);
            }
        }

        public bool RegisterActiveXControl(string progId, string invokeId, object control, bool lockDataSet)
        {
            IUpdateUI updateUi = control as IUpdateUI;
            if (updateUi != null)
            {
                _controls[invokeId] = updateUi;
            }
            return true;
        }

        public bool UnregisterActiveXControl(string invokeId, bool unlockDataSet)
        {
            return _controls.Remove(invokeId);
        }

        public string GetDTMInfo()
        {
            return _dtmInfo.DocumentElement.OuterXml;
        }

        public object GetItem(string key)
        {
            switch (key)
            {
                case "CompleteDataSet":
                    return _dataSet.DocumentElement.OuterXml;
                case "LayoutDescriptionParameterize":
                case "LayoutDescriptionDiagnosis":
                case "LayoutDescriptionFunctionalTest":
                case "LogConfiguration":
                    return File.ReadAllText(DataFile(key));
                default:
                    return null;
            }
        }

        /// <summary>
        /// SetValue::tag stores the value; Action reports the action Started and Succeeded with
        /// UpdateUI(101) (see CompleteActions), and so does a DownloadView item for
        /// DownloadViewParameters. The other items (the tab keys, logTrace, ...) are taken as they
        /// are.
        /// </summary>
        public bool SetItem(string key, object value)
        {
            // The controls pass enums boxed; a DTM reached through COM sees their numbers.
            string text = value is Enum
                ? Convert.ToInt32(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture)
                : Convert.ToString(value, CultureInfo.InvariantCulture);
            _setItemLog.Add(new KeyValuePair<string, string>(key, text));

            if (key.StartsWith("SetValue::", StringComparison.Ordinal))
            {
                SetValue(key.Substring("SetValue::".Length), text);
            }
            else if (key == "Action")
            {
                Notify(int.Parse(text, CultureInfo.InvariantCulture));
            }
            else if (key.StartsWith("DownloadView", StringComparison.Ordinal))
            {
                Notify(DownloadViewParametersActionId);
            }
            return true;
        }

        public string GetNLSString(string key)
        {
            string text;
            return _texts.TryGetValue(key, out text) ? text : "##" + key;
        }

        public bool CloseRequest(string invokeId)
        {
            EventHandler handler = CloseRequested;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
            return true;
        }

        /// <summary>Reports an action Started (0), then Succeeded (2) when CompleteActions is on.</summary>
        private void Notify(int actionId)
        {
            UpdateUi(ReasonNotification, NotificationInfo(actionId, 0));
            if (CompleteActions)
            {
                UpdateUi(ReasonNotification, NotificationInfo(actionId, 2));
            }
        }

        private static string NotificationInfo(int actionId, int actionEvent)
        {
            return string.Format(CultureInfo.InvariantCulture,
                "<NotificationInfo dtmActionId=\"{0}\" dtmActionEvent=\"{1}\" details=\"\"/>", actionId, actionEvent);
        }

        private XmlElement FindControlData(string tag)
        {
            foreach (XmlElement controlData in _dataSet.DocumentElement.SelectNodes("ControlData"))
            {
                if (controlData.GetAttribute("tag") == tag)
                {
                    return controlData;
                }
            }
            return null;
        }

        private string DataFile(string name)
        {
            return Path.Combine(_dataDirectory, name + ".xml");
        }
    }
}
