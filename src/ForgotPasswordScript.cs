/*
 * Resets a password in two steps. OtpBtn posts a 10-character number; on status 1 it saves the
 * number in PlayerPrefs, keeps the returned code on CurrentUser and starts a 60-second timer.
 * While the timer runs, Update disables the code button every frame and shows the time left.
 * SubmitBtn checks the number, a code of at least 6 characters and a password of at least 6
 * characters, then posts all three. On success it saves number and password in PlayerPrefs and
 * switches to the login panel. HideOrShow clears the fields and stops the timer whether the panel
 * opens or closes.
 */
using UnityEngine;
using UnityEngine.UI;
using static OtpModel;

public class ForgotPasswordScript : MonoBehaviour
{
    public static ForgotPasswordScript instance;
    public GameObject ForgotPasswordPanel;
    public InputField Otp;
    public InputField MobileNumber;
    public InputField Password;
    public Text TimerText;
    public Button OtpButton;
    public Text ErrorText;


    private float TimerLeft = 60;
    private bool TimerOn = false;
    void Awake()
    {
        instance = this;
    }
    /// <summary>
    /// The button is disabled again each frame while time remains, so nothing else can re-enable it
    /// mid-countdown. At zero, the timer stops, a toast appears and the button is enabled again.
    /// </summary>
    private void Update()
    {
        if (TimerOn)
        {
            if (TimerLeft > 0)
            {
                TimerLeft -= Time.deltaTime;
                updateTimer(TimerLeft);
                OtpButton.interactable = false;
            }
            else
            {
                Toast.Show("Time is UP!");
                TimerLeft = 0;
                TimerOn = false;
                TimerText.gameObject.SetActive(false);
                OtpButton.interactable = true;
            }
        }
        else
        {
            // While the timer is off, the label is hidden every frame, so the label only stays
            // visible while TimerOn is true.
            TimerText.gameObject.SetActive(false);
        }
    }
    public void ClearAllBtn()
    {
        MobileNumber.text = string.Empty;
    }
    public void HideOrShow(bool visible)
    {
        MobileNumber.text = string.Empty;
        ErrorText.text = string.Empty;
        Otp.text = string.Empty;
        // Stopping the timer here means a reopened panel starts with the button enabled; TimerLeft
        // goes back to 60 only after the next successful code request.
        TimerOn = false;
        OtpButton.interactable = true;
        AnimationHandler.instance.SlideAnimation(ForgotPasswordPanel, visible, AnimationType.SlideBottomToTop, .7f);
    }
    public void OtpBtn()
    {
        // An empty field gets the generic message; 9 or 11 characters get the 10-digit message.
        if (MobileNumber.text != "")
        {
            if (MobileNumber.text.Length == 10)
            {
                LoadingScript.Show();
                FormsScript.OtpForm form = new()
                {
                    mobile_no = MobileNumber.text
                };
                WebRequestHandler.instance.Post(Constants.ForgotPassword, JsonUtility.ToJson(form), OnOTPRequestProcessed);
            }
            else
            {
                Toast.Show("Please Enter 10 Digit Mobile Number Detail!");
            }
        }
        else
        {
            Toast.Show("Please Enter Valid Details!");
        }

    }
    void OnOTPRequestProcessed(string json, bool success)
    {
        LoadingScript.Hide();
        // The success flag is checked before parsing, so a failed request never reaches
        // OtpResponse.FromJson.
        if (!success)
        {
            Toast.Show("Something went wrong!");
            return;
        }
        OtpResponse otpResponse = OtpResponse.FromJson(json);
        if (otpResponse.Status == 1)
        {
            PlayerPrefs.SetString("MobileNum", MobileNumber.text);
            PlayerPrefs.Save();
            TimerLeft = 60;
            TimerOn = true;
            TimerText.gameObject.SetActive(true);
            // SubmitBtn sends the typed Otp.text; it does not send this stored value.
            CurrentUser.OTP = otpResponse.Data.Otp;
        }
        else
        {
            Toast.Show(otpResponse.Message);
        }
    }
    public void SubmitBtn()
    {
        if (MobileNumber.text == "")
        {
            Toast.Show("Mobile Number Can't Be Empty!");
        }
        else if (MobileNumber.text.Length < 10)
        {
            Toast.Show("Please Enter 10 Digit Mobile Number");
        }
        else if (Otp.text == "")
        {
            Toast.Show("OTP Can't Be Empty!");
        }
        else if (Otp.text.Length < 6)
        {
            Toast.Show("Please Enter 6 Digit OTP");
        }
        else if (Password.text != "")
        {
            if (Password.text.Length >= 6)
            {
                LoadingScript.Show();
                FormsScript.ResetOtpForm form = new()
                {
                    mobile_no = MobileNumber.text,
                    password = Password.text,
                    otp = Otp.text
                };
                WebRequestHandler.instance.Post(Constants.ForgotPasswordReset, JsonUtility.ToJson(form), OnResetPasswordRequestProcessed);
            }
            else
            {
                Toast.Show("Please Enter min 6 Charaters Long Password!");
            }
        }
        else
        {
            Toast.Show("Please Enter Valid Details!");
        }
    }
    void OnResetPasswordRequestProcessed(string json, bool success)
    {
        if (!success)
        {
            LoadingScript.Hide();
            Toast.Show("Something went wrong!");
            return;
        }
        ResetPasswordModel.ResetPasswordResponse resetResponse = ResetPasswordModel.ResetPasswordResponse.FromJson(json);
        LoadingScript.Hide();
        if (resetResponse.Status == 1)
        {
            PlayerPrefs.SetString("MobileNum", MobileNumber.text);
            PlayerPrefs.SetString("password", Password.text);
            PlayerPrefs.Save();
            HideOrShow(false);
            // Closing this panel runs HideOrShow, which also clears the fields and stops the timer
            // before the login panel opens.
            LoginScript.instance.HideOrShow(true);
        }
        else
        {
            Toast.Show(resetResponse.Message);
        }
    }
    public void updateTimer(float currentTime)
    {
        // One second is added so the display rounds up: 59.3 seconds left shows "01:00", and 0.4
        // shows "00:01".
        currentTime += 1;

        float minutes = Mathf.FloorToInt(currentTime / 60);
        float seconds = Mathf.FloorToInt(currentTime % 60);

        TimerText.text = minutes.ToString("00") + ":" + seconds.ToString("00");
    }
}
