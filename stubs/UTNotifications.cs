// Stand-in for the UTNotifications plug-in (namespace UTNotifications): the Manager keeps the
// scheduled local notifications in a list that can be read; nothing is shown on a device.
using System;
using System.Collections.Generic;

namespace UTNotifications
{
    public class ScheduledNotification
    {
        public DateTime triggerDateTime;
        public int intervalSeconds;
        public string title, text, profile;
        public int id;
        public IDictionary<string, string> userData;
    }

    public class Manager
    {
        static Manager instance;
        public static Manager Instance { get { return instance ?? (instance = new Manager()); } }

        bool enabled = true;
        public bool Initialized { get; private set; }
        /// <summary>What is scheduled now, one entry per id.</summary>
        public readonly List<ScheduledNotification> Scheduled = new List<ScheduledNotification>();

        public bool Initialize(bool willHandleReceivedNotifications, int startId = 0, bool incrementalId = false)
        {
            Initialized = true;
            return true;
        }
        public void CancelAllNotifications() { Scheduled.Clear(); }
        public void ScheduleNotificationRepeating(DateTime triggerDateTime, int intervalSeconds, string title, string text, int id, IDictionary<string, string> userData = null, string notificationProfile = null)
        {
            Scheduled.RemoveAll(n => n.id == id);
            Scheduled.Add(new ScheduledNotification { triggerDateTime = triggerDateTime, intervalSeconds = intervalSeconds, title = title, text = text, id = id, userData = userData, profile = notificationProfile });
        }
        public bool NotificationsEnabled() { return enabled; }
        public void SetNotificationsEnabled(bool value) { enabled = value; }
    }
}
