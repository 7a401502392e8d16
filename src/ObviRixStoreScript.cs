/*
 * Add-money screen. Preset buttons and typing both route through Select, which highlights the
 * matching preset. AddMoneyBtn checks the amount against the deposit limits from the app settings
 * before requesting a payment URL, and PaywithApps starts a UPI app payment. After payment,
 * OnPaymentSuccessAddMoney posts the transaction to the store endpoint, and
 * OnAddMoneyRequestProcessed credits MainWallet locally.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ObviRixStoreScript : MonoBehaviour
{
    public static ObviRixStoreScript instance;
    public GameObject Ten;
    public GameObject Twenty;
    public GameObject Fifty;
    public GameObject Hundred;
    public GameObject FiveHundred;
    public GameObject Thousand;
    public GameObject TwoThousand;
    public InputField EnterAmt;
    public GameObject StorePanel;
    public GameObject PaymentMethodsPanel;
    public Button UPIBtn;
    public Button PayOnlineBtn;

    private void Awake()
    {
        instance = this;
        Ten.SetActive(true);
        // Appends 10 to any existing text, so an empty field becomes "10". The listener is added
        // afterwards, so this change doesn't reach Select.
        EnterAmt.text = EnterAmt.text + 10;

        // Every edit calls Select with the new text. Select writes back the same string and
        // highlights a preset only on an exact match: "25" highlights none, and "100" highlights
        // Hundred.
        EnterAmt.onValueChanged.AddListener(Select);
    }

    public void HideOrShow(bool visible)
    {
        AnimationHandler.instance.SlideAnimation(StorePanel, visible, AnimationType.SlideRightToLeft, duration: 0.7f);

        if (visible)
        {
            // Each opening resets the amount to 10 and re-enables both payment buttons.
            Select("10");
            UPIBtn.interactable = true;
            PayOnlineBtn.interactable = true;
        }
    }

    public void HideOrShowPaymentMethods(bool visible)
    {
        AnimationHandler.instance.SlideAnimation(PaymentMethodsPanel, visible, AnimationType.SlideTopToBottom, duration: 0.7f);
    }

    void Unselected()
    {
        Ten.SetActive(false);
        Twenty.SetActive(false);
        Fifty.SetActive(false);
        Hundred.SetActive(false);
        FiveHundred.SetActive(false);
        Thousand.SetActive(false);
        TwoThousand.SetActive(false);
    }

    public void Select(string selection)
    {
        Unselected();
        EnterAmt.text = selection;
        // Only the seven exact strings match, so "010" leaves all presets hidden.
        switch (selection)
        {
            case "10":
                Ten.SetActive(true);
                break;
            case "20":
                Twenty.SetActive(true);
                break;
            case "50":
                Fifty.SetActive(true);
                break;
            case "100":
                Hundred.SetActive(true);
                break;
            case "500":
                FiveHundred.SetActive(true);
                break;
            case "1000":
                Thousand.SetActive(true);
                break;
            case "2000":
                TwoThousand.SetActive(true);
                break;
        }
    }

    public void ClearBtn()
    {
        Ten.SetActive(false);
        Twenty.SetActive(false);
        Fifty.SetActive(false);
        Hundred.SetActive(false);
        FiveHundred.SetActive(false);
        Thousand.SetActive(false);
        TwoThousand.SetActive(false);
        // Clearing also fires the listener with "", which hides all presets again.
        EnterAmt.text = "";
    }

    public void PaywithApps(string app)
    {
        // The raw field text is passed on without the deposit-limit checks that AddMoneyBtn makes.
        UpiPaymentScript.instance.StartPayment(EnterAmt.text, app);
    }

    #region Store



    public void AddMoneyBtn()
    {
        if (EnterAmt.text != "")
        {
            // The field must hold whole-number text for int.Parse.
            int amountNumber = int.Parse(EnterAmt.text);

            // Both bounds are inclusive. With a minimum of 10 and a maximum of 10000, amounts 10
            // and 10000 pass.
            if (amountNumber >= Constants.appVersion.Data.MinDeposit)
            {
                if (amountNumber <= Constants.appVersion.Data.MaxDeposit)
                {
                    // Only reached with a zero or negative amount when MinDeposit is 0 or less.
                    if (amountNumber > 0)
                    {
                        LetsPayHandler.instance.GetPaymentURL(EnterAmt.text);
                    }
                    else
                    {
                        Toast.Show("Amount Can't Be 0");
                    }
                }
                else
                {
                    Toast.Show(string.Format("Maximum deposit balance is {0}", Constants.appVersion.Data.MaxDeposit));
                }
            }
            else
            {
                Toast.Show(string.Format("Minimum deposit balance is {0}", Constants.appVersion.Data.MinDeposit));
            }
        }
        else
        {
            Toast.Show("Amount Can't Be Empty");
        }
    }

    public void OnPaymentSuccessAddMoney(string Tid)
    {
        LoadingScript.Show();
        // The amount is read from the field at callback time, so it is whatever the field holds
        // now.
        FormsScript.StoreForm storeForm = new FormsScript.StoreForm()
        {
            token = CurrentUser.Token,
            txn_id = Tid,
            payment_mode = "UPI",
            txn_amount = EnterAmt.text
        };

        WebRequestHandler.instance.Post(Constants.Store, JsonUtility.ToJson(storeForm), OnAddMoneyRequestProcessed);
    }

    void OnAddMoneyRequestProcessed(string json, bool success)
    {
        LoadingScript.Hide();

        // The outcome comes from the parsed Status, not from the success argument.
        StoreModel.StoreResponse storeResponse = StoreModel.StoreResponse.FromJson(json);

        if (storeResponse.Status == 1)
        {
            float amountNumber = float.Parse(EnterAmt.text);
            // Credits MainWallet locally with the field amount, then shows CurrentUser.Balance
            // instead of a value from the server.
            CurrentUser.MainWallet += amountNumber;
            HomeScript.instance.Balance.text = CurrentUser.Balance.ToString();
            Toast.Show("Your Payment Successfully Added!");
            HideOrShowPaymentMethods(false);
            HideOrShow(false);
        }
        else
        {
            Toast.Show(storeResponse.Message);
        }
    }
    #endregion
}
