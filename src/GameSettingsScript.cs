/*
 * Keeps the settings panel in step with the CurrentUser flags for sound, music, vibration and game
 * chat. Start sets each toggle icon from its stored flag. Each Toggle method flips its flag and
 * swaps the matching sprite, so icon and flag stay paired; sound and music also pass the new state
 * to SoundManager. Changing game chat takes two steps: ShowHideChatConfirmationPanel slides in a
 * prompt worded from the current flag, and ToggleGameChat makes the change. ShareBtn runs a
 * coroutine that hands the referral code to an Android share sheet.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GameSettingsScript : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start rather than Awake, so it is only usable once this component's Start has
    /// run.
    /// </summary>
    public static GameSettingsScript instance;
    public GameObject GameSettingsPanel, ChatConfirmationPanel;
    public Sprite SoundOn, SoundOff, MusicOn, MusicOff, VibrationOn, VibrationOff, ChatOn, ChatOff;
    public Image SoundImg, MusicImg, VibrationImg, ChatImg;
    public Text ChatText;
    void Start()
    {
        instance = this;
        SoundImg.sprite = CurrentUser.Sound ? SoundOn : SoundOff;
        MusicImg.sprite = CurrentUser.Music ? MusicOn : MusicOff;
        VibrationImg.sprite = CurrentUser.Vibration ? VibrationOn : VibrationOff;
        // ChatImg is optional here; without the check, a scene with no chat icon would throw a
        // NullReferenceException in Start.
        if(ChatImg != null) ChatImg.sprite = CurrentUser.GameChat ? ChatOn : ChatOff;


    }

    public void HideOrShow(bool visible)
    {
        AnimationHandler.instance.SlideAnimation(GameSettingsPanel, visible, AnimationType.SlideLeftToRight, 0.7f);
    }
    public void ExitBtn()
    {
        HomeScript.instance.HideOrShow(true);
        HideOrShow(false);
    }
    public void ShareBtn()
    {
        StartCoroutine(ShareTextInAnroid());
    }
    public void ToggleSound()
    {
        if (CurrentUser.Sound)
        {
            CurrentUser.Sound = false;
            SoundImg.sprite = SoundOff;
            // Sound maps to SetSoundStateMusic, while Music below maps to SetSoundStateBG; keep
            // these pairings when changing either toggle.
            SoundManager.SetSoundStateMusic(false);
        }
        else
        {
            CurrentUser.Sound = true;
            SoundImg.sprite = SoundOn;
            SoundManager.SetSoundStateMusic(true);
        }
    }

    public void ToggleMusic()
    {
        if (CurrentUser.Music)
        {
            CurrentUser.Music = false;
            MusicImg.sprite = MusicOff;
            SoundManager.SetSoundStateBG(false);
        }
        else
        {
            CurrentUser.Music = true;
            MusicImg.sprite = MusicOn;
            SoundManager.SetSoundStateBG(true);
        }
    }

    public void ToggleVibration()
    {
        if (CurrentUser.Vibration)
        {
            CurrentUser.Vibration = false;
            VibrationImg.sprite = VibrationOff;
        }
        else
        {
            CurrentUser.Vibration = true;
            VibrationImg.sprite = VibrationOn;
            // Vibrating when the setting is switched on gives immediate feedback; Handheld.Vibrate
            // is only called on mobile platforms.
            if (Application.isMobilePlatform)
                Handheld.Vibrate();
        }
    }

    public void ShowHideChatConfirmationPanel(bool visible)
    {
        AnimationHandler.instance.SlideAnimation(ChatConfirmationPanel, visible, AnimationType.SlideLeftToRight, 0.7f);

        // The wording reads the flag before any toggle, so it names the opposite state: with
        // GameChat true, the prompt says "Disable".
        var action = CurrentUser.GameChat ? "Disable" : "Enable";
        ChatText.text = "Do you really wish to " + action + " GameChat?";
    }

    public void ToggleGameChat()
    {
        if (CurrentUser.GameChat)
        {
            CurrentUser.GameChat = false;
            ChatImg.sprite = ChatOff;
        }
        else
        {
            CurrentUser.GameChat = true;
            ChatImg.sprite = ChatOn;
        }
    }



    public IEnumerator ShareTextInAnroid()
    {


        string shareSubject = "";
        string shareText = "This is my Referral Code: " + CurrentUser.ReferralCode;

        // The Android Java bridge is only used outside the editor; the coroutine still yields
        // until the end of the frame either way.
        if (!Application.isEditor)
        {
            // Builds an ACTION_SEND text/plain intent with an empty subject and the referral text,
            // wraps it in a system chooser, and starts it from Unity's current activity.
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
            intentObject.Call<AndroidJavaObject>("setType", "text/plain");
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), shareSubject);
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), shareText);
            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share your high score");
            currentActivity.Call("startActivity", chooser);
        }

        yield return new WaitForEndOfFrame();
    }


}
