// Stand-in for the OneSignal push notification SDK (OneSignalSDK): Initialize gives the device a
// generated user id; no notification is ever sent or asked for.
using System;

namespace OneSignalSDK
{
    public enum LogLevel { None, Debug }

    public class PushSubscriptionState
    {
        public string userId;
    }

    public class OneSignal
    {
        public static OneSignal Default { get; } = new OneSignal();

        public LogLevel LogLevel { get; set; }
        public PushSubscriptionState PushSubscriptionState { get; } = new PushSubscriptionState();

        public void Initialize(string appId)
        {
            if (PushSubscriptionState.userId == null) PushSubscriptionState.userId = Guid.NewGuid().ToString();
        }

        public void PromptForPushNotificationsWithUserResponse() { }
    }
}
