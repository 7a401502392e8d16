using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Parts of one scratch card row: the scratched face with its amount, or the unscratched face
/// whose button opens the card with ScratchID.
/// </summary>
public class ScratchCardListItemScript : MonoBehaviour
{
    public GameObject Scratched, ScratchedText, ScratchedBG, UnScratched;
    public Text ScratchedAmount;
    public string ScratchID;
}
