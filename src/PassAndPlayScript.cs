/*
 * Collects player names for a local pass-and-play match and hands them to the game scene.
 * SelectPlayers resets every name field and the count sprites, then marks the chosen count and
 * shows only the fields for that many seats. Awake opens the panel at three. StartGame checks the
 * visible names, copies the count and all four names into PassPlayGameConfig's static fields and
 * loads the pass-and-play scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PassAndPlayScript : MonoBehaviour
{
    public static PassAndPlayScript instance;
    public GameObject PlayOnlinePanel;

    public Image Two;
    public Image Three;
    public Image Four;

    public Sprite TwoSelected;
    public Sprite ThreeSelected;
    public Sprite FourSelected;

    public Sprite TwoUnSelected;
    public Sprite ThreeUnSelected;
    public Sprite FourUnSelected;

    public InputField RedPlayer;
    public InputField YellowPlayer;
    public InputField BluePlayer;
    public InputField GreenPlayer;

    /// <summary>
    /// Awake overwrites this with SelectPlayers(3), so the panel starts at three players.
    /// </summary>
    private int PlayersCount = 2;

    void Awake()
    {
        instance = this;

        SelectPlayers(3);
    }

    /// <summary>
    /// Names are cleared first, so switching counts always discards typed names and a field hidden
    /// by the new count holds "" rather than a stale name. A Count outside 2 to 4 still sets
    /// PlayersCount and leaves every count sprite unselected, but keeps the fields' previous
    /// visibility.
    /// </summary>
    public void SelectPlayers(int Count)
    {
        ClearPlayer();

        UnselectedNumber();

        PlayersCount = Count;

        switch (Count)
        {
            case 2: Two.sprite = TwoSelected;

                RedPlayer.gameObject.SetActive(true);
                GreenPlayer.gameObject.SetActive(false);
                YellowPlayer.gameObject.SetActive(true);
                BluePlayer.gameObject.SetActive(false);
                break;

            case 3: Three.sprite = ThreeSelected;

                RedPlayer.gameObject.SetActive(true);
                GreenPlayer.gameObject.SetActive(true);
                YellowPlayer.gameObject.SetActive(true);
                BluePlayer.gameObject.SetActive(false);
                break;

            case 4: Four.sprite = FourSelected;

                RedPlayer.gameObject.SetActive(true);
                GreenPlayer.gameObject.SetActive(true);
                YellowPlayer.gameObject.SetActive(true);
                BluePlayer.gameObject.SetActive(true);
                break;
        }
    }

    private void UnselectedNumber()
    {
        Two.sprite = TwoUnSelected;
        Three.sprite = ThreeUnSelected;
        Four.sprite = FourUnSelected;
    }

    public void HideOrShow(bool visible)
    {
        AnimationHandler.instance.SlideAnimation(PlayOnlinePanel, visible, AnimationType.SlideRightToLeft, 0.7f);
    }

    public void StartGame()
    {
        // Any count that is not 2 or 3 falls to the last branch and needs all four names. Only
        // exact empty strings are rejected, so a name made of spaces passes.
        if (PlayersCount == 2)
        {
            if (RedPlayer.text == "" || YellowPlayer.text == "")
            {
                Toast.Show("Players Name Cannot Be Empty!");
                return;
            }
        }
        else if (PlayersCount == 3)
        {
            if (RedPlayer.text == "" || YellowPlayer.text == "" || GreenPlayer.text == "")
            {
                Toast.Show("Players Name Cannot Be Empty!");
                return;
            }
        }
        else
        {
            if (RedPlayer.text == "" || BluePlayer.text == "" || YellowPlayer.text == "" || GreenPlayer.text == "")
            {
                Toast.Show("Players Name Cannot Be Empty!");
                return;
            }
        }

        PassPlayGameConfig.NumberOfPlayers = PlayersCount;
        // All four names are copied whatever the count, and seats not in play carry the "" left by
        // SelectPlayers.
        PassPlayGameConfig.RedPlayerName = RedPlayer.text;
        PassPlayGameConfig.BluePlayerName = BluePlayer.text;
        PassPlayGameConfig.YellowPlayerName = YellowPlayer.text;
        PassPlayGameConfig.GreenPlayerName = GreenPlayer.text;
        TitleScreen.GameMode = GameMode.PassAndPlay;
        SceneManager.LoadScene("PassAndPlayScene");
    }

    public void ClearPlayer()
    {
        RedPlayer.text = "";
        YellowPlayer.text = "";
        GreenPlayer.text = "";
        BluePlayer.text = "";
    }
}
