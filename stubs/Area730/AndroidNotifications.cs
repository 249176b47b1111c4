// Stand-in for Area730's AndroidNotifications: keeps the scheduled notifications in ScheduledNotifications (a new one replaces one with the same id); none is ever displayed.
using System.Collections.Generic;

namespace Area730.Notifications
{
    public static class AndroidNotifications
    {
        public static readonly List<NotificationInstance> ScheduledNotifications = new List<NotificationInstance>();

        public static void scheduleNotification(NotificationInstance notification)
        {
            cancelNotification(notification.id);
            ScheduledNotifications.Add(notification);
        }

        public static void cancelNotification(int id) { ScheduledNotifications.RemoveAll(n => n.id == id); }

        // Clears the notifications on display; scheduled ones stay.
        public static void clearAll() { }
    }
}
