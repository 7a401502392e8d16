/*
 * Starts OneSignal push notifications with debug logging outside the editor, keeps this object
 * across scenes, and stores the push subscription's user ID in CurrentUser.
 */
using OneSignalSDK;
using UnityEngine;

public class OneSignalHandler : MonoBehaviour
{
    public static OneSignalHandler instance;
    private void Start()
    {
        instance = this;
        if (!Application.isEditor)
        {
            DontDestroyOnLoad(gameObject);
            OneSignal.Default.LogLevel = OneSignalSDK.LogLevel.Debug;
            // Initialize OneSignal
            OneSignal.Default.Initialize("YOUR_ONESIGNAL_APP_ID");
            CurrentUser.OneSignalID = OneSignal.Default.PushSubscriptionState.userId;
        }
    }
}
