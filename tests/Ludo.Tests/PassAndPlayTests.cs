using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Pass and play: two to four players on one phone, from Home's local games menu to the result screen.</summary>
[Collection("game")]
public class PassAndPlayTests : LocalGameTest
{
    GameManagerPassAndPlay Game => GameManagerPassAndPlay.Instance;

    /// <summary>The name fields of each count, in seat order: red, green, yellow, blue.</summary>
    static readonly string[][] Fields =
    {
        new[] { "RedPlayer", "YellowPlayer" },
        new[] { "RedPlayer", "GreenPlayer", "YellowPlayer" },
        new[] { "RedPlayer", "GreenPlayer", "YellowPlayer", "BluePlayer" },
    };

    /// <summary>Logs in and opens pass and play with that many players; returns what StartGame's toast says, if any.</summary>
    string Open(int players, params string[] names)
    {
        LogIn();
        var typing = string.Join("\n", Fields[players - 2].Zip(names, (field, name) => $"type PassAndPlayScript.{field} {name}"));
        return Run($"call HomeScript.LocalGameBtn\ncall LocalGameScript.PassPlayBtn\nwait 0.8\ncall PassAndPlayScript.SelectPlayers {players}\n{typing}\ncall PassAndPlayScript.StartGame\nwait 0.1\nshow");
    }

    GameManagerPassAndPlay Start(int players, params string[] names)
    {
        Open(players, names);
        Time.timeScale = 20;
        Turn(0);
        Game.TestingDice = true;
        return Game;
    }

    /// <summary>Waits for the seat's turn to open: its hand points at its die, which shows no roll.</summary>
    void Turn(int seat) => Until(() => Game != null && Game.CurrentTurn == seat && Game.Hands[seat].activeSelf
        && Game.Game[seat].Dice.image.sprite == Game.UIPlayer[seat].DefaultDiceSprite);

    /// <summary>The seat rolls the given value with its own dice button; waits until the die shows it.</summary>
    void Roll(int seat, int value)
    {
        Game.ExpactedDice = value;
        Run($"call GameManagerPassAndPlay.DiceThrow {seat + 1}");
        Until(() => Game.Game[seat].Dice.image.sprite.name == value.ToString());
    }

    [Theory]
    [InlineData(2, new[] { 0, 2 })]
    [InlineData(3, new[] { 0, 1, 2 })]
    [InlineData(4, new[] { 0, 1, 2, 3 })]
    public void StartWithTwoThreeOrFourPlayersSetsNamesSeatsAndColours(int players, int[] seats)
    {
        var names = new[] { "Ann", "Bob", "Cat", "Dan" }.Take(players).ToArray();
        // StartGame refuses while a shown name is empty.
        Assert.Contains("Toast: Players Name Cannot Be Empty!", Open(players, names.Skip(1).Prepend("").ToArray()));
        Assert.Equal("MainScene", Run("scene").Trim());

        var typing = string.Join("\n", Fields[players - 2].Zip(names, (field, name) => $"type PassAndPlayScript.{field} {name}"));
        Run(typing + "\ncall PassAndPlayScript.StartGame\nwait 0.1");
        Time.timeScale = 20;
        Turn(0);
        var game = Game;
        Assert.Equal(GameMode.PassAndPlay, TitleScreen.GameMode);
        Assert.Equal(seats, Enumerable.Range(0, 4).Where(i => game.Game[i].ISAvailable));
        var screen = Run("show");
        foreach (var (seat, name) in seats.Zip(names)) Assert.Contains($"PlayerUI{seat}/Name {name}", screen);
        // A seat out of play has no name field: LoadPlayersName calls it Player N.
        foreach (var seat in Enumerable.Range(0, 4).Except(seats))
        {
            Assert.DoesNotContain($"PlayerUI{seat}/Name", screen);
            Assert.Equal("Player " + (seat + 1), game.UIPlayer[seat].txtPlayerName.text);
        }
        Assert.Equal(new[] { "RedWay", "GreenWay", "YellowWay", "BlueWay" }, game.UIPlayer.Select(p => p.WaySprite.name));
    }

