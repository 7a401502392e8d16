using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Reply of send_otp: the same OTP reply as OtpModel's, status, message and data.otp.
/// </summary>
public class SendOtpModelScript : MonoBehaviour
{
    public class SendOtpResponse : OtpModel.OtpResponse
    {
        public static new SendOtpResponse FromJson(string json) => JsonConvert.DeserializeObject<SendOtpResponse>(json, OtpModel.Converter.Settings);
    }
}
