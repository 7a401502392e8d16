/*
 * Runs the sign-up panel: it sends a one-time code, counts down before another code can be
 * requested, and submits the sign-up form. A successful send starts a 60 second timer that Update
 * counts down each frame, with the send button disabled until it ends. Sign-up checks the fields
 * locally, posts them, copies the returned profile into CurrentUser and moves to the login panel.
 * Every show or hide clears the fields and stops the timer.
 */
using Doozy.Engine.UI;
using UnityEngine;
using UnityEngine.UI;

public class RegistrationScript : MonoBehaviour
{
    public static RegistrationScript instance;

    public GameObject RegistrationPanel;

    public InputField MobileNumber, Password, Otp;
    public Text TimerText;
    public Button OtpBtn;

    /// <summary>
    /// Seconds left on the resend countdown; it is reset to 60 only when a code is sent
    /// successfully.
    /// </summary>
    private float TimerLeft = 60f;
    private bool TimerOn = false;

    public Text ErrorText;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// While the timer runs, each frame subtracts the frame time. The first frame at or below zero
    /// shows a toast, clamps the timer to zero, hides the label and re-enables the button.
    /// </summary>
    private void Update()
    {
        if (TimerOn)
        {
            if (TimerLeft > 0)
            {
                TimerLeft -= Time.deltaTime;
                updateTimer(TimerLeft);
                OtpBtn.interactable = false;
            }
            else
            {
                Toast.Show("Time is UP!");
                TimerLeft = 0;
                TimerOn = false;
                TimerText.gameObject.SetActive(false);
                OtpBtn.interactable = true;
            }
        }
        else
        {
            // With the timer off, the label is hidden every frame, which also covers HideOrShow
            // stopping it mid-count.
            TimerText.gameObject.SetActive(false);
        }
    }

    public void HideOrShow(bool visible)
    {
        // TimerLeft keeps its value; a successful send sets it back to 60 before the timer
        // restarts.
        TimerOn = false;
        MobileNumber.text = string.Empty;
        Password.text = string.Empty;
        Otp.text = string.Empty;
        ErrorText.text = string.Empty;
        OtpBtn.interactable = true;
        AnimationHandler.instance.SlideAnimation(RegistrationPanel, visible, AnimationType.SlideRightToLeft, 0.7f);
    }
    /// <summary>
    /// Does the same as LoginBtn: closes this panel and shows the login panel.
    /// </summary>
    public void RegisterBtn()
    {
        HideOrShow(false);
        LoginScript.instance.HideOrShow(true);
    }
    public void LoginBtn()
    {
        HideOrShow(false);
        LoginScript.instance.HideOrShow(true);
    }

    /// <summary>
    /// Requires exactly 10 characters before sending; the country code and the device identifier
    /// are sent with the number. An empty field gets its own message.
    /// </summary>
    public void SendOtpBtn()
    {
        if (MobileNumber.text != "")
        {
            if (MobileNumber.text.Length == 10)
            {
                // Hidden again in OnSendOtpRequestProcessed on every outcome.
                LoadingScript.Show();
                FormsScript.SendOtpForm sendOtpForm = new FormsScript.SendOtpForm
                {
                    mobile_no = MobileNumber.text,
                    country_code = CurrentUser.CountryCode,
                    device_id = SystemInfo.deviceUniqueIdentifier
                };
                WebRequestHandler.instance.Post(Constants.SendOtp, JsonUtility.ToJson(sendOtpForm), OnSendOtpRequestProcessed);
            }
            else
            {
                Toast.Show("Invalid Mobile Number!");
            }
        }
        else
        {
            Toast.Show("All Details Required!");
        }
    }

