// Stand-in for Area730's NotificationBuilder: collects a notification's settings; delay is in milliseconds.
namespace Area730.Notifications
{
    public class NotificationBuilder
    {
        private readonly NotificationInstance n;

        public NotificationBuilder(int id, string title, string body) { n = new NotificationInstance { id = id, title = title, body = body }; }

        public NotificationBuilder setTicker(string ticker) { n.ticker = ticker; return this; }
        public NotificationBuilder setSmallIcon(string icon) { n.smallIcon = icon; return this; }
        public NotificationBuilder setLargeIcon(string icon) { n.largeIcon = icon; return this; }
        public NotificationBuilder setDelay(long delayMs) { n.delay = delayMs; return this; }

        public NotificationInstance build()
        {
            return new NotificationInstance { id = n.id, title = n.title, body = n.body, ticker = n.ticker, smallIcon = n.smallIcon, largeIcon = n.largeIcon, delay = n.delay };
        }
    }
}
