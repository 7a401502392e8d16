/*
 * Holds three static integers (player count, color and game fee) that any code can read or set
 * without an instance.
 */
using UnityEngine;

public class ComputerPlayConfig : MonoBehaviour
{
    public static int NumberOfPlayers;
    public static int Color;
    public static int GameFee;


}
