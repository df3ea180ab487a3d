// Stand-in for the OneSignal push notification SDK (global OneSignal): only the members this
// project calls. No push service: init is only logged, no notification ever opens, and the
// permission prompt answers "not accepted".
using System.Collections.Generic;
using UnityEngine;

/// <summary>What a tap on a notification hands to the app.</summary>
public class OSNotificationOpenedResult
{
}

public class OneSignal
{
    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    public delegate void PromptForPushNotificationsUserResponse(bool accepted);

    /// <summary>Collects the init settings; EndInit starts the service.</summary>
    public class UnityBuilder
    {
        internal string appId;

        public UnityBuilder Settings(Dictionary<string, bool> settings)
        {
            return this;
        }

        public UnityBuilder HandleNotificationOpened(NotificationOpened handler)
        {
            return this;
        }

        public void EndInit()
        {
            Debug.Log("[OneSignal] init " + appId + " (stand-in: no push service)");
        }
    }

    public static UnityBuilder StartInit(string appId, string googleProjectNumber)
    {
        return new UnityBuilder { appId = appId };
    }

    /// <summary>Answers at once: not accepted.</summary>
    public static void PromptForPushNotificationsWithUserResponse(PromptForPushNotificationsUserResponse callback)
    {
        callback(false);
    }
}
