/*
 * Checks the win history, leaderboard, referral and scratch-card screens against the server's
 * seeded account and against direct API calls. Each UI test logs in through the login form, opens
 * a screen with host commands, and then reads either the text that 'show' returns or the live UI
 * objects. In that text each line is a hierarchy path followed by its content. Count and Shows
 * match those lines. Some tests call the API directly, either to make accounts and link referrals
 * or to check server-side scratch rules without the UI.
 */
using System.Linq;
using System.Text.RegularExpressions;
using ScratchCardAsset;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Win histories, leaderboard, referrals and scratch cards. Aarav (9100000001 in the seed data) has
/// games, referred friends and scratch cards.
/// </summary>
[Collection("game")]
public class HistoryTests : GameTest
{
    const string Aarav = "9100000001";

    /// <summary>
    /// Logs in an existing account through the form; the password is the one NewAccount sets and
    /// the seeded account uses.
    /// </summary>
    void LogInAs(string mobile) =>
        Run($"wait 2\ntype LoginScript.MobileNumber {mobile}\ntype LoginScript.Password secret1\ncall LoginScript.LoginBtn\nwait 1");

    /// <summary>
    /// Counts literal occurrences: Escape keeps characters such as the parentheses in '(Clone)'
    /// from being read as regex syntax.
    /// </summary>
    static int Count(string screen, string line) => Regex.Matches(screen, Regex.Escape(line)).Count;

    /// <summary>
    /// Each expected line is prefixed with the row path, so a match must come from that panel's
    /// rows and not from other text on the screen.
    /// </summary>
    static void Shows(string screen, string rows, params string[] lines) =>
        Assert.All(lines, line => Assert.Contains(rows + line, screen));

    static Leaderboarditemscript[] Rows() => Object.FindObjectsOfType<Leaderboarditemscript>();

    [Fact]
    public void TwoAndFourPlayerWinHistoryShowsEveryPage()
    {
        LogInAs(Aarav);
        var screen = Run("call ProfileScript.TwoPlayerWinsBtn\nwait 1\nshow");
        var rows = "TwoPlayerWinHistoryPanel/Content/RecordScroller/TransactionsRecord(Clone)/";
        // Every row's date text starts with '20', so this counts the rows shown; all 12 of the
        // seeded two-player wins must be listed.
        Assert.Equal(12, Count(screen, rows + "Date 20"));
        Assert.Equal(12, Count(screen, rows + "WinRank "));
        Shows(screen, rows, "GameBet 30", "WinAmount 54");

        screen = Run("call ProfileScript.FourPlayerWinsBtn\nwait 1\nshow");
        rows = "FourPlayerWinHistoryPanel/Content/RecordScroller/TransactionsRecord(Clone)/";
        Assert.Equal(2, Count(screen, rows + "Date 20"));
        Shows(screen, rows, "GameBet 50", "WinAmount 180");
    }

    [Fact]
    public void AWinHistoryThatCannotBeLoadedSaysSo()
    {
        LogInAs(Aarav);
        // The old value is kept so the finally block can restore it for later tests; restoring
        // null removes the variable again.
        var hosts = System.Environment.GetEnvironmentVariable("LUDO_HOSTS");
        // The API's port is closed: the request fails with a connection error.
        System.Environment.SetEnvironmentVariable("LUDO_HOSTS", "127.0.0.1:3012=127.0.0.1:9");
        try
        {
            // The mapping is set after login, so only this history request is sent to the closed
            // port.
            Assert.Contains("Toast: Something went wrong.", Run("call ProfileScript.FourPlayerWinsBtn\nwait 1\nshow"));
        }
        finally
        {
            System.Environment.SetEnvironmentVariable("LUDO_HOSTS", hosts);
        }
    }

    [Fact]
    public void PrivateTableHistoryShowsItsGames()
    {
        LogInAs(Aarav);
        var screen = Run("call ProfileScript.PrivateTableWinsBtn\nwait 1\nshow");
        var rows = "PrivateTableWinHistoryPanel/Content/RecordScroller/TransactionsRecord(Clone)/";
        Assert.Equal(2, Count(screen, rows + "Date 20"));
        Shows(screen, rows, "GameBet 100", "WinAmount 180", "WinRank 2");
    }

