/*
 * Holds the widgets of one entry-fee choice, plus an index for the caller. DisableOnlinePlayers
 * hides the online-player label and its count together.
 */
using UnityEngine;
using UnityEngine.UI;

public class GamePriceModelScript : MonoBehaviour {

		public Image
				BgImage;

		public Text
				EntryFee,
				WinAmount,
				OnlinePlayersTitle,
				OnlinePlayers;

    public Button PriceButton;

    public int index = 0;

    public void DisableOnlinePlayers()
    {
        OnlinePlayersTitle.gameObject.SetActive(false);
        OnlinePlayers.gameObject.SetActive(false);
    }

}
