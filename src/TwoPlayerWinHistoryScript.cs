/*
 * Loads the player's two-player game history page by page and shows one row for each game with a
 * non-negative win amount. Opening the panel resets to page 1 and starts a chain: each successful
 * reply adds its rows, increments CurrentPage and, while that is still within the server's
 * TotalPages, requests the next page at once. Rows are cleared only when page 1 arrives, so later
 * pages are appended.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Linq;

public class TwoPlayerWinHistoryScript : MonoBehaviour
{
    public static TwoPlayerWinHistoryScript instance;
    public GameObject TwoPlayerWinHistoryPanel;
    public Text NoRecordsText;
    /// <summary>
    /// CurrentPage is the page to request next, and TotalPages is refreshed from every reply.
    /// </summary>
    private int CurrentPage = 1, TotalPages;
    public Transform RecordScroller;
    public GameObject TransactionsRecord;
    void Start()
    {
        instance = this;
    }

    public void HideOrShow(bool visible)
    {
        AnimationHandler.instance.SlideAnimation(TwoPlayerWinHistoryPanel, visible, AnimationType.SlideRightToLeft);
        // Only showing reloads, and it restarts from page 1 so the list is rebuilt from the
        // beginning.
        if (visible)
        {
            CurrentPage = 1;
            LoadTwoPlayerWins();
        }
    }

    public void LoadTwoPlayerWins()
    {
        LoadingScript.Show();

        FormsScript.PlayerWiseHistoryForm playerWiseHistoryForm = new FormsScript.PlayerWiseHistoryForm();
        playerWiseHistoryForm.token = CurrentUser.Token;
        playerWiseHistoryForm.type = "2";
        playerWiseHistoryForm.page = CurrentPage;

        var json = JsonUtility.ToJson(playerWiseHistoryForm);
        WebRequestHandler.instance.Post(Constants.PlayerWiseHistory, json, OnTwoPlayerWinsHistoryRequestProcessed);
    }
    private void OnTwoPlayerWinsHistoryRequestProcessed(string json, bool success)
    {
        LoadingScript.Hide();
        if (!success)
        {
            // A failed request also ends the chain and keeps the rows already loaded.
            Toast.Show("Something went wrong.");
            return;
        }

        PlayerWiseHistoryModelScript.PlayerWiseHistoryResponse playerWiseHistoryResponse = PlayerWiseHistoryModelScript.PlayerWiseHistoryResponse.FromJson(json);
        if (playerWiseHistoryResponse.Status == 1)
        {
            if (CurrentPage == 1)
                foreach (Transform child in RecordScroller)
                {
                    Destroy(child.gameObject);
                }

            // Only an empty first page shows "no records"; an empty later page keeps the rows of the
            // pages before it.
            if (playerWiseHistoryResponse.Data.Count == 0)
            {
                NoRecordsText.gameObject.SetActive(CurrentPage == 1);
            }
            else
            {
                NoRecordsText.gameObject.SetActive(false);
            }

            if (playerWiseHistoryResponse.Data.Count != 0)
            {
                NoRecordsText.gameObject.SetActive(false);
                for (int i = 0; i < playerWiseHistoryResponse.Data.Count; ++i)
                {
                    PlayerWiseHistoryModelScript.Data data = playerWiseHistoryResponse.Data[i];

                    // Games with a negative win amount get no row; a page made up only of such
                    // games adds nothing but still counts toward paging.
                    if (data.WinAmount >= 0)
                    {
                        GameObject NewObj = Instantiate(TransactionsRecord, RecordScroller);
                        TwoPlayerWinHistoryItemScript item = NewObj.GetComponent<TwoPlayerWinHistoryItemScript>();
                        item.GameBet.text = data.RoomFee.ToString();
                        item.WinRank.text = data.Rank.ToString();
                        item.WinAmount.text = data.WinAmount.ToString();
                        // Only the text before the first space of CreatedAt is shown.
                        item.Date.text = data.CreatedAt.Split(" ").First();
                        NewObj.SetActive(true);
                    }
                }
            }
            else
            {
                NoRecordsText.gameObject.SetActive(CurrentPage == 1);
            }

            CurrentPage++;
            TotalPages = playerWiseHistoryResponse.TotalPages;
            // For example, with TotalPages 3, pages 1, 2 and 3 load in turn; after page 3,
            // CurrentPage is 4, above 3, so the chain stops. A TotalPages of 0 or 1 stops it after
            // the first page.
            if (CurrentPage <= TotalPages)
            {
                LoadTwoPlayerWins();
            }
        }
        else
        {
            // For any Status other than 1, the server message is shown and the chain ends without
            // changing CurrentPage.
            Toast.Show(playerWiseHistoryResponse.Message);
        }
    }
}
