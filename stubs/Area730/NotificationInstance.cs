// Stand-in for Area730's NotificationInstance: a built local notification.
namespace Area730.Notifications
{
    public class NotificationInstance
    {
        public int id;
        public string title, body, ticker, smallIcon, largeIcon;
        public long delay;
    }
}
