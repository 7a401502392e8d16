using UnityEngine;

public class Constants : MonoBehaviour
{
    /// <summary>
    /// Nothing here assigns this field; it holds an app-version reply for other code.
    /// </summary>
    public static AppVersionModel.AppVersionResponse appVersion;

    #region API

    // The servers' host; a setting points it at another machine.
    public static string ServerHost = System.Environment.GetEnvironmentVariable("LUDO_SERVER_HOST") ?? "203.0.113.10";

    public static string APIBaseURL = "http://" + ServerHost + ":3012/";

    /// <summary>
    /// Unlike APIBaseURL, this address has no trailing slash.
    /// </summary>
    public static string MediaURL = "http://" + ServerHost + ":3011";

    public static string Login = APIBaseURL + "login";
    public static string AutoLogin = APIBaseURL + "auto_login";
    public static string AppVersion = APIBaseURL + "app_version";
    public static string SendOtp = APIBaseURL + "send_otp";
    public static string AddNumber = APIBaseURL + "googleverifyotp";
    public static string Signup = APIBaseURL + "signup";
    public static string ForgotPassword = APIBaseURL + "get-otp";
    public static string ForgotPasswordReset = APIBaseURL + "otp-pass-reset";
    public static string UpdateProfile = APIBaseURL + "profile_update";
    /// <summary>
    /// This one ends with a slash, so text appended after it forms a further path segment.
    /// </summary>
    public static string Store = APIBaseURL + "add_coins/";
    public static string SendWithdrawOtp = APIBaseURL + "send_withdraw_otp";
    public static string WithdrawRequest = APIBaseURL + "withdrawal_request";
    public static string WithdrawHistory = APIBaseURL + "withdrawl_history";
    public static string TransactionsHistory = APIBaseURL + "transaction_history";
    public static string PlayerWiseHistory = APIBaseURL + "player_wise_history";
    public static string PrivateTableHistory = APIBaseURL + "private_table_history";
    public static string Leaderboard = APIBaseURL + "leaderboard";
    public static string ReferralRecords = APIBaseURL + "referral_records";
    public static string InvitedFriends = APIBaseURL + "invited_friends";
    public static string ScratchCardList = APIBaseURL + "scratch_card_list";
    public static string ScratchReward = APIBaseURL + "scratch_reward";
    public static string Profile = APIBaseURL + "profile";
    public static string Notice = APIBaseURL + "get_notice";
    public static string GetBanners = APIBaseURL + "get_banners";
    public static string GoogleSignIn = APIBaseURL + "google_login";
    public static string GetEntryFees = APIBaseURL + "get_entry_fees";
    public static string UpdateCheck = APIBaseURL + "update_app";
    public static string PaymentURL = APIBaseURL + "payment_url";
    public static string CheckPaymentURL = APIBaseURL + "check_payment_status";
    /// <summary>
    /// These two links are fixed and do not follow ServerHost.
    /// </summary>
    public static string PrivacyPolicy = "https://game-portal.example/privacy-policy.html";
    public static string TermsAndCondition = "https://game-portal.example/terms-condition.html";

    public static string GoogleWebClientId = "YOUR_GOOGLE_WEB_CLIENT_ID.apps.googleusercontent.com";
    #endregion

    #region WebSocket Commands
    /// <summary>
    /// The query selects Engine.IO protocol 4 over the websocket transport, which socket.io servers
    /// expect.
    /// </summary>
    public static readonly string SOCKETURL = "ws://" + ServerHost + ":3013/socket.io/?EIO=4&transport=websocket";
    #endregion
}