    [Fact]
    public void LeaderboardRanksEachPeriodAndMarksOwnRow()
    {
        LogInAs(Aarav);
        Run("call HomeScript.ReferAndWinBtn\nwait 1");
        // Each tuple pairs a tab with the seeded player's amount for that period; the all-time 576
        // matches the profile's TotalEarning in HomeTests.
        foreach (var (tab, won) in new[] { ("DAILY", "18"), ("WEEKLY", "468"), ("MONTHLY", "540"), ("ALLTIME", "576") })
        {
            Run($"call ReferAndWinScript.SelectTime {tab}\nwait 1");
            // Single fails if the own row is missing or listed twice, so every tab must list the
            // player exactly once.
            var own = Rows().Single(r => r.Name.text == "Aarav");
            Assert.Equal(won, own.Balance.text);
            Assert.Equal("Self", own.BG.sprite.name);
            Assert.Equal("avatar1", own.UserImage.sprite.name);
            Assert.All(Rows().Where(r => r != own), r => Assert.NotEqual("Self", r.BG.sprite.name));
        }
        // The loop ends on ALLTIME, so these checks read the all-time ranking: the seeded player
        // comes first with rank text '1'.
        var first = Rows().First();
        Assert.Equal("Aarav", first.Name.text);
        Assert.Equal("1", first.BelowThreeSrNo.text);
        // Another player's avatar number from the server must map to the sprite of that number.
        Assert.Equal("avatar5", Rows().Single(r => r.Name.text == "Kabir").UserImage.sprite.name);
    }

    [Fact]
    public void ReferralRecordsOfThisAndLastMonth()
    {
        LogInAs(Aarav);
        // The referral records reuse the leaderboard row script, so Rows reads them as well.
        Run("call HomeScript.ReferAndWinBtn\nwait 1\ncall ReferAndWinScript.Select REFER\nwait 1");
        Assert.Equal(new[] { "Diya 15" }, Rows().Select(r => r.Name.text + " " + r.Balance.text));
        Run("call ReferAndWinScript.SelectMonth LASTMONTH\nwait 1");
        Assert.Equal(new[] { "Rohan 10" }, Rows().Select(r => r.Name.text + " " + r.Balance.text));
    }

    [Fact]
    public void ReferAFriendSharesCodeAndLinkAndOpensDownload()
    {
        LogIn();
        Run("call HomeScript.ReferBtn\nwait 1\ncall ReferScript.Share\nwait 0.1");
        Assert.True(ReferScript.instance.ReferPanel.activeInHierarchy);
        // The last started intent wraps the send intent in its EXTRA_INTENT extra, so the shared
        // text is read one level down.
        var shared = (AndroidJavaObject)AndroidJavaObject.Started.Last().Extras["EXTRA_INTENT"];
        var text = (string)shared.Extras["EXTRA_TEXT"];
        Assert.Contains("My referral code is: " + CurrentUser.ReferralCode, text);
        Assert.Contains("https://game-portal.example", text);

        Run("call ReferScript.LoadReferURL");
        ReferScript.instance.LoadReferURLBtn.onClick.Invoke();
        // Only the last entry of openedUrls is checked, because the list also holds URLs opened
        // earlier in the process.
        Assert.Equal("https://downloads.example/app.apk", Application.openedUrls.Last());
    }

    [Fact]
    public void InvitedFriendsOfBothLevelsWithTotalCommission()
    {
        LogInAs(Aarav);
        var screen = Run("call InvitedFriendsScript.HideOrShow True\nwait 1\nshow");
        var rows = "InvitedFriendsPanel/Content/InvitedFriendsScroller/InvitedFriendsRecord(Clone)/";
        // Level one shows its total and commissions, and its rows must not include the level-two
        // friend.
        Shows(screen, rows, "Total ₹25", "Name Diya", "Commission + ₹15", "Name Rohan");
        Assert.DoesNotContain(rows + "Name Meera", screen);

        // Switching to LEVELTWO must replace the rows, not append to them: the level-one total and
        // friend are gone.
        screen = Run("call InvitedFriendsScript.Select LEVELTWO\nwait 1\nshow");
        Shows(screen, rows, "Total ₹5", "Name Meera");
        Assert.DoesNotContain(rows + "Total ₹25", screen);
        Assert.DoesNotContain(rows + "Name Diya", screen);
    }

