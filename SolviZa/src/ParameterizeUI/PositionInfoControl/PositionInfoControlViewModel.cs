/*
 * Keeps every position reading by tag and every notification by action id. It raises a change for
 * the single item most recently set, so the UI can update just that piece.
 */
using System.Collections.Generic;
using SolviZa.DtmIntegration.XmlEntities;
using SydaRio.DtmManager.DtmUi.ViewModel;

namespace SolviZa.ParameterizeUI.PositionInfoControl
{
    public class PositionInfoControlViewModel : ControlViewModel
    {

        /// <summary>
        /// A later reading with the same Tag replaces the earlier one; the UI reads this live
        /// dictionary on a full refresh.
        /// </summary>
        private Dictionary<string, PositionInfo> _infoData = new Dictionary<string, PositionInfo>();
        private Dictionary<int, NotificationInfo> _notificationData = new Dictionary<int, NotificationInfo>();
        private PositionInfo _info;
        private NotificationInfo _notification;

        public static class PropertyNames
        {
            public const string Info = "Info";
            public const string Notification = "Notification";
        }

        public PositionInfoControlViewModel()
        {
        }

        public Dictionary<string, PositionInfo> AllInfoData
        {
            get { return _infoData; }
        }

        public PositionInfo Info
        {
            get { return _info; }
            set
            {
                // The reading is stored before the change is raised, so handlers reading
                // AllInfoData already see it. A null value throws here when Tag is read.
                _infoData[value.Tag] = value;
                this.SetProperty(ref _info, value, "Info");
                _info = value;
            }
        }

        public Dictionary<int, NotificationInfo> Notifications
        {
            get { return _notificationData; }
        }

        public NotificationInfo Notification
        {
            get { return _notification; }
            set
            {
                // One entry per DtmActionId: a newer notification for the same action overwrites
                // the earlier one.
                _notificationData[value.DtmActionId] = value;
                this.SetProperty(ref _notification, value, "Notification");
                _notification = value;
            }
        }

       
    }
}
