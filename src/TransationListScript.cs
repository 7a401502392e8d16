/*
 * Lists the player's wallet transactions, filtered by a time period and a type chosen from two
 * rows of buttons. Each selection swaps button sprites, stores the filter as a server string in
 * loadtime or loadtype, and reloads through LoadTransactionHistory, which posts both filters with
 * the user's token. The reply handler clears the scroller, then builds one row per record from the
 * TransactionsRecord template or shows NoRecordsText when the list is empty. The filters persist
 * between loads, so changing one keeps the other.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TransationListScript : MonoBehaviour
{
    /// <summary>
    /// AllTypes is the header of the type dropdown; it takes on the sprite of whichever type is
    /// chosen.
    /// </summary>
    public GameObject AllTypes;
    public GameObject All;
    public GameObject WithdrawType;
    public GameObject DepositType;
    public GameObject ScratchCardType;
    public GameObject BonusType;
    public GameObject WinLossType;
    public GameObject Today;
    public GameObject Yestarday;
    public GameObject AllTime;
    /// <summary>
    /// Arrow is hidden while the type options are open and after a time period is picked, and is
    /// shown again once a type is picked.
    /// </summary>
    public GameObject Arrow;
    public Sprite AllTypeSelected;
    public Sprite TodaySelected;
    public Sprite YestardaySelected;
    public Sprite AllTimeSelected;
    // unselect
    public Sprite AllTypeUnSelected;
    public Sprite TodayUnSelected;
    public Sprite YestardayUnSelected;
    public Sprite AllTimeUnSelected;
    // select
    public Sprite AllSelected;
    public Sprite WithdrawSelected;
    public Sprite DepositSelected;
    public Sprite ScratchCardSelected;
    public Sprite BonusSelected;
    public Sprite WinLossSelected;
    // unselect
    public Sprite AllUnSelected;
    public Sprite WithdrawUnSelected;
    public Sprite DepositUnSelected;
    public Sprite ScratchCardUnSelected;
    public Sprite BonusUnSelected;
    public Sprite WinLossUnSelected;

    /// <summary>
    /// TypeOptions holds the type buttons; picking a type or one of the three time periods closes
    /// it.
    /// </summary>
    public GameObject TypeOptions;
    public static TransationListScript instance;
    public GameObject TransationListPanel;
    public Text NoRecordsText;
    /// <summary>
    /// These are sent as time_period and type. Both start as "all", so the first load is
    /// unfiltered.
    /// </summary>
    public string loadtime = "all";
    public string loadtype = "all";
    public Transform RecordScroller;
    public GameObject TransactionsRecord;
    /// <summary>
    /// SelectType sets this from the button index, and UnselectedType uses it to decide which
    /// option to leave alone.
    /// </summary>
    SelectedType selectedType;

    private void Awake()
    {
        instance = this;
    }

    public void HideOrShow(bool visible)
    {
        // Unlike the other panels, this one is switched without animation, and showing it does not
        // load data.
        TransationListPanel.SetActive(visible);
    }

    /// <summary>
    /// Only the three time buttons are reset, so a time selection leaves the type row untouched.
    /// </summary>
    void Unselected()
    {
        Today.GetComponent<Image>().sprite = TodayUnSelected;
        Yestarday.GetComponent<Image>().sprite = YestardayUnSelected;
        AllTime.GetComponent<Image>().sprite = AllTimeUnSelected;
    }

    void UnselectedType()
    {
        // The header is reset first, and the switch in SelectType then gives it the chosen type's
        // sprite.
        AllTypes.GetComponent<Image>().sprite = AllTypeUnSelected;
        if (selectedType != SelectedType.AllType) All.GetComponent<Image>().sprite = AllUnSelected;
        if (selectedType != SelectedType.WithdrawType) WithdrawType.GetComponent<Image>().sprite = WithdrawUnSelected;
        if (selectedType != SelectedType.DepositType) DepositType.GetComponent<Image>().sprite = DepositUnSelected;
        if (selectedType != SelectedType.ScratchCardType) ScratchCardType.GetComponent<Image>().sprite = ScratchCardUnSelected;
        if (selectedType != SelectedType.BonusType) BonusType.GetComponent<Image>().sprite = BonusUnSelected;
        if (selectedType != SelectedType.WinLossType) WinLossType.GetComponent<Image>().sprite = WinLossUnSelected;
    }

    /// <summary>
    /// selection must be "TODAY", "YESTARDAY" or "ALLTIME". Any other string deselects all three
    /// time buttons, leaves loadtime as it was, and still reloads.
    /// </summary>
    public void Select(string selection)
    {
        Unselected();
        switch (selection)
        {
            case "TODAY":
                Today.GetComponent<Image>().sprite = TodaySelected;
                TypeOptions.SetActive(false);
                Arrow.SetActive(false);
                loadtime = "today";
                break;
            case "YESTARDAY":
                Yestarday.GetComponent<Image>().sprite = YestardaySelected;
                TypeOptions.SetActive(false);
                Arrow.SetActive(false);
                loadtime = "yesterday";
                break;
            case "ALLTIME":
                AllTime.GetComponent<Image>().sprite = AllTimeSelected;
                TypeOptions.SetActive(false);
                Arrow.SetActive(false);
                loadtime = "all";
                break;
            default:
                break;
        }

        LoadTransactionHistory();
    }

    public void TypeBtn()
    {
        TypeOptions.SetActive(true);
        Arrow.SetActive(false);
    }

    public void SelectType(int select)
    {
        // The int is cast straight to the enum, so each button must pass the index of its
        // SelectedType member. A value outside the enum hits the default case: every option stays
        // unselected, loadtype is kept, and a reload still follows.
        selectedType = (SelectedType)select;
        // Setting selectedType before the reset keeps the new choice from being unselected, and
        // the switch below sets its sprite again.
        UnselectedType();
        switch (selectedType)
        {
            case SelectedType.AllType:
                All.GetComponent<Image>().sprite = AllSelected;
                TypeOptions.SetActive(false);
                Arrow.SetActive(true);
                loadtype = "all";
                AllTypes.GetComponent<Image>().sprite = AllTypeSelected;
                break;

            case SelectedType.WithdrawType:
                WithdrawType.GetComponent<Image>().sprite = WithdrawSelected;
                TypeOptions.SetActive(false);
                Arrow.SetActive(true);
                loadtype = "withdraw";
                AllTypes.GetComponent<Image>().sprite = WithdrawSelected;
                break;

            case SelectedType.DepositType:
                DepositType.GetComponent<Image>().sprite = DepositSelected;
                TypeOptions.SetActive(false);
                Arrow.SetActive(true);
                loadtype = "deposit";
                AllTypes.GetComponent<Image>().sprite = DepositSelected;
                break;

            case SelectedType.ScratchCardType:
                ScratchCardType.GetComponent<Image>().sprite = ScratchCardSelected;
                TypeOptions.SetActive(false);
                Arrow.SetActive(true);
                loadtype = "scratch_card";
                AllTypes.GetComponent<Image>().sprite = ScratchCardSelected;
                break;

            case SelectedType.BonusType:
                BonusType.GetComponent<Image>().sprite = BonusSelected;
                TypeOptions.SetActive(false);
                Arrow.SetActive(true);
                loadtype = "bonus";
                AllTypes.GetComponent<Image>().sprite = BonusSelected;
                break;

            case SelectedType.WinLossType:
                WinLossType.GetComponent<Image>().sprite = WinLossSelected;
                TypeOptions.SetActive(false);
                Arrow.SetActive(true);
                loadtype = "game";
                AllTypes.GetComponent<Image>().sprite = WinLossSelected;
                break;

            default:
                break;
        }

        LoadTransactionHistory();
    }

    public void LoadTransactionHistory()
    {
        // The reply handler hides the loading overlay at its start.
        LoadingScript.Show();

        FormsScript.TransactionsHistoryForm TransactionsHistoryForm = new FormsScript.TransactionsHistoryForm();
        TransactionsHistoryForm.token = CurrentUser.Token;
        TransactionsHistoryForm.type = loadtype;
        TransactionsHistoryForm.time_period = loadtime;

        var json = JsonUtility.ToJson(TransactionsHistoryForm);
        WebRequestHandler.instance.Post(Constants.TransactionsHistory, json, OnTransactionsHistoryRequestProcessed);
    }

    private void OnTransactionsHistoryRequestProcessed(string json, bool success)
    {
        // Hiding the overlay before any check means a failed request does not leave it on screen.
        LoadingScript.Hide();
        if (!success)
        {
            Toast.Show("Cannot Process Your Request, Please Try Again Later...");
            return;
        }

        TransactionsHistoryModel.TransactionsHistoryResponse transactionsHistoryResponse = TransactionsHistoryModel.TransactionsHistoryResponse.FromJson(json);
        if (transactionsHistoryResponse.Status == 1)
        {
            // Old rows are destroyed, so each reload leaves only its own rows under the scroller.
            foreach (Transform child in RecordScroller)
            {
                Destroy(child.gameObject);
            }

            // For example, a reply with zero records shows NoRecordsText over a scroller that is
            // empty, because the old rows were just destroyed.
            if (transactionsHistoryResponse.Data.Count == 0)
            {
                NoRecordsText.gameObject.SetActive(true);
            }
            else
            {
                NoRecordsText.gameObject.SetActive(false);
            }

            if (transactionsHistoryResponse.Data.Count != 0)
            {
                {
                    NoRecordsText.gameObject.SetActive(false);
                    for (int i = 0; i < transactionsHistoryResponse.Data.Count; ++i)
                    {
                        GameObject NewObj = Instantiate(TransactionsRecord, RecordScroller);
                        TransactionsHistoryItemScript transactionsHistoryItemScript = NewObj.GetComponent<TransactionsHistoryItemScript>();

                        TransactionsHistoryModel.Data TransactionData = transactionsHistoryResponse.Data[i];

                        // Status codes map S to a green "Success", P to a yellow "Pending" and F
                        // to a red "Failed". Any other code leaves the template's status text and
                        // colour unchanged.
                        if (TransactionData.IsStatus.ToString() == "S")
                        {
                            transactionsHistoryItemScript.TxnStatus.text = "Success";
                            transactionsHistoryItemScript.TxnStatus.color = Color.green;
                        }
                        else if (TransactionData.IsStatus.ToString() == "P")
                        {
                            transactionsHistoryItemScript.TxnStatus.text = "Pending";
                            transactionsHistoryItemScript.TxnStatus.color = Color.yellow;
                        }
                        else if (TransactionData.IsStatus.ToString() == "F")
                        {
                            transactionsHistoryItemScript.TxnStatus.text = "Failed";
                            transactionsHistoryItemScript.TxnStatus.color = Color.red;
                        }

                        transactionsHistoryItemScript.TxnSource.text = TransactionData.TxnMode.ToString().ToUpper();
                        // "F2" fixes two decimals, so an amount of 12.5 shows as 12.50.
                        transactionsHistoryItemScript.TxnAmount.text = TransactionData.TxnAmount.ToString("F2");
                        transactionsHistoryItemScript.DateAndTime.text = TransactionData.CreatedAt.ToString();

                        // A clone copies the template's active state, so this makes the row
                        // visible even when the template is kept inactive.
                        NewObj.SetActive(true);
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
            // For any Status other than 1, the server message is shown and the current rows are
            // left in place.
            Toast.Show(transactionsHistoryResponse.Message);
        }
    }
}
