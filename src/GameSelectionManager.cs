/*
 * Drives a game-selection carousel in which one entry of gameMenuBtn sits at PosCenter. Next and
 * Previous tween that entry off to one side, then snap the neighbouring entry to the opposite side
 * and tween it to the center over half a second. currentIndex is the shared position in the list,
 * and CheckButton disables the arrows at either end so the index stays in range.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameSelectionManager : MonoBehaviour
{
    public GameObject ludoMenu;
    public GameObject gameMenu;
    private int currentIndex = 0;
    public List<Transform> gameMenuBtn;
    public Transform PosLeft;
    public Transform PosRight;
    public Transform PosCenter;
    public Button NextButton;
    public Button PrvButton;

    public void OpenLudoShudoMenu()
    {
        gameMenu.SetActive(false);
        ludoMenu.SetActive(true);
    }

    public void OpenSnackAndLadder()
    {
        SceneManager.LoadScene("_menu-c#");
    }

    /// <summary>
    /// The outgoing entry slides left, and the next one is placed at PosRight before tweening in,
    /// so it always enters from the right.
    /// </summary>
    public void Action_Next()
    {
        gameMenuBtn[currentIndex].DOMove(PosLeft.position, 0.5f, false);
        currentIndex++;
        gameMenuBtn[currentIndex].position = PosRight.position;
        gameMenuBtn[currentIndex].DOMove(PosCenter.position, 0.5f, false);
        CheckButton();
    }

    public void Action_Prv()
    {
        gameMenuBtn[currentIndex].DOMove(PosRight.position, 0.5f, false);
        currentIndex--;
        gameMenuBtn[currentIndex].position = PosLeft.position;
        gameMenuBtn[currentIndex].DOMove(PosCenter.position, 0.5f, false);

        CheckButton();
        SoundManager.Instance.PlayTapSound();
    }
    public void CheckButton()
    {
        if (currentIndex == 0)
        {
            PrvButton.interactable = false;
        }
        else
        {
            PrvButton.interactable = true;
        }

        // With three entries, Next is disabled once currentIndex reaches 2.
        if (currentIndex == gameMenuBtn.Count-1)
        {
            NextButton.interactable = false;
        }
        else
        {
            NextButton.interactable = true;
        }
    }
}
