// Stand-in for a local-notification plugin: the component on a screen that receives the
// "SendNotification" message with a delay in seconds. With no device to show a notification, it
// logs when the notification would fire.
using System;
using UnityEngine;

namespace LocalNotifications
{
    public class LocalNotification : MonoBehaviour
    {
        void SendNotification(long delaySeconds)
        {
            Debug.Log("Local notification in " + delaySeconds + " s, at " + DateTime.Now.AddSeconds(delaySeconds).ToString("yyyy-MM-dd HH:mm"));
        }
    }
}
