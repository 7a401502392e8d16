// Stand-in for the Ludo board that the game scenes (OfflineGame, PassAndPlayScene, MultiPlayerGame)
// hold in their scene files: the shared track and home columns, the four seats with their tokens and
// dice, the players' panels, the value picker, the countdown and the token layouts of SetChild. It
// fills the fields that GameManager, GameManagerPassAndPlay and OnLineGameManager have in common, by
// name; the engine's deserializer gives every other reference a blank object.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Board
{
    /// <summary>The colours in the order of ColorSelectionHandler's ids: 0 blue, 1 red, 2 green, 3 yellow.</summary>
    public static readonly string[] Colours = { "Blue", "Red", "Green", "Yellow" };
    static readonly Color[] Tints = { new Color(0, 0, 1), new Color(1, 0, 0), new Color(0, 1, 0), new Color(1, 1, 0) };

    /// <summary>
    /// Builds the board under the manager's object and sets the manager's board fields: Game[0..3]
    /// (tokens, dice, a Way of 57 squares: 0-50 the shared track from the seat's start, seat i
    /// starting 13·i squares on, 51-56 its home column; CheckPoint where the manager's
    /// ISAtCheckPoint says), Dice, UIPlayer, playerscolors, playerImages(Bg), WinnerSprite, the value
    /// picker (dbuttons) and the countdown; and adds SetChild with its token layouts.
    /// </summary>
    public static void Build(MonoBehaviour manager)
    {
        var root = manager.transform;
        var checkPoint = (Func<int, bool>)Delegate.CreateDelegate(typeof(Func<int, bool>), manager, "ISAtCheckPoint");
        var board = Child("GameBoard", root);
        var topUI = Child("TopUI", root);
        var track = Enumerable.Range(0, 52).Select(s => Square("Track" + s, board, new Vector3(s * 40, 0, 0))).ToList();

        var game = new List<GameElements>();
        var ui = new List<PlayerUI>();
        var colours = new List<PlayerColor>();
        var images = new List<PlayerImage>();
        var imagesBg = new List<PlayerImage>();
        for (int i = 0; i < 4; i++)
        {
            var seat = Child("Seat" + i, board);
            var yard = Child("Yard", seat);
            var way = Enumerable.Range(0, 51).Select(k => track[(13 * i + k) % 52])
                .Concat(Enumerable.Range(51, 6).Select(k => Square("Home" + k, seat, new Vector3(k * 40, -(i + 1) * 40, 0)))).ToList();
            for (int k = 0; k < way.Count; k++) way[k].CheckPoint = checkPoint(k);
            var tokens = Enumerable.Range(0, 4).Select(j => Token(yard, i, j)).ToList();
            var dice = Child("Dice", seat).gameObject;
            dice.AddComponent<Image>();
            game.Add(new GameElements
            {
                Player = tokens, Way = way, Dice = dice.AddComponent<Button>(),
                EmojiPos = Child("EmojiPos", seat), ChatPos = Child("ChatPos", seat)
            });
            images.Add(new PlayerImage { image = tokens.Select(t => t.P.GetComponent<Image>()).ToList() });
            imagesBg.Add(new PlayerImage { image = tokens.Select(t => t.GetComponent<Image>()).ToList() });
            colours.Add(Colour(Colours[i], Tints[i]));
            ui.Add(PlayerPanel(root, i));
        }

        Set(manager, "Game", game);
        Set(manager, "Dice", game.Select(g => g.Dice).ToList());
        Set(manager, "UIPlayer", ui);
        Set(manager, "playerscolors", colours);
        Set(manager, "playerImages", images);
        Set(manager, "playerImagesBg", imagesBg);
        Set(manager, "WinnerSprite", Sprites("winner", 4));
        Set(manager, "GameBoard", board.gameObject);
        Set(manager, "TopUI", topUI);

        // The value picker: a hidden panel with three buttons, one per saved roll, between two handles.
        var picker = Child("ValueSelectionPanel", root);
        picker.gameObject.SetActive(false);
        var container = Child("Container", picker);
        Set(manager, "ValueSelectionPanel", picker.gameObject);
        Set(manager, "valueSelectionContainer", container.gameObject.GetComponent<RectTransform>());
        Set(manager, "leftHandle", Child("LeftHandle", container));
        Set(manager, "rightHandle", Child("RightHandle", container));
        Set(manager, "dbuttons", Enumerable.Range(0, 3).Select(b =>
        {
            var button = Child("Value" + b, container).gameObject.AddComponent<Button>();
            Child("Text", button.transform).gameObject.AddComponent<Text>();
            return button;
        }).ToList());

        // The countdown: a hidden panel whose first child shows the countdown's frames.
        var countDown = Child("CountDownPanel", root);
        countDown.gameObject.SetActive(false);
        Child("Frame", countDown).gameObject.AddComponent<Image>();
        Set(manager, "CountDownPanel", countDown.gameObject);
        Set(manager, "CountDownSprites", Sprites("count", 4).ToArray());

        // SetChild lays out up to four tokens on a square; each layout slot has the token's two children.
        var layout = new GameObject("SetChild").AddComponent<SetChild>();
        foreach (var f in typeof(SetChild).GetFields().Where(f => f.FieldType == typeof(List<RectTransform>)))
        {
            int count = Array.IndexOf(new[] { "One", "Two", "Three", "Four" }, f.Name.Replace("PlayerWin", "").Replace("Player", "")) + 1;
            f.SetValue(layout, Enumerable.Range(0, count).Select(n =>
            {
                var slot = Child(f.Name + n, layout.transform);
                Child("Spinner", slot); Child("P", slot);
                return slot.gameObject.GetComponent<RectTransform>();
            }).ToList());
        }
    }

    /// <summary>A token in its seat's yard: Player on an Image, with its Spinner and P children.</summary>
    static Player Token(Transform yard, int seat, int number)
    {
        var go = Child("Token" + number, yard).gameObject;
        go.transform.localPosition = new Vector3(number * 40, 0, 0);
        go.AddComponent<Image>();
        var token = go.AddComponent<Player>();
        token.Spinner = Child("Spinner", go.transform).gameObject;
        token.Spinner.AddComponent<Image>();
        token.P = Child("P", go.transform).gameObject;
        token.P.AddComponent<Image>();
        token.PlayerID = seat;
        token.MyOwnID = number;
        token.Index = -1;
        return token;
    }

    static GridElement Square(string name, Transform parent, Vector3 position)
    {
        var go = Child(name, parent).gameObject;
        go.transform.localPosition = position;
        go.AddComponent<Image>();
        var square = go.AddComponent<GridElement>();
        square.Players = new List<Player>();
        return square;
    }

    /// <summary>A player's panel: name, three lives, the dice face and three history images.</summary>
    static PlayerUI PlayerPanel(Transform root, int seat)
    {
        var go = Child("PlayerUI" + seat, root).gameObject;
        var panel = go.AddComponent<PlayerUI>();
        panel.Parent = go;
        panel.txtPlayerName = Child("Name", go.transform).gameObject.AddComponent<Text>();
        panel.Health = Images(go.transform, "Life", 3);
        panel.HealthOn = new Sprite { name = "LifeOn" };
        panel.HealthOff = new Sprite { name = "LifeOff" };
        panel.imgDiceHistory = Images(go.transform, "History", 3);
        panel.imgDiceHistory.ForEach(image => image.enabled = false);
        var left = Child("LeftImage", go.transform).gameObject;
        left.SetActive(false);
        panel.LeftImage = left.AddComponent<Image>();
        return panel;
    }

    /// <summary>A colour's sprites; its dice faces are named by their number, as the game reads them.</summary>
    static PlayerColor Colour(string name, Color tint) => new PlayerColor
    {
        PlayerCoucki = new Sprite { name = name + "Token" }, PlayerCouckiBg = new Sprite { name = name + "TokenBg" },
        PlayerBG = new Sprite { name = name + "Bg" }, PlayerTimerBg = new Sprite { name = name + "Timer" },
        PlayerRing = new Sprite { name = name + "Ring" }, PlayerBoard = new Sprite { name = name + "Board" },
        DiceVal = Enumerable.Range(1, 6).Select(n => new Sprite { name = n.ToString() }).ToList(),
        DiceAni = Sprites(name + "Roll", 6), DiceDefault = new Sprite { name = name + "Dice" },
        Playernamecolor = tint, color = tint, WaySprite = new Sprite { name = name + "Way" }
    };

    static List<Image> Images(Transform parent, string name, int count) =>
        Enumerable.Range(0, count).Select(n => Child(name + n, parent).gameObject.AddComponent<Image>()).ToList();

    static List<Sprite> Sprites(string name, int count) =>
        Enumerable.Range(0, count).Select(n => new Sprite { name = name + n }).ToList();

    static Transform Child(string name, Transform parent)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go.GetComponent<RectTransform>();
    }

    /// <summary>Sets the manager's field of that name, where it has one.</summary>
    static void Set(MonoBehaviour manager, string field, object value) =>
        manager.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.SetValue(manager, value);
}
