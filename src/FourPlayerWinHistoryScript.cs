/*
 * Loads every page of four-player history by chaining requests. HideOrShow(true) resets to page 1
 * and posts. Each successful reply clears old rows if it is page 1, then appends its rows and
 * advances CurrentPage. It posts again while CurrentPage is at most the reported TotalPages. Pages
 * are therefore fetched one after another, and their rows appear in page order.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class FourPlayerWinHistoryScript : MonoBehaviour
{
    public static FourPlayerWinHistoryScript instance;
    public GameObject FourPlayerWinHistoryPanel;
    public Text NoRecordsText;
    public Transform RecordScroller;
    public GameObject TransactionsRecord;
    private int CurrentPage = 1;
    private int TotalPages = 0;
    void Start()
    {
        instance = this;
    }
    public void HideOrShow(bool visible)
    {
        AnimationHandler.instance.SlideAnimation(FourPlayerWinHistoryPanel, visible, AnimationType.SlideRightToLeft, .7f);

        if (visible)
        {
            CurrentPage = 1;
            LoadFourPlayerWins();
        }
    }
    public void LoadFourPlayerWins()
    {
        LoadingScript.Show();
        FormsScript.PlayerWiseHistoryForm form = new()
        {
            token = CurrentUser.Token,
            type = "4",
            page = CurrentPage
        };
        WebRequestHandler.instance.Post(Constants.PlayerWiseHistory, JsonUtility.ToJson(form), OnFourPlayerWinsHistoryRequestProcessed);
    }

    private void OnFourPlayerWinsHistoryRequestProcessed(string json, bool success)
    {
        LoadingScript.Hide();
        if (!success)
        {
            Toast.Show("Something went wrong.");
            return;
        }
        PlayerWiseHistoryModelScript.PlayerWiseHistoryResponse response = PlayerWiseHistoryModelScript.PlayerWiseHistoryResponse.FromJson(json);
        if (response.Status == 1)
        { 
            if (CurrentPage == 1)
            {
                // Destroy takes effect at the end of the frame, so removing children while looping
                // over the transform does not disturb the loop.
                foreach (Transform item in RecordScroller)
                {
                    Destroy(item.gameObject);
                }
            }
            // Together with the checks below, the net effect is that the empty-state text shows
            // only when page 1 comes back with no rows.
            if (response.Data.Count == 0)
            {
                NoRecordsText.gameObject.SetActive(CurrentPage == 1);
            }
            else
            {
                NoRecordsText.gameObject.SetActive(false);
            }
            if (response.Data.Count != 0)
            {
                NoRecordsText.gameObject.SetActive(false);
                for (int i = 0; i < response.Data.Count; i++)
                {
                    PlayerWiseHistoryModelScript.Data data = response.Data[i];
                    // Rows with a negative WinAmount are skipped.
                    if (data.WinAmount >= 0)
                    {
                        GameObject row = Instantiate(TransactionsRecord, RecordScroller);
                        FourPlayerWinHistoryItemScript model = row.GetComponent<FourPlayerWinHistoryItemScript>();
                        model.GameBet.text = data.RoomFee.ToString();
                        model.WinRank.text = data.Rank.ToString();
                        model.WinAmount.text = data.WinAmount.ToString();
                        // The value is split on spaces and only the first piece is kept; a value
                        // without a space is shown whole.
                        model.Date.text = data.CreatedAt.Split(" ").First();
                        row.SetActive(true);
                    }
                }
            }
            else
            {
                NoRecordsText.gameObject.SetActive(CurrentPage == 1);
            }
            CurrentPage++;
            TotalPages = response.TotalPages;
            // With TotalPages 3, the replies for pages 1 and 2 each post the next page, and page 3
            // moves CurrentPage to 4 and ends the chain. With TotalPages 0, only page 1 is
            // fetched.
            if (CurrentPage <= TotalPages)
            {
                LoadFourPlayerWins();
            }
        }
        else
        {
            Toast.Show(response.Message);
        }
    }
}
