/*
 * Runs the versus-computer setup panel. Showing or hiding the panel slides it and resets the
 * choice to two players. The number buttons swap sprites to mark the chosen count. Play writes the
 * count and the colour from ColorSelectionHandler into the static ComputerPlayConfig, then loads
 * the offline scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class VSComputerScript : MonoBehaviour
{
    public static VSComputerScript instance;
    public GameObject VSComputerPanel;
    public GameObject Two;
    public GameObject Four;
    public Sprite TwoSelected;
    public Sprite FourSelected;
    public Sprite TwoUnSelected;
    public Sprite FourUnSelected;
    /// <summary>
    /// 0 means two players and 1 means four; PlayBtn maps any value other than 0 to four.
    /// </summary>
    private int SelectedPlayersIndex;
    void Awake()
    {
        instance = this;
    }

    public void HideOrShow(bool visible)
    {
        AnimationHandler.instance.SlideAnimation(VSComputerPanel, visible, AnimationType.SlideLeftToRight, 0.7f);
        SelectNumber(0);
    }
    public void SelectNumber(int index)
    {
        // Both buttons are reset first, so an index other than 0 or 1 leaves neither one marked.
        UnselectedNumber();
        SelectedPlayersIndex = index;
        switch (index)
        {
            case 0: Two.GetComponent<Image>().sprite = TwoSelected; break;
            case 1: Four.GetComponent<Image>().sprite = FourSelected; break;
        }

    }
    void UnselectedNumber()
    {
        Two.GetComponent<Image>().sprite = TwoUnSelected;
        Four.GetComponent<Image>().sprite = FourUnSelected;

    }

    public void PlayBtn()
    {
        ComputerPlayConfig.NumberOfPlayers = SelectedPlayersIndex == 0 ? 2 : 4;
        ComputerPlayConfig.Color = ColorSelectionHandler.instance.Color;
        TitleScreen.GameMode = GameMode.AI;
        print("Player Color ===>" + ComputerPlayConfig.Color);
        print("Player ===>" + ComputerPlayConfig.NumberOfPlayers);
        // The static config is written before the load so that its values survive the scene
        // switch.
        SceneManager.LoadScene("OfflineGame");

    }
}
