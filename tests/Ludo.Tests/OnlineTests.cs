using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Online play: the host is one player, a Peer (another phone) the others. The game runs Speed
/// times faster than real time, and so does the game server's clock.
/// </summary>
[Collection("game")]
public class OnlineTests : GameTest, IDisposable
{
    public const int Speed = 5;
    readonly List<Peer> peers = new List<Peer>();

    public OnlineTests()
    {
        Time.timeScale = Speed;
    }

    public void Dispose()
    {
        peers.ForEach(p => p.Dispose());
        Time.timeScale = 1;
    }

    /// <summary>Pays money into a fresh account, as a test may: the gateway's notice that a payment went through.</summary>
    static void Fund(string mobile, int amount)
    {
        var token = (string)Api("login", new { mobile_no = mobile, password = "secret1" })["data"]["token"];
        Api("gateway/paid", new { token, amount });
    }

    /// <summary>Another player with money to play, connected to the game server.</summary>
    Peer NewPeer(int amount = 100)
    {
        var mobile = NewAccount();
        Fund(mobile, amount);
        var peer = new Peer((string)Api("login", new { mobile_no = mobile, password = "secret1" })["data"]["token"]);
        peers.Add(peer);
        return peer;
    }

    /// <summary>Runs the game until the peer has an event of that name that matches; returns it.</summary>
    Newtonsoft.Json.Linq.JToken Await(Peer peer, string name, Func<Newtonsoft.Json.Linq.JToken, bool> match = null, float seconds = 5)
    {
        for (float waited = 0; waited < seconds; waited += 0.05f)
        {
            var e = peer.Take(name, match);
            if (e != null) return e;
            Run("wait 0.05");
        }
        throw new TimeoutException("no " + name);
    }

    static GamePriceModelScript Row(string fee) =>
        PlayOnlineScript.instance.RecordScroller.Cast<Transform>().Select(t => t.GetComponent<GamePriceModelScript>()).First(r => r.EntryFee.text == fee);

    [Fact]
    public void FeeListShowsLiveCountsAndWinsAndRefusesAFeeAboveTheBalance()
    {
        LogIn(mobile => Fund(mobile, 50));
        Run("call HomeScript.TwoPlayerBtn\nwait 0.5");
        Assert.Equal(new[] { "10", "20", "50", "100" }, PlayOnlineScript.instance.RecordScroller.Cast<Transform>().Select(t => t.GetComponent<GamePriceModelScript>().EntryFee.text));
        Assert.Equal("36", Row("20").WinAmount.text);
        var before = int.Parse(Row("20").OnlinePlayers.text);

        // Another player sits down at a two-player table of 20: the count is pushed to the list and Home.
        NewPeer().JoinPublic(2, 20);
        Run("wait 0.5");
        Assert.Equal((before + 1).ToString(), Row("20").OnlinePlayers.text);
        Assert.StartsWith("Players: ", HomeScript.instance.TwoPlayersOnlineText.text);

        // The balance must be above the fee.
        Row("50").PriceButton.onClick.Invoke();
        Assert.Contains("Toast: Insufficient Balance to Play This Game!", Run("wait 0.2\nshow"));
        Assert.Equal("MainScene", Run("scene").Trim());
    }
}
