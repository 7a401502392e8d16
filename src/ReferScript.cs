/*
 * Shows a slide-in referral panel and shares an invitation text through the Android share sheet.
 * Share starts a coroutine that builds the message from the user's referral code and the web URL
 * in the app version data. Outside the editor it opens a chooser, then it waits until isFocus is
 * true before clearing isProcessing.
 */
using Doozy.Engine.UI;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ReferScript : MonoBehaviour
{
    public static ReferScript instance;

    public GameObject ReferPanel;

    private bool isProcessing, isFocus;

    public Button LoadReferURLBtn;

    void Awake()
    {
        instance = this;
    }

    public void HideOrShow(bool visible)
    {
        AnimationHandler.instance.SlideAnimation(ReferPanel, visible, AnimationType.SlideLeftToRight, 0.7f);
    }
    public void Share()
    {
        StartCoroutine(ShareTextInAnroid());
    }
    /// <summary>
    /// Registers a listener that opens the download page on later clicks; calling this method does
    /// not open the page itself.
    /// </summary>
    public void LoadReferURL()
    {
        LoadReferURLBtn.onClick.AddListener(() =>
        {
            Application.OpenURL("https://downloads.example/app.apk");
        });
    }

    public IEnumerator ShareTextInAnroid()
    {
        string content = "Join me on Ludo Quametec to play an exciting online ludo game and WIN real CASH daily.\r\rUse my code to get started!\rMy referral code is: " + CurrentUser.ReferralCode + "\r\rDownload Ludo Quametec Now\r" + Constants.appVersion.Data.WebUrl;
        isProcessing = true;
        // The Android intent calls run only outside the editor; in the editor only the wait below
        // happens.
        if (!Application.isEditor)
        {
            LoadingScript.Hide();
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
            intentObject.Call<AndroidJavaObject>("setType", "text/plain");
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), "");
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), content);
            AndroidJavaObject unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
            // The intent goes through a chooser so the user picks the receiving app, and the
            // chooser is started from Unity's current activity.
            AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share your high score");
            unity.Call("startActivity", chooser);
        }
        yield return new WaitUntil(() => isFocus);
        isProcessing = false;
    }
}
