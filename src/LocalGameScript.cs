/*
 * Opens the local play menu and routes to pass-and-play or versus-computer, hiding itself after
 * opening the chosen screen.
 */
using UnityEngine;

public class LocalGameScript : MonoBehaviour
{
    public static LocalGameScript instance;

    public GameObject LocalGamePanel;

    void Awake()
    {
        instance = this;
    }

    public void HideOrShow(bool visible)
    {
        // Plain SetActive, with no slide animation.
        LocalGamePanel.SetActive(visible);
    }

    public void PassPlayBtn()
    {
        PassAndPlayScript.instance.HideOrShow(true);
        HideOrShow(false);
    }

    public void ComputerGameBtn()
    {
        VSComputerScript.instance.HideOrShow(true);
        HideOrShow(false);
    }
}
