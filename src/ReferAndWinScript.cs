/*
 * Drives a panel with two tabs: a winnings leaderboard with four time ranges and a referral list
 * with two month ranges. Range buttons swap sprites, store a period string and post a request.
 * Both response handlers rebuild the same scroller from one row prefab, so it shows whichever list
 * was handled last. Rows load their pictures asynchronously, and a guard drops pictures whose row
 * is already gone.
 */
using Doozy.Engine.UI;
using System;
using UnityEngine;
using UnityEngine.UI;

public class ReferAndWinScript : MonoBehaviour
{
    public static ReferAndWinScript instance;

    public GameObject RederAndWinPanel;

    public GameObject ReferUnclicked, WinClicked;
    public GameObject ReferOptions, WinOptions;

    public GameObject DailyClicked, WeeklyUnclicked, MonthlyUnclicked, AllTimeUnclicked;
    public GameObject CurrentMonthClicked, LastMonthUnclicked;

    /// <summary>
    /// Period sent as days in the leaderboard request; SelectTime sets it to today, week, month or
    /// all.
    /// </summary>
    public string loadleaderboardtime = "today";
    /// <summary>
    /// Period sent as time_period in the referral request; opening the referral tab replaces the
    /// initial today with month.
    /// </summary>
    public string loadrefertime = "today";

    public Sprite ReferSelected, WinSelected;
    public Sprite DailySelected, WeeklySelected, MonthlySelected, AllTimeSelected;
    public Sprite CurrentMonthSelected, LastMonthSelected;

    public Sprite ReferUnSelected, WinUnSelected;
    public Sprite DailyUnSelected, WeeklyUnSelected, MonthlyUnSelected, AllTimeUnSelected;
    public Sprite CurrentMonthUnSelected, LastMonthUnSelected;

    public Transform LeaderboardScroller;
    public GameObject LeaderboardRecord;
    /// <summary>
    /// Row backgrounds: the first three rows get Gold, Silver and Bronze, later rows get Wrost, and
    /// the current user's row gets Self.
    /// </summary>
    public Sprite Gold, Silver, Bronze, Wrost, Self;
    public Image BannerImg;

    private void Awake()
    {
        instance = this;
    }

    public void HideOrShow(bool visible)
    {
        AnimationHandler.instance.SlideAnimation(RederAndWinPanel, visible, AnimationType.SlideRightToLeft, 0.7f);

        // Opening always returns to the leaderboard tab, which also sends a leaderboard request;
        // the banner below is fetched on both opening and closing.
        if (visible)
        {
            Select("WIN");
        }

        String BannerUrl = Constants.appVersion.Data.BannerUrl;
        // The banner path from the app version data is appended to the media base URL, and the
        // sprite is assigned when the download calls back.
        WebRequestHandler.instance.DownloadSprite(Constants.MediaURL + BannerUrl, delegate (Sprite sprite) {
            BannerImg.sprite = sprite;
        });

    }

    public void Unselected()
    {
        WinClicked.GetComponent<Image>().sprite = WinUnSelected;
        WinOptions.SetActive(false);

        ReferUnclicked.GetComponent<Image>().sprite = ReferUnSelected;
        ReferOptions.SetActive(false);
    }

    /// <summary>
    /// Selection strings are compared exactly; any value other than WIN or REFER leaves both tabs
    /// cleared and loads nothing.
    /// </summary>
    public void Select(string selection)
    {
        Unselected();
        if (selection == "WIN")
        {
            Unselected();
            WinClicked.GetComponent<Image>().sprite = WinSelected;
            WinOptions.SetActive(true);
            LoadLeaderboardData();
        }
        else if (selection == "REFER")
        {
            ReferUnclicked.GetComponent<Image>().sprite = ReferSelected;
            ReferOptions.SetActive(true);
            SelectMonth("CURRENTMONTH");
            LoadReferralData();
        }
    }

