/*
 * Shows a server notice in a sliding panel and drives the home screen's notice badge. Awake
 * registers the singleton and fetches once, and each open fetches again behind a loading overlay.
 * The badge lights when the first returned notice differs from CurrentUser.Notice. Closing the
 * panel stores the displayed text there and turns the badge off, so the same notice does not light
 * it again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class NoticeScript : MonoBehaviour
{
    public static NoticeScript instance;
    public GameObject NoticePanel;
    public Text NoticeText;
    void Awake()
    {
        instance = this;
        GetNotice();
    }
    public void HideOrShow(bool visible)
    {
        AnimationHandler.instance.SlideAnimation(NoticePanel, visible, AnimationType.SlideRightToLeft, 0.7f);
        if (visible)
        {
            LoadingScript.Show();
            GetNotice();
        }
        else
        {
            CurrentUser.Notice = NoticeText.text;
            HomeScript.instance.NoticeBadge.SetActive(false);
        }
    }

    private void GetNotice()
    {
        WebRequestHandler.instance.Get(Constants.Notice, (string json, bool status) =>
        {
            LoadingScript.Hide();
            NoticeModel response = NoticeModel.FromJson(json);
            if (status && response.Status == 1 && response.Data.Count > 0)
            {
                NoticeText.text = response.Data.First().Notice;
                HomeScript.instance.NoticeBadge.SetActive(CurrentUser.Notice != response.Data.First().Notice);
            }
            else
            {
                NoticeText.text = "Notice Unavailable";
            }
        });
    }
}
