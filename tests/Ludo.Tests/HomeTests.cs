/*
 * Drives the home and profile flows end to end through the host: home widgets after login, profile
 * stats, both profile edit forms, referral codes, and settings. Tests that change the process-wide
 * LUDO_HOSTS, LUDO_GALLERY, Time.timeScale or Constants fields put them back in finally blocks, so
 * later tests in the shared collection see the usual values. Most checks read the 'show' text dump
 * or the live singletons such as HomeScript.instance.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Video;
using Xunit;

[Collection("game")]
public class HomeTests : GameTest
{
    [Fact]
    public void HomeShowsUserNoticeBannersPromotionAndAnimatedButtons()
    {
        var mobile = LogIn();
        var hosts = Environment.GetEnvironmentVariable("LUDO_HOSTS");
        // The promotional image's outside host is the media server stand-in here.
        Environment.SetEnvironmentVariable("LUDO_HOSTS", new Uri(PromotionalPopup.ins.imageUrl).Host + "=127.0.0.1:3011");
        // The flag is reset so the popup can show again even if an earlier test in the process
        // already displayed it.
        GameDefaults.PromotionalPopupDisplayed = false;
        try
        {
            // Game time runs four times faster, so the popup and the button animation happen
            // within the waits below.
            Time.timeScale = 4;
            var screen = Run("call PromotionalPopup.GetImageTexture\nshow");
            // The default display name is 'Player' plus the number from its seventh digit on, e.g.
            // 9000012345 gives Player2345.
            Assert.Contains("HomeScript/Panel/Content/DisplayName Player" + mobile.Substring(6), screen);
            Assert.Contains("HomeScript/Panel/Content/Balance 0", screen);
            Assert.Equal("avatar0", HomeScript.instance.userProfile.sprite.name);

            // The notice badge is on before the notice is read and goes off once its panel is
            // closed.
            Assert.True(HomeScript.instance.NoticeBadge.activeSelf);
            Assert.Contains("NoticePanel/Content/NoticeText Welcome!", Run("call HomeScript.NoticeBtn\nwait 1\nshow"));
            Run("call NoticeScript.HideOrShow false");
            Assert.False(HomeScript.instance.NoticeBadge.activeSelf);

            // Only the active banners get a row, each with its downloaded image; a tap opens its link.
            var rows = BannerScript.instance.BannerPanel.GetComponentsInChildren<BannerItemScript>();
            Assert.True(BannerScript.instance.BannerPanel.activeInHierarchy);
            Assert.Equal(2, rows.Length);
            Assert.All(rows, row => Assert.Equal(640, row.AdImg.sprite.texture.width));
            rows[1].LoadURLBtn.onClick.Invoke();
            Assert.Equal("https://game-portal.example/offers/deposit", Application.openedUrls.Last());

            Run("wait 2.5");
            Assert.True(PromotionalPopup.ins.PromotionalPopupPanel.activeSelf);
            // The popup's image is 240 wide, unlike the banners' 640, so the popup image and not a
            // banner must have loaded.
            Assert.Equal(240, PromotionalPopup.ins.PromotionalImage.texture.width);

            var button = HomeScript.instance.Panel.GetComponent<HomeButtonAnimation>().gameObjects[0].transform;
            // Polls up to 20 times, 4 s of waits in all, for the animation to move the first
            // button away from scale one.
            for (int i = 0; i < 20 && button.localScale == Vector3.one; i++) Run("wait 0.2");
            Assert.NotEqual(Vector3.one, button.localScale);
        }
        finally
        {
            // Restored in finally so that a failed assertion does not leave later tests sped up or
            // pointed at the other host.
            Time.timeScale = 1;
            Environment.SetEnvironmentVariable("LUDO_HOSTS", hosts);
        }
    }

    [Fact]
    public void ProfileShowsStatsFromFinishedGamesAndEditOpensTheForm()
    {
        // A seeded player: of 16 games he won 6 two-player, 1 four-player and 1 private one.
        Run("wait 3\ntype LoginScript.MobileNumber 9100000001\ntype LoginScript.Password secret1\ncall LoginScript.LoginBtn\nwait 2");
        var screen = Run("call HomeScript.ProfileBtn\nwait 1\nshow");
        Assert.Contains("ProfilePanel/Content/TotalEarning 576.00", screen);
        // GameWon is the sum 6+1+1 = 8, and WinRate is 8 of 16 = 50.00%, shown with two decimals
        // like TotalEarning.
        Assert.Contains("ProfilePanel/Content/GameWon 8", screen);
        Assert.Contains("ProfilePanel/Content/WinRate 50.00%", screen);
        Assert.Contains("ProfilePanel/Content/TwoPlayerWins 6", screen);
        Assert.Contains("ProfilePanel/Content/FourPlayerWins 1", screen);
        Assert.Contains("ProfilePanel/Content/PrivateTableWins 1", screen);

        // Opening the edit form fills its Name field with the account's full name.
        Assert.Contains("updateProfilePanel/Content/Name [InputField] Aarav Sharma", Run("call ProfileScript.EditBtn\nwait 1\nshow"));
    }

    [Fact]
    public void EditProfileSavesNameStateGalleryPictureOrAvatar()
    {
        var gallery = Path.Combine(DataPath, "gallery");
        Directory.CreateDirectory(gallery);
        // A copy of a banner image becomes the only photo in a gallery folder under this test's
        // data path, and LUDO_GALLERY points the picker at that folder.
        File.Copy(Path.Combine(ServerFixture.Root, "stubs", "server", "media", "banners", "banner1.png"), Path.Combine(gallery, "photo.png"));
        var before = Environment.GetEnvironmentVariable("LUDO_GALLERY");
        Environment.SetEnvironmentVariable("LUDO_GALLERY", gallery);
        try
        {
            LogIn();
            Run("call HomeScript.ProfileBtn\nwait 1\ncall ProfileScript.EditBtn\nwait 1");
            Assert.Contains("Toast: Display Name Can't Be Empty!", Run("type ProfileSelection.DisplayName \ncall ProfileSelection.SaveBtn\nshow"));

            Run("type ProfileSelection.DisplayName Ace\ntype ProfileSelection.Name Asha K\ntype ProfileSelection.State Bihar\n"
                + "call ProfileSelection.pickImage\nwait 0.2\ncall ProfileSelection.SaveBtn\nwait 1");
            var screen = Run("show");
            Assert.Contains("HomeScript/Panel/Content/DisplayName Ace", screen);
            Assert.Contains("ProfilePanel/Content/DisplayName Ace", screen);
            Assert.Equal("Asha K", CurrentUser.Name);
            // The state is stored as an index: Bihar is saved as 4.
            Assert.Equal(4, CurrentUser.State);
            // The picked photo is uploaded, so the profile holds a server path under uploads/, and
            // its 640 width matches the copied banner; home and profile must share one sprite.
            Assert.StartsWith("uploads/", CurrentUser.ProfilePic);
            Assert.Equal(640, HomeScript.instance.userProfile.sprite.texture.width);
            Assert.Same(HomeScript.instance.userProfile.sprite, ProfileScript.Instance.userProfile.sprite);

            // After a game MainScene loads afresh; saving only a new name keeps the photo.
            var photo = CurrentUser.ProfilePic;
            // A whole local game against the computer and the way back reload MainScene, so the
            // next edit runs on freshly loaded scene objects.
            Run("call HomeScript.LocalGameBtn\ncall LocalGameScript.ComputerGameBtn\nwait 0.8\ncall VSComputerScript.PlayBtn\nwait 1\n"
                + "call GameManager.MainSceneBtn\nwait 0.1\ncall ExitLobbyScript.ExitBtn\nwait 3");
            Run("call HomeScript.ProfileBtn\nwait 1\ncall ProfileScript.EditBtn\nwait 1\ntype ProfileSelection.Name Asha R\ncall ProfileSelection.SaveBtn\nwait 1");
            Assert.Equal("Asha R", CurrentUser.Name);
            Assert.Equal(photo, CurrentUser.ProfilePic);

            // Choosing avatar 3 clears the uploaded photo path to empty, and both images switch to
            // the avatar3 sprite.
            Run("call ProfileScript.EditBtn\nwait 1\ncall ProfileSelection.SelectImage 3\ncall ProfileSelection.SaveBtn\nwait 1");
            Assert.Equal("", CurrentUser.ProfilePic);
            Assert.Equal("avatar3", HomeScript.instance.userProfile.sprite.name);
            Assert.Equal("avatar3", ProfileScript.Instance.userProfile.sprite.name);
        }
        finally
        {
            Environment.SetEnvironmentVariable("LUDO_GALLERY", before);
        }
    }

    [Fact]
    public void OlderProfileFormSavesNameAndAvatarAndKeepsTheDisplayName()
    {
        var mobile = LogIn();
        // The older form is added by command, then given a name and avatar 3 and submitted.
        var screen = Run("add UpdateProfileScript\ncall UpdateProfileScript.ShowUpdateProfile\ntype UpdateProfileScript.NameField Ravi K\n"
            + "call UpdateProfileScript.SelectAvatar 3\ncall UpdateProfileScript.PerfoormUpdate\nwait 1\nshow");
        Assert.Contains("HomeScript/Panel/Content/DisplayName Ravi K", screen);
        var data = Api("auto_login", new { token = CurrentUser.Token })["data"];
        // The server must store the new name and avatar and keep the default display name, while
        // the home screen shows the form's name.
        Assert.Equal(("Ravi K", "Player" + mobile.Substring(6), 3), ((string)data["name"], (string)data["display_name"], (int)data["avatar"]));

        // A reply that is not JSON (the media server's page) leaves the form open and hides the loading screen.
        var update = Constants.UpdateProfile;
        Constants.UpdateProfile = Constants.MediaURL + "/profile_update";
        try
        {
            Run("call UpdateProfileScript.ShowUpdateProfile\ncall UpdateProfileScript.PerfoormUpdate\nwait 2.5");
            Assert.False(LoadingScript.instance.Panel.activeSelf);
            Assert.True(UpdateProfileScript.instance.Panel.activeSelf);
        }
        finally
        {
            // Constants.UpdateProfile is static, so it is put back for the tests that follow.
            Constants.UpdateProfile = update;
        }
    }

    [Fact]
    public void EditProfileRefusesAnUnknownReferralCodeAndLocksAKnownOne()
    {
        // A code that exists: a second account's, read from its login reply.
        var code = (string)Api("login", new { mobile_no = NewAccount(), password = "secret1" })["data"]["referral_code"];
        LogIn();
        Run("call HomeScript.ProfileBtn\nwait 1\ncall ProfileScript.EditBtn\nwait 1\ntype ProfileSelection.State Goa");
        Assert.Contains("Toast: Invalid referral code.", Run("type ProfileSelection.ReferCode NOSUCHCODE\ncall ProfileSelection.SaveBtn\nwait 1\nshow"));
        // A refused code leaves the field editable so it can be corrected.
        Assert.True(ProfileSelection.instance.ReferCode.interactable);

        Run($"type ProfileSelection.ReferCode {code}\ncall ProfileSelection.SaveBtn\nwait 1");
        Assert.False(ProfileSelection.instance.ReferCode.interactable);
        // The field is cleared and the form reopened; it must be filled again from the saved code
        // and stay locked.
        Run("type ProfileSelection.ReferCode \ncall HomeScript.ProfileBtn\nwait 1\ncall ProfileScript.EditBtn\nwait 1");
        Assert.Equal(code, ProfileSelection.instance.ReferCode.text);
        Assert.False(ProfileSelection.instance.ReferCode.interactable);
    }

    [Fact]
    public void SettingsTogglesPersistAndLinksRulesAndVideoReachTheStandIns()
    {
        LogIn();
        Application.openedUrls.Clear();
        // Sound, music and vibration are each toggled once to off, and chat is toggled twice and
        // ends on, so a value toggled back to its start must also persist.
        Run("call HomeScript.SettingsButton\ncall SettingsScript.ToggleSound\ncall SettingsScript.ToggleMusic\ncall SettingsScript.ToggleVibration\ncall SettingsScript.ToggleGameChat\ncall SettingsScript.ToggleGameChat");
        // Starting the host again on the same data path restarts the game, so the sprites below
        // can only reflect what was saved in that folder.
        Host.Start(DataPath);
        Run("wait 3");
        var settings = SettingsScript.instance;
        Assert.Equal(new[] { "SoundOff", "MusicOff", "VibrationOff", "ChatOn" },
            new[] { settings.SoundImg, settings.MusicImg, settings.VibrationImg, settings.ChatImg }.Select(image => image.sprite.name));
        Assert.False(CurrentUser.Sound);

        Assert.Contains("RulePanel/Content/RulesText Roll a six", Run("call SettingsScript.RuleBtn\nwait 1\nshow"));
        Run("call SettingsScript.ShareBtn\nwait 1");
        Assert.True(ReferScript.instance.ReferPanel.activeSelf);

        Run("call SettingsScript.PrivacyPolicyBtn\ncall SettingsScript.TermsAndServicesBtn\ncall SettingsScript.ContactUsBtn\ncall SocialScript.TelegramBtn\n"
            + "call SocialScript.FacebookBtn\ncall SocialScript.InstagramBtn\ncall HomeScript.YoutubeBtn\ncall HomeScript.SupportBtn");
        var data = Constants.appVersion.Data;
        // The expected links come from the app version data in the same order as the calls above,
        // and openedUrls was cleared at the start, so nothing else comes before them.
        Assert.Equal(new[] { Constants.PrivacyPolicy, Constants.TermsAndCondition, "tel:" + data.ContactNumber, data.TelegramLink,
            data.FacebookLink, data.InstragramLink, data.YoutubeLink, data.SupportLink }, Application.openedUrls);

        var video = UnityEngine.Object.FindObjectOfType<VideoPlayer>();
        // The settings screen's video player must have the how-to video's URL set and be prepared
        // by now.
        Assert.Equal("https://media.example/howto/howtoplay.mp4", video.url);
        Assert.True(video.isPrepared);
    }
}
