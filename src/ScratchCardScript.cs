/*
 * Lists the user's scratch cards and lets one be scratched. The list handler rebuilds rows from
 * the server, puts unscratched cards on top, wires each one to OnCardScratchingOpen and updates
 * the home badge count. Opening a card clones a template into a container, and a coroutine polls
 * its scratch progress. Once progress passes 0.3, the coroutine reveals the card, credits the
 * wallet locally and reports the scratch, and the reward response reloads the list.
 */
using Doozy.Engine.UI;
using ScratchCardAsset;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScratchCardScript : MonoBehaviour
{
    public static ScratchCardScript instance;

    /// <summary>
    /// Manager of the card opened most recently; HideOrShowCardScraching resets it when hiding.
    /// </summary>
    private ScratchCardManager SCManager;

    public GameObject ScratchCardPanel;
    public GameObject CardScratching, CardScratchingChild;
    public GameObject ScratchRecord;
    public Text NoRecordsText, TotalEarnings;
    public Transform RecordScroller;

    /// <summary>
    /// The instance is set in Start, not Awake, and the list is fetched as soon as the object
    /// starts.
    /// </summary>
    void Start()
    {
        instance = this;
        LoadScratchCardList();
    }

    public void HideOrShow(bool visible)
    {
        AnimationHandler.instance.SlideAnimation(ScratchCardPanel, visible, AnimationType.SlideLeftToRight, 0.7f);
        LoadScratchCardList();
    }
    public void HideOrShowCardScraching(bool visible)
    {
        CardScratchingChild.SetActive(visible);
        if (!visible)
        {
            SCManager.ResetScratchCard();
        }
        LoadScratchCardList();
    }
    /// <summary>
    /// Clears any earlier clone from the container before adding a new one, so one card is shown at
    /// a time.
    /// </summary>
    public void OnCardScratchingOpen(string Amount, string Id)
    {
        CardScratching.SetActive(true);
        CardScratchingItemScript view;

        foreach (Transform item in CardScratching.transform)
        {
            Destroy(item.gameObject);
        }
        GameObject NewObj = Instantiate(CardScratchingChild, CardScratching.transform);
        view = NewObj.GetComponent<CardScratchingItemScript>();
        SCManager = view.ScratchCardManager.GetComponent<ScratchCardManager>();
        NewObj.SetActive(true);
        view.WinText.GetComponent<Text>().text = Amount;
        view.ScratchCardBg.SetActive(true);
        view.ScratchCardCover.SetActive(true);
        SCManager.Progress.GetProgress();
        StartCoroutine(WaitForScratching(Id,Amount));
    }

    IEnumerator WaitForScratching(string Id, string Amount)
    {
        // Progress is first polled half a second after opening, then every 0.1 seconds.
        yield return new WaitForSeconds(0.5f);
        SCManager.Progress.GetProgress();
        // Polling stops when the container is deactivated; if that happens before the threshold,
        // nothing is credited or reported.
        while (CardScratching.activeSelf == true)
        {
            if (SCManager.Progress.GetProgress() > 0.3)
            {
                SCManager.Card.FillInstantly();
                // The wallet is raised locally before any server response; for example, an Amount
                // of 10 adds 10 to MainWallet, and the home label shows CurrentUser.Balance.
                CurrentUser.MainWallet += float.Parse(Amount);
                HomeScript.instance.Balance.text = CurrentUser.Balance.ToString();
                CardScratch(Id);
                break;
            }
            yield return new WaitForSeconds(0.1f);
        }

    }

    public void LoadScratchCardList()
    {
        LoadingScript.Show();
        FormsScript.ScratchCardListForm form = new FormsScript.ScratchCardListForm
        {
            token = CurrentUser.Token,
        };
        WebRequestHandler.instance.Post(Constants.ScratchCardList, JsonUtility.ToJson(form), OnScratchCardListRequestProcessed);
    }


    void OnScratchCardListRequestProcessed(string json, bool success)
    {
        LoadingScript.Hide();
        if (!success)
        {
            Toast.Show("Something went wrong.");
            return;
        }
        var resp = ScratchCardListModel.ScratchCardListResponse.FromJson(json);
        // The total is written before the status check, so it is set even when the status is not
        // 1.
        TotalEarnings.text = resp.Total.ToString();
        int UnscratchCount = 0;
        if (resp.Status == 1)
        {
            foreach (Transform item in RecordScroller)
            {
                Destroy(item.gameObject);
            }


            if (resp.Data.Count == 0)
            {
                NoRecordsText.gameObject.SetActive(true);
            }
            else
            {
                NoRecordsText.gameObject.SetActive(false);
            }

            if (resp.Data.Count != 0)
            {
                NoRecordsText.gameObject.SetActive(false);
                for (int i = 0; i < resp.Data.Count; i++)
                {
                    GameObject NewObj = Instantiate(ScratchRecord, RecordScroller);
                    ScratchCardListItemScript view = NewObj.GetComponent<ScratchCardListItemScript>();
                    ScratchCardListModel.Data responsedata = resp.Data[i];
                    // Status 1 marks a scratched card, which only shows its amount; any other
                    // status is treated as unscratched.
                    if (responsedata.Status == 1)
                    {
                        view.Scratched.SetActive(true);
                        view.ScratchedAmount.text = responsedata.Amount.ToString();
                        view.ScratchedText.SetActive(true);
                        view.ScratchedBG.SetActive(true);
                    }
                    else
                    {
                        UnscratchCount++;
                        view.UnScratched.SetActive(true);
                        view.ScratchID = responsedata.Id;
                        // RemoveAllListeners clears only listeners added from script, not ones set
                        // in the inspector, before the open action is added.
                        Button button = view.UnScratched.GetComponent<Button>();
                        button.onClick.RemoveAllListeners();
                        // responsedata is declared inside the loop, so each lambda keeps its own
                        // card's amount and ID.
                        button.onClick.AddListener(() => { 
                            OnCardScratchingOpen(responsedata.Amount.ToString(),responsedata.Id); 
                        });
     
                        // Moving unscratched rows to the front puts them above scratched ones in
                        // reverse arrival order: with A scratched and B and C unscratched, the
                        // rows end up C, B, A.
                        NewObj.transform.SetAsFirstSibling();
                    }
                    NewObj.SetActive(true);
                }
            }
            else
            {
                NoRecordsText.gameObject.SetActive(true);
            }

            // The badge shows the unscratched count and is hidden when that count is zero.
            HomeScript.instance.ScratchCardBadge.GetComponentInChildren<Text>(true).text = UnscratchCount.ToString();
            HomeScript.instance.ScratchCardBadge.SetActive(UnscratchCount > 0);
        }
        else
        {
            Toast.Show(resp.Message);
        }
    }
    public void CardScratch(string ID)
    {
        FormsScript.ScratchRewardForm scratchRewardForm = new FormsScript.ScratchRewardForm
        {
            token = CurrentUser.Token,
            scratchId = ID,
        };
        WebRequestHandler.instance.Post(Constants.ScratchReward, JsonUtility.ToJson(scratchRewardForm), OnScratchRewardRequestProcessed);
    }


    void OnScratchRewardRequestProcessed(string json, bool success)
    {
        // The list is reloaded once the server has the scratch, so the card shows scratched.
        LoadScratchCardList();
        if (!success)
        {
            Toast.Show("Something went wrong.");
            return;
        }
        var resp = ScratchRewardModel.ScratchRewardResponse.FromJson(json);
        // A status other than 1 only shows the server message; CurrentUser is not touched here.
        if (resp.Status != 1)
        {
            Toast.Show(resp.Message);
        }
    }
}
