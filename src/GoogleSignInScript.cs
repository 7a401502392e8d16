/*
 * Signs the player in with Google and exchanges the result for a server session. Awake installs
 * the sign-in configuration once. GoogleSignInBtn and SilentGoogleSignIn both start a sign-in
 * whose task continues in OnSignInFinished on the Unity main thread. A successful sign-in posts
 * name, email and device id to the backend. OnSignInRequestProcessed then stores the returned
 * token, copies the profile fields into CurrentUser, sets the avatar and opens the home screen.
 */
using Google;
using Newtonsoft.Json.Linq;
using UnityEngine;
using WebSocketSharp;

public class GoogleSignInScript : MonoBehaviour
{
    public static GoogleSignInScript instance;
    void Awake()
    {
        instance = this;
        // The configuration is global to the plugin, so it is only set while still null; a second
        // instance of this component leaves the first configuration in place.
        if (GoogleSignIn.Configuration == null)
        {
            GoogleSignIn.Configuration = new GoogleSignInConfiguration
            {
                WebClientId = Constants.GoogleWebClientId,
                RequestIdToken = true,
                UseGameSignIn = false,
                RequestEmail = true

            };
        }
    }

    public void GoogleSignInBtn()
    {
        // FromCurrentSynchronizationContext makes the continuation run on the calling thread, the
        // Unity main thread, so the handler can touch UI objects and PlayerPrefs.
        GoogleSignIn.DefaultInstance.SignIn().ContinueWith(OnSignInFinished, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
    }

    internal void OnSignInFinished(System.Threading.Tasks.Task<GoogleSignInUser> task)
    {
        if (task.IsFaulted)
        {
            // Only the first inner exception is reported; it is cast to SignInException to read
            // its Status.
            using (System.Collections.Generic.IEnumerator<System.Exception> enumerator =
            task.Exception.InnerExceptions.GetEnumerator()){

                if (enumerator.MoveNext()) {
                    GoogleSignIn.SignInException error = (GoogleSignIn.SignInException)enumerator.Current;
                    Toast.Show("Got Error: " + error.Status +" "+error.Message);
                } else {
                    Toast.Show("Got Unexpected Exception: " + task.Exception);
                   
                }
            }

        }
        else if (task.IsCanceled)
        {
            Toast.Show("SignIn Cancelled...");
            
        }
        else
        {
            // The loading overlay stays up until OnSignInRequestProcessed hides it, whether the
            // post succeeds or fails.
            LoadingScript.Show();
            // The account email is sent in the google_id field, and the Unity device identifier
            // goes with it.
            FormsScript.GoogleSignInForm form = new FormsScript.GoogleSignInForm {
               name = task.Result.DisplayName,
               google_id = task.Result.Email,
               device_id = SystemInfo.deviceUniqueIdentifier,
             };

            string json = JsonUtility.ToJson(form);

            WebRequestHandler.instance.Post(Constants.GoogleSignIn, json, OnSignInRequestProcessed);   
        }
    }

    void OnSignInRequestProcessed(string json, bool success)
    {
        LoadingScript.Hide();
        if (!success)
        {
            Toast.Show("Something went wrong!");
            return;
        }
        LoginModel.LoginResponse model = LoginModel.LoginResponse.FromJson(json);
        // Status 1 and status 2 are both handled as a successful login; any other status shows the
        // server's message.
        if(model.Status == 1 || model.Status == 2)
        {
            LoginScript.instance.LoginPanel.SetActive(false);
            // The token is saved in PlayerPrefs and also kept in CurrentUser.Token for the running
            // session.
            PlayerPrefs.SetString("Token", model.Data.Token);
            PlayerPrefs.Save();
            CurrentUser.Name = model.Data.Name;
            CurrentUser.DisplayName = model.Data.DisplayName;
            CurrentUser.UserName = model.Data.Username;
            CurrentUser.Email = model.Data.GoogleEmail;
            CurrentUser.Avatar = model.Data.Avatar;
            CurrentUser.OtpVerified = model.Data.OtpVerified;
            CurrentUser.NumericId = model.Data.NumericId;
            CurrentUser.EmailVerified = model.Data.EmailVerified;
            CurrentUser.MainWallet = model.Data.MainWallet;
            CurrentUser.WinWallet = model.Data.WinWallet;
            CurrentUser.Token = model.Data.Token;
            CurrentUser.ReferralCode = model.Data.ReferralCode;
            CurrentUser.ReferredBy = model.Data.ReferredBy;
            CurrentUser.TotalMatch = model.Data.TotalMatch;
            CurrentUser.TotalWin = model.Data.TotalWin;

            // An empty mobile number from the server leaves any number already on CurrentUser
            // unchanged.
            if (model.Data.Mobileno.IsNullOrEmpty()==false)
                CurrentUser.MobileNo = model.Data.Mobileno;

            if (CurrentUser.ProfilePic == "")
            {
                // Avatar is used as an index into ProfileSelection's profile list, so it must be
                // within that list's range.
                var sprite = ProfileSelection.instance.profile[CurrentUser.Avatar].sprite;
                ProfileScript.Instance.userProfile.sprite = sprite;
                HomeScript.instance.userProfile.sprite = sprite;
            }
            else
            {
                // Otherwise the picture is fetched relative to the API base URL, and
                // ProfileSelection.OnSpriteDownload applies the result.
                WebRequestHandler.instance.DownloadSprite(Constants.APIBaseURL + CurrentUser.ProfilePic, ProfileSelection.instance.OnSpriteDownload);
            }

            HomeScript.instance.HideOrShow(true);
        }
        else
        {
            Toast.Show(model.Message);
        }


    }


    public void SilentGoogleSignIn()
    {
        // Reuses OnSignInFinished, so a successful silent sign-in goes through the same backend
        // post.
        GoogleSignIn.DefaultInstance.SignInSilently().ContinueWith(OnSignInFinished, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
    }

    public void GoogleSignOut()
    {
        GoogleSignIn.DefaultInstance.SignOut();
    }
}
