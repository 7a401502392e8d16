/*
 * Runs a withdrawal panel where the user picks bank, Paytm or UPI, types an amount, sees the fee
 * worked out and sends the request to the server. HideOrShow must run each time the panel opens,
 * because it refreshes the balances, refills the payout fields from CurrentUser and loads the fee
 * percentage and the min/max limits from Constants.appVersion. WithdrawBtn checks the input. It
 * either calls WithdrawRequest at once, when the entered details match the saved ones, or opens
 * MobileVerificationScript so the user is asked for an OTP first, which SendWithdrawOtp requests.
 * The Selected field, set by Select or HideOrShow, decides which form WithdrawRequest builds and
 * which saved details OnWithdrawRequestProcessed overwrites.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class WithdrawScript : MonoBehaviour
{
    /// <summary>
    /// Set in Awake so other scripts can reach the panel; it holds whichever instance woke last.
    /// </summary>
    public static WithdrawScript instance;
    public GameObject WithdrawPanel;

    public GameObject UPI, Paytm, Bank;
    public GameObject UPIDetails, PaytmDetails, BankDetails;
    public InputField Amount, AccountHolderName, AccountNumber, ConfirmAccountNumber, IFSC, MobileNumber, UPIID;
    public PhoneController phoneController;
    public string paymenttype = "";
    public Text DepositAmtTxt, WinAmtTxt, TotalBalanceAmtTxt, WithdrawFeePercentTxt, WithdrawAmtTxt, WithdrawFeeTxt, TotalWithdrawTxt;
    /// <summary>
    /// Fee as a percentage of the gross amount; 2 only until HideOrShow replaces it with the server
    /// value.
    /// </summary>
    private float WithdrawCharges = 2;
    /// <summary>
    /// Inclusive limits checked by WithdrawBtn, replaced from Constants.appVersion whenever
    /// HideOrShow runs.
    /// </summary>
    private int MinWithdraw = 100;
    private int MaxWithdraw = 9999;
    public Text MinMaxWithdrawText;
    /// <summary>
    /// 3 because the panel opens on the bank method; HideOrShow resets it with the bank objects.
    /// </summary>
    private int Selected = 3;

    /// <summary>
    /// WithdrawAmt and WithdrawFee are recomputed by OnAmountChange on every edit of the amount
    /// field, and being static they are shared across instances.
    /// </summary>
    public static int DepositAmt = 0, WinAmt = 0, TotalBalance = 0, TotalWithdraw = 0;
    public static float WithdrawAmt = 0, WithdrawFee = 0;

    private void Awake()
    {
        instance = this;
        // The listener fires on every edit, including the clears done by HideOrShow, so the fee
        // totals always follow the field.
        Amount.onValueChanged.AddListener(OnAmountChange);
    }


    /// <summary>
    /// Reads Amount.text and treats the fee as a share of the gross amount. With a 2% fee and 500
    /// entered, the fee is 500 / 100 * 2 = 10.00, the payout is 490.00 and the total is 500.00.
    /// </summary>
    private void OnAmountChange(string value)
    {
        if (!string.IsNullOrEmpty(Amount.text))
        {
            WithdrawAmt = float.Parse(Amount.text);
            WithdrawFee = WithdrawCharges * (WithdrawAmt / 100f);
            WithdrawAmtTxt.text = (WithdrawAmt - WithdrawFee).ToString("F2");
            WithdrawFeeTxt.text = WithdrawFee.ToString("F2");
            TotalWithdrawTxt.text = WithdrawAmt.ToString("F2");
        }
        else
        {
            // An empty field zeroes all three totals instead of being parsed.
            WithdrawAmtTxt.text = 0.ToString();
            WithdrawFeeTxt.text = 0.ToString();
            TotalWithdrawTxt.text = 0.ToString();
        }
    }

    /// <summary>
    /// Runs on both opening and closing. Either way it resets the method to bank and refills every
    /// field, so the panel always reopens on bank with fresh values.
    /// </summary>
    public void HideOrShow(bool visible)
    {
        AnimationHandler.instance.SlideAnimation(WithdrawPanel, visible, AnimationType.SlideLeftToRight, 0.7f);
        Selected = 3;
        Bank.SetActive(true);
        BankDetails.SetActive(true);
        UPI.SetActive(false);
        UPIDetails.SetActive(false);
        Paytm.SetActive(false);
        PaytmDetails.SetActive(false);

        // The deposit, win and total balances come from CurrentUser as they stand when this runs.
        DepositAmtTxt.text = CurrentUser.MainWallet.ToString();
        WinAmtTxt.text = CurrentUser.WinWallet.ToString();
        TotalBalanceAmtTxt.text = CurrentUser.Balance.ToString();
        WithdrawAmtTxt.text = 0.ToString();
        WithdrawFeeTxt.text = 0.ToString();
        TotalWithdrawTxt.text = 0.ToString();

        // Clearing the amount fires OnAmountChange, which zeroes the totals again.
        Amount.text = string.Empty;
        // The saved payout details are prefilled, so a user who keeps them passes the match checks
        // in WithdrawBtn and skips OTP verification.
        AccountHolderName.text = CurrentUser.AccountHolderName;
        AccountNumber.text = CurrentUser.AccountNumber;
        Amount.text = string.Empty;
        IFSC.text = CurrentUser.IfscCode;
        ConfirmAccountNumber.text = CurrentUser.AccountNumber;
        MobileNumber.text = CurrentUser.PaytmNumber;
        UPIID.text = CurrentUser.UPI;

        // The commission arrives as a string and is parsed here. It is also shown in the fee
        // label, and later OnAmountChange calls use it.
        WithdrawCharges = float.Parse(Constants.appVersion.Data.WithdrawCommission);
        WithdrawFeePercentTxt.text = string.Format("Withdrawal Fee ({0}%)", WithdrawCharges);

        MinWithdraw = Constants.appVersion.Data.MinWithdraw;
        MaxWithdraw = Constants.appVersion.Data.MaxWithdraw;
        MinMaxWithdrawText.text = string.Format("Amount (Min {0} - Max {1})", MinWithdraw, MaxWithdraw);
    }

    /// <summary>
    /// Hides every method tab and details panel so that Select can show exactly one.
    /// </summary>
    private void Unselected()
    {
        UPI.SetActive(false);
        UPIDetails.SetActive(false);
        Paytm.SetActive(false);
        PaytmDetails.SetActive(false);
        Bank.SetActive(false);
        BankDetails.SetActive(false);
    }

    /// <summary>
    /// The checks run in order and the first that fails shows a toast and stops. The branch is
    /// chosen by which details panel is active, not by Selected; Select and HideOrShow set both
    /// together, so they stay in step.
    /// </summary>
    public void WithdrawBtn()
    {
        if (string.IsNullOrEmpty(Amount.text))
        {
            Toast.Show("Please enter amount first.");
            return;
        }

        // The limits are inclusive: with 100 and 9999, both 100 and 9999 pass, while 99 and 10000
        // are refused before any method-specific check.
        var amount = int.Parse(Amount.text);

        if (amount > MaxWithdraw)
        {
            Toast.Show(string.Format("Max Withdrawal Limit is {0}.", MaxWithdraw));
            return;
        }

        if (amount < MinWithdraw)
        {
            Toast.Show(string.Format("Please Enter Min. {0} Amount", MinWithdraw));
            return;
        }

        if (BankDetails.activeSelf)
        {
            if (Amount.text == "" && AccountHolderName.text == "" && AccountNumber.text == "" && ConfirmAccountNumber.text == "" && IFSC.text == "")
            {
                Toast.Show("Please Enter Valid Details");
            }
            else if (Amount.text == "")
            {
                Toast.Show("Please Enter Amount");
            }
            else if (AccountHolderName.text == "")
            {
                Toast.Show("Please Enter Account Holder Name");
            }
            else if (AccountNumber.text == "")
            {
                Toast.Show("Please Enter Account Number");
            }
            else if (ConfirmAccountNumber.text == "")
            {
                Toast.Show("Please Enter Confirm Account Number");
            }
            else if (AccountNumber.text != ConfirmAccountNumber.text)
            {
                Toast.Show("Account Number Does not Match");
            }
            else if (IFSC.text == "")
            {
                Toast.Show("Please Enter IFSC Code");
            }
            else if (amount <= 0)
            {
                Toast.Show("Amount Can't be 0 or less!");
            }
            else if (CurrentUser.WinWallet <= 0)
            {
                Toast.Show("Insufficient Balance!");
            }
            else if (CurrentUser.AccountHolderName == "" || CurrentUser.AccountNumber == "" || CurrentUser.AccountHolderName != AccountHolderName.text || CurrentUser.AccountNumber != AccountNumber.text)
            {
                MobileVerificationScript.instance.HideOrShow(true);
            }
            else
            {
                WithdrawRequest(false);
            }
        }
        else if (PaytmDetails.activeSelf)
        {
            if (Amount.text == "")
            {
                Toast.Show("Please Enter Valid Details");
            }
            else if (Amount.text == "")
            {
                Toast.Show("Please Enter Amount");
            }
            else
            {
                phoneController.Validate();
                if (amount <= 0)
                {
                    Toast.Show("Amount Can't be 0 or less!");
                }
                else if (CurrentUser.WinWallet <= 0)
                {
                    Toast.Show("Insufficient Balance!");
                }
                else if (CurrentUser.PaytmNumber == "" || CurrentUser.PaytmNumber != MobileNumber.text)
                {
                    MobileVerificationScript.instance.HideOrShow(true);
                }
                else
                {
                    WithdrawRequest(false);
                }
            }
        }
        else if (UPIDetails.activeSelf)
        {
            if (Amount.text == "")
            {
                Toast.Show("Please Enter Amount");
            }
            else if (UPIID.text == "")
            {
                Toast.Show("Please Enter UPIID");
            }
            else if (amount <= 0)
            {
                Toast.Show("Amount Can't be 0 or less!");
            }
            else if (CurrentUser.WinWallet <= 0)
            {
                Toast.Show("Insufficient Balance!");
            }
            else if (CurrentUser.UPI == "" || CurrentUser.UPI != UPIID.text)
            {
                MobileVerificationScript.instance.HideOrShow(true);
            }
            else
            {
                WithdrawRequest(false);
            }
        }
    }

    /// <summary>
    /// Asks the server to send an OTP to the user's registered mobile number, with the country code
    /// fixed to 91 and the device identifier attached. The loading spinner shown here is hidden in
    /// the callback whatever the outcome.
    /// </summary>
    public void SendWithdrawOtp()
    {
        LoadingScript.Show();
        var form = new FormsScript.SendWithdrawOtpForm
        {
            token = CurrentUser.Token,
            mobile_no = CurrentUser.MobileNo,
            country_code = "91",
            device_id = SystemInfo.deviceUniqueIdentifier,
        };
        WebRequestHandler.instance.Post(Constants.SendWithdrawOtp, JsonUtility.ToJson(form), OnSendWithdrawOtpRequestProcessed);
    }

    private void OnSendWithdrawOtpRequestProcessed(string json, bool success)
    {
        LoadingScript.Hide();
        if (!success)
        {
            Toast.Show("Cannot Process Your Request, Please Try Again Later...");
            return;
        }
        var response = SendWithdrawOtpModel.SendWithdrawOtpResponse.FromJson(json);
        // On status 1, a 30-second resend countdown starts on the verification panel. The
        // coroutine belongs to this component, so deactivating this object stops the countdown.
        if (response.Status == 1)
        {
            MobileVerificationScript.instance.OtpResendTime = 30;
            MobileVerificationScript.instance.ResendObj.SetActive(true);
            StartCoroutine(MobileVerificationScript.instance.StartResendTimer());
        }
        else
        {
            Toast.Show(response.Message);
        }
    }

    /// <summary>
    /// verify defaults to true and is sent as verify_record 1, while WithdrawBtn passes false when
    /// the details match. Every form carries the amount as raw text and the OTP text currently in
    /// the verification panel, which may be empty. Selected 3, 2 and 1 build the bank, Paytm and
    /// UPI forms; any other value sends nothing.
    /// </summary>
    public void WithdrawRequest(bool verify = true)
    {
        if (Selected == 3)
        {
            var form = new FormsScript.BankWithdrawRequestForm
            {
                token = CurrentUser.Token,
                amount = Amount.text,
                account_no = AccountNumber.text,
                ifsc_code = IFSC.text,
                account_name = AccountHolderName.text,
                otp = MobileVerificationScript.instance.Otp.text,
                verify_mobile_no = CurrentUser.MobileNo.ToString(),
                payment_type = "bank",
                verify_record = verify ? 1 : 0,
            };
            WebRequestHandler.instance.Post(Constants.WithdrawRequest, JsonUtility.ToJson(form), OnWithdrawRequestProcessed);
        }
        else if (Selected == 2)
        {
            var form = new FormsScript.PaytmWithdrawRequestForm
            {
                token = CurrentUser.Token,
                amount = Amount.text,
                mobile_no = MobileNumber.text,
                otp = MobileVerificationScript.instance.Otp.text,
                verify_mobile_no = CurrentUser.MobileNo.ToString(),
                payment_type = "paytm",
                verify_record = verify ? 1 : 0,
            };
            WebRequestHandler.instance.Post(Constants.WithdrawRequest, JsonUtility.ToJson(form), OnWithdrawRequestProcessed);
        }
        else if (Selected == 1)
        {
            var form = new FormsScript.UpiWithdrawRequestForm
            {
                token = CurrentUser.Token,
                amount = Amount.text,
                upi_id = UPIID.text,
                otp = MobileVerificationScript.instance.Otp.text,
                verify_mobile_no = CurrentUser.MobileNo.ToString(),
                payment_type = "upi",
                verify_record = verify ? 1 : 0,
            };
            WebRequestHandler.instance.Post(Constants.WithdrawRequest, JsonUtility.ToJson(form), OnWithdrawRequestProcessed);
        }
    }

    private void OnWithdrawRequestProcessed(string json, bool success)
    {
        // A request that failed has no reply to parse. Otherwise parsing happens before anything
        // else, so a body that fails to parse stops the loading spinner from being hidden.
        if (!success)
        {
            LoadingScript.Hide();
            Toast.Show("Cannot Process Your Request, Please Try Again Later...");
            return;
        }
        var response = WithdrawRequestModel.WithdrawRequestResponse.FromJson(json);
        LoadingScript.Hide();
        // The entered payout details become the user's saved details only when the request
        // succeeded, so a retry after a failure asks for the OTP again.
        if (response.Status == 1 && Selected == 1)
        {
            CurrentUser.UPI = UPIID.text;
        }
        if (response.Status == 1 && Selected == 2)
        {
            CurrentUser.PaytmNumber = MobileNumber.text;
        }
        if (response.Status == 1 && Selected == 3)
        {
            CurrentUser.AccountHolderName = AccountHolderName.text;
            CurrentUser.AccountNumber = AccountNumber.text;
            CurrentUser.IfscCode = IFSC.text;
        }

        // The server's wallet values replace the local ones. The total is read back from
        // CurrentUser only after both wallets are set, then shown on this panel and the home
        // screen.
        if (response.Status == 1)
        {
            CurrentUser.WinWallet = response.Data.WinWallet;
            CurrentUser.MainWallet = response.Data.MainWallet;
            DepositAmtTxt.text = CurrentUser.MainWallet.ToString();
            WinAmtTxt.text = CurrentUser.WinWallet.ToString();
            TotalBalanceAmtTxt.text = CurrentUser.Balance.ToString();
            HomeScript.instance.Balance.text = CurrentUser.Balance.ToString();
            // Both panels close on success, and HideOrShow(false) also resets the fields for the
            // next opening.
            MobileVerificationScript.instance.HideOrShow(false);
            HideOrShow(false);
            Toast.Show("Your Money Successfully Withdraw");
        }
        else
        {
            // A refused request keeps the panel open with the entered details and shows the
            // server's message.
            Toast.Show(response.Message);
        }
    }

    /// <summary>
    /// Matching is exact and case-sensitive. An unknown string leaves every method hidden and
    /// Selected unchanged, and WithdrawBtn then finds no active details panel and does nothing.
    /// </summary>
    public void Select(string selection)
    {
        Unselected();
        switch (selection)
        {
            case "UPI":
                Selected = 1;
                UPI.SetActive(true);
                UPIDetails.SetActive(true);
                break;
            case "PAYTM":
                Selected = 2;
                Paytm.SetActive(true);
                PaytmDetails.SetActive(true);
                break;
            case "BANK":
                Selected = 3;
                Bank.SetActive(true);
                BankDetails.SetActive(true);
                break;
        }
    }
}
