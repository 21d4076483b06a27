using System;

namespace Velvovex
{
    /// <summary>
    /// Schedules the pushes of the properties as the device's local notifications.
    /// start_time: hours from now to the first push; period: hours between pushes; push_length: how many pushes.
    /// </summary>
    public static class AdServerPushes
    {
        public static void StartWithPushes(AdServer.AdServerProperty[] pushes)
        {
            if (pushes == null)
                return;
            LocalNotifications.CancelAll();
            for (int i = 0; i < pushes.Length; i++)
            {
                AdServer.AdServerProperty push = pushes[i];
                LocalNotifications.Schedule(new LocalNotifications.Notification
                {
                    Group = push.push_Group,
                    Title = push.push_Name,
                    Text = push.push_Template,
                    FireTime = DateTime.Now.AddHours(push.push_StartTime),
                    RepeatHours = push.push_Period,
                    Count = push.push_Length,
                    Priority = push.push_PRiority
                });
            }
            AdServerUtils.LogInfo_E("Scheduled " + pushes.Length + " pushes");
        }
    }
}
