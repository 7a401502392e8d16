/*
 * Holds Inspector references to one scratch card's parts and has no behaviour.
 */
using UnityEngine;

public class CardScratchingItemScript : MonoBehaviour
{  
    public GameObject ScratchCardBg;
    public GameObject ScratchCardCover;
    public GameObject WinText;
    public GameObject ScratchCardManager;
}
