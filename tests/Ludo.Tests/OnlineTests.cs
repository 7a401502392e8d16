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
    public const int Speed = 10;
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

    /// <summary>Money in a fresh account's main wallet, as only a test may put it there.</summary>
    static void Fund(string mobile, int amount) => ServerFixture.Ledger($"main_wallet {mobile} {amount}");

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

    /// <summary>From Home, the host sits down at a public table of that size and fee.</summary>
    void SitDown(int players, int fee)
    {
        Run($"call HomeScript.{(players == 2 ? "Two" : "Four")}PlayerBtn\nwait 0.3");
        Row(fee.ToString()).PriceButton.onClick.Invoke();
        Run("wait 1");
    }

    /// <summary>The host at seat 0 and a peer at seat 2 of a running two-player public game; returns the peer.</summary>
    Peer TwoPlayerGame(int fee)
    {
        // The host's account has money and a record of 5 games, 3 of them won.
        LogIn(mobile => { Fund(mobile, 200); ServerFixture.Ledger($"total_match {mobile} 5"); ServerFixture.Ledger($"total_win {mobile} 3"); });
        SitDown(2, fee);
        var peer = NewPeer();
        peer.JoinPublic(2, fee);
        Await(peer, "startGame");
        Until(() => Game.ISGameStarted);
        return peer;
    }

    static OnLineGameManager Game => OnLineGameManager.Instance;
    static int Me => Game.LOCALPLAYERID;

    /// <summary>Runs the game until the condition holds.</summary>
    void Until(Func<bool> condition, float seconds = 5)
    {
        for (float waited = 0; !condition(); waited += 0.05f)
        {
            if (waited > seconds) throw new TimeoutException("the game did not get there");
            Run("wait 0.05");
        }
    }

    /// <summary>On the host's turn: rolls the die (with the given face) and, where it asks, taps the token to move.</summary>
    void HostRoll(int dice, int pick = -1)
    {
        Until(() => Game.CurrentTurn == Me && Game.Game[Me].Dice.image.raycastTarget);
        Run($"call OnLineGameManager.SetTestDice {dice}\ncall OnLineGameManager.DiceThrow {Me + 1}");
        if (pick < 0) return;
        Until(() => Game.Game[Me].Player[pick].Spinner.GetComponent<UnityEngine.UI.Image>().enabled);
        Run($"call OnLineGameManager.Action_MovePlayer {pick}");
    }

    /// <summary>On the peer's turn: rolls, and moves that token if one is given.</summary>
    void PeerRoll(Peer peer, int dice, int token = -1)
    {
        Await(peer, "make_diceroll", e => (int)e["position"] == peer.Position);
        peer.Roll(dice);
        if (token < 0) return;
        Await(peer, "make_move");
        peer.Move(token, dice);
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

    [Fact]
    public void BothPlayersSeeEachOtherInTheLobbyAndTheFullTableStarts()
    {
        LogIn(mobile => Fund(mobile, 200));
        SitDown(2, 10);
        Assert.Equal("MultiPlayerGame", Run("scene").Trim());
        Assert.True(Game.JoinUi2P.UI.activeSelf);
        Assert.Equal("???", Game.JoinUi2P.OtherPlayerName.text);

        var peer = NewPeer();
        Api("profile_update", new { token = peer.Token, name = "Meera", avatar = 6 });
        var reply = peer.JoinPublic(2, 10);
        Assert.Equal(2, peer.Position);
        var host = (string)reply["table"]["users"][0]["name"];
        Assert.Equal(Game.JoinUi2P.CurrentPlayerName.text, host);
        Await(peer, "startGame");
        Run("wait 0.3");
        Assert.Equal((string)reply["table"]["users"][2]["name"], Game.JoinUi2P.OtherPlayerName.text);
        // Avatar 6, the last, is the sixth texture, as for the player's own avatar.
        Assert.Same(Game.ProfileTextures[5], Game.JoinUi2P.OtherPlayerImage.texture);
        Assert.Same(Game.ProfileTextures[5], Game.UIPlayer[2].ProfilePic.texture);
        Assert.False(Game.JoinUi2P.UI.activeSelf);
        Assert.True(Game.ISGameStarted);
        Assert.Equal(0, Game.CurrentTurn);
    }

    [Fact]
    public void PlayersTakeTurnsSeeEachOthersDiceAndMovesAndACaptureSendsTheTokenHome()
    {
        var peer = TwoPlayerGame(50);

        // The host's first six takes a token out on its own (all four wait in the yard); it walks to 25.
        // The peer sees each die and move.
        HostRoll(6);
        Assert.Equal(6, (int)Await(peer, "dice_rolled")["dice_value"]);
        Assert.Equal(0, (int)Await(peer, "move_made")["token_index"]);
        foreach (var dice in new[] { 6, 6, 6, 6 }) HostRoll(dice, 0);
        HostRoll(1);
        Until(() => Game.Game[0].Player[0].Index == 25);

        // The peer's token leaves its yard at the board's square 26 and walks 3 on; the host sees both.
        PeerRoll(peer, 6, 0);
        PeerRoll(peer, 3, 0);
        Until(() => Game.Game[2].Player[0].Index == 3 && Game.Game[2].Dice.image.sprite.name == "3");

        // A 4 brings the host's token onto the peer's: it goes home on both screens.
        HostRoll(4);
        Assert.Equal(new Newtonsoft.Json.Linq.JArray(new Newtonsoft.Json.Linq.JObject { ["user"] = 2, ["token"] = 0 }), Await(peer, "token_killed")["dead_tokens"]);
        Until(() => Game.Game[2].Player[0].Index == -1 && !Game.Game[2].Player[0].IsActive);
        Assert.Equal(29, Game.Game[0].Player[0].Index);
    }

    [Fact]
    public void TheGamesOwnDieStillRollsWhenEveryValueLandsOnAnOwnToken()
    {
        var peer = TwoPlayerGame(20);

        // The host's four tokens out at 6, 4, 1 and 0: each value from 1 to 6 lands one of them on another.
        HostRoll(6);
        HostRoll(6, 0);
        HostRoll(6, 1);
        HostRoll(4, 1);
        PeerRoll(peer, 3);
        HostRoll(6, 2);
        HostRoll(1, 2);
        PeerRoll(peer, 3);
        HostRoll(6, 3);
        Until(() => Game.CurrentTurn == Me && Game.Game[Me].Dice.image.raycastTarget);
        Assert.Equal(new[] { 6, 4, 1, 0 }, Game.Game[Me].Player.Select(p => p.Index));

        // A roll of the game's own die still reaches the other player.
        while (peer.Take("dice_rolled") != null) { }
        Run($"call OnLineGameManager.DiceThrow {Me + 1}");
        Assert.InRange((int)Await(peer, "dice_rolled")["dice_value"], 1, 6);
    }

    [Fact]
    public void AfterASkipALostConnectionIsStillNoticed()
    {
        TwoPlayerGame(10);
        Until(() => Game.CurrentTurn == Me && Game.Game[Me].Dice.image.raycastTarget);
        Run("call OnLineGameManager.Action_Skip\nwait 0.2");
        Assert.Equal(2, Game.Game[Me].Life);

        // The phone loses its network, then has it back: the game notices both.
        try
        {
            Application.internetReachability = NetworkReachability.NotReachable;
            Run("wait 0.2");
            Assert.Equal(InternetStatus.Off, Game.currentInternetStatus);
        }
        finally
        {
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }
        Until(() => Game.currentInternetStatus == InternetStatus.On);
    }

    [Fact]
    public void AllFourTokensHomeEndTheGameForBothAndPayTheWinner()
    {
        var peer = TwoPlayerGame(100);

        // Sixes keep the turn: each token leaves its yard, walks nine sixes to 54, and a two brings it home.
        // The first six (all four in the yard) and those of the last token move it on their own.
        for (int token = 0; token < 4; token++)
        {
            for (int six = 0; six < 10; six++) HostRoll(6, token == 3 || token + six == 0 ? -1 : token);
            HostRoll(2);
        }
        var end = Await(peer, "end_game", seconds: 10)["game_data"];
        Assert.Equal(new[] { (0, 1, 180f), (2, 2, 0f) }, end.Select(p => ((int)p["player_index"], (int)p["rank"], (float)p["amount"])));
        Until(() => WinLossScreen.Instance.WinUI.activeSelf);
        Assert.Equal("+180", WinLossScreen.Instance.winners[0].txtWinamount.text);
        Assert.Equal((string)end[1]["name"], WinLossScreen.Instance.winners[1].txtName.text);
        // The result screen shows the account's record: 3 wins and 2 losses.
        var screen = Run("show");
        Assert.Contains("WinUI/Content/txtwintotalwin 3", screen);
        Assert.Contains("WinUI/Content/txtwintotalloss 2", screen);

        // Back home, the wallet holds the win: 200 paid in, 100 for the table, 180 won.
        Run("call ExitLobbyScript.ExitBtn\nwait 2");
        Assert.Equal("280", HomeScript.instance.Balance.text);
    }

    [Fact]
    public void APrivateTableIsCreatedSharedJoinedByCodeAndStartedByItsCreator()
    {
        LogIn(mobile => Fund(mobile, 200));
        Run("call HomeScript.PrivateBtn\nwait 0.5\ncall ObviRixPrivateScript.Select CREATE\ncall ObviRixPrivateScript.ChangePlayersCount 3");
        ObviRixPrivateScript.instance.RecordScroller.GetChild(1).GetComponent<GamePriceModelScript>().PriceButton.onClick.Invoke();
        Run("call ObviRixPrivateScript.CreateGameRoom\nwait 0.5");
        var info = JoinGameInfoScript.instance;
        Assert.True(info.JoinGameInfoPanel.activeSelf);
        Assert.Matches("^[0-9]+$", info.RoomCode.text);
        Assert.Equal(("3", "20"), (info.TotalPlayers.text, info.BetAmount.text));
        Run("call JoinGameInfoScript.ShareBtn");
        var shared = (AndroidJavaObject)AndroidJavaObject.Started.Last().Extras["EXTRA_INTENT"];
        Assert.Contains("Room Code: " + info.RoomCode.text, (string)shared.Extras["EXTRA_TEXT"]);

        // The creator waits at the table; a friend joins with the code and takes the next seat.
        Run("call JoinGameInfoScript.StartPrivateGameBtn\nwait 1");
        var peer = NewPeer();
        var reply = peer.Emit("joinTable", new { token = peer.Token, room = info.RoomCode.text, color = "1" });
        (peer.Room, peer.Position) = (info.RoomCode.text, (int)reply["position"]);
        Assert.Equal(1, peer.Position);
        Until(() => Game.StartGameBtn.gameObject.activeSelf);
        Assert.Equal((string)reply["table"]["users"][1]["name"], Game.JoinUi4P.SecondPlayerName.text);

        // Back from the background twice: the lobby shows again, still with three seats' coin start positions.
        Run("pause\nresume\nwait 0.5\npause\nresume\nwait 0.5");
        Assert.True(Game.JoinUi4P.UI.activeSelf);
        Assert.Equal(3, Game.JoinUi4P.CoinStartPositions.Length);

        // Start: the game begins with the two seated.
        Run("call OnLineGameManager.SkipWaitingStartGame");
        Assert.Equal(0, (int)Await(peer, "startGame")["position"]);
        Until(() => Game.ISGameStarted);
    }

    [Fact]
    public void AnotherPlayerCountSelectsTheFirstFeeAndThePrivateTableIsCreatedAtIt()
    {
        LogIn(mobile => Fund(mobile, 200));
        Run("call HomeScript.PrivateBtn\nwait 0.5\ncall ObviRixPrivateScript.Select CREATE");
        ObviRixPrivateScript.instance.RecordScroller.GetChild(1).GetComponent<GamePriceModelScript>().PriceButton.onClick.Invoke();
        // The list is rebuilt for three players with its first fee selected: the table is made at that fee.
        Run("call ObviRixPrivateScript.ChangePlayersCount 3\nwait 0.2\ncall ObviRixPrivateScript.CreateGameRoom\nwait 0.5");
        Assert.Equal(("3", "10"), (JoinGameInfoScript.instance.TotalPlayers.text, JoinGameInfoScript.instance.BetAmount.text));
    }

    [Fact]
    public void TheKeypadJoinsAPrivateTableByItsCodeAndAnUnknownCodeIsRefused()
    {
        LogIn(mobile => Fund(mobile, 200));
        var peer = NewPeer();
        var room = (string)peer.Emit("createTable", new { token = peer.Token, no_of_players = "2", room_fee = "10" })["room"];
        peer.Emit("joinTable", new { token = peer.Token, room, color = "1" });
        peer.Room = room;

        Run("call HomeScript.PrivateBtn\nwait 0.5\ncall ObviRixPrivateScript.Select JOIN\ncall ObviRixPrivateScript.SaveNumber 9\ncall ObviRixPrivateScript.AllClearNumbers");
        foreach (var digit in room + "7") Run("call ObviRixPrivateScript.SaveNumber " + digit);
        Run("call ObviRixPrivateScript.SingleClearNumbers");
        Assert.Equal(room, ObviRixPrivateScript.instance.JoinRoomCode.text);
        Run("call ObviRixPrivateScript.JoinGameRoom\nwait 1.5");
        Assert.Equal(2, (int)Await(peer, "playerJoin")["position"]);
        Assert.Equal(Game.rootObject.table.users[0].name, Game.JoinUi2P.OtherPlayerName.text);

        // A code no table has: the join-failed panel with the server's message.
        Run("call OnLineGameManager.Action_Exit_Yes\nwait 1.5\ncall HomeScript.PrivateBtn\nwait 0.5\ncall ObviRixPrivateScript.Select JOIN\ncall ObviRixPrivateScript.SaveNumber 9\ncall ObviRixPrivateScript.JoinGameRoom\nwait 1.5");
        Assert.True(Game.JoinfaliedUI.activeSelf);
        Assert.Equal("Room not found.", Game.txtJoinfaliedInfo.text);
    }

    [Fact]
    public void FourPlayersFillTheSeatsTakeTurnsRoundTheTableAndAreAllRanked()
    {
        LogIn(mobile => Fund(mobile, 200));
        SitDown(4, 10);
        var peers = Enumerable.Range(0, 3).Select(i => NewPeer()).ToList();
        var first = peers[0].JoinPublic(4, 10);
        Run("wait 0.3");
        Assert.Equal(((string)first["table"]["users"][1]["name"], "???"), (Game.JoinUi4P.SecondPlayerName.text, Game.JoinUi4P.ThirdPlayerName.text));
        peers[1].JoinPublic(4, 10);
        peers[2].JoinPublic(4, 10);
        Assert.Equal(new[] { 1, 2, 3 }, peers.Select(p => p.Position));
        Await(peers[0], "startGame");
        Until(() => Game.ISGameStarted);

        // A three moves nothing from the yard: the turn goes round all four seats.
        HostRoll(3);
        foreach (var peer in peers) PeerRoll(peer, 3);
        Until(() => Game.CurrentTurn == 0);

        // The first peer brings its four tokens home and gets the first rank's badge.
        HostRoll(3);
        for (int token = 0; token < 4; token++)
        {
            for (int six = 0; six < 10; six++) PeerRoll(peers[0], 6, token);
            PeerRoll(peers[0], 2, token);
        }
        Assert.Equal(1, (int)Await(peers[0], "complete_turn")["rank"]);
        Until(() => Game.UIPlayer[1].LeftImage.gameObject.activeSelf && Game.UIPlayer[1].LeftImage.sprite.name == "winner0");

        // The other two leave, the last seat first: the game ends with everyone ranked, the last to leave above the first.
        peers[2].Dispose();
        peers[1].Dispose();
        var end = Await(peers[0], "end_game")["game_data"];
        Assert.Equal(new[] { (0, 2), (1, 1), (2, 3), (3, 4) }, end.Select(p => ((int)p["player_index"], (int)p["rank"])));
        Until(() => WinLossScreen.Instance.LossUI.activeSelf);
    }

    [Fact]
    public void EmojiAndChatReachTheOtherPlayerAndShowOnTheSendersSeat()
    {
        var peer = TwoPlayerGame(10);
        Run("call OnLineGameManager.Action_Emoji_Open\ncall OnLineGameManager.Action_Emoji_Send 2");
        var emoji = Await(peer, "received_emoji");
        Assert.Equal(("0", "2", Game.rootObject.table.users[0].numeric_id), ((string)emoji["position"], (string)emoji["emoji_index"], (string)emoji["emoji_send_to"]));
        Assert.False(Game.EmojiUI.activeSelf);
        Run("call OnLineGameManager.SendMessage 3");
        Assert.Equal("3", (string)Await(peer, "received_message")["message_index"]);
        Assert.Contains("OnLineGameManager/Chat/ChatPrefab(Clone)/Text Hurry up!", Run("wait 0.1\nshow"));

        // The other player's message shows on its seat; an emoji thrown from its profile reaches it.
        peer.Emit("send_message", new { room = peer.Room, position = "2", message_index = "1", message_send_to = "1" });
        Until(() => Game.ChatPrefab.transform.parent.Cast<Transform>().Any(t => t.GetComponentInChildren<UnityEngine.UI.Text>().text == "Good luck!"));
        Run("call OnLineGameManager.ProfileButtonClick 2\nwait 0.2\ncall MultiplayerProfile.SendEmoji 4");
        Assert.Equal(Game.rootObject.table.users[2].numeric_id, (string)Await(peer, "received_emoji", e => (string)e["emoji_index"] == "4")["emoji_send_to"]);
    }

    [Fact]
    public void AnotherPlayersProfileShowsTheirWalletAndWins()
    {
        var peer = TwoPlayerGame(20);
        Run("call OnLineGameManager.ProfileButtonClick 2\nwait 0.5");
        var profile = Game.PlayerProfile;
        Assert.True(profile.Panel.activeSelf);
        Assert.Equal(Game.rootObject.table.users[2].name + " (" + Game.rootObject.table.users[2].numeric_id + ")", profile.Name.text);
        Assert.Equal(("80", "0", "0%"), (profile.Balance.text, profile.TotalEarning.text, profile.WinRate.text));
        Assert.Equal(("0", "0", "0"), (profile.TwoPlayerWin.text, profile.FourPlayerWin.text, profile.PrivateTableWin.text));
    }

    [Fact]
    public void LeavingReturnsHomeAndEndsATwoPlayerGameForTheOther()
    {
        var peer = TwoPlayerGame(10);
        var screen = Run("call OnLineGameManager.Action_Open_Exit\nwait 0.2\ncall OnLineGameManager.Action_Exit_Yes\nwait 1\nshow");
        Assert.Equal("MainScene", Run("scene").Trim());
        Assert.DoesNotContain("You loss your all life", screen);
        Assert.Equal(0, (int)Await(peer, "playerLeft")["position"]);
        var winner = Await(peer, "end_game")["game_data"].First(p => (int)p["rank"] == 1);
        Assert.Equal((2, 18f), ((int)winner["player_index"], (float)winner["amount"]));
    }

    [Fact]
    public void APublicLobbyThatDoesNotFillIsAbortedWithTheFeeBack()
    {
        LogIn(mobile => Fund(mobile, 200));
        SitDown(2, 20);
        Assert.True(Game.JoinUi2P.UI.activeSelf);
        Until(() => Run("scene").Trim() == "MainScene", 10);
        Run("wait 2");
        Assert.Equal("200", HomeScript.instance.Balance.text);
    }

    [Fact]
    public void ATurnNotPlayedInTimeCostsALifeAndIsPlayedByTheServerUntilNoLifeIsLeft()
    {
        var peer = TwoPlayerGame(50);
        Assert.Equal(0, (int)Await(peer, "life_deduct", seconds: 4)["position"]);
        Assert.NotNull(Await(peer, "auto_move_dice"));
        Until(() => Game.rootObject.table.users[0].life == 2 && Game.UIPlayer[0].Health[2].sprite.name == "LifeOff");

        // The peer plays its turns at once; the host's third missed turn puts it out of the game.
        for (float waited = 0; peer.Take("playerLeft") == null; waited += 0.05f)
        {
            Assert.True(waited < 15, "the host was not put out");
            if (peer.Take("make_diceroll", e => (int)e["position"] == 2) != null) peer.Roll(3);
            Run("wait 0.05");
        }
        Assert.Equal(2, (int)Await(peer, "end_game")["game_data"].First(p => (int)p["rank"] == 1)["player_index"]);
        Until(() => Run("scene").Trim() == "MainScene");
    }

    [Fact]
    public void AReturningPlayerIsTakenBackToTheRunningGameWithItsBoard()
    {
        var peer = TwoPlayerGame(100);
        HostRoll(6);
        HostRoll(3);
        PeerRoll(peer, 6, 0);

        // To the background and back: the game tells the server and takes the table from it again.
        Run("pause\nresume\nwait 1");
        Assert.Equal((3, 0, 2), (Game.Game[0].Player[0].Index, Game.Game[2].Player[0].Index, Game.CurrentTurn));

        // The game started afresh (as a new process: its statics fresh) goes from Home straight back to the table.
        typeof(HomeScript).GetField("isSocketRegistered", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
        Host.Start(DataPath);
        Until(() => Run("scene").Trim() == "MultiPlayerGame" && Game != null && Game.ISGameStarted, 10);
        Assert.Equal((3, 0, 2), (Game.Game[0].Player[0].Index, Game.Game[2].Player[0].Index, Game.CurrentTurn));
    }
}
