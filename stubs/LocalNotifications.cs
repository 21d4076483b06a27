// Stand-in for the device's local notification service: keeps the scheduled notifications in a list instead of posting them.
using System;
using System.Collections.Generic;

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
    }
}
