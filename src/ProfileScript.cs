/*
 * Fills the profile panel with the user's name, referral code, id and win statistics.
 * ShowHideProfile copies cached CurrentUser fields and slides the panel in or out. LoadProfileData
 * requests the server profile, and its callback writes earnings, win counts and win rate, then
 * stores the state index and referrer in CurrentUser for ProfileSelection. The button handlers
 * open the related history or edit panels.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProfileScript : MonoBehaviour
{
    public static ProfileScript Instance;
    public Text DisplayName;
    public Image userProfile;
    public GameObject ProfilePanel;
    public Text TotalEarning;
    public Text TotalEarnings;
    public Text GameWon;
    public Text WinRate;
    public Text TwoPlayerWins;
    public Text FourPlayerWins;
    public Text PrivateTableWins;
    public Text ReferCode;
    public Text PlayerId;

    void Start()
    {
        Instance = this;
    }

    public void ShowHideProfile(bool visible)
    {
        // An empty display name falls back to "User" followed by the user name.
        if (CurrentUser.DisplayName != "")
        {
            DisplayName.text = CurrentUser.DisplayName;
        }
        else
        {
            DisplayName.text = "User" + CurrentUser.UserName;
        }

        ReferCode.text = CurrentUser.ReferralCode;

        PlayerId.text = CurrentUser.NumericId.ToString();

        AnimationHandler.instance.SlideAnimation(ProfilePanel, visible, AnimationType.SlideLeftToRight, 0.7f);
    }

    public void EditBtn()
    {
        ProfileSelection.instance.ShowHideUpdateProfile(true);
    }

    public void PaymentHistoryBtn()
    {
        TransationListScript.instance.HideOrShow(true);
        TransationListScript.instance.LoadTransactionHistory();
    }

    public void TwoPlayerWinsBtn()
    {
        TwoPlayerWinHistoryScript.instance.HideOrShow(true);
    }

    public void FourPlayerWinsBtn()
    {
        FourPlayerWinHistoryScript.instance.HideOrShow(true);
    }

    /// <summary>
    /// The private-table and payment history panels load their data when opened here, while the
    /// two- and four-player ones only slide in.
    /// </summary>
    public void PrivateTableWinsBtn()
    {
        PrivateTableWinHistoryScript.instance.HideOrShow(true);
        PrivateTableWinHistoryScript.instance.LoadPrivateTableWins();
    }

    public void InvitedFriendsBtn()
    {
        Toast.Show("Coming Soon...");
    }

    public void LoadProfileData()
    {
        LoadingScript.Show();
        FormsScript.ProfileForm form = new FormsScript.ProfileForm { token = CurrentUser.Token };
        WebRequestHandler.instance.Post(Constants.Profile, JsonUtility.ToJson(form), OnProfileRequestProcessed);
    }

    void OnProfileRequestProcessed(string json, bool success)
    {
        LoadingScript.Hide();
        ProfileModelScript.ProfileResponse response = ProfileModelScript.ProfileResponse.FromJson(json);

        if (response.Status == 1)
        {
            // Wins are read by the player-count keys "2" and "4" and by the room key "PVT", and
            // games won is their sum, so 3 + 1 + 2 shows 6.
            var twoPlayerWins = response.Data.PlayerWiseTotal["2"];
            var fourPlayerWins = response.Data.PlayerWiseTotal["4"];
            var privateTableWins = response.Data.RoomWiseTotal["PVT"];

            // "F2" keeps two decimals, so 12.5 shows as 12.50.
            TotalEarning.text = response.Data.TotalWinAmount.ToString("F2");
            TotalEarnings.text = response.Data.TotalWinAmount.ToString("F2");
            GameWon.text = $"{twoPlayerWins + fourPlayerWins + privateTableWins}";
            WinRate.text = response.Data.WinningPercentage.ToString("F2") + "%";
            TwoPlayerWins.text = twoPlayerWins.ToString();
            FourPlayerWins.text = fourPlayerWins.ToString();
            PrivateTableWins.text = privateTableWins.ToString();
            // An empty state string maps to 0, the "Select State" entry of ProfileSelection's
            // dropdown, which that panel's save refuses.
            if (response.Data.State != "")
            {
                CurrentUser.State = int.Parse(response.Data.State);
            }
            else
            {
                CurrentUser.State = 0;
            }

            // The value is pushed into the edit panel's dropdown so it opens on the saved state.
            ProfileSelection.instance.State.value = CurrentUser.State;

            CurrentUser.ReferredBy = response.Data.ReferredBy;
        }
    }
}
