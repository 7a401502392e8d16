/*
 * Holds references to one result slot's container, name, amount and picture.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class WinnerUI:MonoBehaviour
{
    public GameObject Parent;
    public Text txtName, txtWinamount;
    public RawImage ProfilePic;
}
