using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lobby panel of a two-player table, filled by OnLineGameManager while it waits for the other
/// player; FourPlayerJoinUi is the one for larger tables.
/// </summary>
public class TwoPlayerJoinUi : MonoBehaviour
{
    public GameObject UI;
    public Text EntryFee, TimerText;

    public RawImage CurrentPlayerImage, OtherPlayerImage;
    public Text CurrentPlayerName, OtherPlayerName;
    public Text RoomCode;
}
