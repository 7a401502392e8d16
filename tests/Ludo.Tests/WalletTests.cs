using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("game")]
public class WalletTests : GameTest
{
    /// <summary>Test-only: marks a payment paid or fills a wallet on the server (see stubs/server/wallet.js).</summary>
    static void Ledger(string line) => File.AppendAllText(ServerFixture.Ledger, line + "\n");

    static string Token => PlayerPrefs.GetString("Token", "");

    /// <summary>A fresh account logged in with this much in its win wallet (the game restarted to read it).</summary>
    string LogInWithWinnings(int amount)
    {
        var mobile = LogIn();
        Ledger($"win_wallet {mobile} {amount}");
        Host.Start(DataPath);
        Run("wait 2");
        return mobile;
    }

    /// <summary>A withdrawal to a UPI id made from another device of the signed-in user.</summary>
    static void WithdrawElsewhere(int amount)
    {
        var otp = Api("send_withdraw_otp", new { token = Token })["data"]["otp"];
        Api("withdrawal_request", new { token = Token, amount, upi_id = "me@upi", payment_type = "upi", otp, verify_record = 1 });
    }

    string PaymentLink() => Application.openedUrls.Last();

    [Fact]
    public void AddMoneyOpensThePaymentLinkAndEndsUnpaid()
    {
        LogIn();
        var screen = Run("call HomeScript.StoreBtn\nwait 1\ntype ObviRixStoreScript.EnterAmt 5\ncall ObviRixStoreScript.AddMoneyBtn\n" +
            "type ObviRixStoreScript.EnterAmt 20000\ncall ObviRixStoreScript.AddMoneyBtn\ncall ObviRixStoreScript.Select 50\n" +
            "call ObviRixStoreScript.AddMoneyBtn\nwait 1\nshow");
        Assert.Contains("Toast: Minimum deposit balance is 10", screen);
        Assert.Contains("Toast: Maximum deposit balance is 10000", screen);
        Assert.Contains("EnterAmt [InputField] 50", screen);
        Assert.Contains("UPIBtn [Button] (disabled)", screen);
        Assert.StartsWith("http://127.0.0.1:3012/pay/", PaymentLink());

        // Back from the payment page, the game polls the gateway every 5 s until it gives up.
        Time.timeScale = 50;
        try { screen = Run("pause\nresume\nwait 3\ncall ObviRixStoreScript.PaywithApps gpay\nwait 0.2\nshow"); }
        finally { Time.timeScale = 1; }
        Assert.Contains("Toast: Transaction Failed", screen);
        Assert.Contains("Toast: Transaction Failed or App Not Found", screen);
        Assert.Contains("UPIBtn [Button]" + System.Environment.NewLine, screen);
        Assert.Contains("HomeScript/Panel/Content/Balance 0", screen);
    }

    [Fact]
    public void PaidTransactionIsAddedToTheWalletOnce()
    {
        LogIn();
        Run("call HomeScript.StoreBtn\nwait 1\ncall ObviRixStoreScript.Select 100\ncall ObviRixStoreScript.AddMoneyBtn\nwait 1");
        var txn = PaymentLink().Split('/').Last();
        var screen = Run($"call ObviRixStoreScript.OnPaymentSuccessAddMoney {txn}\nwait 1\nshow");
        Assert.Contains($"Toast: Payment for transaction {txn} has not been received.", screen);

        Ledger("paid " + txn);
        screen = Run($"call ObviRixStoreScript.OnPaymentSuccessAddMoney {txn}\nwait 1\nshow");
        Assert.Contains("Toast: Your Payment Successfully Added!", screen);
        Assert.Contains("HomeScript/Panel/Content/Balance 100", screen);
        Assert.Contains($"Toast: Transaction {txn} was already added.", Run($"call ObviRixStoreScript.OnPaymentSuccessAddMoney {txn}\nwait 1\nshow"));
    }

    [Fact]
    public void StoreScreenBuyIsRefusedAndAnEmptyAmountAsked()
    {
        LogIn();
        var screen = Run("call PaytmController.Action_OpenPaytm\ncall StoreScript.Buy 100\nwait 1\ncall StoreScript.BuyManual\nshow");
        Assert.Contains("StoreScript/Panel/Content/AmountInputField [InputField]", screen);
        Assert.Contains("Toast: No payment found for transaction 108346235827.", screen);
        Assert.Contains("Toast: Please eneter amount!", screen);
    }

