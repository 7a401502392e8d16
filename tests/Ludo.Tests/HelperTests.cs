/*
 * Checks standalone helpers, with objects built directly or driven through the host's script
 * commands: SetChild placing the tokens that share a grid square, ArrayTes reading a JSON array
 * into the log, and the loading HUD's dice and delayed hide. Slot and Square build the layout
 * slots and token-filled squares that SetGridChild reads and rearranges. The HUD test runs several
 * show and hide rounds in a row, each sampling the dice after the host has run its frames.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("game")]
public class HelperTests : GameTest
{
    /// <summary>A layout slot as the board has them: a rect with the token's two parts inside.</summary>
    static RectTransform Slot(float x, float y, float size)
    {
        var slot = new GameObject("Slot").GetComponent<RectTransform>();
        slot.localPosition = new Vector3(x, y, 0);
        slot.sizeDelta = new Vector2(size, size);
        // Each slot carries two parts, like a token, placed at (i, size/10); the test expects part
        // 1's position and part 0's size to be copied onto the token's own parts.
        for (int i = 0; i < 2; i++)
        {
            var part = new GameObject("Part" + i).GetComponent<RectTransform>();
            part.SetParent(slot, false);
            part.localPosition = new Vector3(i, size / 10, 0);
            part.sizeDelta = new Vector2(size / 2, size / 2);
        }
        return slot;
    }

    /// <summary>
    /// Tokens become children in the order of the ids given, so the ids' order fixes which child
    /// index holds which colour, and the crowd assertions depend on that order.
    /// </summary>
    static GridElement Square(params int[] playerIds)
    {
        var square = new GameObject("Square").AddComponent<GridElement>();
        foreach (var id in playerIds)
        {
            var token = new GameObject("Token").AddComponent<Player>();
            token.PlayerID = id;
            token.transform.SetParent(square.transform, false);
            for (int i = 0; i < 2; i++) new GameObject("Part" + i).GetComponent<RectTransform>().SetParent(token.transform, false);
        }
        return square;
    }

    [Fact]
    public void TokensSharingASquareTakeTheLayoutForTheirCountAndFiveOrMoreStackByColour()
    {
        var layout = new GameObject("Layout").AddComponent<SetChild>();
        // The two lists use different slot sizes, 60 and 40, so a token's size shows which list it
        // was laid out from.
        layout.TwoPlayer = new List<RectTransform> { Slot(-20, 0, 60), Slot(20, 0, 60) };
        layout.FourPlayer = new List<RectTransform> { Slot(-20, 20, 40), Slot(20, 20, 40), Slot(-20, -20, 40), Slot(20, -20, 40) };

        var two = Square(0, 2);
        layout.SetGridChild(two);
        for (int i = 0; i < 2; i++)
        {
            // Two tokens take the TwoPlayer slots by child index: slot size 60, and part 0 sized
            // 30 from the slot's half-size part.
            var token = (RectTransform)two.transform.GetChild(i);
            Assert.Equal(layout.TwoPlayer[i].localPosition, token.localPosition);
            Assert.Equal(new Vector2(60, 60), token.sizeDelta);
            Assert.Equal(layout.TwoPlayer[i].GetChild(1).localPosition, token.GetChild(1).localPosition);
            Assert.Equal(new Vector2(30, 30), ((RectTransform)token.GetChild(0)).sizeDelta);
        }

        // Five or more: each colour keeps its quarter's x and size, stacked 5 apart from the last token up.
        var crowd = Square(0, 2, 0, 1, 2);
        // Colour 0 is children 0 and 2, colour 2 is children 1 and 4, and colour 1 is child 3;
        // each colour id takes the x of FourPlayer slot of that number.
        layout.SetGridChild(crowd);
        var tokens = Enumerable.Range(0, 5).Select(i => (RectTransform)crowd.transform.GetChild(i)).ToList();
        // For colour 0 the last child, 2, sits at 21 and the earlier child 0 sits 5 higher at 26;
        // colour 2 does the same at -21 and -16.
        Assert.Equal(new Vector3(-20, 26, 0), tokens[0].localPosition);
        Assert.Equal(new Vector3(-20, 21, 0), tokens[2].localPosition);
        Assert.Equal(new Vector3(20, 21, 0), tokens[3].localPosition);
        Assert.Equal(new Vector3(-20, -16, 0), tokens[1].localPosition);
        Assert.Equal(new Vector3(-20, -21, 0), tokens[4].localPosition);
        Assert.All(tokens, t => Assert.Equal(new Vector2(40, 40), t.sizeDelta));
    }

    [Fact]
    public void TheArrayTestScriptReadsItsArrayOfItems()
    {
        Run("wait 2\nadd ArrayTes");
        // The data is set after the script is added and before the next frames, so the script
        // reads this array; the log is expected to hold the item count and a padded line for the
        // first item's Code.
        UnityEngine.Object.FindObjectOfType<ArrayTes>().data = "[{\"Code\":\"LD7\",\"Name\":\"Board\"},{\"Code\":\"LD8\"}]";
        var log = new List<string>();
        Engine.OnLog += log.Add;
        try { Run("wait 0.1"); }
        finally { Engine.OnLog -= log.Add; }
        Assert.Contains("2", log);
        Assert.Contains("Code     LD7", log);
    }

    [Fact]
    public void TheHudsDiceStopsWhenItIsHiddenAndAHudShownWhileAHideWaitsStaysUp()
    {
        Run("wait 2");
        var dice = UnityEngine.Object.FindObjectOfType<OBTATIAHud>().Dice.transform;
        foreach (var hide in new[] { "HudHideSuccess", "HudHideFailed" })
        {
            // Each hide outcome is tried: 1.5 s after the hide the dice rotation is sampled, and
            // it must not change over the next half second.
            Run($"call OBTATIAHud.ShowHud Connecting...\nwait 0.5\ncall OBTATIAHud.{hide}\nwait 1.5");
            var settled = dice.rotation;
            Run("wait 0.5");
            Assert.Equal(settled, dice.rotation);
        }

        // HudHide waits a second before it closes the overlay; a HUD shown in that second stays up.
        Run("call OBTATIAHud.ShowHud Connecting...\nwait 0.5\ncall OBTATIAHud.HudHide\nwait 0.3\n" +
            "call OBTATIAHud.ShowHud Connecting...\nwait 1.5");
        // This check comes 1.8 s after HudHide, past its delayed close, so an active panel shows
        // that the pending hide did not shut the HUD shown again after it.
        Assert.True(LoadingScript.instance.Panel.activeSelf);
    }
}
