using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests in one xUnit collection never run in parallel with one another. These tests need that
/// because they share static game state: the script instances, PlayerPrefs, Application.version,
/// the Constants URLs and the server's settings.
/// </summary>
[Collection("game")]
public class AccountTests : GameTest
{
    [Fact]
    public void LoginSavesTokenAndShowsHomeWithNameAndBalance()
    {
        var mobile = LogIn();
        var screen = Run("show");
        Assert.True(HomeScript.instance.Panel.activeInHierarchy);
        Assert.NotEqual("", PlayerPrefs.GetString("Token", ""));
        // The name shown is "Player" followed by the mobile number from its seventh digit on; for
        // 9876543210 that is Player3210.
        Assert.Contains("Player" + mobile.Substring(6), screen);
    }

    [Fact]
    public void LoginRefusesShortNumberShortPasswordAndWrongPassword()
    {
        var mobile = NewAccount();
        Run("wait 2");
        // The attempts run in order: a five-digit number, then a valid number with a three-letter
        // password, then a password of valid length that is wrong. The number typed in the second
        // run stays in its field for the third, which retypes only the password.
        Assert.Contains("Toast: Invalid Mobile Number!", Run("type LoginScript.MobileNumber 98765\ntype LoginScript.Password secret1\ncall LoginScript.LoginBtn\nwait 0.5\nshow"));
        Assert.Contains("Toast: Invalid Password!", Run($"type LoginScript.MobileNumber {mobile}\ntype LoginScript.Password abc\ncall LoginScript.LoginBtn\nwait 0.5\nshow"));
        Assert.Contains("Toast: Invalid mobile number or password.", Run("type LoginScript.Password wrong12\ncall LoginScript.LoginBtn\nwait 1\nshow"));
        Assert.True(LoginScript.instance.LoginPanel.activeInHierarchy);
        // None of the three failed attempts may leave a saved token behind.
        Assert.False(PlayerPrefs.HasKey("Token"));
    }

    [Fact]
    public void SavedSessionLogsInAgainAtNextStart()
    {
        var mobile = LogIn();
        // Starting the host again on the same DataPath must bring Home back from the session saved
        // by LogIn, with nothing typed.
        Host.Start(DataPath);

        var screen = Run("wait 3\nshow");
        Assert.True(HomeScript.instance.Panel.activeInHierarchy);
        Assert.False(LoginScript.instance.LoginPanel.activeInHierarchy);
        Assert.Contains("Player" + mobile.Substring(6), screen);
    }

    [Fact]
    public void RegisterWithSmsOtpRefusesWrongOtpThenNewAccountLogsIn()
    {
        // Advancing the shared counter keeps this number from being handed to any later test.
        var mobile = (nextMobile++).ToString();
        Run($"wait 2\ncall LoginScript.SignUpBtn\nwait 1\ntype RegistrationScript.MobileNumber {mobile}\ntype RegistrationScript.Password secret1\ncall RegistrationScript.SendOtpBtn\nwait 1");
        var otp = Sms(mobile);
        // One second after the OTP is sent, the countdown reads 00:5x; matching "00:5" accepts any
        // value from 00:50 to 00:59.
        Assert.Contains("Content/TimerText 00:5", Run("wait 1\nshow"));

        // The wrong code only has to differ from the real one. If the SMS held 111111 the test
        // sends 222222, and otherwise it sends 111111.
        var wrong = otp == "111111" ? "222222" : "111111";
        Assert.Contains("Toast: Invalid OTP.", Run($"type RegistrationScript.Otp {wrong}\ncall RegistrationScript.SignUpBtn\nwait 1\nshow"));
        Run($"type RegistrationScript.Otp {otp}\ncall RegistrationScript.SignUpBtn\nwait 1");
        Assert.True(LoginScript.instance.LoginPanel.activeInHierarchy);

        Run($"type LoginScript.MobileNumber {mobile}\ntype LoginScript.Password secret1\ncall LoginScript.LoginBtn\nwait 2");
        Assert.True(HomeScript.instance.Panel.activeInHierarchy);
    }

