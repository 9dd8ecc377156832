// Stand-in for the UTNotifications plug-in (namespace UTNotifications): the Manager keeps the
// scheduled local notifications in a list that can be read and its on/off switch in PlayerPrefs;
// nothing is shown on a device. Settings says push notifications are off; SampleUtils names objects
// by their path.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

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

        [ModuleInitializer]
        internal static void Hook() { Engine.ResetStatics += () => { instance = null; Settings.instance = null; }; }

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
        /// <summary>The switch is a device setting: it is kept with the app's saved values, across launches.</summary>
        public bool NotificationsEnabled() { return PlayerPrefs.GetInt("UTNotifications.enabled", 1) != 0; }
        public void SetNotificationsEnabled(bool value) { PlayerPrefs.SetInt("UTNotifications.enabled", value ? 1 : 0); }
    }

    /// <summary>The plug-in's settings asset; no push service is set up unless the host turns one on.</summary>
    public class Settings : ScriptableObject
    {
        internal static Settings instance;
        public static Settings Instance { get { return instance ?? (instance = CreateInstance<Settings>()); } }
        public bool PushNotificationsEnabledFirebase { get; set; }
        public bool PushNotificationsEnabledAmazon { get; set; }
    }

    public static class SampleUtils
    {
        /// <summary>The object's path from its root, e.g. "Canvas/Panel/Toggle", used as a PlayerPrefs key.</summary>
        public static string UniqueName(Transform transform)
        {
            var name = transform.name;
            for (var t = transform.parent; t != null; t = t.parent) name = t.name + "/" + name;
            return name;
        }
    }
}