    [Fact]
    public void SeatsTakeTurnsWithTheirOwnDiceCapturingAndSharingSafeSquares()
    {
        var game = Start(2, "Ann", "Bob");
        var red = game.Game[0].Player;
        var yellow = game.Game[2].Player;

        // Red's six brings a token out and gives another roll; a two moves it on, then it is yellow's turn.
        Roll(0, 6);
        Run("call GameManagerPassAndPlay.Action_MovePlayer 0");
        Until(() => red[0].IsActive && red[0].Index == 0);
        Turn(0);
        Roll(0, 2);
        Until(() => red[0].Index == 2);
        Turn(2);
        Assert.Contains("Toast: Wait for your turn.", Run("call GameManagerPassAndPlay.DiceThrow 1\nshow"));

        // Yellow's token six short of red's token (its step 28); red's other token on the safe square of yellow's step 34.
        Place(game.Game, 2, 0, 22);
        Place(game.Game, 0, 1, 8);
        // Six and two: the value picker offers both for yellow's token; the six captures, the two moves on.
        Roll(2, 6);
        Roll(2, 2);
        var screen = Run("call GameManagerPassAndPlay.Action_MovePlayer 0\nwait 0.05\nshow");
        Assert.Contains("ValueSelection/Value0/Text 6", screen);
        Assert.Contains("ValueSelection/Value1/Text 2", screen);
        Assert.True(game.ValueSelectionPanel.activeSelf);
        Run("call GameManagerPassAndPlay.Action_DButton_Move 6");
        Until(() => red[0].Index == -1 && !red[0].IsActive && yellow[0].Index == 30);
        // The capture gives yellow another roll: a four onto the safe square leaves both tokens there.
        Turn(2);
        Roll(2, 4);
        Until(() => yellow[0].Index == 34);
        Turn(0);
        Assert.Equal(8, red[1].Index);
        Assert.Equal(2, game.Game[2].Way[34].Players.Count);
    }

    [Fact]
    public void ASeatWithFourTokensOutPicksWhichMovesWhileSeatZerosAreInTheYard()
    {
        var game = Start(3, "Ann", "Bob", "Cat");
        Roll(0, 2);
        Turn(1);
        Roll(1, 2);
        Turn(2);
        var yellow = game.Game[2].Player;
        for (int token = 0; token < 4; token++) Place(game.Game, 2, token, 3 + 5 * token);
        Roll(2, 1);
        Run("wait 0.5");
        Assert.Equal(new[] { 3, 8, 13, 18 }, yellow.Select(p => p.Index));
        Run("call GameManagerPassAndPlay.Action_MovePlayer 2");
        Until(() => yellow[2].Index == 14);
        Assert.Equal(new[] { 3, 8, 14, 18 }, yellow.Select(p => p.Index));
    }

    [Fact]
    public void RollStandsWhenEveryValueLandsOnAnotherOwnToken()
    {
        var game = Start(2, "Ann", "Bob");
        // Red's tokens at 10, 11, 14 and 16: between them, steps of every value from 1 to 6.
        foreach (var (token, index) in new[] { (0, 10), (1, 11), (2, 14), (3, 16) }) Place(game.Game, 0, token, index);
        game.TestingDice = false;
        Run("call GameManagerPassAndPlay.DiceThrow 1");
        var value = Assert.Single(game.DiceArray);
        Until(() => game.Game[0].Dice.image.sprite.name == value.ToString());
    }

    [Fact]
    public void TwoSixesAndAThreeArePlayedWithTheValuesTheOnlyTokenLeftCanUse()
    {
        var game = Start(2, "Ann", "Bob");
        var red = game.Game[0].Player;
        // Three red tokens home; the fourth can use the first six, and then only the three.
        for (int token = 0; token < 3; token++) Place(game.Game, 0, token, 56);
        Place(game.Game, 0, 3, 45);
        Roll(0, 6);
        Roll(0, 6);
        Until(() => game.DICECOUNTER == 2);
        Roll(0, 3);
        Until(() => red[3].Index == 54);
        Turn(2);
        Assert.Equal(54, red[3].Index);
    }

