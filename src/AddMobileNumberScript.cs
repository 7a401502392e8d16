/*
 * Lets the user add a mobile number by confirming a one-time code. SendOTP checks that the number
 * is 10 characters long and posts it with the user's country code and device id. When the reply
 * has status 1, it starts a once-per-second resend countdown. VerifyOTP posts the code, the user
 * token and the number; on status 1 it records the number on CurrentUser, closes the panel and
 * opens profile update. The countdown and Show share OtpResendTime and the active state of
 * ResendObj.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using static FormsScript;

public class AddMobileNumberScript : MonoBehaviour
{
    public static AddMobileNumberScript instance;
    public GameObject Panel;
    public InputField Otp;
    public InputField MobileNo;
    public GameObject ResendObj;
    public int OtpResendTime = 30;

    private void Awake()
    {
        instance = this;
    }
    /// <summary>
    /// Each pass waits one second, lowers the count, updates the label, then starts a fresh copy of
    /// itself until the count reaches zero. Because the active check comes first, hiding ResendObj
    /// (as Show does) ends the chain at its next pass. Starting from 30, the label ends at "Resend
    /// In 0s", then resets to the 30-second text and the object is hidden.
    /// </summary>
    IEnumerator StartResendTimer()
    {
        if (ResendObj.activeSelf)
        {
            yield return new WaitForSeconds(1f);
            OtpResendTime--;
            Text resendText = ResendObj.GetComponentInChildren<Text>();
            resendText.text = string.Format("Resend In {0}s", OtpResendTime);

            if (OtpResendTime <= 0)
            {
                ResendObj.SetActive(false);
                resendText.text = "Resend In 30s";
            }
            else
            {
                StartCoroutine(StartResendTimer());
            }
        }
    }

    //open add number
    public void Show()
    {
        AnimationHandler.instance.SlideAnimation(Panel, true, AnimationType.SlideTopToBottom, .7f);
        Otp.text = "";

        ResendObj.SetActive(false);
        // The true argument lets the lookup find the Text even though ResendObj was deactivated on
        // the line above.
        ResendObj.GetComponentInChildren<Text>(true).text = "Resend In 30s";
    }
    public void Hide()
    {
        // This only shows a reminder toast and leaves the panel open.
        Toast.Show("Please Add Mobile Number!");
    }
    //request send otp
    public void SendOTP()
    {
        if (string.IsNullOrEmpty(MobileNo.text))
        {
            Toast.Show("Please Enter Mobile Number!");
            return;
        }

        // Only the length is checked, not whether the characters are digits; any other length gets
        // the invalid-number toast.
        if (MobileNo.text.Length == 10)
        {
            LoadingScript.Show();
            SendOtpForm form = new()
            {
                mobile_no = MobileNo.text,
                country_code = CurrentUser.CountryCode,
                device_id = SystemInfo.deviceUniqueIdentifier
            };

            WebRequestHandler.instance.Post(Constants.SendOtp, JsonUtility.ToJson(form),
                (string json, bool status) =>
                {
                    LoadingScript.Hide();
                    SendOtpModelScript.SendOtpResponse response = SendOtpModelScript.SendOtpResponse.FromJson(json);
                    // Any status other than 1 leaves the panel as it is, with no message.
                    if (response.Status == 1)
                    {
                        Toast.Show("OTP Sent Successfully!");
                        // The count is reset and ResendObj is activated before the coroutine
                        // starts, because StartResendTimer does nothing while ResendObj is
                        // inactive.
                        OtpResendTime = 30;
                        ResendObj.SetActive(true);
                        StartCoroutine(StartResendTimer());
                    }
                });
        }
        else
        {
            Toast.Show("Invalid Mobile Number!");
        }
    }
    //request add number
    public void VerifyOTP()
    {
        if (!string.IsNullOrEmpty(Otp.text))
        {
            LoadingScript.Show();
            VerifyOtpForm form = new()
            {
                otp = Otp.text,
                token = CurrentUser.Token,
                mobile_no = MobileNo.text
            };
            WebRequestHandler.instance.Post(Constants.AddNumber, JsonUtility.ToJson(form),
                (string json, bool status) =>
                {
                    LoadingScript.Hide();
                    // This reply is read with JsonUtility into lowercase status and message
                    // fields, unlike the send reply, which has its own FromJson.
                    FormsScript.VerifyOtpResponse response = JsonUtility.FromJson<FormsScript.VerifyOtpResponse>(json);
                    if (response.status == 1)
                    {
                        // MobileNo.text is read when the reply arrives, so the number stored is
                        // whatever the field holds at that moment.
                        CurrentUser.MobileNo = MobileNo.text;
                        Toast.Show("Mobile Number Verified Successfully!");
                        Panel.SetActive(false);
                        ProfileSelection.instance.ShowHideUpdateProfile(true);
                    }
                    else
                    {
                        Toast.Show(response.message);
                    }
                });
        }
        else
        {
            Toast.Show("Invalid OTP!");
        }
    }
}
