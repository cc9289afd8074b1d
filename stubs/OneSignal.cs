// Stand-in for the OneSignal push SDK: the StartInit builder keeps the handlers, and
// OpenNotification (stub-only, for the host and tests) delivers a notification the user opened;
// one opened before EndInit (it launched the app) is delivered when EndInit sets the handler.
using System.Collections.Generic;

public class OSNotificationPayload
{
    public Dictionary<string, object> additionalData;
}

public class OSNotification
{
    public OSNotificationPayload payload;
}

public class OSNotificationOpenedResult
{
    public OSNotification notification;
}

public class OneSignal
{
    public delegate void NotificationOpened(OSNotificationOpenedResult result);
    public delegate void NotificationReceived(OSNotification notification);

    private static UnityBuilder builder = null;
    private static OSNotificationOpenedResult launched = null;

    public class UnityBuilder
    {
        internal NotificationOpened opened;

        public UnityBuilder HandleNotificationOpened(NotificationOpened handler)
        {
            opened = handler;
            return this;
        }

        public UnityBuilder HandleNotificationReceived(NotificationReceived handler)
        {
            return this;
        }

        public void EndInit()
        {
            builder = this;
            if (launched != null && opened != null)
            {
                opened(launched);
                launched = null;
            }
        }
    }

    public static UnityBuilder StartInit(string appId)
    {
        return new UnityBuilder();
    }

    // Stub-only: the user opened a notification carrying this data.
    public static void OpenNotification(Dictionary<string, object> additionalData)
    {
        OSNotificationOpenedResult result = new OSNotificationOpenedResult();
        result.notification = new OSNotification();
        result.notification.payload = new OSNotificationPayload();
        result.notification.payload.additionalData = additionalData;
        if (builder == null || builder.opened == null)
        {
            launched = result;
            return;
        }
        builder.opened(result);
    }
}

namespace OneSignalPush.MiniJSON
{
    public static class Json
    {
    }
}
