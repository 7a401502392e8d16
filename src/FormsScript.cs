/*
 * Plain nested data classes that callers fill and pass to JsonUtility.ToJson as request bodies.
 * VerifyOtpResponse is the reply shape read back with JsonUtility.FromJson. Each public field name
 * becomes the JSON key exactly as written, so renaming a field changes what the server receives.
 * Text values such as amounts are sent as JSON strings; int fields such as page and verify_record
 * are sent as JSON numbers.
 */
using UnityEngine;

public class FormsScript : MonoBehaviour
{
    public class LoginForm
    {
        public string mobile_no;
        public string password;
        public string device_id;
        public string platform;
        public string onesignal_id;
        public string deviceName;
        public string deviceModel;
        public string os;
        public string processorType;
        public string systemMemorySize;
    }
    public class SendOtpForm
    {
        public string mobile_no;
        public string country_code;
        public string device_id;
    }
    public class VerifyOtpForm
    {
        public string otp;
        public string token;
        public string mobile_no;
    }
    /// <summary>
    /// Keys are matched to these lowercase field names; if the reply lacks "status", it stays 0,
    /// and VerifyOTP treats 0 as failure.
    /// </summary>
    public class VerifyOtpResponse
    {
        public int status;
        public string message;
    }
    public class SignUpForm
    {
        public string mobile_no;
        public string password;
        public string device_id;
        public string onesignal_id;
        public string country_code;
        public string otp;
    }
    public class OtpForm
    {
        public string mobile_no;
    }
    public class ResetOtpForm
    {
        public string mobile_no;
        public string password;
        public string otp;
    }
    public class ProfileForm
    {
        public string token;
    }
    public class UpdateProfileForm
    {
        public string token;
        /// <summary>
        /// This key is sent as "Name" with a capital letter, unlike the other keys.
        /// </summary>
        public string Name;
        public string display_name;
        public string avatar;
        public string referral_code;
        public string profile_pic;
    }
    public class StoreForm
    {
        public string token;
        public string txn_id;
        public string payment_mode;
        public string txn_amount;
    }
    public class SendWithdrawOtpForm
    {
        public string token;
        public string mobile_no;
        public string country_code;
        public string device_id;
    }
    public class BankWithdrawRequestForm
    {
        public string token;
        public string account_name;
        public string account_no;
        public string ifsc_code;
        public string amount;
        public string payment_type;
        public string otp;
        public string verify_mobile_no;
        /// <summary>
        /// This is serialized as a number, while the amount and the other values in this form go
        /// out as strings.
        /// </summary>
        public int verify_record;
    }
    public class PaytmWithdrawRequestForm
    {
        public string token;
        public string mobile_no;
        public string amount;
        public string payment_type;
        public string otp;
        public string verify_mobile_no;
        public int verify_record;
    }
    public class UpiWithdrawRequestForm
    {
        public string token;
        public string upi_id;
        public string amount;
        public string payment_type;
        public string otp;
        public string verify_mobile_no;
        public int verify_record;
    }
    public class WithdrawListForm
    {
        public string token;
    }
    public class TransactionsHistoryForm
    {
        public string token;
        public string type;
        public string time_period;
    }
    public class PlayerWiseHistoryForm
    {
        public string token;
        public string type;
        /// <summary>
        /// The four-player history sends type "4" here and raises page by one for each follow-up
        /// request.
        /// </summary>
        public int page;
    }
    public class PrivateTableWinsHistoryForm
    {
        public string token;
    }
    public class LeaderboardForm
    {
        public string token;
        public string days;
    }
    public class ReferListForm
    {
        public string token;
        public string time_period;
    }
    public class InvitedFriendsForm
    {
        public string token;
        public string level;
    }
    public class ScratchCardListForm
    {
        public string token;
    }
    public class ScratchRewardForm
    {
        public string token;
        public string scratchId;
    }
    public class GoogleSignInForm
    {
        public string google_id;
        public string name;
        public string device_id;
    }
    public class EntryFeeForm
    {
        public string type;

        /// <summary>
        /// This is the only form with a constructor, so building one always needs the type
        /// argument.
        /// </summary>
        public EntryFeeForm(string type)
        {
            this.type = type;
        }
    }
}
