/*
 * Holds the text fields for one row of a four-player win history list, for other code to fill.
 */
using UnityEngine;
using UnityEngine.UI;

public class FourPlayerWinHistoryItemScript : MonoBehaviour {
    public Text
        Date,
        GameBet,
        WinRank,
        WinAmount;
}
