/*
 * Runs the start-up screen. It shows the build version, keeps the screen awake and, in the main
 * scene, either auto-logs in with the token saved in PlayerPrefs or goes straight to login.
 * Auto-login posts the token, copies the returned user fields into CurrentUser and, one frame
 * later, fetches the app version; the home screen opens only when that fetch succeeds. A rejected
 * token clears PlayerPrefs and sends the player to login.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;
using System;
using UnityEngine.SceneManagement;
using UnityEngine;

public class SplashScript : MonoBehaviour
{
    /// <summary>
    /// Unless this flag is set, Start only sets the version text and the sleep timeout.
    /// </summary>
    public bool IsInMainScene;
    public GameObject SplashPanel;
    public Text AppVersionText;

    private void Start()
    {
        AppVersionText.text = "Version " + Application.version;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        if (IsInMainScene)
        {
            var token = PlayerPrefs.GetString("Token", "");
            if (token != "")
            {
                // The saved token goes into CurrentUser before the request; a successful reply
                // replaces it with the token the server returns.
                CurrentUser.Token = token;
                PerformAutoLogin(token);
            }
            else
            {
                SplashPanel.SetActive(false);
                // Without a token, the version data is fetched in the background and login is
                // shown at once, without waiting for the reply.
                AppVersionCheck();
                LoginScript.instance.HideOrShow(true);
            }
        }
    }

    public void AppVersionCheck()
    {
        WebRequestHandler.instance.Get(Constants.AppVersion, (json, status) =>
        {
            if (status)
            {
                Constants.appVersion = AppVersionModel.AppVersionResponse.FromJson(json);
            }
        });
    }

    private void PerformAutoLogin(string token)
    {
        FormsScript.ProfileForm profileForm = new FormsScript.ProfileForm();
        profileForm.token = token;
        var json = JsonUtility.ToJson(profileForm);
        WebRequestHandler.instance.Post(Constants.AutoLogin, json, OnLoginRequestProcessed);
    }

    private void OnLoginRequestProcessed(string json, bool success)
    {
        // The reply is parsed whatever the success flag says, and a Status of 1 is the only value
        // taken as a valid login.
        LoginModel.LoginResponse loginResponse = LoginModel.LoginResponse.FromJson(json);
        if (loginResponse.Status == 1)
        {
            CurrentUser.Name = loginResponse.Data.Name;
            CurrentUser.DisplayName = loginResponse.Data.DisplayName;
            CurrentUser.UserName = loginResponse.Data.Username;
            CurrentUser.Email = loginResponse.Data.GoogleEmail;
            CurrentUser.isGoogleSignIn = loginResponse.Data.isGoogleSignIn;
            CurrentUser.ProfilePic = loginResponse.Data.Profilepic;
            CurrentUser.Avatar = loginResponse.Data.Avatar;
            CurrentUser.OtpVerified = loginResponse.Data.OtpVerified;
            CurrentUser.NumericId = loginResponse.Data.NumericId;
            CurrentUser.EmailVerified = loginResponse.Data.EmailVerified;
            CurrentUser.MainWallet = loginResponse.Data.MainWallet;
            CurrentUser.WinWallet = loginResponse.Data.WinWallet;
            CurrentUser.Token = loginResponse.Data.Token;
            CurrentUser.ReferralCode = loginResponse.Data.ReferralCode;
            CurrentUser.MobileNo = loginResponse.Data.Mobileno;
            CurrentUser.TotalMatch = loginResponse.Data.TotalMatch;
            CurrentUser.TotalWin = loginResponse.Data.TotalWin;

            StartCoroutine(Navigate());

            // An empty picture path means a built-in avatar, found by using CurrentUser.Avatar as
            // an index into ProfileSelection's list. Otherwise the picture is downloaded from the
            // API base URL plus that path.
            if (CurrentUser.ProfilePic == "")
            {
                var sprite = ProfileSelection.instance.profile[CurrentUser.Avatar].sprite;
                ProfileScript.Instance.userProfile.sprite = sprite;
                HomeScript.instance.userProfile.sprite = sprite;
            }
            else
                WebRequestHandler.instance.DownloadSprite(Constants.APIBaseURL + CurrentUser.ProfilePic, CurrentUser.UpdateProfilePicture);
        }
        else
        {
            Toast.Show(loginResponse.Message);
            // The refused token is wiped along with all other preferences, so the next launch does
            // not retry it.
            PlayerPrefs.DeleteAll();
            SplashPanel.SetActive(false);
            LoginScript.instance.HideOrShow(true);
        }
    }

    private IEnumerator Navigate()
    {
        // Waiting one frame moves the version request out of the login callback and into the next
        // frame.
        yield return null;
        WebRequestHandler.instance.Get(Constants.AppVersion, (json, status) =>
        {
            if (status)
            {
                Constants.appVersion = AppVersionModel.AppVersionResponse.FromJson(json);
                SplashPanel.SetActive(false);
                LoginScript.instance.HideOrShow(false);
                HomeScript.instance.HideOrShow(true);
            }
            else
            {
                // A failed version fetch sends the player back to login even though the token was
                // accepted.
                SplashPanel.SetActive(false);
                LoginScript.instance.HideOrShow(true);
                Toast.Show("Something went wrong.");
            }
        });
    }
}
