/*
 * Holds references to one row's container and its player count, bet and win texts.
 */
using UnityEngine;
using UnityEngine.UI;
[System.Serializable]
public class BatAmountRecord : MonoBehaviour
{
    public GameObject Parent;
    public Text noOfPlayers;
    public Text betAmount;
    public Text winAmount;
}
