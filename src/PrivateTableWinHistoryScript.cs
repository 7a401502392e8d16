/*
 * Fetches the user's private-table results and lists them in a scrolling panel.
 * LoadPrivateTableWins posts the session token, and the callback rebuilds the list: it clears old
 * rows, toggles the no-records text by whether the result is empty, and adds one row per entry
 * whose win amount is not negative. A failed request or a non-1 status only shows a toast and
 * keeps the existing rows.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PrivateTableWinHistoryScript : MonoBehaviour
{
    public static PrivateTableWinHistoryScript instance;
    public GameObject PrivateTableWinHistoryPanel;

    public Text NoRecordsText;
    public Transform RecordScroller;
    public GameObject TransactionsRecord;

    /// <summary>
    /// instance is set in Start, so calls made through it from other objects' Awake find it unset.
    /// </summary>
    void Start()
    {
        instance = this;
    }

    public void HideOrShow(bool visible)
    {
        AnimationHandler.instance.SlideAnimation(PrivateTableWinHistoryPanel, visible, AnimationType.SlideRightToLeft, 0.7f);
    }

    public void LoadPrivateTableWins()
    {
        LoadingScript.Show();
        FormsScript.PrivateTableWinsHistoryForm form = new FormsScript.PrivateTableWinsHistoryForm
        {
            token = CurrentUser.Token
        };
        WebRequestHandler.instance.Post(Constants.PrivateTableHistory, JsonUtility.ToJson(form), OnPrivateTableWinHistoryRequestProcessed);
    }

    void OnPrivateTableWinHistoryRequestProcessed(string json, bool success)
    {
        LoadingScript.Hide();
        if (!success)
        {
            Toast.Show("Something went wrong.");
            return;
        }
        PrivateTableWinHistoryModel.PrivateTableWinHistoryResponse response = PrivateTableWinHistoryModel.PrivateTableWinHistoryResponse.FromJson(json);
        if (response.Status == 1)
        {
            foreach (Transform record in RecordScroller)
            {
                Destroy(record.gameObject);
            }
            if (response.Data.Count == 0)
            {
                NoRecordsText.gameObject.SetActive(true);
            }
            else
            {
                NoRecordsText.gameObject.SetActive(false);
            }
            // Rows are built only for a non-empty list, and the no-records text is set again to
            // match.
            if (response.Data.Count != 0)
            {
                NoRecordsText.gameObject.SetActive(false);
                for (var i = 0; i < response.Data.Count; i++)
                {
                    PrivateTableWinHistoryModel.Data data = response.Data[i];
                    // Entries with a negative WinAmount get no row.
                    if (data.WinAmount >= 0)
                    {
                        GameObject row = Instantiate(TransactionsRecord, RecordScroller);
                        PrivateTableWinHistoryItemScript item = row.GetComponent<PrivateTableWinHistoryItemScript>();
                        item.GameBet.text = data.RoomFee.ToString();
                        item.WinRank.text = data.Rank.ToString();
                        item.WinAmount.text = data.WinAmount.ToString();
                        // Only the text before the first space of CreatedAt is kept, which drops
                        // anything after it, such as a time part.
                        item.Date.text = data.CreatedAt.Split(" ", StringSplitOptions.None).First();
                        row.SetActive(true);
                    }
                }
            }
            else
            {
                NoRecordsText.gameObject.SetActive(true);
            }
        }
        else
        {
            Toast.Show(response.Message);
        }
    }
}
