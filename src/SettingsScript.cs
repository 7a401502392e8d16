/*
 * Drives the settings panel. It shows and hides the panel and its chat and logout confirmation
 * panels through AnimationHandler, and opens external links. It mirrors the CurrentUser sound,
 * music, vibration and chat flags on toggle images, and each toggle flips its flag and swaps the
 * matching sprite in the same step. Logout clears stored preferences and user state and switches
 * from the home screen back to login.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SettingsScript : MonoBehaviour
{
    public static SettingsScript instance;
    public GameObject Panel, ChatConfirmationPanel, LogOutPanel;
    public Sprite SoundOn, SoundOff, MusicOn, MusicOff, VibrationOn, VibrationOff, ChatOn, ChatOff;
    public Image SoundImg, MusicImg, VibrationImg, ChatImg;
    public Text ChatText;

    void Start()
    {
        instance = this;

        // The images are set once here, so they match whatever CurrentUser holds when this
        // component starts.
        SoundImg.sprite = CurrentUser.Sound ? SoundOn : SoundOff;
        MusicImg.sprite = CurrentUser.Music ? MusicOn : MusicOff;
        VibrationImg.sprite = CurrentUser.Vibration ? VibrationOn : VibrationOff;
        ChatImg.sprite = CurrentUser.GameChat ? ChatOn : ChatOff;
    }

    public void HideOrShow(bool visible)
    {
        AnimationHandler.instance.SlideAnimation(Panel, visible, AnimationType.SlideRightToLeft);
    }

    public void ShowHideChatConfirmationPanel(bool visible)
    {
        AnimationHandler.instance.SlideAnimation(ChatConfirmationPanel, visible, AnimationType.SlideBottomToTop);

        // The prompt names the action that confirming would take: with chat on it asks to
        // "Disable", and with chat off it asks to "Enable".
        var text = CurrentUser.GameChat ? "Disable" : "Enable";
        ChatText.text = "Do you really wish to " + text + " GameChat?";
    }

    public void ShowHideLogoutPanel(bool visible)
    {
        AnimationHandler.instance.SlideAnimation(LogOutPanel, visible, AnimationType.SlideRightToLeft);
    }

    public void LogoutBtn()
    {
        HideOrShow(false);
        ShowHideLogoutPanel(false);
        // Deleting all PlayerPrefs removes the saved "Token", so on the next launch SplashScript
        // goes to login instead of auto-login.
        PlayerPrefs.DeleteAll();
        CurrentUser.Reset();
        LoginScript.instance.HideOrShow(true);
        HomeScript.instance.HideOrShow(false);
        // Sign-out runs last, and any exception it throws is caught and dropped, so the logout
        // steps before it stand even when this step fails.
        try
        {
            GoogleSignInScript.instance.GoogleSignOut();
        }
        catch (Exception)
        {
        }
    }

    public void RuleBtn()
    {
        RuleScript.instance.HideOrShow(true);
    }

    public void ShareBtn()
    {
        ReferScript.instance.HideOrShow(true);
    }

    public void PrivacyPolicyBtn()
    {
        Application.OpenURL(Constants.PrivacyPolicy);
    }

    public void TermsAndServicesBtn()
    {
        Application.OpenURL(Constants.TermsAndCondition);
    }

    public void ContactUsBtn()
    {
        // The number comes from the app version reply that SplashScript stores in
        // Constants.appVersion; the tel: URL asks the device to dial it.
        var mobileNo = Constants.appVersion.Data.ContactNumber;
        Application.OpenURL("tel:" + mobileNo);
    }

    public void ToggleSound()
    {
        if (CurrentUser.Sound)
        {
            CurrentUser.Sound = false;
            SoundImg.sprite = SoundOff;
        }
        else
        {
            CurrentUser.Sound = true;
            SoundImg.sprite = SoundOn;
        }
    }

    public void ToggleMusic()
    {
        if (CurrentUser.Music)
        {
            CurrentUser.Music = false;
            MusicImg.sprite = MusicOff;
        }
        else
        {
            CurrentUser.Music = true;
            MusicImg.sprite = MusicOn;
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
        }

        // The pulse is given on every toggle, whether vibration was turned on or off, and only on
        // mobile platforms.
        if (Application.isMobilePlatform)
        {
            Handheld.Vibrate();
        }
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
}