    public void UnselectedTime()
    {
        DailyClicked.GetComponent<Image>().sprite = DailyUnSelected;
        WeeklyUnclicked.GetComponent<Image>().sprite = WeeklyUnSelected;
        MonthlyUnclicked.GetComponent<Image>().sprite = MonthlyUnSelected;
        AllTimeUnclicked.GetComponent<Image>().sprite = AllTimeUnSelected;
    }

    /// <summary>
    /// Each branch highlights one button, stores the server's period string and reloads; for
    /// example WEEKLY sends days = week. An unknown string only clears the highlights.
    /// </summary>
    public void SelectTime(string timeselection)
    {
        UnselectedTime();
        if (timeselection == "DAILY")
        {
            DailyClicked.GetComponent<Image>().sprite = DailySelected;
            loadleaderboardtime = "today";
            LoadLeaderboardData();
        }
        else if (timeselection == "WEEKLY")
        {
            WeeklyUnclicked.GetComponent<Image>().sprite = WeeklySelected;
            loadleaderboardtime = "week";
            LoadLeaderboardData();
        }
        else if (timeselection == "MONTHLY")
        {
            MonthlyUnclicked.GetComponent<Image>().sprite = MonthlySelected;
            loadleaderboardtime = "month";
            LoadLeaderboardData();
        }
        else if (timeselection == "ALLTIME")
        {
            AllTimeUnclicked.GetComponent<Image>().sprite = AllTimeSelected;
            loadleaderboardtime = "all";
            LoadLeaderboardData();
        }
    }

    public void UnselectedMonth()
    {
        CurrentMonthClicked.GetComponent<Image>().sprite = CurrentMonthUnSelected;
        LastMonthUnclicked.GetComponent<Image>().sprite = LastMonthUnSelected;
    }

    public void SelectMonth(string monthselection)
    {
        UnselectedMonth();
        if (monthselection == "CURRENTMONTH")
        {
            CurrentMonthClicked.GetComponent<Image>().sprite = CurrentMonthSelected;
            loadrefertime = "month";
            LoadReferralData();
        }
        else if (monthselection == "LASTMONTH")
        {
            LastMonthUnclicked.GetComponent<Image>().sprite = LastMonthSelected;
            loadrefertime = "last_month";
            LoadReferralData();
        }
    }

    /// <summary>
    /// Shows the loading overlay, which the response handler hides on both success and failure,
    /// then posts the session token and the chosen period as JSON.
    /// </summary>
    public void LoadLeaderboardData()
    {
        LoadingScript.Show();
        FormsScript.LeaderboardForm form = new FormsScript.LeaderboardForm
        {
            token = CurrentUser.Token,
            days = loadleaderboardtime,
        };
        WebRequestHandler.instance.Post(Constants.Leaderboard, JsonUtility.ToJson(form), OnLeaderboardRequestProcessed);
    }