    [Fact]
    public void WithdrawToNewDetailsAsksForTheOtpThenGoesStraightThrough()
    {
        LogInWithWinnings(500);
        var screen = Run("call HomeScript.WithdrawBtn\nwait 1\ncall WithdrawScript.Select UPI\ntype WithdrawScript.Amount 200\n" +
            "type WithdrawScript.UPIID me@upi\ncall WithdrawScript.WithdrawBtn\nwait 1\ncall MobileVerificationScript.send_withdraw_otp\nwait 1\nshow");
        Assert.Contains("Withdrawal Fee (5%)", screen);
        Assert.Contains("Amount (Min 100 - Max 10000)", screen);
        Assert.Contains("WithdrawFeeTxt 10.00", screen);
        Assert.Contains("WithdrawAmtTxt 190.00", screen);
        Assert.Contains("ResendTimer Resend In", screen);

        var otp = Api("send_withdraw_otp", new { token = Token })["data"]["otp"];
        screen = Run($"type MobileVerificationScript.Otp {otp}\ncall MobileVerificationScript.withdrawal_request\nwait 1\nshow");
        Assert.Contains("Toast: Your Money Successfully Withdraw", screen);
        Assert.Contains("HomeScript/Panel/Content/Balance 300", screen);

        screen = Run("call HomeScript.WithdrawBtn\nwait 1\ncall WithdrawScript.Select UPI\ntype WithdrawScript.Amount 100\ncall WithdrawScript.WithdrawBtn\nwait 1\nshow");
        Assert.Contains("Toast: Your Money Successfully Withdraw", screen);
        Assert.Contains("HomeScript/Panel/Content/Balance 200", screen);
    }

    [Fact]
    public void WithdrawRefusesOutOfRangeAmountsWrongOtpsAndUnverifiedDetails()
    {
        LogInWithWinnings(150);
        var screen = Run("call HomeScript.WithdrawBtn\nwait 1\ntype WithdrawScript.Amount 50\ncall WithdrawScript.WithdrawBtn\n" +
            "type WithdrawScript.Amount 200\ntype WithdrawScript.AccountHolderName Ann\ntype WithdrawScript.AccountNumber 12345\n" +
            "type WithdrawScript.ConfirmAccountNumber 12345\ntype WithdrawScript.IFSC BANK0001\ncall WithdrawScript.WithdrawBtn\n" +
            "wait 1\ncall MobileVerificationScript.send_withdraw_otp\nwait 1\ntype MobileVerificationScript.Otp 1\n" +
            "call MobileVerificationScript.withdrawal_request\nwait 1\nshow");
        Assert.Contains("Toast: Please Enter Min. 100 Amount", screen);
        Assert.Contains("Toast: Insufficient balance in your win wallet.", screen);

        screen = Run("type WithdrawScript.Amount 120\ncall MobileVerificationScript.withdrawal_request\nwait 1\n" +
            "call WithdrawScript.WithdrawBtn\nwait 1\nshow");
        Assert.Contains("Toast: Invalid OTP.", screen);
        // The game keeps the details it tried, so it now skips the OTP; the server does not.
        Assert.Contains("Toast: Please verify these payout details with an OTP.", screen);
        Assert.Contains("HomeScript/Panel/Content/Balance 150", screen);
    }

    [Fact]
    public void WithdrawHistoryListsTheWithdrawals()
    {
        LogInWithWinnings(500);
        Assert.Contains("No Records Found", Run("call HomeScript.WithdrawHistoryBtn\nwait 1\nshow"));
        WithdrawElsewhere(150);
        var screen = Run("call WithdrawListScript.ShowWithdrawHistory\nwait 1\nshow");
        Assert.DoesNotContain("No Records Found", screen);
        Assert.Contains("TxnStatus Pending", screen);
        Assert.Contains("TxnSource UPI", screen);
        Assert.Contains("TxnAmount ₹150", screen);
        Assert.Contains("DateAndTime " + System.DateTime.Now.ToString("dd/MM/yyyy"), screen);
    }

    [Fact]
    public void TransactionHistoryFiltersByPeriodAndType()
    {
        var mobile = LogIn();
        Run("call HomeScript.StoreBtn\nwait 1\ncall ObviRixStoreScript.Select 50\ncall ObviRixStoreScript.AddMoneyBtn\nwait 1");
        Ledger($"win_wallet {mobile} 500");
        WithdrawElsewhere(150);

        var screen = Run("call ProfileScript.PaymentHistoryBtn\nwait 1\nshow");
        Assert.Contains("TxnSource DEPOSIT", screen);
        Assert.Contains("TxnSource WITHDRAW", screen);
        Assert.Contains("TxnAmount 150.00", screen);
        Assert.Contains("TxnStatus Pending", screen);

        screen = Run("call TransationListScript.SelectType 2\nwait 1\nshow");
        Assert.Contains("TxnSource DEPOSIT", screen);
        Assert.DoesNotContain("TxnSource WITHDRAW", screen);
        screen = Run("call TransationListScript.SelectType 1\nwait 1\nshow");
        Assert.Contains("TxnSource WITHDRAW", screen);
        Assert.DoesNotContain("TxnSource DEPOSIT", screen);
        foreach (var type in new[] { 3, 4, 5 })
            Assert.Contains("No Records Found", Run($"call TransationListScript.SelectType {type}\nwait 1\nshow"));

        Run("call TransationListScript.SelectType 0");
        Assert.Contains("No Records Found", Run("call TransationListScript.Select YESTARDAY\nwait 1\nshow"));
        screen = Run("call TransationListScript.Select TODAY\nwait 1\nshow");
        Assert.Contains("TxnSource DEPOSIT", screen);
        Assert.Contains("TxnSource WITHDRAW", screen);
        Assert.Contains("TxnSource DEPOSIT", Run("call TransationListScript.Select ALLTIME\nwait 1\nshow"));
    }
}
