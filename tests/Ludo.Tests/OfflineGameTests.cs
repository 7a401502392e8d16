using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The local games' test steps: waiting on the game (its time sped up) and placing tokens.</summary>
public abstract class LocalGameTest : GameTest, IDisposable
{
    protected void Until(Func<bool> done, float seconds = 10)
    {
        for (var until = DateTime.Now.AddSeconds(seconds); !done() && DateTime.Now < until;) Run("wait 0.05");
        Assert.True(done());
    }

    /// <summary>Puts a seat's token on its Way at that step, as a move would leave it.</summary>
    protected static void Place(List<GameElements> game, int seat, int token, int index)
    {
        var p = game[seat].Player[token];
        game[seat].Way[index].Players.Add(p);
        p.transform.SetParent(game[seat].Way[index].transform);
        p.IsActive = true;
        p.Index = index;
        p.IsFinished = index == 56;
    }

    public void Dispose() => Time.timeScale = 1;
}

/// <summary>A game against the computer, from Home's local games menu to the result screen.</summary>
[Collection("game")]
public class OfflineGameTests : LocalGameTest
{
    GameManager Game => GameManager.Instance;

    /// <summary>Logs in (then runs the Home steps given), picks seats and colour in the menu, plays; waits (game time sped up) for the user's first turn.</summary>
    GameManager Start(int seats, string colour = "BLUE", string onHome = null)
    {
        LogIn();
        if (onHome != null) Run(onHome);
        Run($"call HomeScript.LocalGameBtn\ncall LocalGameScript.ComputerGameBtn\nwait 0.8\ncall VSComputerScript.SelectNumber {(seats == 2 ? 0 : 1)}\ncall ColorSelectionHandler.Select {colour}\ncall VSComputerScript.PlayBtn\nwait 0.1");
        Time.timeScale = 20;
        Until(() => Game != null && Game.CountDownPanel.transform.GetChild(0).GetComponent<Image>().sprite == Game.CountDownSprites.Last());
        MyTurn();
        Game.IsTesting = true;
        return Game;
    }

    void Place(int seat, int token, int index) => Place(Game.Game, seat, token, index);

    /// <summary>Waits for the user's turn to open: the hand points at the die, which shows no roll.</summary>
    void MyTurn() => Until(() => Game.CurrentTurn == 0 && Game.Hand.activeSelf && Game.Game[0].Dice.image.sprite == Game.UIPlayer[0].DefaultDiceSprite);

    /// <summary>The user rolls the given value with their dice button; waits until the die shows it.</summary>
    void Roll(int value)
    {
        Game.TestDiceVal = value;
        Run("call GameManager.DiceThrow 1");
        Until(() => Game.Game[0].Dice.image.sprite.name == value.ToString());
    }

    [Theory]
    [InlineData(2, "RED", 1, new[] { 0, 2 })]
    [InlineData(4, "GREEN", 2, new[] { 0, 1, 2, 3 })]
    public void StartFromMenuSetsSeatsNamesColoursLivesAndFirstTurn(int seats, string colour, int colourId, int[] playing)
    {
        var game = Start(seats, colour);

        Assert.Equal(playing, Enumerable.Range(0, 4).Where(i => game.Game[i].ISAvailable));
        Assert.Equal(TitleScreen.GameMode, GameMode.AI);
        var screen = Run("show");
        Assert.Contains("PlayerUI0/Name You", screen);
        foreach (var i in playing.Skip(1)) Assert.Contains($"PlayerUI{i}/Name Computer", screen);
        Assert.Equal(seats == 4, screen.Contains("PlayerUI1/Name"));
        // The chosen colour is the user's seat; the board turns with it.
        Assert.Equal(Board.Colours[colourId] + "Way", game.UIPlayer[0].WaySprite.name);
        Assert.Equal(colourId * 90f, game.GameBoard.transform.eulerAngles.z, 1);
        foreach (var i in playing) Assert.All(game.UIPlayer[i].Health, h => Assert.Equal("LifeOn", h.sprite.name));
        // The countdown ran through its frames and closed.
        Assert.Equal(game.CountDownSprites.Last(), game.CountDownPanel.transform.GetChild(0).GetComponent<Image>().sprite);
        Assert.False(game.CountDownPanel.activeSelf);
        // Leaving through the menu's exit panel returns to MainScene.
        Run("call GameManager.MainSceneBtn\nwait 0.1\ncall ExitLobbyScript.ExitBtn\nwait 0.2");
        Assert.Equal("MainScene", Run("scene").Trim());
    }

