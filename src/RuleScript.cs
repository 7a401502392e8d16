/*
 * Shows a slide-in rules panel and fills its text from the notice endpoint each time the panel is
 * shown or hidden.
 */
using Doozy.Engine.UI;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class RuleScript : MonoBehaviour
{
    public static RuleScript instance;

    public GameObject RulePanel;

    public Text RulesText;

    void Awake()
    {
        instance = this;
    }

    public void HideOrShow(bool visible)
    {
        AnimationHandler.instance.SlideAnimation(RulePanel, visible, AnimationType.SlideRightToLeft, 0.7f);
        GetRules();
    }

    private void GetRules()
    {
        // The callback hides the loading overlay, then shows the rules of the first notice entry,
        // or a fixed message when the status is not 1.
        WebRequestHandler.instance.Get(Constants.Notice, delegate (string json, bool status) {
            LoadingScript.Hide();
            NoticeModel noticeResp = NoticeModel.FromJson(json);
            if (noticeResp.Status == 1)
            {
                RulesText.text = noticeResp.Data.First().Rules;
            }
            else
            {
                RulesText.text = "Game Rules Unavailable";
            }
        });
    }
}
