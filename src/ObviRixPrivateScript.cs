/*
 * Private-room screen with Join and Create tabs. On Create, a player count of 2–4 and a fee list
 * are chosen. The list is built from LiveUsersModel.Private by RefreshData or from the entry-fee
 * API by LoadPrices, and CreateGameRoom emits "createTable" over the socket, then shows the room
 * details. On Join, a keypad builds a room code, and JoinGameRoom writes MultiplayerGameConfig and
 * loads the game scene. PlayersCount and SelectedIndex are shared by these paths and reset each
 * time the panel is toggled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SocketIO;
using Newtonsoft.Json;
using System;

public class ObviRixPrivateScript : MonoBehaviour
{
    public static ObviRixPrivateScript instance;
    public GameObject ObviRixPrivatePanel;
    public GameObject Join;
    public GameObject Create;
    public GameObject JoinPanel;
    public GameObject CreatePanel;
    public GameObject Two;
    public GameObject Three;
    public GameObject Four;
    public Sprite JoinSelected;
    public Sprite CreateSelected;
    public Sprite TwoSelected;
    public Sprite ThreeSelected;
    public Sprite FourSelected;
    public Sprite JoinUnSelected;
    public Sprite CreateUnSelected;
    public Sprite TwoUnSelected;
    public Sprite ThreeUnSelected;
    public Sprite FourUnSelected;
    public InputField JoinRoomCode;
    /// <summary>
    /// Taken from SocketIOComponent.Instance in Awake.
    /// </summary>
    SocketIOComponent socket;
    public GameObject betOption;
    public Transform RecordScroller;
    public GameObject GamePricePrefab;
    public Sprite SelectedBg;
    public Sprite UnSelectedBg;

    /// <summary>
    /// Null until assigned from outside. While it is null, ChangePlayersCount asks HomeScript to
    /// fetch live users instead of building the list.
    /// </summary>
    public GetLiveUsersModel.Count LiveUsersModel;

    /// <summary>
    /// Feeds both win-amount formulas and is sent as no_of_players.
    /// </summary>
    int PlayersCount = 2;
    /// <summary>
    /// Index of the highlighted fee item among RecordScroller's children. CreateGameRoom reads the
    /// entry fee from that child.
    /// </summary>
    int SelectedIndex = 0;

    private void Awake()
    {
        instance = this;

        socket = SocketIOComponent.Instance;
    }

    public void HideOrShow(bool visible)
    {
        AnimationHandler.instance.SlideAnimation(ObviRixPrivatePanel, visible, AnimationType.SlideLeftToRight, duration: 0.7f);

        // Runs on show and hide alike. ChangePlayersCount(2) also rebuilds or requests the list.
        SelectedIndex = 0;
        JoinRoomCode.text = "";
        ChangePlayersCount(2);
    }

    void Unselected()
    {
        Join.GetComponent<Image>().sprite = JoinUnSelected;
        JoinPanel.SetActive(false);
        Create.GetComponent<Image>().sprite = CreateUnSelected;
        CreatePanel.SetActive(false);
    }

    public void Select(string selection)
    {
        Unselected();
        // A string other than "JOIN" or "CREATE" leaves both tabs unselected and both panels
        // hidden.
        switch (selection)
        {
            case "JOIN":
                Join.GetComponent<Image>().sprite = JoinSelected;
                JoinPanel.SetActive(true);
                break;
            case "CREATE":
                Create.GetComponent<Image>().sprite = CreateSelected;
                CreatePanel.SetActive(true);
                break;
        }
    }

    void UnselectedNumber()
    {
        Two.GetComponent<Image>().sprite = TwoUnSelected;
        Three.GetComponent<Image>().sprite = ThreeUnSelected;
        Four.GetComponent<Image>().sprite = FourUnSelected;
    }

    public void ChangePlayersCount(int Count)
    {
        UnselectedNumber();
        // Counts other than 2, 3 or 4 leave every button unselected and PlayersCount unchanged.
        switch (Count)
        {
            case 2:
                Two.GetComponent<Image>().sprite = TwoSelected;
                PlayersCount = 2;
                break;
            case 3:
                Three.GetComponent<Image>().sprite = ThreeSelected;
                PlayersCount = 3;
                break;
            case 4:
                Four.GetComponent<Image>().sprite = FourSelected;
                PlayersCount = 4;
                break;
        }

        if (LiveUsersModel == null)
        {
            HomeScript.instance.GetLiveUsers();
        }
        else
        {
            RefreshData();
        }
    }

    public void RefreshData()
    {
        // Destroy removes the old items only at the end of the frame, so for the rest of this
        // frame old and new children sit together under RecordScroller.
        foreach (Transform t in RecordScroller)
        {
            Destroy(t.gameObject);
        }

        SelectedIndex = 0;
        int i = 0;
        foreach (var item in LiveUsersModel.Private)
        {
            GameObject newPrice = Instantiate(GamePricePrefab, RecordScroller);
            GamePriceModelScript PriceModel = newPrice.GetComponent<GamePriceModelScript>();
            // The first item starts highlighted, matching SelectedIndex 0.
            PriceModel.BgImage.sprite = i == 0 ? SelectedBg : UnSelectedBg;

            float entryFee = item.RoomFee;
            int winningBonus = Constants.appVersion.Data.WinningBonus;
            // Float math keeps fractions: fee 25, 3 players and bonus 90 give 67.5.
            float calculatedWinAmount = entryFee * PlayersCount * winningBonus / 100f;
            PriceModel.EntryFee.text = entryFee.ToString();
            PriceModel.WinAmount.text = calculatedWinAmount.ToString();

            PriceModel.index = i;
            // The lambda captures this iteration's PriceModel, so each button selects its own
            // item.
            PriceModel.PriceButton.onClick.AddListener(() => { ChangeSelection(PriceModel); });
            newPrice.SetActive(true);
            i++;
        }
    }

    public void SaveNumber(string num)
    {
        JoinRoomCode.text = JoinRoomCode.text + num;
    }

    public void AllClearNumbers()
    {
        JoinRoomCode.text = "";
    }

    public void SingleClearNumbers()
    {
        if (JoinRoomCode.text.Length > 0)
        {
            // Drops the last character and does nothing on an empty code.
            JoinRoomCode.text = JoinRoomCode.text.Substring(0, (JoinRoomCode.text.Length - 1));
        }
    }

    public void CreateGameRoom()
    {
        var GPM = RecordScroller.GetChild(SelectedIndex).GetComponent<GamePriceModelScript>();

        // The balance is compared with the fee text parsed back from the selected item.
        if (CurrentUser.Balance < float.Parse(GPM.EntryFee.text))
        {
            Toast.Show("Insufficient Balance!");
            return;
        }

        Dictionary<string, string> data = new Dictionary<string, string>();
        data["token"] = CurrentUser.Token;
        // Every value is sent as a string, so the count goes as "2", "3" or "4".
        data["no_of_players"] = PlayersCount + "";
        data["room_fee"] = GPM.EntryFee.text;
        LoadingScript.Show();
        socket.Emit("createTable", new JSONObject(data), (obj) =>
        {
            LoadingScript.Hide();
            print("createTable: " + obj[0]);

            // The status field is turned to text and parsed. Only 1 counts as created.
            if (int.Parse(obj[0].GetField("status").ToString()) == 1)
            {
                JoinGameInfoScript.instance.HideOrShow(true);
                // The room value goes through JsonToString before display.
                JoinGameInfoScript.instance.RoomCode.text = obj[0].GetField("room").ToString().JsonToString();
                JoinGameInfoScript.instance.TotalPlayers.text = data["no_of_players"] + "";
                JoinGameInfoScript.instance.BetAmount.text = GPM.EntryFee.text;
                Toast.Show("Room Created Successfully!");
            }
            else
            {
                Toast.Show(obj[0].GetField("message").ToString());
            }
        });
    }

    public void JoinGameRoom()
    {
        if (JoinRoomCode.text == "")
        {
            Toast.Show("Room Code Required!");
            return;
        }

        // Only a non-empty code is required. Joining always uses colour 1 on a non-public table
        // that the player has not yet joined.
        MultiplayerGameConfig.RoomCode = JoinRoomCode.text;
        MultiplayerGameConfig.Color = 1;
        MultiplayerGameConfig.AlreadyJoined = false;
        MultiplayerGameConfig.PublicTable = false;

        UnityEngine.SceneManagement.SceneManager.LoadScene("MultiPlayerGame");
    }

    void GetPrices()
    {
        // Requests the "PVT" fee list, which LoadPrices handles as the callback.
        FormsScript.EntryFeeForm entryFeeForm = new FormsScript.EntryFeeForm("PVT");

        WebRequestHandler.instance.Post(Constants.GetEntryFees, JsonUtility.ToJson(entryFeeForm), LoadPrices);
    }

    public void LoadPrices(string json, bool success)
    {
        LoadingScript.Hide();
        if (!success)
        {
            Toast.Show("Something went wrong.");
            return;
        }

        EntryFeeModel entryFeeRequest = EntryFeeModel.FromJson(json);

        if (entryFeeRequest.Status == 1)
        {
            // An empty fee list keeps the items already shown.
            if (entryFeeRequest.Data.FeeList.Count != 0)
            {
                foreach (Transform t in RecordScroller)
                {
                    Destroy(t.gameObject);
                }

                SelectedIndex = 0;
                int i = 0;
                // Sorted by numeric value, so fees "100", "5" and "10" become 5, 10, 100 instead
                // of text order.
                entryFeeRequest.Data.FeeList.Sort((a, b) => float.Parse(a.Fee).CompareTo(float.Parse(b.Fee)));
                foreach (var item in entryFeeRequest.Data.FeeList)
                {
                    GameObject newPrice = Instantiate(GamePricePrefab, RecordScroller);
                    GamePriceModelScript PriceModel = newPrice.GetComponent<GamePriceModelScript>();
                    PriceModel.BgImage.sprite = i == 0 ? SelectedBg : UnSelectedBg;

                    int entryFee = int.Parse(item.Fee);
                    int winningBonus = Constants.appVersion.Data.WinningBonus;
                    // Integer division truncates: fee 25, 3 players and bonus 90 give 6750 / 100 =
                    // 67, where RefreshData shows 67.5.
                    int calculatedWinAmount = entryFee * PlayersCount * winningBonus / 100;
                    PriceModel.EntryFee.text = entryFee.ToString();
                    PriceModel.WinAmount.text = calculatedWinAmount.ToString();

                    PriceModel.index = i;
                    PriceModel.PriceButton.onClick.AddListener(() => { ChangeSelection(PriceModel); });
                    newPrice.SetActive(true);
                    i++;
                }
            }
        }
    }

    /// <summary>
    /// Clears every highlight, then marks the tapped item. Its index equals its child position from
    /// the last rebuild.
    /// </summary>
    private void ChangeSelection(GamePriceModelScript GPM)
    {
        foreach (Transform t in RecordScroller)
        {
            t.GetComponent<GamePriceModelScript>().BgImage.sprite = UnSelectedBg;
        }
        SelectedIndex = GPM.index;
        GPM.BgImage.sprite = SelectedBg;
        SoundManager.Instance.PlayTapSound();
    }
}
