// Stand-in for the device's local notification service: keeps the scheduled notifications in a list and prints each instead of posting it.
using System;
using System.Collections.Generic;
using System.Globalization;

public static class LocalNotifications
{
    public class Notification
    {
        public int Group;
        public string Title;
        public string Text;
        public DateTime FireTime;
        public int RepeatHours;
        public int Count;
        public int Priority;
    }

    public static List<Notification> Scheduled = new List<Notification>();

    public static void CancelAll()
    {
        Scheduled.Clear();
    }

    public static void Schedule(Notification notification)
    {
        Scheduled.Add(notification);
        UnityEngine.Debug.Log("Notification scheduled: \"" + notification.Title + "\": \"" + notification.Text + "\", first at "
            + notification.FireTime.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture) + ", every " + notification.RepeatHours + " h, " + notification.Count + " times");
    }
}
