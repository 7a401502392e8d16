/*
 * Logs a message and, on Android only, shows it as a native toast through JNI, posting the toast
 * call to the activity's UI thread. The second method does the same with a fixed message but does
 * not log it.
 */
using UnityEngine;

class Toast
{
    public static void Show(string message)
    {
        Debug.Log(message);
        if (Application.platform != RuntimePlatform.Android)
            return;

        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject unityActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        // No toast is shown if the Unity player has no current activity.
        if (unityActivity != null)
        {
            AndroidJavaClass toastClass = new AndroidJavaClass("android.widget.Toast");
            // Android toasts must be created on the UI thread, so the work is posted through
            // runOnUiThread instead of running on Unity's thread.
            unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                // Duration 0 is Android's short toast length.
                AndroidJavaObject toastObject = toastClass.CallStatic<AndroidJavaObject>("makeText", unityActivity, message, 0);
                toastObject.Call("show");
            }));
        }
    }

    public static void ShowAndroidDefaltMessage()
    {
        string message = "something went wrong";
        if (Application.platform != RuntimePlatform.Android)
            return;

        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject unityActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        if (unityActivity != null)
        {
            AndroidJavaClass toastClass = new AndroidJavaClass("android.widget.Toast");
            unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                AndroidJavaObject toastObject = toastClass.CallStatic<AndroidJavaObject>("makeText", unityActivity, message, 0);
                toastObject.Call("show");
            }));
        }
    }
}
