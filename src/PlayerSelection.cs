/*
 * Seats the players around the local color. SetMySeat rotates the color list, applies its sprites
 * and turns the board, then rotates GameManager's Game list together with UIPlayer. It then
 * renumbers the PlayerID of each seat's tokens and rewires each die button. Instance is set while
 * the component is enabled and cleared on disable.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class PlayerSelection : MonoBehaviour
{
    public List<Sprite> PlayerSprite;
    public GameObject GameBoard;
    public List<PlayerUI> UIPlayer;
    public List<PlayerColor> playerscolors;
    public static PlayerSelection Instance;
    public int LOCALPLAYERID;
    public static int MYCOLORID;
    public List<PlayerImage> playerImages;
    private void OnEnable()
    {
        Instance = this;
    }
    private void OnDisable()
    {
        Instance = null;
    }

    /// <summary>
    /// Reads the color and player count from TitleScreen. With any count other than 4, it hides
    /// every token of Game entries 1 and 3 before seating.
    /// </summary>
    void StartX()
    {
        MYCOLORID = TitleScreen.LocalColor;
        LOCALPLAYERID = 1;
     
        if (TitleScreen.NoOfPlayer != 4)
        {
            for (int i = 0; i < 4; i++)
            {
                GameManager.Instance.Game[1].Player[i].gameObject.SetActive(false);
                GameManager.Instance.Game[3].Player[i].gameObject.SetActive(false);
            }
        }

        SetMySeat();
    }

    public void SetMySeat()
    {
       
        Debug.Log("Seat call");
        // temp refers to the same list as playerscolors, so the rotation stays in playerscolors
        // and a second call rotates again from the new order.
        List<PlayerColor> temp = playerscolors;
        // Rotates the list left MYCOLORID times: with MYCOLORID 2, [A,B,C,D] becomes [C,D,A,B], so
        // seat 0 gets C.
        for (int i = 0; i < MYCOLORID; i++)
        {
            PlayerColor p = temp[0];
            temp.RemoveAt(0);
            temp.Add(p);
        }
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                playerImages[i].image[j].sprite = temp[i].PlayerCoucki;
            }
            UIPlayer[i].profilebg.sprite = temp[i].PlayerBG;
            UIPlayer[i].Scorebg.sprite = temp[i].PlayerTimerBg;
           
        }
      
        // Each color id turns the board another 90 degrees; ids outside 0 to 3 leave the rotation
        // unchanged.
        if (MYCOLORID == 0)
        {
           GameBoard.transform.eulerAngles = new Vector3(0, 0, 0);
        }
        else if (MYCOLORID == 1)
        {
            GameBoard.transform.eulerAngles = new Vector3(0, 0, 90);
        }
        else if (MYCOLORID == 2)
        {
            GameBoard.transform.eulerAngles = new Vector3(0, 0, 180);
        }
        else if (MYCOLORID == 3)
        {
            GameBoard.transform.eulerAngles = new Vector3(0, 0, 270);
        }
        // Rotates Game and UIPlayer right together, keeping each seat paired with its UI; with
        // LOCALPLAYERID 1, [g0,g1,g2,g3] becomes [g3,g0,g1,g2].
        for (int l = 0; l < LOCALPLAYERID; l++)
        {
            GameElements lastSeat = GameManager.Instance.Game[GameManager.Instance.Game.Count - 1];
            GameManager.Instance.Game.RemoveAt(GameManager.Instance.Game.Count - 1);
            GameManager.Instance.Game.Insert(0, lastSeat);

            PlayerUI lastSeatUI = UIPlayer[UIPlayer.Count - 1];
            UIPlayer.RemoveAt(UIPlayer.Count - 1);
            UIPlayer.Insert(0, lastSeatUI);
        }
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 4; j++)
            {
               
                // Rewrites each token's PlayerID to its seat's position after the rotation.
                GameManager.Instance.Game[i].Player[j].PlayerID = i;
            }
        }
        for (int i = 0; i < UIPlayer.Count; i++)
        {
            GameManager.Instance.Game[i].Dice.onClick.RemoveAllListeners();
            // Copied so each listener keeps its own number, since the lambda would otherwise share
            // the single loop variable; seat 0's die calls DiceThrow(1).
            int index = i + 1;
            GameManager.Instance.Game[i].Dice.onClick.AddListener(() =>
            {
                GameManager.Instance.DiceThrow(index);
            });
        }
    }
}

[System.Serializable]
public class PlayerImage
{
    public List<Image> image;
}

/// <summary>
/// Sprites and colors for one color theme, moved between seats as a unit by SetMySeat's rotation.
/// </summary>
[System.Serializable]
public class PlayerColor
{
    public Sprite PlayerCoucki;
    public Sprite PlayerCouckiBg;
    public Sprite PlayerBG;
    public Sprite PlayerTimerBg;
    public Sprite PlayerRing;
    public Sprite PlayerBoard;
    public List<Sprite> DiceVal;
    public List<Sprite> DiceAni;
    public Sprite DiceDefault;
    public Color Playernamecolor;
    public Color color;
    public Sprite WaySprite;
}
