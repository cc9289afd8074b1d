/*
 * Starts OneSignal push handling when the object starts. When a user opens a notification, it
 * reads coins, a title and a rate-reset flag from the notification's extra data and shows the push
 * prize popup with them. ReadData turns any absent value into an empty string, so each key is
 * optional.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using OneSignalPush.MiniJSON;

public class PushController : MonoBehaviour
{

    private static string _userID = null;
    private static string _pushToken = null;
    private static string oneSignalDebugMessage;

    public void Start()
    {
        Debug.Log("init Push Notifications");
        OneSignal.StartInit("YOUR_ONESIGNAL_APP_ID")
            .HandleNotificationOpened(HandleNotificationOpened)
            .HandleNotificationReceived(HandleNotificationReceived)
            .EndInit();
    }

    void HandleNotificationOpened(OSNotificationOpenedResult result)
    {
        Dictionary<string, object> additionalData = result.notification.payload.additionalData;
        int coins = 0;
        string message = "No title received";
        // A missing or non-numeric coins value becomes 0; for example, "50" gives 50 and "abc"
        // gives 0.
        if (!int.TryParse(ReadData(additionalData, "coins"), out coins))
        {
            coins = 0;
            Debug.Log("HandleNotificationOpened - invalid key coins");
        }

        if (ReadData(additionalData, "title") != string.Empty)
        {
            message = ReadData(additionalData, "title");
        }
        else
        {
            Debug.Log("HandleNotificationOpened - invalid key title");
        }

        // Any non-empty resetRate value clears the NeverShowAgain flag, so AppRate can ask for a
        // review again.
        if (ReadData(additionalData, "resetRate") != string.Empty)
        {
            PlayerPrefs.SetInt("NeverShowAgain", 0);
        }
        else
        {
            Debug.Log("HandleNotificationOpened - invalid key resetRate");
        }

        AnalyticsController.sendEvent("HandleNotificationOpened");
        // The popup receives its arguments as an object array, in the order coins then message.
        GameController.instance._popPrizePush.OnShow(new object[] { coins, message });
    }

    private static string ReadData(Dictionary<string, object> data, string key)
    {
        object value;
        // Also handles a null payload, which yields an empty string instead of a lookup.
        if (data != null && data.TryGetValue(key, out value) && value != null)
        {
            return value.ToString();
        }
        return string.Empty;
    }

    void HandleNotificationReceived(OSNotification result)
    {
    }

    public IEnumerator scheduleNotification(int daysFromNow = 0)
    {
        yield break;
    }

    void IdsAvailable(string userID, string pushToken)
    {
        Debug.Log("UserID:" + userID);
        Debug.Log("pushToken:" + pushToken);
        _userID = userID;
        _pushToken = pushToken;
    }
}
