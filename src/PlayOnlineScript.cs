/*
 * Lists public online tables by entry fee for a two- or four-player match and starts one on tap.
 * Opening the panel either redraws rows from the cached LiveUsersModel through RefreshData or,
 * when nothing is cached yet, asks HomeScript to fetch live users. LoadPrices is a second row
 * builder, fed by the entry-fee request in GetPrices, and it also posts total players to the home
 * screen. A row's button writes MultiplayerGameConfig and loads the multiplayer scene.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlayOnlineScript : MonoBehaviour
{
    public static PlayOnlineScript instance;
    public GameObject PlayOnlinePanel;
    public ColorSelectionHandler ColorHandler;
    public Transform RecordScroller;
    public GameObject GamePricePrefab;
    public Sprite SelectedPrice;
    public Sprite UnSelectedPrice;

    /// <summary>
    /// SetPlayers sets this before HideOrShow runs. It picks the slide direction, the row list and
    /// the win multiplier.
    /// </summary>
    private int PlayersCount = 2;
    public GetLiveUsersModel.Count LiveUsersModel;
    void Awake()
    {
        instance = this;
    }

    public void SetPlayers(int Players)
    {
        PlayersCount = Players;
    }
    public void HideOrShow(bool visible)
    {
        AnimationHandler.instance.SlideAnimation(PlayOnlinePanel, visible, PlayersCount == 2 ? AnimationType.SlideRightToLeft : AnimationType.SlideLeftToRight, 0.7f);
        if (visible)
        {
            ColorHandler.Select("RED");
            if (LiveUsersModel == null)
            {
                HomeScript.instance.GetLiveUsers();
                return;
            }
            RefreshData();
        }
    }

    public void StartGame(float fee, float win)
    {
        SoundManager.Instance.PlayTapSound();

        // The balance must be strictly greater than the fee: with a balance of 10 and a fee of 10,
        // the toast is shown and no game starts.
        if (CurrentUser.Balance > fee)
        {
            MultiplayerGameConfig.NumberOfPlayers = PlayersCount;

            MultiplayerGameConfig.Color = ColorSelectionHandler.instance.Color;

            MultiplayerGameConfig.GameFee = fee;

            MultiplayerGameConfig.AlreadyJoined = false;

            MultiplayerGameConfig.PublicTable = true;

            MultiplayerGameConfig.WinAmount = win;

            SceneManager.LoadScene("MultiPlayerGame");
        }

        else
        {
            Toast.Show("Insufficient Balance to Play This Game!");
        }
    }

    private void GetPrices()
    {
        LoadingScript.Show();
        FormsScript.EntryFeeForm entryFeeForm = new FormsScript.EntryFeeForm(PlayersCount.ToString());
        WebRequestHandler.instance.Post(Constants.GetEntryFees, JsonUtility.ToJson(entryFeeForm), LoadPrices);
    }

    public void RefreshData()
    {
        foreach (Transform record in RecordScroller)
        {
            Destroy(record.gameObject);
        }

        // Any count other than 2 reads the Four list.
        var data = PlayersCount == 2 ? LiveUsersModel.Two : LiveUsersModel.Four;
        foreach (var entryFee in data)
        {
            GameObject newPrice = Instantiate(GamePricePrefab, RecordScroller);
            GamePriceModelScript priceModel = newPrice.GetComponent<GamePriceModelScript>();

            // Tables with nobody waiting get the SelectedPrice background.
            priceModel.BgImage.sprite = entryFee.Count == 0 ? SelectedPrice : UnSelectedPrice;

            float fee = entryFee.RoomFee;
            int win = Constants.appVersion.Data.WinningBonus;

            priceModel.EntryFee.text = fee.ToString();
            priceModel.OnlinePlayers.text = entryFee.Count.ToString();

            // The win is the whole pot times the bonus percentage. For example, a fee of 25 with 4
            // players and a bonus of 80 gives 25*4*80/100 = 80.
            float winAmount = fee * PlayersCount * win / 100f;
            priceModel.WinAmount.text = winAmount.ToString();
            // fee and winAmount are declared inside the loop, so each button's listener captures
            // its own row's values.
            priceModel.PriceButton.onClick.AddListener(() =>
            {
                StartGame(fee, winAmount);
            });

            var showTwo = Constants.appVersion.Data.ShowOnlineTwoPlayers;
            var showFour = Constants.appVersion.Data.ShowOnlineFourPlayers;

            // This is decided per mode from app config, and the row is still created and activated
            // either way.
            if ((PlayersCount == 2 && !showTwo) || (PlayersCount == 4 && !showFour))
            {
                priceModel.DisableOnlinePlayers();
            }

            newPrice.SetActive(true);
        }
    }

    public void LoadPrices(string json, bool success)
    {
        LoadingScript.Hide();

        EntryFeeModel response = EntryFeeModel.FromJson(json);

        // Only the parsed Status and a non-empty fee list decide whether rows are rebuilt, and the
        // success argument plays no part; otherwise the server message is toasted.
        if (response.Status == 1 && response.Data.FeeList.Count != 0)
        {
            foreach (Transform record in RecordScroller)
            {
                Destroy(record.gameObject);
            }

            // Fees arrive as strings and are sorted ascending by numeric value, so "5" comes
            // before "10".
            response.Data.FeeList.Sort((EntryFeeModel.EntryFee a, EntryFeeModel.EntryFee b) => float.Parse(a.Fee).CompareTo(float.Parse(b.Fee)));

            foreach (EntryFeeModel.EntryFee entryFee in response.Data.FeeList)
            {
                GameObject newPrice = Instantiate(GamePricePrefab, RecordScroller);
                GamePriceModelScript priceModel = newPrice.GetComponent<GamePriceModelScript>();

                priceModel.BgImage.sprite = entryFee.TotalPlayers == 0 ? SelectedPrice : UnSelectedPrice;

                int fee = int.Parse(entryFee.Fee);
                int win = Constants.appVersion.Data.WinningBonus;

                priceModel.EntryFee.text = fee.ToString();
                priceModel.OnlinePlayers.text = entryFee.TotalPlayers.ToString();

                // Integer arithmetic truncates: a fee of 15 with 2 players and a bonus of 85 gives
                // 2550 / 100 = 25, not 25.5.
                int winAmount = fee * PlayersCount * win / 100;
                priceModel.WinAmount.text = winAmount.ToString();
                priceModel.PriceButton.onClick.AddListener(() =>
                {
                    StartGame(fee, winAmount);
                });

                var showTwo = Constants.appVersion.Data.ShowOnlineTwoPlayers;
                var showFour = Constants.appVersion.Data.ShowOnlineFourPlayers;

                if ((PlayersCount == 2 && !showTwo) || (PlayersCount == 4 && !showFour))
                {
                    priceModel.DisableOnlinePlayers();
                }

                newPrice.SetActive(true);
            }

            var totalOnlinePlayers = 0;
            // This sums waiting players across every fee and shows the total on the home tile for
            // the current mode.
            response.Data.FeeList.ForEach(x => totalOnlinePlayers += x.TotalPlayers);
            if (PlayersCount == 2)
            {
                HomeScript.instance.TwoPlayersOnlineText.text = $"Players: {totalOnlinePlayers}";
            }
            else
            {
                HomeScript.instance.FourPlayersOnlineText.text = $"Players: {totalOnlinePlayers}";
            }
        }
        else
        {
            Toast.Show(response.Message);
        }
    }
}
