using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Reply of send_withdraw_otp: an OTP reply like OtpModel's; the withdraw screen reads only
/// status and message.
/// </summary>
public class SendWithdrawOtpModel : MonoBehaviour
{
    public class SendWithdrawOtpResponse : OtpModel.OtpResponse
    {
        public static new SendWithdrawOtpResponse FromJson(string json) => JsonConvert.DeserializeObject<SendWithdrawOtpResponse>(json, OtpModel.Converter.Settings);
    }
}
