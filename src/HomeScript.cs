/*
 * Drives the main lobby screen: player name, balance, online player counts, and the buttons that
 * open other panels. Awake subscribes to the socket's get_online_by_room_fee event, and
 * GetLiveUsers emits the same event. Both server pushes and acknowledgements therefore flow into
 * OnLiveUsers, which sums the counts and hands them to the online and private game screens.
 * HideOrShow refreshes the screen. When showing, it also joins the socket session through
 * RegisterSocket, prompts for missing profile data and schedules the push notification prompt. A
 * rejected join clears PlayerPrefs and returns the player to login.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SocketIO;
using UnityEngine.SceneManagement;
using OneSignalSDK;
/// <summary>
/// Main Screen Script
/// </summary>
public class HomeScript : MonoBehaviour
{
    public static HomeScript instance;
    public GameObject Panel;
    public Text DisplayName;
    public Text Balance;
    public Image userProfile;
    
    private SocketIOComponent socket;
    /// <summary>
    /// Static, so it survives scene reloads; after one successful join, RegisterSocket does nothing
    /// for the rest of the process.
    /// </summary>
    private static bool isSocketRegistered = false;

    public Text TwoPlayersOnlineText;
    public Text FourPlayersOnlineText;
    public GameObject ScratchCardBadge;
    public GameObject NoticeBadge;

    private Vector3 recordScrollerPosition = new Vector3(0,0,0);
    void Awake()
    {
        instance = this;
        socket = SocketIOComponent.Instance;
        // Pushed events carry the payload in e.data, while the Emit acknowledgement below wraps it
        // in an array; both paths end in OnLiveUsers.
        socket.On("get_online_by_room_fee", (SocketIOEvent e) =>
        { 
            OnLiveUsers(e.data.ToString());
        });

    }

    public void GetLiveUsers()
    {
        // An empty payload; the request carries no parameters.
        Dictionary<string, string> data = new Dictionary<string, string>() {};

        socket.Emit("get_online_by_room_fee", new JSONObject(data), (JSONObject obj) =>
        {

            OnLiveUsers(obj[0].ToString());


        });
    }

    void OnLiveUsers(string json)
    {
        // Guards against callbacks that arrive after the GameObject has been destroyed; Unity's
        // bool conversion is false then.
        if (this.gameObject)
        {
            GetLiveUsersModel model = GetLiveUsersModel.FromJson(json);
            int TwoLive = 0;
            int FourLive = 0;
            // Totals every room-fee entry for each mode: entries with counts 3 and 5 in Two give
            // TwoLive 8.
            model.Counts.Two.ForEach(x => { TwoLive += x.Count; });
            model.Counts.Four.ForEach(x => { FourLive += x.Count; });

            TwoPlayersOnlineText.text = string.Format("Players: {0}", TwoLive);
            FourPlayersOnlineText.text = string.Format("Players: {0}", FourLive);

            // Both screens receive the same Counts object and then redraw from it.
            PlayOnlineScript.instance.LiveUsersModel = model.Counts;
            ObviRixPrivateScript.instance.LiveUsersModel = model.Counts;
            PlayOnlineScript.instance.RefreshData();
            ObviRixPrivateScript.instance.RefreshData();
        }
    }

    public void UpdateProfile(Sprite sprite)
    {
        userProfile.sprite = sprite;
    }

    public void UpdateName()
    {
        if (CurrentUser.DisplayName != "")
            DisplayName.text = CurrentUser.DisplayName;
        else
            DisplayName.text = "User: " + CurrentUser.UserName;
    }

    public void HideOrShow(bool visible)
    {

        // Runs on hide as well as show, so hiding also sends a live-user request and rewrites the
        // name and balance.
        GetLiveUsers();
        UpdateName();
        Balance.text = CurrentUser.Balance.ToString();
        Panel.SetActive(visible);
        if (visible)
            RegisterSocket();

        // An empty name opens the profile editor, and an empty mobile number opens the add-number
        // prompt; both happen only when showing.
        if (visible && string.IsNullOrEmpty(CurrentUser.Name))
            ProfileSelection.instance.ShowHideUpdateProfile(true);

        if (visible && string.IsNullOrEmpty(CurrentUser.MobileNo))
            AddMobileNumberScript.instance.Show();

        // If appVersion has not been loaded, the online counts stay hidden.
        if (Constants.appVersion != null && Constants.appVersion.Data.ShowOnlinePlayers)
        {
            TwoPlayersOnlineText.gameObject.SetActive(true);
            FourPlayersOnlineText.gameObject.SetActive(true);
        }else
        {
            TwoPlayersOnlineText.gameObject.SetActive(false);
            FourPlayersOnlineText.gameObject.SetActive(false);
        }

        // Any maintenance value other than "N", including an empty one, shows the maintenance
        // screen.
        if(Constants.appVersion != null && Constants.appVersion.Data.Undermaintenance != "N")
        {
            MaintenanceScript.instance.Show();
        }

        // This also starts on hide; the OneSignal prompt appears two seconds later.
        StartCoroutine(AskForNotificationPermisiion());
    }

    IEnumerator AskForNotificationPermisiion()
    {
        yield return new WaitForSeconds(2f);
        OneSignal.Default.PromptForPushNotificationsWithUserResponse();
    }

    public void SettingsButton()
    {
        SettingsScript.instance.HideOrShow(true);
    }

    public void ProfileBtn()
    {
        ProfileScript.Instance.ShowHideProfile(true);
        ProfileScript.Instance.LoadProfileData();
    }

    public void LoginBtn()
    {
        LoginScript.instance.HideOrShow(true);
    }

    public void WithdrawBtn()
    {
        WithdrawScript.instance.HideOrShow(true);
    }

    public void LocalGameBtn()
    {
        LocalGameScript.instance.HideOrShow(true);
    }
    public void SocialBtn()
    {
        SocialScript.instance.HideOrShow(true);
    }

    public void ReferBtn()
    {
        ReferScript.instance.HideOrShow(true);
    }

    public void YoutubeBtn()
    {
        Application.OpenURL(Constants.appVersion.Data.YoutubeLink);
    }

    public void StoreBtn()
    {
        ObviRixStoreScript.instance.HideOrShow(true);
    }

    public void WithdrawHistoryBtn()
    {
        WithdrawListScript.instance.HideOrShow(true);
    }

    public void ReferAndWinBtn()
    {
        ReferAndWinScript.instance.HideOrShow(true);
    }

    public void NoticeBtn()
    {
        NoticeScript.instance.HideOrShow(true);
    }

    public void PrivateBtn()
    {
        ObviRixPrivateScript.instance.HideOrShow(true);
    }

    public void TwoPlayerBtn()
    {
        PlayOnlineScript.instance.SetPlayers(2);
        // Resets the record list to the origin before opening, so it does not keep the scroll
        // position from the last visit.
        PlayOnlineScript.instance.RecordScroller.transform.localPosition = recordScrollerPosition;
        PlayOnlineScript.instance.HideOrShow(true);
    }

    public void FourPlayerBtn()
    {
        PlayOnlineScript.instance.SetPlayers(4);
        PlayOnlineScript.instance.RecordScroller.transform.localPosition = recordScrollerPosition;
        PlayOnlineScript.instance.HideOrShow(true);
    }

    public void ScratchCardBtn()
    {
        ScratchCardScript.instance.HideOrShow(true);
    }

    public void SupportBtn()
    {
        var number = Constants.appVersion.Data.SupportLink;
        print("number: " + number);
        // A value containing "http" is opened as a link; anything else is dialled through a tel:
        // URI.
        if(number.Contains("http"))
            Application.OpenURL(number);
        else
            Application.OpenURL("tel:" + number);
    }

    public void RegisterSocket()
    {
        //Ignore multiple execution of this function
        if (isSocketRegistered)
            return;

        
        // With no token there is nothing to join, and isSocketRegistered stays false, so a later
        // call tries again.
        if (!string.IsNullOrEmpty(CurrentUser.Token))
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            data["token"] = CurrentUser.Token;
            print("Attempting to \"join\"---");
            socket.Emit("join", new JSONObject(data), (JSONObject obj) =>
            {
                print(obj[0].ToString());
                // A status of 1 in the acknowledgement means a valid session. If joined is also 1,
                // the player is already in a game, so the multiplayer scene loads at once with
                // AlreadyJoined set.
                if(int.Parse(obj[0].GetField("status").ToString()) == 1)
                {
                    isSocketRegistered = true;
                    if (int.Parse(obj[0].GetField("joined").ToString()) == 1)
                    {
                        MultiplayerGameConfig.AlreadyJoined = true;
                        SceneManager.LoadScene("MultiPlayerGame");
                    }
                    else
                    {
                        MultiplayerGameConfig.AlreadyJoined = false;
                    }
                }
                else
                {
                    // DeleteAll wipes every stored preference, not just the token.
                    PlayerPrefs.DeleteAll();
                    LoginScript.instance.HideOrShow(true);
                    HideOrShow(false);
                    Toast.Show("Session has expired, please login again.");
                }
            });
        }
    }
}
