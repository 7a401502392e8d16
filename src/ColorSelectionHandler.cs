/*
 * Tracks which of four color buttons is chosen. Select first gives all four images their
 * unselected sprites, then gives the chosen one its selected sprite and stores its code in Color.
 * An unknown string leaves all four unselected and Color at its previous value.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorSelectionHandler : MonoBehaviour
{
    //Refrence Declarations
    public GameObject Red;
    public GameObject Green;
    public GameObject Yellow;
    public GameObject Blue;
    public Sprite RedSelected;
    public Sprite GreenSelected;
    public Sprite YellowSelected;
    public Sprite BlueSelected;
    public Sprite RedUnSelected;
    public Sprite GreenUnSelected;
    public Sprite YellowUnSelected;
    public Sprite BlueUnSelected;
    public int Color = 0; // 1 for red 2 for green 3 for yellow and 0 for blue
    public static ColorSelectionHandler instance;
    void Start()
    {
        // The instance is set in Start, not Awake.
        instance = this;
    }
    void Unselected()
    {
        Red.GetComponent<Image>().sprite = RedUnSelected;
        Green.GetComponent<Image>().sprite = GreenUnSelected;
        Yellow.GetComponent<Image>().sprite = YellowUnSelected;
        Blue.GetComponent<Image>().sprite = BlueUnSelected;
    }
    public void Select(string selection)
    {
        Unselected();
        // Matching is exact and case-sensitive, so "red" matches no case.
        switch (selection)
        {
            case "RED":
                Color = 1;
                Red.GetComponent<Image>().sprite = RedSelected;
                break;
            case "GREEN":
                Color = 2;
                Green.GetComponent<Image>().sprite = GreenSelected;
                break;
            case "YELLOW":
                Color = 3;
                Yellow.GetComponent<Image>().sprite = YellowSelected;
                break;
            case "BLUE":
                Color = 0;
                Blue.GetComponent<Image>().sprite = BlueSelected;
                break;
        }
    }
}
