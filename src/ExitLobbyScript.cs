/*
 * Slides the exit panel in or out. On exit, it turns off background sound and music, loads
 * MainScene, then starts sliding the panel away.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ExitLobbyScript : MonoBehaviour
{
    public static ExitLobbyScript instance;
    public GameObject ExitLobbyPanel;

    void Awake()
    {
        instance = this;
    }

    public void HideOrShow(bool visible)
    {
        AnimationHandler.instance.SlideAnimation(ExitLobbyPanel, visible, AnimationType.SlideRightToLeft, .7f);
    }
    public void ExitBtn()
    {
        SoundManager.SetSoundStateBG(false);
        SoundManager.SetSoundStateMusic(false);
        SceneManager.LoadScene("MainScene");
        HideOrShow(false);
    }
}
