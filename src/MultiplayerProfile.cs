/*
 * Drives an in-game player profile panel. Its setters format stats into text, Show and Hide slide
 * the panel in and out over 0.7 s, and SendEmoji forwards a chosen emoji aimed at the player being
 * shown. SetName must run before SendEmoji, because it is the only place that stores the numeric
 * id used as the target.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerProfile : MonoBehaviour
{

    public GameObject Panel;

    public GameObject EmojiDisabler;

    public RawImage
        Profile;

    public Text
        Name,
        Balance,
        TotalEarning,
        WinRate,
        TwoPlayerWin,
        FourPlayerWin,
        PrivateTableWin;

    /// <summary>
    /// Written only by SetName and 0 until then, so an emoji sent earlier targets id 0.
    /// </summary>
    private int userId = 0;

    public void SetName(string name, string numericId)
    {
        Name.text = name + " (" + numericId + ")";
        // The label is updated first. int.Parse then throws if the id is not a whole number,
        // leaving the label changed and userId unchanged.
        this.userId = int.Parse(numericId);
    }

    public void SetBalance(string balance)
    {
        Balance.text = balance == null ? "" : balance;
    }

    public void SetTotalEarning(float totalEarning)
    {
        TotalEarning.text = string.Format("{0}", totalEarning);
    }

    public void SetWinRate(float winRate)
    {
        // The rate is shown as given, with no rounding or scaling, so 62.5 becomes "62.5%".
        WinRate.text = string.Format("{0}%", winRate);
    }

    public void SetTwoPlayerWin(int twoPlayerWin)
    {
        TwoPlayerWin.text = string.Format("{0}", twoPlayerWin);
    }

    public void SetFourPlayerWin(int fourPlayerWin)
    {
        FourPlayerWin.text = string.Format("{0}", fourPlayerWin);
    }

    public void SetPrivateTableWin(int privateTableWin)
    {
        PrivateTableWin.text = string.Format("{0}", privateTableWin);
    }

    public void SetProfile(Texture2D texture)
    {
        Profile.texture = texture;
    }

    public void Hide()
    {
        AnimationHandler.instance.SlideAnimation(Panel, visible: false, animationType: AnimationType.SlideLeftToRight, duration: 0.7f);
    }

    public void Show(bool isCurrentUser)
    {
        SoundManager.Instance.PlayTapSound();
        // EmojiDisabler is active only when the panel shows the current user.
        EmojiDisabler.SetActive(isCurrentUser);
        AnimationHandler.instance.SlideAnimation(Panel, visible: true, animationType: AnimationType.SlideLeftToRight, duration: 0.7f);
    }

    public void SendEmoji(int emojiIndex)
    {
        SoundManager.Instance.PlayTapSound();
        Hide();
        OnLineGameManager.Instance.SendEmoji(emojiIndex, this.userId);
    }
}
