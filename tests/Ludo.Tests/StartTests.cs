/*
 * Drives the app from launch through the splash screen. With no saved session the login form
 * appears with the app version. A saved token the server rejects is removed from PlayerPrefs, and
 * the login form appears with a toast.
 */
using UnityEngine;
using Xunit;

[Collection("game")]
public class StartTests : GameTest
{
    [Fact]
    public void SplashChecksForUpdateThenShowsLoginFormWithVersion()
    {
        var screen = Run("wait 3\nshow");
        Assert.Contains("[MainScene]", screen);
        Assert.True(LoginScript.instance.LoginPanel.activeInHierarchy);
        Assert.Contains("AppVersionText Version 1.0", screen);
        Assert.Contains("LoginScript/LoginPanel/Content/MobileNumber [InputField]", screen);
    }

    [Fact]
    public void SavedSessionThatServerRejectsIsDroppedAndLoginShown()
    {
        // The key is set before the host restarts so that the splash finds a session to check.
        PlayerPrefs.SetString("Token", "stale-token");
        Host.Start(DataPath);

        var screen = Run("wait 3\nshow");
        Assert.True(LoginScript.instance.LoginPanel.activeInHierarchy);
        Assert.False(PlayerPrefs.HasKey("Token"));
        Assert.Contains("Toast: ", screen);
    }
}