    [Fact]
    public void ForgotPasswordSetsNewPasswordWithSmsOtp()
    {
        var mobile = NewAccount();
        Run($"wait 2\ncall LoginScript.ForgotPasswordBtn\nwait 1\ntype ForgotPasswordScript.MobileNumber {mobile}\ncall ForgotPasswordScript.OtpBtn\nwait 1");
        Run($"type ForgotPasswordScript.Otp {Sms(mobile)}\ntype ForgotPasswordScript.Password newpass1\ncall ForgotPasswordScript.SubmitBtn\nwait 1");
        Assert.False(ForgotPasswordScript.instance.ForgotPasswordPanel.activeInHierarchy);
        Assert.Equal(mobile, PlayerPrefs.GetString("MobileNum"));

        // Status 0 from a direct login with the old password shows the server no longer accepts
        // it.
        Assert.Equal(0, (int)Api("login", new { mobile_no = mobile, password = "secret1" })["status"]);
        Run($"type LoginScript.MobileNumber {mobile}\ntype LoginScript.Password newpass1\ncall LoginScript.LoginBtn\nwait 2");
        Assert.True(HomeScript.instance.Panel.activeInHierarchy);
    }

    [Fact]
    public void GoogleSignInReachesHomeAndSameAccountAfterSignOut()
    {
        // A Guid in the address makes a new email on each run. The finally block clears the
        // variable so later tests start without it.
        Environment.SetEnvironmentVariable("LUDO_GOOGLE_EMAIL", "player" + Guid.NewGuid().ToString("N") + "@example.com");
        try
        {
            Run("wait 2\ncall GoogleSignInScript.GoogleSignInBtn\nwait 2");
            Assert.True(HomeScript.instance.Panel.activeInHierarchy);
            var account = CurrentUser.NumericId;
            Assert.NotEqual(0, account);

            Run("call SettingsScript.LogoutBtn\nwait 1");
            Run("call GoogleSignInScript.GoogleSignInBtn\nwait 2");
            Assert.True(HomeScript.instance.Panel.activeInHierarchy);
            // The same NumericId after signing out and in again means the second Google sign-in
            // found the account made by the first.
            Assert.Equal(account, CurrentUser.NumericId);
        }
        finally
        {
            Environment.SetEnvironmentVariable("LUDO_GOOGLE_EMAIL", null);
        }
    }

    [Fact]
    public void GoogleAccountAddsMobileNumberWithSmsOtp()
    {
        Environment.SetEnvironmentVariable("LUDO_GOOGLE_EMAIL", "player" + Guid.NewGuid().ToString("N") + "@example.com");
        // A fresh start of the app holds no user from an earlier test of this process.
        CurrentUser.Reset();
        // Maintenance is switched on before sign-in so the check can see Home's maintenance note
        // beside the add-number panel. The finally block switches it off again.
        Api("admin/settings", new { undermaintenance = "Y", note = "Back at noon." });
        try
        {
            Run("wait 2\ncall GoogleSignInScript.GoogleSignInBtn\nwait 2");
            Assert.True(AddMobileNumberScript.instance.Panel.activeInHierarchy);
            // Home goes on past asking for the number: the maintenance note shows.
            Assert.Contains("MaintenanceScript/Panel/Content/Message Back at noon.", Run("show"));

            var mobile = (nextMobile++).ToString();
            Run($"type AddMobileNumberScript.MobileNo {mobile}\ncall AddMobileNumberScript.SendOTP\nwait 1");
            var screen = Run($"type AddMobileNumberScript.Otp {Sms(mobile)}\ncall AddMobileNumberScript.VerifyOTP\nwait 1\nshow");
            Assert.Contains("Toast: Mobile Number Verified Successfully!", screen);
            // The server is asked directly, through auto_login with the current token, whether the
            // verified number was stored on the account.
            Assert.Equal(mobile, (string)Api("auto_login", new { token = CurrentUser.Token })["data"]["mobileno"]);
        }
        finally
        {
            Environment.SetEnvironmentVariable("LUDO_GOOGLE_EMAIL", null);
            Api("admin/settings", new { undermaintenance = "N", note = "Play fair." });
        }
    }

