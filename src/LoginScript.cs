/*
 * Drives the login panel. LoginBtn checks the inputs, PerformLogin posts the credentials with
 * device details, and OnLoginRequestProcessed stores the token and profile in PlayerPrefs and
 * CurrentUser and sets the avatar. It then calls AppVersionCheck, which loads the app settings
 * into Constants.appVersion before opening the home screen. So settings are fetched only after a
 * login succeeds, and a failure at either step slides the login panel back in with a toast.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LoginScript : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. If several instances exist, the last one to wake is the one other screens
    /// reach.
    /// </summary>
    public static LoginScript instance;
    public GameObject LoginPanel;
    public InputField MobileNumber;
    public InputField Password;

    private void Awake()
    {
        instance = this;
    }

    public void HideOrShow(bool visible)
    {
        AnimationHandler.instance.SlideAnimation(LoginPanel, visible, AnimationType.SlideLeftToRight, duration: 0.7f);
    }

    public void AppVersionCheck()
    {
        // On failure the login panel is shown again, so the user can retry.
        WebRequestHandler.instance.Get(Constants.AppVersion, (json, status) =>
        {
            if (status)
            {
                // Stored before home opens, because home, the store, the private-room screen and
                // the maintenance panel all read Constants.appVersion.Data.
                Constants.appVersion = AppVersionModel.AppVersionResponse.FromJson(json);
                HomeScript.instance.HideOrShow(true);
            }
            else
            {
                HideOrShow(true);
                Toast.Show("Something went wrong.");
            }
        });
    }

    public void LoginBtn()
    {
        // Checks run in order: both fields filled, mobile exactly 10 characters, password at least
        // 6. Mobile "98765" gets "Invalid Mobile Number!" whatever the password is. Only length is
        // checked, not whether the characters are digits.
        if(MobileNumber.text != "" && Password.text != "")
        {
            if(MobileNumber.text.Length == 10)
            {
                if(Password.text.Length >= 6)
                {
                    PerformLogin();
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

    void PerformLogin()
    {
        // The loader stays up until the callback hides it first thing.
        LoadingScript.Show();

        // Platform is "Android" whenever the app runs outside the Editor.
        FormsScript.LoginForm loginForm = new FormsScript.LoginForm
        {
            deviceModel = SystemInfo.deviceModel,
            deviceName = SystemInfo.deviceName,
            device_id = SystemInfo.deviceUniqueIdentifier,
            mobile_no = MobileNumber.text,
            onesignal_id = CurrentUser.OneSignalID,
            password = Password.text,
            os = SystemInfo.operatingSystem,
            platform = !Application.isEditor ? "Android" : "Editor",
            processorType = SystemInfo.processorType,
            systemMemorySize = SystemInfo.systemMemorySize.ToString()
        };

        // JsonUtility writes the form's public serializable fields as the request body.
        WebRequestHandler.instance.Post(Constants.Login, JsonUtility.ToJson(loginForm), OnLoginRequestProcessed);
    }

    /// <summary>
    /// The response is parsed inside the try block, so an empty body or one that cannot be parsed
    /// ends in the catch below.
    /// </summary>
    void OnLoginRequestProcessed(string json, bool success)
    {
        // Hidden before parsing, so the loader goes away on every path. The outcome comes from the
        // parsed Status, not from the success argument.
        LoadingScript.Hide();

        try
        {
            LoginModel.LoginResponse loginResponse = LoginModel.LoginResponse.FromJson(json);
            // Statuses 1 and 2 both count as a login. Any other status shows the server's Message.
            if (loginResponse.Status == 1 || loginResponse.Status == 2)
            {
                LoginPanel.SetActive(false);
                // Saved to disk at once, so the token persists across app restarts.
                PlayerPrefs.SetString("Token", loginResponse.Data.Token);
                PlayerPrefs.Save();

                CurrentUser.Name = loginResponse.Data.Name;
                CurrentUser.DisplayName = loginResponse.Data.DisplayName;
                CurrentUser.UserName = loginResponse.Data.Username;
                CurrentUser.ProfilePic = loginResponse.Data.Profilepic.ToString();
                CurrentUser.Avatar = loginResponse.Data.Avatar;
                CurrentUser.OtpVerified = loginResponse.Data.OtpVerified;
                CurrentUser.NumericId = loginResponse.Data.NumericId;
                CurrentUser.EmailVerified = loginResponse.Data.EmailVerified;
                CurrentUser.MainWallet = loginResponse.Data.MainWallet;
                CurrentUser.WinWallet = loginResponse.Data.WinWallet;
                CurrentUser.Token = loginResponse.Data.Token;
                CurrentUser.ReferralCode = loginResponse.Data.ReferralCode;
                CurrentUser.ReferredBy = loginResponse.Data.ReferredBy;
                CurrentUser.MobileNo = loginResponse.Data.Mobileno;
                CurrentUser.TotalMatch = loginResponse.Data.TotalMatch;
                CurrentUser.TotalWin = loginResponse.Data.TotalWin;

                // An empty picture path uses the built-in avatar at index CurrentUser.Avatar. An
                // index outside ProfileSelection.profile throws into the catch, after the token is
                // already saved.
                if (CurrentUser.ProfilePic == "")
                {
                    Sprite selectedAvatar = ProfileSelection.instance.profile[CurrentUser.Avatar].sprite;
                    ProfileScript.Instance.userProfile.sprite = selectedAvatar;
                    HomeScript.instance.userProfile.sprite = selectedAvatar;
                }
                else
                {
                    // Otherwise the relative path is joined to APIBaseURL, and the download
                    // handler applies the sprite.
                    WebRequestHandler.instance.DownloadSprite(Constants.APIBaseURL + CurrentUser.ProfilePic, ProfileSelection.instance.OnSpriteDownload);
                }

                // The settings request is chained here, so it starts only after login data is
                // stored.
                AppVersionCheck();
            }
            else
            {
                Toast.Show(loginResponse.Message);
            }
        }
        catch(System.Exception)
        {
            // Reached on unparseable or empty bodies and on missing Data fields.
            Toast.Show("Something went wrong!");
            HideOrShow(true);
        }
    }



    public void SignUpBtn()
    {
        HideOrShow(false);
        RegistrationScript.instance.HideOrShow(true);
    }

    /// <summary>
    /// Opens over the login panel without hiding it, unlike SignUpBtn.
    /// </summary>
    public void ForgotPasswordBtn()
    {
        ForgotPasswordScript.instance.HideOrShow(true);
    }
}
