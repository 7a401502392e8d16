/*
 * Static player count and seat names that the pass-and-play scene reads after loading.
 */
using UnityEngine;

public class PassPlayGameConfig : MonoBehaviour
{
    public static int NumberOfPlayers;

    public static string RedPlayerName;
    public static string BluePlayerName;
    public static string GreenPlayerName;
    public static string YellowPlayerName;
}