    [Fact]
    public void ASixLeftThatOnlyAYardTokenCanUseBringsItOutWhenTapped()
    {
        var game = Start(2, "Ann", "Bob");
        var red = game.Game[0].Player;
        // Two red tokens home, one on step 50, one in the yard: six and three, the three moves the token on the board.
        Place(game.Game, 0, 2, 56);
        Place(game.Game, 0, 3, 56);
        Place(game.Game, 0, 0, 50);
        Roll(0, 6);
        Roll(0, 3);
        Run("call GameManagerPassAndPlay.Action_MovePlayer 0\ncall GameManagerPassAndPlay.Action_DButton_Move 3");
        Until(() => red[0].Index == 53 && red[1].Spinner.GetComponent<UnityEngine.UI.Image>().enabled);
        Run("call GameManagerPassAndPlay.Action_MovePlayer 1");
        Until(() => red[1].IsActive && red[1].Index == 0);
        Turn(2);
    }

    [Fact]
    public void ASixAndAOneWithOnlyAYardTokenToMoveOfferTheSixForIt()
    {
        var game = Start(2, "Ann", "Bob");
        var red = game.Game[0].Player;
        for (int token = 1; token < 4; token++) Place(game.Game, 0, token, 56);
        Roll(0, 6);
        Roll(0, 1);
        Until(() => red[0].Spinner.GetComponent<UnityEngine.UI.Image>().enabled);
        Run("call GameManagerPassAndPlay.Action_MovePlayer 0\ncall GameManagerPassAndPlay.Action_DButton_Move 6");
        Until(() => red[0].Index == 1);
        Turn(2);
    }

    [Fact]
    public void ASeatOutOfLivesDropsOutAndTheLastSeatInPlayWins()
    {
        var game = Start(3, "Ann", "Bob", "Cat");
        // Red and yellow skip every turn, green rolls: three skips use a seat's lives, the fourth takes it out.
        for (int round = 0; round < 4; round++)
        {
            Turn(0);
            Run("call GameManagerPassAndPlay.Action_Skip");
            Turn(1);
            Roll(1, 2);
            Turn(2);
            Run("call GameManagerPassAndPlay.Action_Skip");
        }
        Assert.False(game.Game[0].ISAvailable);
        Until(() => WinLossScreen.Instance.LossUI.activeSelf);
        Assert.Contains("LossUI/Content/Losser0/txtName Bob", Run("show"));
    }

    [Fact]
    public void TheProfilePanelShowsTheUsersName()
    {
        Open(2, "Ann", "Bob");
        var screen = Run("call GameManagerPassAndPlay.ShowProfile\nshow");
        Assert.Contains("ProfileName " + CurrentUser.Name + "\n", screen);
        Assert.StartsWith("Player", CurrentUser.Name);
    }

    [Fact]
    public void AllTokensHomeRanksPlayersByPointsThenExitReturnsToMainScene()
    {
        var game = Start(3, "Ann", "Bob", "Cat");
        // Red three squares short of finishing; green with a token out ahead of yellow.
        Place(game.Game, 0, 0, 56);
        Place(game.Game, 0, 1, 56);
        Place(game.Game, 0, 2, 56);
        Place(game.Game, 0, 3, 53);
        Place(game.Game, 1, 0, 10);

        Roll(0, 3);
        Until(() => WinLossScreen.Instance.LossUI.activeSelf);
        var screen = Run("show");
        Assert.Contains("LossUI/Content/Losser0/txtName Ann", screen);
        Assert.Contains("LossUI/Content/Losser1/txtName Bob", screen);
        Assert.Contains("LossUI/Content/Losser2/txtName Cat", screen);
        Assert.DoesNotContain("Losser3", screen);

        Run("call GameManagerPassAndPlay.Action_Exit_Yes\nwait 0.2");
        Assert.Equal("MainScene", Run("scene").Trim());
    }
}