    [Fact]
    public void UserTurnRollsMovesAndPicksAmongSavedRolls()
    {
        var game = Start(2);
        var mine = game.Game[0].Player;

        // A six: every token may leave the yard; the chosen one comes out and the turn stays.
        Roll(6);
        Until(() => game.DiceArray.SequenceEqual(new[] { 6 }) && mine.All(p => p.Spinner.GetComponent<Image>().enabled));
        Run("call GameManager.Action_MovePlayer 0");
        Until(() => mine[0].IsActive && game.Game[0].Way[0].Players.Contains(mine[0]));
        MyTurn();

        // A two moves the only token out by two squares along its Way; then the computer plays.
        Roll(2);
        Until(() => mine[0].Index == 2 && mine[0].transform.parent == game.Game[0].Way[2].transform);
        Until(() => game.CurrentTurn == 2);
        Assert.Contains("Toast: Wait for your turn.", Run("call GameManager.DiceThrow 1\nshow"));

        // Six then three: the value picker offers both rolls for the token out; it takes the three,
        // then the six brings out another token.
        MyTurn();
        Roll(6);
        Roll(3);
        Assert.True(mine.All(p => p.Spinner.GetComponent<Image>().enabled));
        var screen = Run("call GameManager.Action_MovePlayer 0\nwait 0.05\nshow");
        Assert.True(game.ValueSelectionPanel.activeSelf);
        Assert.Contains("ValueSelection/Value0/Text 6", screen);
        Assert.Contains("ValueSelection/Value1/Text 3", screen);
        Run("call GameManager.Action_DButton_Move 3");
        Until(() => mine[0].Index == 5 && game.DiceArray.SequenceEqual(new[] { 6 }));
        Assert.False(game.ValueSelectionPanel.activeSelf);
        Run("call GameManager.Action_MovePlayer 1");
        Until(() => mine[1].IsActive && mine[1].Index == 0);
        Until(() => game.CurrentTurn == 2);
    }

    [Fact]
    public void ComputerRollsAndMovesPreferringACapture()
    {
        var game = Start(2);
        // The computer's tokens at its steps 2 and 10; the user's at 28, three short of the computer's step 5.
        Place(2, 0, 2);
        Place(2, 1, 10);
        Place(0, 0, 28);

        // The user's three moves the token onto the computer's step 5; the computer's three takes
        // the capture rather than moving its furthest token.
        Roll(3);
        Until(() => game.CurrentTurn == 2);
        Until(() => game.Game[2].Player[0].Index == 5 && game.Game[0].Player[0].Index == -1);
        Assert.False(game.Game[0].Player[0].IsActive);
        Assert.Equal(game.Game[0].Player[0].Parent, game.Game[0].Player[0].transform.parent);
        // The capture gives the computer another roll: its furthest token moves on.
        Until(() => game.Game[2].Player[1].Index == 13);
        Until(() => game.CurrentTurn == 0);
    }

    [Fact]
    public void CaptureOnUnsafeSquareAndBothStayOnSafeSquare()
    {
        var game = Start(2);
        var mine = game.Game[0].Player;
        var theirs = game.Game[2].Player;
        // The user's tokens at 12 and 5; the computer's on the user's 15 (its 41, unsafe) and 8 (its 34, safe).
        Place(0, 0, 12);
        Place(0, 1, 5);
        Place(2, 0, 41);
        Place(2, 1, 34);

        Roll(3);
        Run("call GameManager.Action_MovePlayer 0");
        Until(() => theirs[0].Index == -1 && !theirs[0].IsActive && mine[0].Index == 15);
        Assert.Equal(new[] { mine[0] }, game.Game[0].Way[15].Players);
        // The capture keeps the turn: a three onto the safe square leaves both tokens there.
        MyTurn();
        Roll(3);
        Run("call GameManager.Action_MovePlayer 1");
        Until(() => mine[1].Index == 8 && game.CurrentTurn == 2);
        Assert.Equal(34, theirs[1].Index);
        Assert.Equal(2, game.Game[0].Way[8].Players.Count);
    }

