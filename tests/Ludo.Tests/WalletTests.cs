/*
 * Runs the wallet screens end to end against the local server: deposits through the store's
 * payment link, the older store screen, withdrawals by UPI and by bank with OTP checks, and the
 * withdrawal and transaction histories. Every test first logs in, then seeds balances or payment
 * states through ServerFixture.Ledger. It drives the UI with Run scripts and asserts on the text
 * dump that show returns. Direct Api calls with the stored token act as the same user on another
 * device.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("game")]
public class WalletTests : GameTest
{
    /// <summary>
    /// The session token the game keeps under the Token key; it lets the direct Api calls below act
    /// as the signed-in user.
    /// </summary>
    static string Token => PlayerPrefs.GetString("Token", "");

    /// <summary>A fresh account logged in with this much in its win wallet (the game restarted to read it).</summary>
    string LogInWithWinnings(int amount)
    {
        var mobile = LogIn();
        // The credit is made on the server, and the running game only reads the new balance after
        // the host restarts and waits.
        ServerFixture.Ledger($"win_wallet {mobile} {amount}");
        Host.Start(DataPath);
        Run("wait 2");
        return mobile;
    }

    /// <summary>A withdrawal to a UPI id made from another device of the signed-in user.</summary>
    static void WithdrawElsewhere(int amount)
    {
        // The OTP is read from the reply's data.otp and passed straight into the withdrawal
        // request, so no screen is involved.
        var otp = Api("send_withdraw_otp", new { token = Token })["data"]["otp"];
        Api("withdrawal_request", new { token = Token, amount, upi_id = "me@upi", payment_type = "upi", otp, verify_record = 1 });
    }

    /// <summary>
    /// The last URL the app asked to open; the store's payment link is checked and parsed from it.
    /// </summary>
    string PaymentLink() => Application.openedUrls.Last();

    static void Shows(string screen, params string[] texts)
    {
        foreach (var text in texts) Assert.Contains(text, screen);
    }

    [Fact]
    public void AddMoneyOpensThePaymentLinkAndEndsUnpaid()
    {
        LogIn();
        // An amount of 5 is below the minimum and 20000 is above the maximum, and each gets its
        // own toast. Selecting 50 fills the field, and the third AddMoneyBtn opens the link, after
        // which the UPI button is disabled.
        var screen = Run("call HomeScript.StoreBtn\nwait 0.5\ntype ObviRixStoreScript.EnterAmt 5\ncall ObviRixStoreScript.AddMoneyBtn\n" +
            "type ObviRixStoreScript.EnterAmt 20000\ncall ObviRixStoreScript.AddMoneyBtn\ncall ObviRixStoreScript.Select 50\n" +
            "call ObviRixStoreScript.AddMoneyBtn\nwait 0.5\nshow");
        Shows(screen, "Toast: Minimum deposit balance is 10", "Toast: Maximum deposit balance is 10000",
            "EnterAmt [InputField] 50", "UPIBtn [Button] (disabled)");
        Assert.StartsWith("http://127.0.0.1:3012/pay/", PaymentLink());

        // Back from the payment page, the game polls the gateway every 5 s until it gives up.
        Time.timeScale = 50;
        try { screen = Run("pause\nresume\nwait 3\ncall ObviRixStoreScript.PaywithApps gpay\nwait 0.2\nshow"); }
        finally { Time.timeScale = 1; }
        // The NewLine after the first toast pins its exact text, telling it apart from the App Not
        // Found toast; the re-enabled UPI button and zero balance show nothing was credited.
        Shows(screen, "Toast: Transaction Failed" + System.Environment.NewLine, "Toast: Transaction Failed or App Not Found",
            "UPIBtn [Button]" + System.Environment.NewLine, "HomeScript/Panel/Content/Balance 0");
    }

    [Fact]
    public void PaidTransactionIsAddedToTheWalletOnce()
    {
        LogIn();
        Run("call HomeScript.StoreBtn\nwait 0.5\ncall ObviRixStoreScript.Select 100\ncall ObviRixStoreScript.AddMoneyBtn\nwait 0.5");
        // The transaction id is the last path segment of the payment link.
        var txn = PaymentLink().Split('/').Last();
        var screen = Run($"call ObviRixStoreScript.OnPaymentSuccessAddMoney {txn}\nwait 0.5\nshow");
        // Before the ledger marks the transaction paid, reporting success credits nothing.
        Assert.Contains($"Toast: Payment for transaction {txn} has not been received.", screen);

        // Once it is paid, the next report credits 100. A third report of the same id is refused,
        // so each transaction is added once.
        ServerFixture.Ledger("paid " + txn);
        screen = Run($"call ObviRixStoreScript.OnPaymentSuccessAddMoney {txn}\nwait 0.5\nshow");
        Shows(screen, "Toast: Your Payment Successfully Added!", "HomeScript/Panel/Content/Balance 100");
        Assert.Contains($"Toast: Transaction {txn} was already added.", Run($"call ObviRixStoreScript.OnPaymentSuccessAddMoney {txn}\nwait 0.5\nshow"));
    }

    [Fact]
    public void StoreScreenBuyIsRefusedAndAnEmptyAmountAsked()
    {
        LogIn();
        // The older store screen's Buy is refused because the server has no payment for the id it
        // sends. BuyManual with the amount field empty asks for an amount.
        var screen = Run("call PaytmController.Action_OpenPaytm\ncall StoreScript.Buy 100\nwait 0.5\ncall StoreScript.BuyManual\nshow");
        Shows(screen, "StoreScript/Panel/Content/AmountInputField [InputField]",
            "Toast: No payment found for transaction 108346235827.", "Toast: Please eneter amount!");
    }

    [Fact]
    public void WithdrawToNewDetailsAsksForTheOtpThenGoesStraightThrough()
    {
        LogInWithWinnings(500);
        var screen = Run("call HomeScript.WithdrawBtn\nwait 0.5\ncall WithdrawScript.Select UPI\ntype WithdrawScript.Amount 200\n" +
            "type WithdrawScript.UPIID me@upi\ncall WithdrawScript.WithdrawBtn\nwait 0.5\ncall MobileVerificationScript.send_withdraw_otp\nwait 0.5\nshow");
        // On 200 the 5% fee is 10.00, so 190.00 is paid out. New payout details go through the OTP
        // step, shown by the resend timer.
        Shows(screen, "Withdrawal Fee (5%)", "Amount (Min 100 - Max 10000)", "WithdrawFeeTxt 10.00", "WithdrawAmtTxt 190.00",
            "ResendTimer Resend In");

        var otp = Api("send_withdraw_otp", new { token = Token })["data"]["otp"];
        screen = Run($"type MobileVerificationScript.Otp {otp}\ncall MobileVerificationScript.withdrawal_request\nwait 0.5\nshow");
        // 500 less 200 leaves 300.
        Shows(screen, "Toast: Your Money Successfully Withdraw", "HomeScript/Panel/Content/Balance 300");

        // The UPI id typed before is reused, now verified, so no OTP is asked: 300 less 100 leaves
        // 200.
        screen = Run("call HomeScript.WithdrawBtn\nwait 0.5\ncall WithdrawScript.Select UPI\ntype WithdrawScript.Amount 100\ncall WithdrawScript.WithdrawBtn\nwait 0.5\nshow");
        Shows(screen, "Toast: Your Money Successfully Withdraw", "HomeScript/Panel/Content/Balance 200");
    }

    [Fact]
    public void ReopenedOnTheBankFormAfterUpiAWithdrawalGoesToTheBank()
    {
        LogInWithWinnings(500);
        // Selecting UPI, hiding the panel and reopening it lands on the bank form. The history's
        // BANK source shows the bank details were used, not the earlier UPI choice.
        Run("call HomeScript.WithdrawBtn\nwait 0.5\ncall WithdrawScript.Select UPI\ncall WithdrawScript.HideOrShow false\ncall HomeScript.WithdrawBtn\nwait 0.5\n" +
            "type WithdrawScript.Amount 200\ntype WithdrawScript.AccountHolderName Ann\ntype WithdrawScript.AccountNumber 12345\n" +
            "type WithdrawScript.ConfirmAccountNumber 12345\ntype WithdrawScript.IFSC BANK0001\ncall WithdrawScript.WithdrawBtn\n" +
            "wait 0.5\ncall MobileVerificationScript.send_withdraw_otp\nwait 0.5");
        var otp = Api("send_withdraw_otp", new { token = Token })["data"]["otp"];
        var screen = Run($"type MobileVerificationScript.Otp {otp}\ncall MobileVerificationScript.withdrawal_request\nwait 0.5\n" +
            "call HomeScript.WithdrawHistoryBtn\nwait 0.5\nshow");
        Shows(screen, "Toast: Your Money Successfully Withdraw", "TxnSource BANK");
    }

    [Fact]
    public void WithdrawRefusesOutOfRangeAmountsWrongOtpsAndUnverifiedDetails()
    {
        LogInWithWinnings(150);
        var screen = Run("call HomeScript.WithdrawBtn\nwait 0.5\ntype WithdrawScript.Amount 50\ncall WithdrawScript.WithdrawBtn\n" +
            "type WithdrawScript.Amount 200\ntype WithdrawScript.AccountHolderName Ann\ntype WithdrawScript.AccountNumber 12345\n" +
            "type WithdrawScript.ConfirmAccountNumber 12345\ntype WithdrawScript.IFSC BANK0001\ncall WithdrawScript.WithdrawBtn\n" +
            "wait 0.5\ncall MobileVerificationScript.send_withdraw_otp\nwait 0.5\ntype MobileVerificationScript.Otp 1\n" +
            "call MobileVerificationScript.withdrawal_request\nwait 0.5\nshow");
        // With 150 in the wallet, 50 fails the minimum check, and the request for 200 is refused
        // for insufficient balance.
        Shows(screen, "Toast: Please Enter Min. 100 Amount", "Toast: Insufficient balance in your win wallet.");

        // Lowering the amount to 120 brings it within the balance, so the wrong OTP is what gets
        // reported now.
        screen = Run("type WithdrawScript.Amount 120\ncall MobileVerificationScript.withdrawal_request\nwait 0.5\n" +
            "call WithdrawScript.WithdrawBtn\nwait 0.5\nshow");
        Assert.Contains("Toast: Invalid OTP.", screen);
        // The details were not verified, so the game asks for the OTP again instead of sending them.
        Assert.DoesNotContain("Toast: Please verify these payout details with an OTP.", screen);
        // The trailing NewLine shows the OTP field reopened empty, and the balance is unchanged at
        // 150.
        Shows(screen, "MobileVerificationScript/MobileVerificationPanel/Content/Otp [InputField] " + System.Environment.NewLine,
            "HomeScript/Panel/Content/Balance 150");
    }

    [Fact]
    public void WithdrawHistoryListsTheWithdrawals()
    {
        LogInWithWinnings(500);
        // A freshly logged-in account has no withdrawals yet.
        Assert.Contains("No Records Found", Run("call HomeScript.WithdrawHistoryBtn\nwait 0.5\nshow"));
        WithdrawElsewhere(150);
        // A withdrawal made through the API only appears after the list is fetched again.
        var screen = Run("call WithdrawListScript.ShowWithdrawHistory\nwait 0.5\nshow");
        Assert.DoesNotContain("No Records Found", screen);
        // A pending withdrawal has no UTR yet.
        Shows(screen, "TxnStatus Pending", "TxnSource UPI", "TxnAmount ₹150",
            "DateAndTime " + System.DateTime.Now.ToString("dd/MM/yyyy"));

        var url = Constants.WithdrawHistory;
        // Pointing the endpoint at port 1 on localhost makes the fetch fail; the finally puts the
        // URL back for later tests.
        Constants.WithdrawHistory = "http://127.0.0.1:1/withdrawl_history";
        try { screen = Run("call WithdrawListScript.ShowWithdrawHistory\nwait 0.5\nshow"); }
        finally { Constants.WithdrawHistory = url; }
        Assert.Contains("Toast: Cannot Process Your Request, Please Try Again Later...", screen);
    }

    [Fact]
    public void TransactionHistoryFiltersByPeriodAndType()
    {
        var mobile = LogIn();
        // A 50 deposit is started but never paid, and 150 is withdrawn from 500 credited to the
        // win wallet: one transaction of each kind.
        Run("call HomeScript.StoreBtn\nwait 0.5\ncall ObviRixStoreScript.Select 50\ncall ObviRixStoreScript.AddMoneyBtn\nwait 0.5");
        ServerFixture.Ledger($"win_wallet {mobile} 500");
        WithdrawElsewhere(150);

        var screen = Run("call ProfileScript.PaymentHistoryBtn\nwait 0.5\nshow");
        Shows(screen, "TxnSource DEPOSIT", "TxnSource WITHDRAW", "TxnAmount 150.00", "TxnStatus Pending");

        // Type 2 keeps only deposits and type 1 only withdrawals; types 3 to 5 match neither.
        screen = Run("call TransationListScript.SelectType 2\nwait 0.5\nshow");
        Assert.Contains("TxnSource DEPOSIT", screen);
        Assert.DoesNotContain("TxnSource WITHDRAW", screen);
        screen = Run("call TransationListScript.SelectType 1\nwait 0.5\nshow");
        Assert.Contains("TxnSource WITHDRAW", screen);
        Assert.DoesNotContain("TxnSource DEPOSIT", screen);
        foreach (var type in new[] { 3, 4, 5 })
            Assert.Contains("No Records Found", Run($"call TransationListScript.SelectType {type}\nwait 0.5\nshow"));

        // Type 0 drops the type filter before the period filters are tried. Both transactions are
        // from today, so the yesterday filter is empty.
        Run("call TransationListScript.SelectType 0");
        Assert.Contains("No Records Found", Run("call TransationListScript.Select YESTARDAY\nwait 0.5\nshow"));
        screen = Run("call TransationListScript.Select TODAY\nwait 0.5\nshow");
        Shows(screen, "TxnSource DEPOSIT", "TxnSource WITHDRAW");
        Assert.Contains("TxnSource DEPOSIT", Run("call TransationListScript.Select ALLTIME\nwait 0.5\nshow"));
    }
}
