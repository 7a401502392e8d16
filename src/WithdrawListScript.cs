/*
 * Shows the player's withdrawal history. Opening the panel posts the user's token to the history
 * endpoint behind a loading overlay. The callback parses the reply with WithdrawListModel. On
 * status 1 it destroys the earlier rows and builds one row per record, filling in status,
 * reference, method, amount and time; otherwise it toasts the server message.
 */
using UnityEngine;
using UnityEngine.UI;

public class WithdrawListScript : MonoBehaviour
{
    public static WithdrawListScript instance;
    public GameObject WithdrawListPanel;
    public Text NoRecordsText;
    public Transform RecordScroller;
    public GameObject WithdrawRecord;

    private void Awake()
    {
        instance = this;
    }
    public void HideOrShow(bool visible)
    {
        AnimationHandler.instance.SlideAnimation(WithdrawListPanel, visible, AnimationType.SlideRightToLeft, 0.7f);
        // The request is sent on every call, including when the panel is being hidden, because
        // visible is not checked.
        ShowWithdrawHistory();
    }
    public void ShowWithdrawHistory()
    {

        LoadingScript.Show();
        FormsScript.WithdrawListForm form = new FormsScript.WithdrawListForm();
        form.token = CurrentUser.Token;
        string json = JsonUtility.ToJson(form);
        WebRequestHandler.instance.Post(Constants.WithdrawHistory, json, OnWithdrawHistoryRequestProcessed);
    }

    private void OnWithdrawHistoryRequestProcessed(string json, bool success)
    {
        // The overlay is dropped first so it closes whatever the outcome; a request that failed has
        // no reply to parse.
        LoadingScript.Hide();
        if (!success)
        {
            Toast.Show("Cannot Process Your Request, Please Try Again Later...");
            return;
        }

        WithdrawListModel.WithdrawListResponse withdrawListResponse = WithdrawListModel.WithdrawListResponse.FromJson(json);
        if (withdrawListResponse.Status == 1)
        {
            // Earlier rows are destroyed; each refresh instantiates a fresh set.
            foreach (Transform child in RecordScroller)
            {
                Destroy(child.gameObject);
            }
            if (withdrawListResponse.Data.Count == 0)
            {
                NoRecordsText.gameObject.SetActive(true);
            }
            else
            {
                NoRecordsText.gameObject.SetActive(false);
            }
            if (withdrawListResponse.Data.Count != 0)
            {
                NoRecordsText.gameObject.SetActive(false);
                for (int i = 0; i < withdrawListResponse.Data.Count; i++)
                {
                    GameObject row = Instantiate(WithdrawRecord, RecordScroller);
                    WithdrawHistoryItem item = row.GetComponent<WithdrawHistoryItem>();
                    WithdrawListModel.Data withdrawal = withdrawListResponse.Data[i];
                    // Codes A, P and R map to a label and colour; any other code leaves the
                    // template's own text and colour.
                    if (withdrawal.Status.ToString() == "A")
                    {
                        item.TxnStatus.text = "Approved";
                        item.TxnStatus.color = Color.green;
                    }
                    else if (withdrawal.Status.ToString() == "P")
                    {
                        item.TxnStatus.text = "Pending";
                        item.TxnStatus.color = Color.yellow;
                    }
                    else if (withdrawal.Status.ToString() == "R")
                    {
                        item.TxnStatus.text = "Rejected";
                        item.TxnStatus.color = Color.red;
                    }
                    item.UTRNumber.text = withdrawal.UtrId;
                    item.TxnSource.text = withdrawal.Mode.ToString().ToUpper();
                    // Amount is a whole number, so 500 shows as ₹500.
                    item.TxnAmount.text = "₹"+ withdrawal.Amount.ToString();
                    //date
                    item.DateAndTime.text = withdrawal.CreatedAt.ToString().FromUnixTime().ToString("dd/MM/yyyy hh:mm tt");
                    row.SetActive(true);
                }
            }
            else
            {
                NoRecordsText.gameObject.SetActive(true);
            }
        }
        else
            Toast.Show(withdrawListResponse.Message);
    }

}
