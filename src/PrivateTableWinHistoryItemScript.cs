/*
 * Holds the text fields for one row of the private-table win history, for other code to fill.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrivateTableWinHistoryItemScript : MonoBehaviour {
    public Text
    Date,
    GameBet,
    WinRank,
    WinAmount;
}