    [Fact]
    public void UnreachableServerOnSignInOrOtpRequestShowsAFailure()
    {
        // Both URLs are saved first because Constants is static. Port 1 on the loopback address
        // has no server, so both requests fail, and the finally block puts the old URLs back.
        var (signIn, sendOtp) = (Constants.GoogleSignIn, Constants.SendOtp);
        Constants.GoogleSignIn = "http://127.0.0.1:1/google_login";
        Constants.SendOtp = "http://127.0.0.1:1/send_otp";
        try
        {
            Assert.Contains("Toast: Something went wrong!", Run("wait 2\ncall GoogleSignInScript.GoogleSignInBtn\nwait 1\nshow"));
            Assert.True(LoginScript.instance.LoginPanel.activeInHierarchy);

            Assert.Contains("Toast: Something went wrong!", Run($"call LoginScript.SignUpBtn\nwait 1\ntype RegistrationScript.MobileNumber {nextMobile++}\ncall RegistrationScript.SendOtpBtn\nwait 1\nshow"));
        }
        finally
        {
            (Constants.GoogleSignIn, Constants.SendOtp) = (signIn, sendOtp);
        }
    }

    [Fact]
    public void MaintenanceNoteShowsOnHome()
    {
        Api("admin/settings", new { undermaintenance = "Y", note = "Back at noon." });
        try
        {
            LogIn();
            Assert.Contains("MaintenanceScript/Panel/Content/Message Back at noon.", Run("show"));
        }
        finally
        {
            Api("admin/settings", new { undermaintenance = "N", note = "Play fair." });
        }
    }

    [Fact]
    public void NewerVersionDownloadsAppFileAndReachesInstall()
    {
        // An app version below the server's sends the splash screen down the update path:
        // download, then install.
        Application.version = "0.9";
        var screen = Run("wait 2\nshow");
        Assert.Contains("Download Successful, Installing...", screen);
        var file = Path.Combine(DataPath, "UpdatedApplication.apk");
        // The downloaded file must match the server's media/app.apk exactly.
        Assert.Equal(File.ReadAllText(Path.Combine(ServerFixture.Root, "stubs", "server", "media", "app.apk")), File.ReadAllText(file));
        // The install intent with the apk's uri and type is started, and no failure shows.
        Assert.Contains($"Started: Intent {{ action: ACTION_VIEW data: content://com.example.ludo.provider{file} type: application/vnd.android.package-archive }}", screen);
        Assert.DoesNotContain("Failed", screen);
    }

    [Fact]
    public void FailedUpdateCheckShowsMessage()
    {
        var check = Constants.UpdateCheck;
        Constants.UpdateCheck = Constants.APIBaseURL + "update_app_gone";
        try
        {
            var screen = Run("wait 2\nshow");
            // update_app_gone is a path the server does not serve, so the check ends with a Not
            // found error, and the game stays in the Splash scene.
            Assert.Contains("FailedUiText Failed to check for updates.  / Error: Not found", screen);
            Assert.Equal("Splash", Run("scene").Trim());

            // No server answers: the failure shows too.
            Constants.UpdateCheck = "http://127.0.0.1:1/update_app";
            // Restarting makes the splash screen run its check again, this time against the URL
            // where nothing answers.
            Host.Start(DataPath);
            Assert.Contains("FailedUiText Something went wrong!", Run("wait 2\nshow"));
        }
        finally
        {
            Constants.UpdateCheck = check;
        }
    }

    [Fact]
    public void LogoutClearsSessionAndShowsLoginForm()
    {
        LogIn();
        // Logout is reached the way a player reaches it, through the settings button on Home.
        Run("call HomeScript.SettingsButton\nwait 1\ncall SettingsScript.LogoutBtn\nwait 1");
        Assert.True(LoginScript.instance.LoginPanel.activeInHierarchy);
        Assert.False(HomeScript.instance.Panel.activeInHierarchy);
        Assert.False(PlayerPrefs.HasKey("Token"));
    }
}