    void OnLeaderboardRequestProcessed(string json, bool success)
    {
        LoadingScript.Hide();
        if (!success)
        {
            Toast.Show("Something went wrong.");
            return;
        }
        var resp = LeaderboardModelScript.LeaderboardResponse.FromJson(json);
        // If the status is not 1, the old rows stay in place and no message is shown.
        if (resp.Status == 1)
        {
            // Destroy takes effect at the end of the frame, so the old rows remain while the new
            // ones are added, then disappear together.
            foreach (Transform item in LeaderboardScroller)
            {
                Destroy(item.gameObject);
            }

            bool SelfCheck = false;

            for (int i = 0; i < resp.Data.Count; i++)
            {
                GameObject NewObj = Instantiate(LeaderboardRecord, LeaderboardScroller);
                Leaderboarditemscript view = NewObj.GetComponent<Leaderboarditemscript>();
                // The background depends on position, not on server rank: index 0 Gold, 1 Silver,
                // 2 Bronze, 3 and later Wrost.
                view.BG.sprite = (i == 0) ? Gold : (i == 1) ? Silver : (i == 2) ? Bronze : Wrost;
                // The current user's row is switched to Self and is marked as listed, which the
                // break check below depends on.
                if(CurrentUser.NumericId == resp.Data[i].NumericId) { view.BG.sprite = Self; SelfCheck = true; }
                view.SetSrNo(resp.Data[i].Rank);
                if (!string.IsNullOrEmpty(resp.Data[i].Name))
                {
                    view.Name.text = resp.Data[i].Name;
                }
                else
                {
                    view.Name.text = "Unnamed";
                }

                view.Balance.text = resp.Data[i].TotalWinningAmount.ToString();
                if (resp.Data[i].Profilepic == "")
                {
                    // With no picture path, the avatar string is parsed as an index into the
                    // profile sprites; for example, 3 picks the fourth sprite.
                    view.UserImage.sprite = ProfileSelection.instance.profile[int.Parse(resp.Data[i].Avatar)].sprite;
                }
                else
                {
                    // The download finishes later; the row's Image is captured so that the sprite
                    // lands on that row.
                    WebRequestHandler.instance.DownloadSprite(Constants.APIBaseURL + resp.Data[i].Profilepic, delegate (Sprite sprite) {
                        onSpriteDownloaded(view.UserImage, sprite);
                    });
                }

                if (i == 1 || i == 2)
                {
                    view.Name.color = Color.black;
                    view.Balance.color = Color.black;
                }

                NewObj.SetActive(true);
                // Stops once the user has appeared and index 10 has been passed. A user at index 4
                // ends the list after index 10, a user at index 15 ends it right after that row,
                // and a user who never appears gets every row.
                if (SelfCheck && i > 9) break;
            }

        }
    }

    public void LoadReferralData()
    {
        LoadingScript.Show();
        FormsScript.ReferListForm form = new FormsScript.ReferListForm
        {
            token = CurrentUser.Token,
            time_period = loadrefertime,
        };
        WebRequestHandler.instance.Post(Constants.ReferralRecords, JsonUtility.ToJson(form), OnReferListRequestProcessed);
    }

    void OnReferListRequestProcessed(string json, bool success)
    {
        LoadingScript.Hide();
        if (!success)
        {
            Toast.Show("Something went wrong.");
            return;
        }
        var resp = ReferListModel.ReferListResponse.FromJson(json);
        if (resp.Status == 1)
        {
            foreach (Transform item in LeaderboardScroller)
            {
                Destroy(item.gameObject);
            }

            for (int i = 0; i < resp.Data.Count; i++)
            {
                GameObject NewObj = Instantiate(LeaderboardRecord, LeaderboardScroller);
                Leaderboarditemscript view = NewObj.GetComponent<Leaderboarditemscript>();
                view.BG.sprite = (i == 0) ? Gold : (i == 1) ? Silver : (i == 2) ? Bronze : Wrost;
                // Rank is the list position plus one, so the server's order sets the numbering.
                view.SetSrNo(i + 1);
                if (!string.IsNullOrEmpty(resp.Data[i].Name))
                {
                    view.Name.text = resp.Data[i].Name;
                }
                else
                {
                    view.Name.text = "Unnamed";
                }
                view.Balance.text = resp.Data[i].Amount.ToString();
                if (resp.Data[i].Profile == "")
                {
                    view.UserImage.sprite = ProfileSelection.instance.profile[int.Parse(resp.Data[i].Avatar)].sprite;
                }
                else
                {
                    WebRequestHandler.instance.DownloadSprite(Constants.APIBaseURL + resp.Data[i].Profile, delegate (Sprite sprite) {
                        onSpriteDownloaded(view.UserImage, sprite);
                    });
                }

                if (i == 1 || i == 2)
                {
                    view.Name.color = Color.black;
                    view.Balance.color = Color.black;
                }

                NewObj.SetActive(true);
            }
        }
        else
        {
            // Unlike the leaderboard handler, a status other than 1 here shows the server's
            // message.
            Toast.Show(resp.Message);
        }
    }
    /// <summary>
    /// The truthiness test uses Unity's destroyed-object check, so a picture that arrives after a
    /// reload destroyed its row is dropped.
    /// </summary>
    void onSpriteDownloaded(Image image, Sprite sprite)
    {
        if (image)
        {
            image.sprite = sprite;
        }
    }
}