    [Fact]
    public void AnInvitedFriendWithoutANameIsListedAsUnnamed()
    {
        // A new referrer's code is read from its login reply; a second account enters it through
        // profile_update, and the test-only 'unnamed' ledger line is sent so the friend is listed
        // without a name.
        var mobile = NewAccount();
        var code = (string)Api("login", new { mobile_no = mobile, password = "secret1" })["data"]["referral_code"];
        var friend = NewAccount();
        Api("profile_update", new { token = LogInToken(friend), name = "Friend", referral_code = code });
        ServerFixture.Ledger($"unnamed {friend}");
        LogInAs(mobile);
        var screen = Run("call InvitedFriendsScript.HideOrShow True\nwait 1\nshow");
        Assert.Contains("InvitedFriendsPanel/Content/InvitedFriendsScroller/InvitedFriendsRecord(Clone)/Name Unnamed", screen);
    }

    [Fact]
    public void ScratchingACardRevealsItsAmountAndCreditsTheWallet()
    {
        LogInAs(Aarav);
        Run("call HomeScript.ScratchCardBtn\nwait 1");
        var badge = HomeScript.instance.ScratchCardBadge.GetComponentInChildren<Text>();
        // The badge count is read before scratching so the decrement can be checked afterwards;
        // the seeded player must start with at least one unscratched card.
        int unscratched = int.Parse(badge.text);
        Assert.True(unscratched > 0);
        var balance = float.Parse(HomeScript.instance.Balance.text);

        // The player taps an unscratched card and rubs off half its cover.
        var row = Object.FindObjectsOfType<ScratchCardListItemScript>().First(r => r.UnScratched.activeSelf);
        row.UnScratched.GetComponent<Button>().onClick.Invoke();
        Run("wait 0.1");
        var card = Object.FindObjectOfType<CardScratchingItemScript>();
        var amount = card.WinText.GetComponent<Text>().text;
        // Setting the scratched fraction to one half replaces finger strokes; a second later the
        // card must report full progress and its amount must be credited.
        card.ScratchCardManager.GetComponent<ScratchCardManager>().scratched = 0.5f;
        Run("wait 1");

        Assert.Equal(1, card.ScratchCardManager.GetComponent<ScratchCardManager>().Progress.GetProgress());
        // The expected text is float.ToString of the sum, e.g. 10 plus 5 gives "15", so the
        // balance display must add no decimals.
        Assert.Equal((balance + float.Parse(amount)).ToString(), HomeScript.instance.Balance.text);
        var screen = Run("call ScratchCardScript.HideOrShowCardScraching False\nwait 1\nshow");
        Assert.Equal((unscratched - 1).ToString(), badge.text);
        Assert.Contains("RecordScroller/ScratchRecord(Clone)/Scratched/ScratchedAmount " + amount, screen);
        // Counting the rows that still have an UnScratched button checks that exactly one card
        // changed state.
        Assert.Equal(unscratched - 1, Count(screen, "RecordScroller/ScratchRecord(Clone)/UnScratched [Button]"));
    }

    [Fact]
    public void ScratchRewardPaysACardOnceAndOnlyToItsOwner()
    {
        var token = LogInToken(Aarav);
        var list = Api("scratch_card_list", new { token });
        // Both claims must be refused with status 0: sc1 again for the seeded player, and sc3 from
        // a fresh account; the unchanged total shows that neither call credited anything.
        Assert.Equal(0, (int)Api("scratch_reward", new { token, scratchId = "sc1" })["status"]);
        Assert.Equal(0, (int)Api("scratch_reward", new { token = LogInToken(NewAccount()), scratchId = "sc3" })["status"]);
        Assert.Equal((float)list["total"], (float)Api("scratch_card_list", new { token })["total"]);
    }

    /// <summary>
    /// Logs in through the API instead of the form and returns the session token that the
    /// token-based endpoints need.
    /// </summary>
    static string LogInToken(string mobile) => (string)Api("login", new { mobile_no = mobile, password = "secret1" })["data"]["token"];
}
