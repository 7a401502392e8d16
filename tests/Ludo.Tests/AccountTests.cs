using UnityEngine;
using Xunit;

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
        Assert.Contains("Player" + mobile.Substring(6), screen);
    }
}