    [Fact]
    public void SkipCostsALifeAndWithNoneLeftTheSeatIsOut()
    {
        var game = Start(2);
        game.TestDiceVal = 3;

        Run("call GameManager.Action_Skip");
        Assert.Equal(2, game.Game[0].Life);
        Assert.Equal(new[] { "LifeOn", "LifeOn", "LifeOff" }, game.UIPlayer[0].Health.Select(h => h.sprite.name));
        Assert.Equal(2, game.CurrentTurn);
        for (int life = 1; life >= 0; life--)
        {
            MyTurn();
            Run("call GameManager.Action_Skip");
            Assert.Equal(life, game.Game[0].Life);
        }

        MyTurn();
        var screen = Run("call GameManager.Action_Skip\nwait 0.1\nshow");
        Assert.False(game.Game[0].ISAvailable);
        Assert.True(game.UIPlayer[0].LeftImage.gameObject.activeSelf);
        Assert.All(game.Game[0].Player, p => Assert.False(p.gameObject.activeSelf));
        // The computer is the last seat in: the user's result screen is the loss panel.
        Assert.True(WinLossScreen.Instance.LossUI.activeSelf);
        Assert.Contains("LossUI/Content/Losser0/txtName Computer", screen);
        Assert.Contains("LossUI/Content/Losser3/txtName You", screen);
    }

    [Fact]
    public void AllTokensHomeShowsWinnerThenExitReturnsToMainScene()
    {
        var game = Start(2);
        // The in-game settings and profile panels open and close.
        Run("call GameManager.GameSettingBtn\nwait 0.1");
        Assert.True(GameSettingsScript.instance.GameSettingsPanel.activeSelf);
        Run("call GameSettingsScript.HideOrShow false\nwait 0.2");
        Assert.False(GameSettingsScript.instance.GameSettingsPanel.activeSelf);
        var screen = Run("call GameManager.ShowProfile\nshow");
        Assert.True(game.ProfilePanel.activeSelf);
        Assert.Contains("ProfilePanel/Content/ProfileMobile [InputField] " + CurrentUser.MobileNo, screen);
        Run("call GameManager.CloseProfile");
        Assert.False(game.ProfilePanel.activeSelf);

        // Three tokens home and one three squares short: a three brings it home and wins.
        Place(0, 0, 56);
        Place(0, 1, 56);
        Place(0, 2, 56);
        Place(0, 3, 53);
        Roll(3);
        Until(() => WinLossScreen.Instance.WinUI.activeSelf);
        screen = Run("show");
        Assert.Contains("WinUI/Content/Winner0/txtName You", screen);
        Assert.Contains("WinUI/Content/Winner1/txtName Computer", screen);
        Assert.False(WinLossScreen.Instance.LossUI.activeSelf);

        Run("call GameManager.Action_Exit_Yes\nwait 0.2");
        Assert.Equal("MainScene", Run("scene").Trim());
    }

    [Fact]
    public void ChosenAvatarShowsOnTheSeatAsInTheProfile()
    {
        var game = Start(2, onHome: "call HomeScript.ProfileBtn\nwait 1\ncall ProfileScript.EditBtn\nwait 1\ntype ProfileSelection.DisplayName Ace\n"
            + "type ProfileSelection.Name Asha K\ntype ProfileSelection.State Bihar\ncall ProfileSelection.SelectImage 3\ncall ProfileSelection.SaveBtn\nwait 1");
        Assert.Equal(3, CurrentUser.Avatar);
        Run("call GameManager.ShowProfile");
        Assert.Equal("avatar2", game.ProfileAvatar.texture.name);
        Assert.Same(game.ProfileAvatar.texture, game.UIPlayer[0].ProfilePic.texture);
    }

