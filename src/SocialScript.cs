/*
 * Shows and hides the social panel with a left-to-right slide, and opens the Telegram, Facebook
 * and Instagram links from the app version data that SplashScript loads into Constants.appVersion.
 */
using UnityEngine;

public class SocialScript : MonoBehaviour
{
    public static SocialScript instance;
    public GameObject SocialPanel;

    private void Awake()
    {
        instance = this;
    }

    public void HideOrShow(bool visible)
    {
        AnimationHandler.instance.SlideAnimation(SocialPanel, visible, AnimationType.SlideLeftToRight);
    }

    public void TelegramBtn()
    {
        Application.OpenURL(Constants.appVersion.Data.TelegramLink);
    }

    public void FacebookBtn()
    {
        Application.OpenURL(Constants.appVersion.Data.FacebookLink);
    }

    public void InstagramBtn()
    {
        Application.OpenURL(Constants.appVersion.Data.InstragramLink);
    }
}