    void OnSendOtpRequestProcessed(string json, bool success)
    {
        LoadingScript.Hide();
        if (!success)
        {
            Toast.Show("Something went wrong!");
            return;
        }
        var resp = SendOtpModelScript.SendOtpResponse.FromJson(json);
        if (resp.Status == 1)
        {
            Toast.Show("OTP Sent Successfully!");

            // Restarts the countdown from a full minute; Update disables the button on the next
            // frame.
            TimerLeft = 60;
            TimerOn = true;
            TimerText.gameObject.SetActive(true);

            // The code returned by the server is kept on CurrentUser.
            CurrentUser.OTP = resp.Data.Otp;
        }
        else
        {
            Toast.Show(resp.Message);
        }
    }

    /// <summary>
    /// Checks run in a fixed order, so only the first problem is reported: all three fields filled,
    /// mobile exactly 10 characters, password at least 6, code exactly 6.
    /// </summary>
    public void SignUpBtn()
    {
        if (MobileNumber.text != "" &&
            Password.text != "" &&
            Otp.text != ""
            )
        {
            if (MobileNumber.text.Length == 10)
            {
                if (Password.text.Length >= 6)
                {
                    if (Otp.text.Length == 6)
                    {

                        LoadingScript.Show();
                        FormsScript.SignUpForm signUpForm = new FormsScript.SignUpForm
                        {
                            mobile_no = MobileNumber.text,
                            password = Password.text,
                            device_id = SystemInfo.deviceUniqueIdentifier,
                            country_code = CurrentUser.CountryCode,
                            onesignal_id = CurrentUser.OneSignalID,
                            otp = Otp.text
                        };
                        WebRequestHandler.instance.Post(Constants.Signup, JsonUtility.ToJson(signUpForm), OnSignUpRequestProcessed);
                        // Logs the notification ID that was sent with the form.
                        print("OneSignal_ID:---" + CurrentUser.OneSignalID);
                    }
                    else
                    {
                        Toast.Show("Invalid Otp!");
                    }
                }
                else
                {
                    Toast.Show("Invalid Password!");
                }
            }
            else
            {
                Toast.Show("Invalid Mobile Number!");
            }
        }
        else
        {
            Toast.Show("All Details Required!");
        }
    }

    void OnSignUpRequestProcessed(string json, bool success)
    {
        LoadingScript.Hide();
        if (!success)
        {
            Toast.Show("Something went wrong!");
            return;
        }
        var resp = SignUpModelScript.SignUpResponse.FromJson(json);
        if (resp.Status == 1)
        {
            // The panel is deactivated directly here, without the slide animation that HideOrShow
            // uses.
            RegistrationPanel.SetActive(false);
            CurrentUser.LastName = resp.Data.LastName;
            CurrentUser.UserName = resp.Data.Username;
            CurrentUser.Email = resp.Data.Email;
            CurrentUser.ProfilePic = resp.Data.Profilepic.ToString();
            CurrentUser.Avatar = resp.Data.Avatar;
            CurrentUser.OtpVerified = resp.Data.OtpVerified;
            CurrentUser.NumericId = resp.Data.NumericId;
            CurrentUser.EmailVerified = resp.Data.EmailVerified;
            CurrentUser.MainWallet = resp.Data.MainWallet;
            CurrentUser.WinWallet = resp.Data.WinWallet;
            CurrentUser.FacebookId = resp.Data.FacebookId;
            CurrentUser.Token = resp.Data.Token;
            CurrentUser.ReferralCode = resp.Data.ReferralCode;
            CurrentUser.MobileNo = resp.Data.Mobileno.ToString();
            LoginScript.instance.HideOrShow(true);
        }
        else
        {
            Toast.Show(resp.Message);
        }
    }
    /// <summary>
    /// Adds one second before splitting, so the display rounds up: 59.3 seconds left becomes 60.3
    /// and shows 01:00, and 0.4 left shows 00:01.
    /// </summary>
    public void updateTimer(float currentTime)
    {
        currentTime += 1;

        float minutes = Mathf.FloorToInt(currentTime / 60);
        float seconds = Mathf.FloorToInt(currentTime % 60);

        TimerText.text = minutes.ToString("00") + ":" + seconds.ToString("00");
    }
}
