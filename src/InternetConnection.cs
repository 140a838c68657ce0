using UnityEngine;

public static class InternetConnection
{
    /// <summary>
    /// Calls onOk when the device is online; otherwise shows the not-connected screen (unless
    /// showScreen is false) and calls onFail.
    /// </summary>
    public static void CheckInternetConnected(System.Action onOk, System.Action onFail = null, bool showScreen = true)
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            onOk();
            return;
        }
        if (showScreen)
            ScreenManager.CreateNotConnectedScreen();
        if (onFail != null)
            onFail();
    }
}