    [Fact]
    public void OnlyMovableTokenMovesAtOnceWithItsPathHinted()
    {
        var game = Start(2);
        // The hint manager, with its lines, as a scene places it.
        Run("add HintManager\nwait 0.05");
        var lines = HintManager.Instance.Lrs = Enumerable.Range(0, 4).Select(i =>
        {
            var line = new GameObject("Hint" + i).AddComponent<LineRenderer>();
            line.gameObject.AddComponent<CurvedLineRenderer>();
            line.gameObject.SetActive(false);
            return line;
        }).ToList();
        Place(0, 0, 10);
        Time.timeScale = 1;

        // A three for the only token out: it moves at once, its path from step 10 to 13 hinted while it walks.
        Roll(3);
        Assert.True(lines[0].gameObject.activeSelf);
        var path = new Vector3[lines[0].positionCount];
        lines[0].GetPositions(path);
        var way = game.Game[0].Way;
        Assert.Equal(new Vector3(way[10].transform.position.x, way[10].transform.position.y, 0), path.First());
        Assert.Equal(new Vector3(way[13].transform.position.x, way[13].transform.position.y, 0), path.Last());
        // The turn change clears it.
        Until(() => game.Game[0].Player[0].Index == 13 && game.CurrentTurn == 2);
        Assert.False(lines[0].gameObject.activeSelf);
    }

    [Fact]
    public void RollStandsWhenEveryValueLandsOnAnotherOwnToken()
    {
        var game = Start(2);
        // The user's tokens at 10, 11, 14 and 16: between them, steps of every value from 1 to 6.
        Place(0, 0, 10);
        Place(0, 1, 11);
        Place(0, 2, 14);
        Place(0, 3, 16);
        game.IsTesting = false;

        Run("call GameManager.DiceThrow 1");
        var value = Assert.Single(game.DiceArray);
        Assert.InRange(value, 1, 6);
        Until(() => game.Game[0].Dice.image.sprite.name == value.ToString());
    }

    [Fact]
    public void StoppedTurnTimerLeavesTheBoardStill()
    {
        var game = Start(2);
        Time.timeScale = 1;
        // The timer's two colours, between which the board of the seat whose turn it is blinks.
        var timer = game.turnTimer;
        timer.C1 = Color.red;
        timer.C2 = Color.white;
        var board = game.UIPlayer[0].profileboard;
        Until(() => board.color.g < 0.2f);

        Run("call TurnTimer.StopAnimation");
        for (int i = 0; i < 24; i++)
        {
            Assert.Equal(Color.white, board.color);
            Run("wait 0.05");
        }
    }

    [Fact]
    public void FourPlayerGameGoesOnWhenTheUserIsOut()
    {
        var game = Start(4);
        game.TestDiceVal = 3;
        for (int life = 2; life >= 0; life--)
        {
            Run("call GameManager.Action_Skip");
            Assert.Equal(life, game.Game[0].Life);
            MyTurn();
        }

        Run("call GameManager.Action_Skip\nwait 0.1");
        Assert.False(game.Game[0].ISAvailable);
        // Three computers are still in: no result screen, and their turns go round past the user's seat.
        Until(() => game.CurrentTurn == 3, 20);
        Until(() => game.CurrentTurn == 1, 20);
        Assert.False(WinLossScreen.Instance.LossUI.activeSelf);
        Assert.False(WinLossScreen.Instance.WinUI.activeSelf);
    }

    [Fact]
    public void LastTokenInTheYardLeavesOnASixThenWalksTheOne()
    {
        var game = Start(2);
        var mine = game.Game[0].Player;
        Place(0, 0, 56);
        Place(0, 1, 56);
        Place(0, 2, 56);

        // Six then one: the only token that can move is in the yard; it comes out and walks the one.
        Roll(6);
        Roll(1);
        Until(() => mine[3].IsActive && mine[3].Index == 1 && game.Game[0].Way[1].Players.Contains(mine[3]));
        Until(() => game.CurrentTurn == 2);
    }

    [Fact]
    public void LoneTokenPlaysTwoSixesAndAThreeAsFarAsTheyFit()
    {
        var game = Start(2);
        var mine = game.Game[0].Player;
        Place(0, 0, 56);
        Place(0, 1, 56);
        Place(0, 2, 56);
        Place(0, 3, 46);

        // Six, six, three: the turn stands. The token walks a six to 52, where the other six no
        // longer fits, then the three to 55; the turn passes.
        Roll(6);
        Roll(6);
        Until(() => game.DiceArray.Count == 2);
        Roll(3);
        Until(() => mine[3].Index == 55 && game.Game[0].Way[55].Players.Contains(mine[3]));
        Until(() => game.CurrentTurn == 2);
    }
}
