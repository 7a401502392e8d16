/*
 * Runs the client side of an online board race game for up to four seats over a Socket.IO
 * connection. It joins a private or public table, or rejoins a running one, fills the waiting
 * lobby, and then turns server broadcasts (turn start, dice rolls, moves, kills, life loss,
 * finishes, end of game) into board animations. When a join succeeds, SetColors and then SetMySeat
 * rotate the per-seat lists in place, so afterwards a server position indexes Game, UIPlayer and
 * joinProfiles directly. rootObject holds the latest table snapshot, and its room string filters
 * incoming events; DiceArray holds the dice the current turn has not yet spent. Moves the local
 * player picks are sent as move_made and animated only in the acknowledgement callback, while
 * other seats' moves are animated from broadcasts. Ping and IP coroutines run alongside and switch
 * an internet status that raises UnityEvents.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using SocketIO;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using OnlinePlayClasses;

/// <summary>
/// Acts as a scene singleton through Instance, which is set in OnEnable. Unity runs Awake, then
/// OnEnable, then Start, so the socket found in Awake exists before SubscribeEvent registers
/// handlers and before Start sends the first join.
/// </summary>
public class OnLineGameManager : MonoBehaviour
{

    /// <summary>
    /// Lives each seat starts with in Game[i].Life. Action_Skip spends one per call while Life is
    /// above zero and removes the seat on the next call, so a seat with 3 lives survives three
    /// skips and leaves on the fourth.
    /// </summary>
    public static int MAXLIFE = 3;
    /// <summary>
    /// While set, GiveDiceVal returns TestDiceVal instead of a random roll. Outside the editor the
    /// flag clears after one use, so each SetTestDice call yields one rigged roll there.
    /// </summary>
    public bool IsTesting;
    public int TestDiceVal;
    public TextMeshProUGUI LogInfo;

    [HideInInspector]
    public List<Transform> P1Green;
    [HideInInspector]
    public List<Transform> P2Yellow;
    [HideInInspector]
    public List<Transform> P3Blue;
    [HideInInspector]
    public List<Transform> P4Red;
    public List<Transform> P1;
    public List<Transform> P2;
    public List<Transform> P3;
    public List<Transform> P4;
    public GameObject PX;
    /// <summary>
    /// Per-seat board state: tokens (Player), path tiles (Way), dice button, life, and win and
    /// availability flags. SetMySeat rotates this list so the index equals the seat's server
    /// position, and every handler that receives a position indexes it directly.
    /// </summary>
    public List<GameElements> Game;

    [HideInInspector]
    public bool ShowPathGreen;
    [HideInInspector]
    public bool ShowPathYellow;
    [HideInInspector]
    public bool MoveOnPathGreen;

    [HideInInspector]
    public float val;
    public List<Button> Dice;
    public List<Sprite> Dicemat;
    /// <summary>
    /// True while a token walks in MovePlayer or OtherMovePlayer. SetTokens waits for it to clear
    /// before repositioning tokens, and Action_Skip returns early while it is set.
    /// </summary>
    public bool MoveInProgress;
    /// <summary>
    /// Incremented each time a token lands on tile 56; Action_Skip and WinCheck reset it to 0.
    /// </summary>
    public int SpecialMove;
    public Transform TopUI;
    public GameObject GameBoard;
    /// <summary>
    /// Per-seat UI (names, dice faces, timers, history images). SetMySeat rotates it exactly like
    /// Game, so both lists stay aligned by seat.
    /// </summary>
    public List<PlayerUI> UIPlayer;
    /// <summary>
    /// Colour sets that SetColors rotates in place, so this serialized list itself changes order. A
    /// second SetColors call rotates it again, starting from the new order.
    /// </summary>
    public List<PlayerColor> playerscolors;
    public List<PlayerImage> playerImages;
    public List<PlayerImage> playerImagesBg;
    public List<Sprite> WinnerSprite;
    /// <summary>
    /// Server position of this client, copied from rootObject.position by every join path. It is
    /// used both as a seat index and as the number of rotations SetMySeat performs.
    /// </summary>
    public int LOCALPLAYERID = 0;

    /// <summary>
    /// Colour index chosen before the scene, copied from MultiplayerGameConfig.Color in SetColors.
    /// It decides both the colour rotation and the board angle, at 90 degrees per step.
    /// </summary>
    public static int MYCOLORID = 0;

    [Header("New Moves")]
    public GameObject ValueSelectionPanel;
    public RectTransform valueSelectionContainer;
    public Transform leftHandle;
    public Transform rightHandle;
    /// <summary>
    /// Up to three value buttons; Action_MovePlayer fills one per entry in DiceArray and hides the
    /// rest.
    /// </summary>
    public List<Button> dbuttons;
    /// <summary>
    /// Dice values the current turn still has to spend. The make_diceroll and make_move handlers
    /// rebuild it from dices_rolled. RemoveDice shrinks it, and skips, timeouts and life loss clear
    /// it.
    /// </summary>
    public List<int> DiceArray;
    /// <summary>
    /// Token index the local player tapped last. Action_DButton_Move reads it when a value button
    /// is pressed, because the button listener carries only the value.
    /// </summary>
    public int UIActivatedPlayer;

    /// <summary>
    /// Found in Awake; every emit and event subscription in this class goes through it.
    /// </summary>
    public SocketIOComponent socket;
    public Text txtroomcode;
    public Text txtRoomAmount;

    [Header("Join UI")]
    public TwoPlayerJoinUi JoinUi2P;
    public FourPlayerJoinUi JoinUi4P;
    public GameObject JoinWaitScreen;
    /// <summary>
    /// Set when the lobby countdown starts and cleared by a playerJoin event. WaitingTimeOut reads
    /// it when the countdown ends to decide whether to show the no-player failure.
    /// </summary>
    public bool IsJoinwait;
    public List<JoinProfile> joinProfiles;
    public Text txtjoincode;
    public Text txtjoinamount;
    public Text txtWaitJoinTime;
    public bool ISSeated = false;
    /// <summary>
    /// World x of the left screen edge, computed in Awake. maxScreenX is taken as its mirror, so
    /// the pair bounds the value popup symmetrically around x 0.
    /// </summary>
    private float minScreenX;
    private float maxScreenX;
    /// <summary>
    /// Numeric form of the room string, parsed on join and compared with the integer room of a
    /// startGameAbort event.
    /// </summary>
    private int roomCode;

    public GameObject ProfilePanel;
    public RawImage ProfileAvatar;
    public Text ProfileName;
    public List<Texture2D> ProfileTextures;

    public GameObject OtherPlayerProfilePanel;
    public Text OtherPlayerProfileName;
    public RawImage OtherPlayerProfileImage;
    public Button StartGameBtn;
    public MultiplayerProfile PlayerProfile;
    public List<GameObject> EmojiObjects;

    public Text WinMoneyText;

    public GameObject ChatPrefab;
    public List<Text> ChatMessages;

    public Sprite[] CountDownSprites;
    public GameObject CountDownPanel;
    public Color BlurActiveColor;
    public Color BlurInActiveColor;
    /// <summary>
    /// Recent values returned by GiveDiceVal. After a non-six roll, the oldest entry is dropped
    /// once the list reaches six, and the list is used to force a 6 after a run without one.
    /// </summary>
    private List<int> DiceHistory = new List<int>();
    /// <summary>
    /// Set by JoinTable when the table's creator id equals this user's numeric id. Only the creator
    /// gets StartGameBtn, once two seats are filled.
    /// </summary>
    private bool IsRoomCreator;

    /// <summary>
    /// Turns true on the first successful join or rejoin response. PingRoutine and
    /// CheckInternetRoutine wait on it, and JoinTimeOut reports failure if it is still false after
    /// 15 seconds. OnApplicationPause clears it when the app goes to background.
    /// </summary>
    public bool IsJoinSuccess = false;

    /// <summary>
    /// Delay between dice animation frames; 20 frames take about 20 × 0.033 = 0.66 seconds.
    /// </summary>
    float yieldDelay = 0.033f;

    /// <summary>
    /// Set in OnEnable and cleared in OnDisable, so it is null while this component is disabled.
    /// </summary>
    public static OnLineGameManager Instance = null;

    public GameObject Hand;
    private Vector3 HandStartPosition;


    /// <summary>
    /// JoinedPlayers_ holds per-seat lobby animation objects indexed by server position.
    /// StartAnimation shows them for public rooms and StopAnimation hides them all.
    /// </summary>
    [Header("Animation")]
    public List<GameObject> JoinedPlayers_;

    /// <summary>
    /// Latest table snapshot from the server. Every join path replaces it and OnstartGame replaces
    /// it again. Several handlers edit its users entries (life, tokens, is_left, name, is_active)
    /// so later lookups see the change.
    /// </summary>
    [Header("Root Object")]
    public OnlinePlayClasses.RootObject rootObject;

    [Header("Join falied")]
    public GameObject JoinfaliedUI;
    public Text txtJoinfaliedInfo;

    /// <summary>
    /// Anti-cheat wrapped die value. It is set from GiveDiceVal before a roll is sent, then from
    /// the server's reply, and zeroed when a turn is skipped or LocalMoveProcess starts.
    /// </summary>
    private ObscuredInt DiceValue;
    private ObscuredBool TestingDice;
    /// <summary>
    /// Handle to the running LocalDiceAnimation, so BackgroundJoinPreviousGame can stop it before
    /// it overwrites the resynced dice face.
    /// </summary>
    private Coroutine localDiceAnimationRoutine;

    int ExpactedDice = 1;

    /// <summary>
    /// Seat indices in finishing order, filled by WinCheck; its count picks the WinnerSprite for
    /// the next finisher.
    /// </summary>
    public List<int> Winner;

    [HideInInspector]
    public List<Players> GamePlayer;


    [Header("Skip")]
    public GameObject SkipButton;

    /// <summary>
    /// coroutine is the running turn Timer: StartTimer replaces it, and StopTimer or end of game
    /// stops it. Waiting is the lobby countdown, stopped when the game starts or on a resync.
    /// </summary>
    Coroutine coroutine;
    Coroutine Waiting;
    public TurnTimer turnTimer;
    public Color TimerColor;

    /// <summary>
    /// Seat whose turn it is, set from join snapshots and from make_diceroll, make_move and
    /// startGame events. LastTurn copies it in the make_diceroll handler and on background resync.
    /// </summary>
    public int CurrentTurn;
    public int LastTurn;

    /// <summary>
    /// Per-user token tiles parsed by SetTokens, cleared and rebuilt on each call.
    /// </summary>
    [Header("TokensData")]
    public List<TokenData> tokensData;

    /// <summary>
    /// kills holds the last token_killed payload. MovePlayer and OtherMovePlayer pass it to
    /// KillToken when a walk ends on a capturable tile, so that event must arrive before the walk
    /// reaches its last tile. gameRanks holds the end_game result.
    /// </summary>
    [Header("Kill Araay")]
    public OnlinePlayClasses.KillElements kills;
    public OnlinePlayClasses.GameRanks gameRanks;

    [Header("Exit UI")]
    public GameObject ExitUI;

    [Header("Testing Dices")]
    public GameObject TestingDices;
    public List<Button> dicebuttons;

    [Header("Emoji mange")]
    public GameObject EmojiUI;
    public GameObject EmojiPrefab;
    public List<Emoji> Emojis;
    public Transform EmojiParent;

    /// <summary>
    /// Time.realtimeSinceStartup when the app lost focus, compared when focus returns.
    /// </summary>
    public float ExitTime;

    /// <summary>
    /// Set once the game has started; OnApplicationFocus ignores focus changes before that.
    /// </summary>
    public bool ISGameStarted;

    /// <summary>
    /// Mutes background music, shows the loading screen, starts the ping and internet coroutines
    /// (both idle until IsJoinSuccess turns true) and measures the screen edges.
    /// </summary>
    private void Awake()
    {
        SoundManager.SetSoundStateBG(false);

        socket = FindObjectOfType<SocketIOComponent>();
        LoadingScript.Show();

        pingRoutine = StartCoroutine(PingRoutine());
        internetRoutine = StartCoroutine(CheckInternetRoutine());

        // The world point of the bottom-left screen corner gives the left edge that keeps the
        // value popup on screen.
        var screenLeftBound = Camera.main.ScreenToWorldPoint(Vector2.zero);
        minScreenX = screenLeftBound.x;
        maxScreenX = Mathf.Abs(minScreenX);
    }

    // Start is called before the first frame update
    IEnumerator Start()
    {
        // Stores the hand's rest position first, because HandAnimation snaps back to it after each
        // nudge.
        HandStartPosition = Hand.transform.position;
        Hand.SetActive(false);
        // The response to this join is only logged; the table join follows after the delays below.
        JoinAgain();
        IsRoomCreator = false;

        WinMoneyText.text = MultiplayerGameConfig.WinAmount.ToString();

        yield return new WaitForSeconds(0.2f);

        // Resets every seat's four tokens and life before any join. This runs before SetMySeat
        // rotates Game, so seat order does not matter here. Life is assigned once per token,
        // always with the same value.
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                Game[i].Player[j].DeActiveMe();
                Game[i].Life = MAXLIFE;
            }
        }
        yield return new WaitForSeconds(2f);

        // AlreadyJoined resumes an existing table. Otherwise a public table is matched by player
        // count and fee after one more second, or a private room is joined by code.
        if (MultiplayerGameConfig.AlreadyJoined)
        {
            OnSceneReloadJoinPreviousGame();
        }
        else if (MultiplayerGameConfig.PublicTable)
        {
            yield return new WaitForSeconds(1f);
            JoinPublicTabel();
        }
        else
            JoinTable();
    }

    /// <summary>
    /// Nudges the hand 0.25 units right and back over 0.5 seconds, then restarts itself while Hand
    /// is active, so the loop ends once Hand is hidden. Callers start it only when Hand was
    /// inactive, which keeps a single loop running.
    /// </summary>
    private IEnumerator HandAnimation()
    {
        Hand.transform.DOMoveX(Hand.transform.position.x + 0.25f, 0.25f).SetEase(Ease.OutQuad).OnComplete(() =>
        {
            Hand.transform.DOMoveX(HandStartPosition.x, 0.25f).SetEase(Ease.InQuad);
        });
        yield return new WaitForSeconds(0.5f);
        // Snapping to the rest position removes drift if a tween has not quite finished.
        Hand.transform.position = HandStartPosition;
        if (Hand.activeSelf)
            StartCoroutine(HandAnimation());
    }

    /// <summary>
    /// Sends a join carrying only the session token; the reply is logged and not otherwise used.
    /// </summary>
    private void JoinAgain()
    {
        Dictionary<string, string> parameter = new Dictionary<string, string>();
        parameter["token"] = CurrentUser.Token;
        print("Joining (Again)---");
        socket.Emit("join", new JSONObject(parameter), (obj) =>
        {
            print("Joining (Again) Response: " + obj[0]);
        });
    }

    /// <summary>
    /// Shows each countdown sprite for one 0.033-second step, then hides the panel.
    /// </summary>
    private IEnumerator CountDownAnimation()
    {
        CountDownPanel.SetActive(true);
        SoundManager.Instance.PlayCountDown();
        foreach (var countDownSprite in CountDownSprites)
        {
            CountDownPanel.transform.GetChild(0).GetComponent<Image>().sprite = countDownSprite;
            yield return new WaitForSeconds(0.033f);
        }
        CountDownPanel.SetActive(false);
    }


    /// <summary>
    /// For public rooms, shows the lobby animations from seat 1 upward and then hides the local
    /// seat's one. Seat 0's object is never shown by this method.
    /// </summary>
    public void StartAnimation()
    {
        if (this.rootObject.table.room_type == "PUB")
        {
            for (int i = 1; i < this.JoinedPlayers_.Count; i++)
            {
                this.JoinedPlayers_[i].SetActive(true);
            }
            this.JoinedPlayers_[this.LOCALPLAYERID].SetActive(false);
        }
    }
    /// <summary>
    /// Hides every lobby animation object regardless of room type.
    /// </summary>
    public void StopAnimation()
    {
        for (int i = 0; i < this.JoinedPlayers_.Count; i++)
        {
            this.JoinedPlayers_[i].SetActive(false);
        }
    }


    /// <summary>
    /// Joins a private room by code and colour. On status 1 it applies the snapshot, rotates
    /// colours and seats, fills the lobby for two or for three and four players, and starts the
    /// lobby countdown. On status 0 it shows the server's message; any other status only hides the
    /// loading screen.
    /// </summary>
    public void JoinTable()
    {
        Dictionary<string, string> joinTableParameter = new Dictionary<string, string>();
        joinTableParameter["token"] = CurrentUser.Token;
        joinTableParameter["room"] = MultiplayerGameConfig.RoomCode;
        joinTableParameter["color"] = MultiplayerGameConfig.Color.ToString();

        // Starts the 15-second watchdog, which reports failure only if IsJoinSuccess is still
        // false by then.
        StartCoroutine(JoinTimeOut());

        socket.Emit("joinTable", new JSONObject(joinTableParameter), (obj) =>
        {
            print($"joinTable {obj}");

            // Status is read from the text of the JSON field, so it must be a plain number for
            // int.Parse.
            if (int.Parse(obj[0].GetField("status").ToString()) == 1)
            {
                IsJoinSuccess = true;
                // IsJoinSuccess is set before the snapshot is parsed, which releases the waiting
                // ping and internet routines.
                this.rootObject = JsonUtility.FromJson<OnlinePlayClasses.RootObject>(obj[0].ToString());

                txtroomcode.text = rootObject.table.room;
                txtRoomAmount.text = (rootObject.table.room_fee * rootObject.table.no_of_players).ToString();

                // LOCALPLAYERID must be set before SetMySeat, which rotates by it.
                this.LOCALPLAYERID = this.rootObject.position;
                MultiplayerGameConfig.NumberOfPlayers = this.rootObject.table.no_of_players;

                // Pot times the bonus percentage: a fee of 10 with 4 players and a WinningBonus of
                // 90 gives 10 × 4 × 90 / 100 = 36.
                this.WinMoneyText.text = $"{this.rootObject.table.room_fee * this.rootObject.table.no_of_players * Constants.appVersion.Data.WinningBonus / 100}";

                // Order matters. SetColors writes colour data onto UIPlayer before rotation, and
                // SetMySeat rotates and reads UIPlayer[0].DiceVal for the test dice. SetPlayerUI
                // then fills UI by server position.
                this.SetColors();
                this.SetMySeat();
                this.SetPlayerUI();

                if (this.rootObject.table.room_type == "PUB")
                {
                    this.txtjoincode.gameObject.transform.parent.gameObject.SetActive(false);
                }
                else
                {
                    this.txtjoincode.text = "Room Code: " + this.rootObject.table.room;
                }
                // Int32.Parse throws FormatException if the room string is not numeric.
                roomCode = System.Int32.Parse(this.rootObject.table.room + "");

                // Creator ids are compared as strings, so the numeric id is turned into text
                // first.
                if (this.rootObject.table.numeric_created_by == CurrentUser.NumericId + "")
                {
                    IsRoomCreator = true;
                }

                // A seat counts as filled when its user id is non-empty; two filled seats enable
                // the creator's start button.
                int seatedCount = 0;
                foreach (var _us in this.rootObject.table.users)
                {
                    if (_us.id != "")
                        seatedCount++;
                }

                if (IsRoomCreator && seatedCount >= 2)
                    StartGameBtn.gameObject.SetActive(true);

                this.txtjoinamount.text = "Entry Amount : " + this.rootObject.table.room_fee.ToString();
                this.JoinUi2P.EntryFee.text = this.rootObject.table.room_fee.ToString();
                this.JoinUi4P.EntryFee.text = this.rootObject.table.room_fee.ToString();
                LoadingScript.Hide();

                // A lobby slot is treated as empty while its label reads "???". The first other
                // seated user fills the single opponent slot of the two-player lobby.
                if (MultiplayerGameConfig.NumberOfPlayers == 2)
                {
                    this.JoinUi2P.UI.SetActive(true);
                    this.JoinUi2P.CurrentPlayerName.text = CurrentUser.Name;
                    this.JoinUi2P.RoomCode.text = "Room Code: " + this.rootObject.table.room;
                    foreach (OnlinePlayClasses.User user in this.rootObject.table.users)
                    {
                        // The "???" test stops a second user from overwriting the slot; the break
                        // ends the search once it is filled.
                        if (user.position != this.LOCALPLAYERID && user.id != "" && this.JoinUi2P.OtherPlayerName.text == "???")
                        {
                            this.JoinUi2P.OtherPlayerName.text = user.name;
                            if (string.IsNullOrEmpty(user.profile_pic)) break;
                            StartCoroutine(LoadProfilePic(user.profile_pic, this.JoinUi2P.OtherPlayerImage, user.avatar));
                            break;
                        }
                    }
                }
                else
                {
                    // In a three-player room the fourth lobby slot is hidden and the third coin
                    // start position is dropped. Each call that reaches here removes one more
                    // entry from the array.
                    if (MultiplayerGameConfig.NumberOfPlayers == 3)
                    {
                        this.JoinUi4P.FourthPlayerScrollView.transform.parent.gameObject.SetActive(false);
                        List<GameObject> _tmplist = JoinUi4P.CoinStartPositions.ToList();
                        _tmplist.RemoveAt(2);
                        JoinUi4P.CoinStartPositions = _tmplist.ToArray();
                    }
                    this.JoinUi4P.RoomCode.text = "Room Code: " + this.rootObject.table.room;
                    this.JoinUi4P.UI.SetActive(true);
                    this.JoinUi4P.CurrentPlayerName.text = CurrentUser.Name;
                    // Other seated users fill the second, third and fourth slots in the order they
                    // appear in users, skipping slots that already show a name.
                    foreach (OnlinePlayClasses.User user in this.rootObject.table.users)
                    {

                        if (user.position != this.LOCALPLAYERID && user.id != "")
                        {
                            if (this.JoinUi4P.SecondPlayerName.text == "???")
                            {
                                this.JoinUi4P.SecondPlayerName.text = user.name;
                                if (!string.IsNullOrEmpty(user.profile_pic))
                                    StartCoroutine(LoadProfilePic(user.profile_pic, this.JoinUi4P.SecondPlayerImage, user.avatar));
                            }
                            else if (this.JoinUi4P.ThirdPlayerName.text == "???")
                            {
                                this.JoinUi4P.ThirdPlayerName.text = user.name;
                                if (!string.IsNullOrEmpty(user.profile_pic))
                                    StartCoroutine(LoadProfilePic(user.profile_pic, this.JoinUi4P.ThirdPlayerImage, user.avatar));
                            }
                            else if (this.JoinUi4P.FourthPlayerName.text == "???")
                            {
                                this.JoinUi4P.FourthPlayerName.text = user.name;
                                if (!string.IsNullOrEmpty(user.profile_pic))
                                    StartCoroutine(LoadProfilePic(user.profile_pic, this.JoinUi4P.FourthPlayerImage, user.avatar));
                            }

                        }
                    }
                }
                // Lobby animations are shown only after SetPlayerUI has hidden them all, so the
                // public-room set wins.
                StartAnimation();

                this.JoinUi2P.TimerText.text = "";
                this.JoinUi4P.TimerText.text = "";

                // A zero timerStart falls back to a 60-second lobby countdown.
                if (this.rootObject.timerStart == 0)
                {
                    this.rootObject.timerStart = 60;
                }
                Waiting = StartCoroutine(WaitingTimeOut(this.rootObject.timerStart));

                ISSeated = true;
            }
            else if (System.Int32.Parse(obj[0].GetField("status").ToString()) == 0)
            {
                // Status 0 means the server refused the join, and its message goes to the failure
                // panel.
                LoadingScript.Hide();
                this.JoinfaliedUI.SetActive(true);
                this.txtJoinfaliedInfo.text = obj[0].GetField("message").ToString().JsonToString();
                print(obj[0].GetField("message").ToString().JsonToString());
            }
            else
            {
                LoadingScript.Hide();
            }
        });
    }

    /// <summary>
    /// Asks the server to seat this user at a public table with the configured player count and
    /// fee. The success path mirrors JoinTable, but has no creator check and no win-amount update,
    /// and the loading screen is hidden before the reply arrives.
    /// </summary>
    public void JoinPublicTabel()
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters["token"] = CurrentUser.Token;
        parameters["no_of_players"] = MultiplayerGameConfig.NumberOfPlayers.ToString();
        parameters["room_fee"] = MultiplayerGameConfig.GameFee.ToString();
        Debug.Log($"joinPublicTabel Emitted: {new JSONObject(parameters)}");

        StartCoroutine(JoinTimeOut());
        LoadingScript.Hide();

        // The reply carries the same snapshot shape as joinTable, so the same fields are read from
        // it.
        socket.Emit("joinPublicTabel", new JSONObject(parameters), (obj) =>
        {
            print($"joinPublicTabel {obj[0]}");
            Debug.Log(obj[0]);

            if (int.Parse(obj[0].GetField("status").ToString()) == 1)
            {
                IsJoinSuccess = true;
                this.rootObject = JsonUtility.FromJson<OnlinePlayClasses.RootObject>(obj[0].ToString());
                txtroomcode.text = rootObject.table.room;
                this.roomCode = System.Int32.Parse(this.rootObject.table.room + "");
                txtRoomAmount.text = (rootObject.table.room_fee * rootObject.table.no_of_players).ToString();

                this.LOCALPLAYERID = this.rootObject.position;
                MultiplayerGameConfig.NumberOfPlayers = this.rootObject.table.no_of_players;

                this.SetColors();
                this.SetMySeat();
                this.SetPlayerUI();

                if (this.rootObject.table.room_type == "PUB")
                {
                    this.txtjoincode.gameObject.transform.parent.gameObject.SetActive(false);
                }
                else
                {
                    this.txtjoincode.text = "Room Code: " + this.rootObject.table.room;
                }

                this.txtjoinamount.text = "Entry Amount: " + this.rootObject.table.room_fee.ToString();
                this.JoinUi2P.EntryFee.text = this.rootObject.table.room_fee.ToString();
                this.JoinUi4P.EntryFee.text = this.rootObject.table.room_fee.ToString();
                LoadingScript.Hide();

                if (MultiplayerGameConfig.NumberOfPlayers == 2)
                {
                    this.JoinUi2P.UI.SetActive(true);
                    this.JoinUi2P.CurrentPlayerName.text = CurrentUser.Name;
                    this.JoinUi2P.RoomCode.text = "Room Code: " + this.rootObject.table.room;
                    foreach (OnlinePlayClasses.User user in this.rootObject.table.users)
                    {
                        if (user.position != this.LOCALPLAYERID && user.id != "" && this.JoinUi2P.OtherPlayerName.text == "???")
                        {
                            this.JoinUi2P.OtherPlayerName.text = user.name;
                            if (string.IsNullOrEmpty(user.profile_pic)) break;
                            StartCoroutine(LoadProfilePic(user.profile_pic, this.JoinUi2P.OtherPlayerImage, user.avatar));
                            break;
                        }
                    }
                }

                else
                {
                    if (MultiplayerGameConfig.NumberOfPlayers == 3)
                    {
                        this.JoinUi4P.FourthPlayerScrollView.transform.parent.gameObject.SetActive(false);
                        List<GameObject> _tmplist = JoinUi4P.CoinStartPositions.ToList();
                        _tmplist.RemoveAt(2);
                        JoinUi4P.CoinStartPositions = _tmplist.ToArray();
                    }

                    this.JoinUi4P.UI.SetActive(true);
                    this.JoinUi4P.CurrentPlayerName.text = CurrentUser.Name;
                    this.JoinUi4P.RoomCode.text = "Room Code: " + this.rootObject.table.room;
                    foreach (OnlinePlayClasses.User user in this.rootObject.table.users)
                    {

                        if (user.position != this.LOCALPLAYERID && user.id != "")
                        {
                            if (this.JoinUi4P.SecondPlayerName.text == "???")
                            {
                                this.JoinUi4P.SecondPlayerName.text = user.name;
                                if (!string.IsNullOrEmpty(user.profile_pic))
                                    StartCoroutine(LoadProfilePic(user.profile_pic, this.JoinUi4P.SecondPlayerImage, user.avatar));
                            }
                            else if (this.JoinUi4P.ThirdPlayerName.text == "???")
                            {
                                this.JoinUi4P.ThirdPlayerName.text = user.name;
                                if (!string.IsNullOrEmpty(user.profile_pic))
                                    StartCoroutine(LoadProfilePic(user.profile_pic, this.JoinUi4P.ThirdPlayerImage, user.avatar));
                            }
                            else if (this.JoinUi4P.FourthPlayerName.text == "???")
                            {
                                this.JoinUi4P.FourthPlayerName.text = user.name;
                                if (!string.IsNullOrEmpty(user.profile_pic))
                                    StartCoroutine(LoadProfilePic(user.profile_pic, this.JoinUi4P.FourthPlayerImage, user.avatar));
                            }
                        }
                    }
                }
                StartAnimation();

                print("Cal");
                if (this.rootObject.timerStart == 0)
                {
                    this.rootObject.timerStart = 60;
                }
                Waiting = StartCoroutine(WaitingTimeOut(this.rootObject.timerStart));
                ISSeated = true;
            }
            else if (int.Parse(obj[0].GetField("status").ToString()) == 0)
            {
                LoadingScript.Hide();
                this.JoinfaliedUI.SetActive(true);
                this.txtJoinfaliedInfo.text = obj[0].GetField("message").ToString().JsonToString();
                print(obj[0].GetField("message").ToString().JsonToString());
            }
            else
            {
                LoadingScript.Hide();
            }
        });
    }

    /// <summary>
    /// Sends join_previous with an empty payload and rebuilds state from the snapshot in the reply.
    /// If the game has not started, the lobby is rebuilt as in JoinTable; otherwise the turn timer
    /// resumes from turn_start_at.
    /// </summary>
    [ContextMenu("JoinPreviousGame")]
    public void JoinPreviousGame()
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        Debug.Log("join_previous");
        socket.Emit("join_previous", new JSONObject(parameters), (obj) =>
        {
            print(obj[0]);
            if (int.Parse(obj[0].GetField("status").ToString()) == 1)
            {
                this.rootObject = JsonUtility.FromJson<OnlinePlayClasses.RootObject>(obj[0].ToString());
                IsJoinSuccess = true;
                Debug.Log(this.rootObject.ToString());
                this.txtroomcode.text = this.rootObject.table.room;
                this.txtRoomAmount.text = (this.rootObject.table.room_fee * this.rootObject.table.no_of_players).ToString();

                this.LOCALPLAYERID = this.rootObject.position;
                // CurrentTurn comes from the snapshot here, because no turn event will repeat for
                // a turn already under way.
                this.CurrentTurn = this.rootObject.table.current_turn;

                MultiplayerGameConfig.NumberOfPlayers = this.rootObject.table.no_of_players;
                this.SetColors();
                this.SetMySeat();
                this.SetPlayerUI();

                // InBetWeen places tokens from the snapshot's tile numbers and hides seats that
                // are inactive or have left.
                this.InBetWeen();

                if (this.rootObject.table.room_type == "PUB")
                {
                    this.txtjoincode.gameObject.transform.parent.gameObject.SetActive(false);
                }
                else
                {
                    this.txtjoincode.text = "Room Code: " + this.rootObject.table.room;
                }

                this.txtjoinamount.text = "Entry Amount: " + this.rootObject.table.room_fee.ToString();
                this.JoinUi2P.EntryFee.text = this.rootObject.table.room_fee.ToString();
                this.JoinUi4P.EntryFee.text = this.rootObject.table.room_fee.ToString();
                ISSeated = true;
                // game_started chooses between rebuilding the lobby and resuming play.
                if (!this.rootObject.game_started)
                {
                    Waiting = StartCoroutine(WaitingTimeOut(this.rootObject.timerStart));
                    if (MultiplayerGameConfig.NumberOfPlayers == 2)
                    {
                        this.JoinUi2P.UI.SetActive(true);
                        this.JoinUi2P.CurrentPlayerName.text = CurrentUser.Name;
                        this.JoinUi2P.RoomCode.text = "Room Code: " + this.rootObject.table.room;
                        foreach (OnlinePlayClasses.User user in rootObject.table.users)
                        {
                            if (user.position != this.LOCALPLAYERID && user.id != "" && this.JoinUi2P.OtherPlayerName.text == "???")
                            {
                                this.JoinUi2P.OtherPlayerName.text = user.name;
                                if (string.IsNullOrEmpty(user.profile_pic)) break;
                                StartCoroutine(LoadProfilePic(user.profile_pic, this.JoinUi2P.OtherPlayerImage, user.avatar));
                                break;
                            }
                        }
                    }
                    else
                    {
                        if (MultiplayerGameConfig.NumberOfPlayers == 3)
                        {
                            this.JoinUi4P.FourthPlayerScrollView.transform.parent.gameObject.SetActive(false);
                            List<GameObject> _tmplist = JoinUi4P.CoinStartPositions.ToList();
                            _tmplist.RemoveAt(2);
                            JoinUi4P.CoinStartPositions = _tmplist.ToArray();
                        }

                        this.JoinUi4P.UI.SetActive(true);
                        this.JoinUi4P.RoomCode.text = "Room Code: " + this.rootObject.table.room;
                        this.JoinUi4P.CurrentPlayerName.text = CurrentUser.Name;
                        foreach (OnlinePlayClasses.User user in this.rootObject.table.users)
                        {

                            if (user.position != this.LOCALPLAYERID && user.id != "")
                            {
                                if (this.JoinUi4P.SecondPlayerName.text == "???")
                                {
                                    this.JoinUi4P.SecondPlayerName.text = user.name;
                                    if (!string.IsNullOrEmpty(user.profile_pic))
                                        StartCoroutine(LoadProfilePic(user.profile_pic, this.JoinUi4P.SecondPlayerImage, user.avatar));
                                }
                                else if (this.JoinUi4P.ThirdPlayerName.text == "???")
                                {
                                    this.JoinUi4P.ThirdPlayerName.text = user.name;
                                    if (!string.IsNullOrEmpty(user.profile_pic))
                                        StartCoroutine(LoadProfilePic(user.profile_pic, this.JoinUi4P.ThirdPlayerImage, user.avatar));
                                }
                                else if (this.JoinUi4P.FourthPlayerName.text == "???")
                                {
                                    this.JoinUi4P.FourthPlayerName.text = user.name;
                                    if (!string.IsNullOrEmpty(user.profile_pic))
                                        StartCoroutine(LoadProfilePic(user.profile_pic, this.JoinUi4P.FourthPlayerImage, user.avatar));
                                }
                            }
                        }
                    }
                    StartAnimation();
                    LoadingScript.Hide();
                }
                else
                {
                    this.ISGameStarted = true;
                    int CurrentTurn = this.CurrentTurn;
                    int LocalPosition = this.LOCALPLAYERID;

                    // turn_start_at is passed as the timer's duration in seconds.
                    this.StartTimer(this.CurrentTurn, this.rootObject.turn_start_at);
                    if (CurrentTurn == LocalPosition)
                    {
                        // On the local player's turn the loading screen stays up for turn_start_at
                        // + 5 seconds; for example, 10 gives 15 seconds.
                        CallBackDelay.Instace.LateCall(this.rootObject.turn_start_at + 5,
                            () =>
                            {
                                LoadingScript.Hide();
                            });
                    }
                    else
                    {
                        LoadingScript.Hide();
                    }
                }
            }
            else if (int.Parse(obj[0].GetField("status").ToString()) == 0)
            {
                LoadingScript.Hide();
                this.JoinfaliedUI.SetActive(true);
                this.txtJoinfaliedInfo.text = obj[0].GetField("message").ToString().JsonToString();
                print(obj[0].GetField("message").ToString().JsonToString());
            }
            else
            {
                LoadingScript.Hide();
            }
        });

    }

    /// <summary>
    /// Shows the timer of one seat and hides the other three; the loop assumes four UIPlayer
    /// entries.
    /// </summary>
    public void DeactivateOtherPlayerTimerText(int playerIndex)
    {
        for (int i = 0; i < 4; i++)
        {
            if (i == playerIndex)
                UIPlayer[i].ShowTimer();
            else
                UIPlayer[i].HideTimer();
        }
    }

    /// <summary>
    /// Resets the active seat's dice to its default face, lets only the local dice take clicks, and
    /// shows only the active seat's timer.
    /// </summary>
    public void ShowTurn(int playerIndex)
    {
        DeactivateOtherPlayerDice(playerIndex);
        DeactivateOtherPlayerTimerText(playerIndex);
    }

    /// <summary>
    /// Resynchronises after returning from background or reconnecting. It tears down the lobby UI,
    /// the countdown and any local dice animation, then applies a fresh join_previous snapshot.
    /// SetColors and SetMySeat are not called here: both rotate lists in place, so repeating them
    /// would shift seats and colours a second time.
    /// </summary>
    public void BackgroundJoinPreviousGame()
    {
        // The value popup is closed first so no old button can send a move for the stale dice.
        DisableDiceSelectionButton();
        this.JoinUi2P.UI.SetActive(false);
        this.JoinUi4P.UI.SetActive(false);
        StopAnimation();

        // Stopping the old lobby countdown prevents two countdowns from writing the same labels.
        if (Waiting != null)
        {
            StopCoroutine(Waiting);
            Waiting = null;
        }

        if (localDiceAnimationRoutine != null)
        {
            StopCoroutine(localDiceAnimationRoutine);
            localDiceAnimationRoutine = null;
        }

        Dictionary<string, string> parameters = new Dictionary<string, string>();
        Debug.Log("join_previous");
        // The reply is handled like JoinPreviousGame, plus dice restoration for a started game.
        socket.Emit("join_previous", new JSONObject(parameters), (obj) =>
        {
            print(obj[0]);
            if (int.Parse(obj[0].GetField("status").ToString()) == 1)
            {
                this.rootObject = JsonUtility.FromJson<OnlinePlayClasses.RootObject>(obj[0].ToString());
                IsJoinSuccess = true;
                Debug.Log(this.rootObject.ToString());
                this.txtroomcode.text = this.rootObject.table.room;
                this.txtRoomAmount.text = (this.rootObject.table.room_fee * this.rootObject.table.no_of_players).ToString();

                this.LOCALPLAYERID = this.rootObject.position;
                this.CurrentTurn = this.rootObject.table.current_turn;
                // LastTurn is aligned with the snapshot so turn tracking starts from the resumed
                // turn.
                this.LastTurn = this.CurrentTurn;
                MultiplayerGameConfig.NumberOfPlayers = this.rootObject.table.no_of_players;

                // Tokens are placed by server position, which is valid because the seat rotation
                // from the first join is still in place.
                this.InBetWeen();

                if (this.rootObject.table.room_type == "PUB")
                {
                    this.txtjoincode.gameObject.transform.parent.gameObject.SetActive(false);
                }
                else
                {
                    this.txtjoincode.text = "Room Code: " + this.rootObject.table.room;
                }

                this.txtjoinamount.text = "Entry Amount: " + this.rootObject.table.room_fee.ToString();
                this.JoinUi2P.EntryFee.text = this.rootObject.table.room_fee.ToString();
                this.JoinUi4P.EntryFee.text = this.rootObject.table.room_fee.ToString();
                ISSeated = true;
                // game_started chooses between the lobby and resuming play.
                if (!this.rootObject.game_started)
                {
                    Waiting = StartCoroutine(WaitingTimeOut(this.rootObject.timerStart));
                    if (MultiplayerGameConfig.NumberOfPlayers == 2)
                    {
                        this.JoinUi2P.UI.SetActive(true);
                        this.JoinUi2P.CurrentPlayerName.text = CurrentUser.Name;
                        this.JoinUi2P.RoomCode.text = "Room Code: " + this.rootObject.table.room;
                        foreach (OnlinePlayClasses.User user in rootObject.table.users)
                        {
                            if (user.position != this.LOCALPLAYERID && user.id != "" && this.JoinUi2P.OtherPlayerName.text == "???")
                            {
                                this.JoinUi2P.OtherPlayerName.text = user.name;
                                if (string.IsNullOrEmpty(user.profile_pic)) break;
                                StartCoroutine(LoadProfilePic(user.profile_pic, this.JoinUi2P.OtherPlayerImage, user.avatar));
                                break;
                            }
                        }
                    }
                    else
                    {
                        // The first join already removed the position; a resync removes none.
                        if (MultiplayerGameConfig.NumberOfPlayers == 3 && JoinUi4P.CoinStartPositions.Length == 4)
                        {
                            this.JoinUi4P.FourthPlayerScrollView.transform.parent.gameObject.SetActive(false);
                            List<GameObject> _tmplist = JoinUi4P.CoinStartPositions.ToList();
                            _tmplist.RemoveAt(2);
                            JoinUi4P.CoinStartPositions = _tmplist.ToArray();
                        }
                        this.JoinUi4P.UI.SetActive(true);
                        this.JoinUi4P.CurrentPlayerName.text = CurrentUser.Name;
                        this.JoinUi4P.RoomCode.text = "Room Code: " + this.rootObject.table.room;
                        foreach (OnlinePlayClasses.User user in this.rootObject.table.users)
                        {

                            if (user.position != this.LOCALPLAYERID && user.id != "")
                            {
                                if (this.JoinUi4P.SecondPlayerName.text == "???")
                                {
                                    this.JoinUi4P.SecondPlayerName.text = user.name;
                                    if (!string.IsNullOrEmpty(user.profile_pic))
                                        StartCoroutine(LoadProfilePic(user.profile_pic, this.JoinUi4P.SecondPlayerImage, user.avatar));
                                }
                                else if (this.JoinUi4P.ThirdPlayerName.text == "???")
                                {
                                    this.JoinUi4P.ThirdPlayerName.text = user.name;
                                    if (!string.IsNullOrEmpty(user.profile_pic))
                                        StartCoroutine(LoadProfilePic(user.profile_pic, this.JoinUi4P.ThirdPlayerImage, user.avatar));
                                }
                                else if (this.JoinUi4P.FourthPlayerName.text == "???")
                                {
                                    this.JoinUi4P.FourthPlayerName.text = user.name;
                                    if (!string.IsNullOrEmpty(user.profile_pic))
                                        StartCoroutine(LoadProfilePic(user.profile_pic, this.JoinUi4P.FourthPlayerImage, user.avatar));
                                }
                            }
                        }
                    }
                    StartAnimation();
                    LoadingScript.Hide();
                }
                else
                {
                    // From here the board resumes a running game.
                    this.ISGameStarted = true;
                    // Parsed a second time with SimpleJSON, so fields can be read by index and by
                    // the current_turn_type key.
                    var jsonNode = SimpleJSON.JSON.Parse(obj[0].ToString());

                    // DiceArray is reset to a single value, the first field of the response
                    // object.
                    DiceArray.Clear();
                    DiceArray.Add(Int32.Parse(jsonNode[0].ToString()));
                    DiceValue = DiceArray.Count > 0 ? DiceArray[DiceArray.Count - 1] : 0;

                    if (jsonNode["current_turn_type"] == "roll")
                    {
                        // With only one value present, both cases leave the list empty: [6] loses
                        // its last element and [3] is cleared.
                        if (DiceArray.Contains(6) || DiceArray.Count > 1)
                            DiceArray.RemoveAt(DiceArray.Count - 1);
                        else
                            DiceArray.Clear();

                        if (DiceArray.Count > 1)
                            ShowDice(CurrentTurn, DiceArray[DiceArray.Count - 2], false);
                        else if (DiceArray.Count == 1)
                            ShowDice(CurrentTurn, DiceArray[DiceArray.Count - 1], false);
                    }
                    else
                    {
                        // In a move phase the pending die is shown on the current seat's dice.
                        // ShowDice indexes DiceVal[value - 1], so the value has to be 1 to 6.
                        ShowDice(CurrentTurn, DiceArray[DiceArray.Count - 1], false);
                    }

                    ///Disabling others player current dice
                    DisableAllPlayerDiceHistory();
                    // Only the current seat keeps clickable tokens; other active seats are
                    // deactivated.
                    DeactivateOtherPlayerToken(CurrentTurn);
                    ShowCurrentPlayerDiceHistory(CurrentTurn);
                    StartTimer(CurrentTurn, this.rootObject.turn_start_at);
                    ShowTurn(CurrentTurn);

                    // In the local move phase the move logic runs again so the player can pick a
                    // token. On another seat's turn, the local dice returns to its default face.
                    if (CurrentTurn == LOCALPLAYERID)
                    {
                        if (jsonNode["current_turn_type"] == "move")
                        {
                            DeactivateCurrentPlayerDice(LOCALPLAYERID);
                            StartCoroutine(LocalMoveProcess());
                        }
                    }
                    else
                    {
                        ShowDice(LOCALPLAYERID, 0, true);
                    }

                    // The loading screen stays 2 more seconds so the board can settle behind it.
                    StartCoroutine(DoActionAfterSomeTime(() =>
                    {
                        LoadingScript.Hide();
                    }, 2f));
                }
            }
            else if (int.Parse(obj[0].GetField("status").ToString()) == 0)
            {
                // A failed resync returns to the main scene. Other status values leave the loading
                // screen shown.
                LoadingScript.Hide();
                SceneManager.LoadScene(sceneName: "MainScene");
            }
        });
    }

    /// <summary>
    /// Picks the face DiceVal[diceValue - 1], so 1 shows the first sprite and 6 the sixth. With
    /// showDefaultSprite the value is ignored, so 0 is allowed.
    /// </summary>
    public void ShowDice(int index, int diceValue, bool showDefaultSprite = false)
    {
        if (showDefaultSprite)
            Game[index].Dice.image.sprite = UIPlayer[index].DefaultDiceSprite;
        else
            Game[index].Dice.image.sprite = UIPlayer[index].DiceVal[diceValue - 1];
    }

    /// <summary>
    /// Rejoin path Start uses when MultiplayerGameConfig.AlreadyJoined is set. It applies the
    /// snapshot like JoinPreviousGame, including the colour and seat rotation. In a started game it
    /// restores the dice history and the local move phase, and a status other than 0 or 1 returns
    /// to the main scene.
    /// </summary>
    public void OnSceneReloadJoinPreviousGame()
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        Debug.Log("join_previous");
        socket.Emit("join_previous", new JSONObject(parameters), (obj) =>
        {
            print(obj[0]);
            if (int.Parse(obj[0].GetField("status").ToString()) == 1)
            {
                this.rootObject = JsonUtility.FromJson<OnlinePlayClasses.RootObject>(obj[0].ToString());
                IsJoinSuccess = true;
                Debug.Log(this.rootObject.ToString());
                this.txtroomcode.text = this.rootObject.table.room;
                this.txtRoomAmount.text = (this.rootObject.table.room_fee * this.rootObject.table.no_of_players).ToString();

                this.LOCALPLAYERID = this.rootObject.position;
                this.CurrentTurn = this.rootObject.table.current_turn;

                // Counts users with a non-empty id, as JoinTable does, for the creator's start
                // button.
                int seatedCount = 0;
                foreach (var _us in this.rootObject.table.users)
                {
                    if (_us.id != "")
                        seatedCount++;
                }

                if (IsRoomCreator && seatedCount >= 2)
                    StartGameBtn.gameObject.SetActive(true);

                MultiplayerGameConfig.NumberOfPlayers = this.rootObject.table.no_of_players;
                this.SetColors();
                this.SetMySeat();
                this.SetPlayerUI();
                this.InBetWeen();

                if (this.rootObject.table.room_type == "PUB")
                {
                    this.txtjoincode.gameObject.transform.parent.gameObject.SetActive(false);
                }
                else
                {
                    this.txtjoincode.text = "Room Code: " + this.rootObject.table.room;
                }

                this.txtjoinamount.text = "Entry Amount: " + this.rootObject.table.room_fee.ToString();
                this.JoinUi2P.EntryFee.text = this.rootObject.table.room_fee.ToString();
                this.JoinUi4P.EntryFee.text = this.rootObject.table.room_fee.ToString();
                ISSeated = true;
                if (!this.rootObject.game_started)
                {
                    Waiting = StartCoroutine(WaitingTimeOut(this.rootObject.timerStart));
                    if (MultiplayerGameConfig.NumberOfPlayers == 2)
                    {
                        this.JoinUi2P.UI.SetActive(true);
                        this.JoinUi2P.CurrentPlayerName.text = CurrentUser.Name;
                        this.JoinUi2P.RoomCode.text = "Room Code: " + this.rootObject.table.room;
                        foreach (OnlinePlayClasses.User user in rootObject.table.users)
                        {
                            if (user.position != this.LOCALPLAYERID && user.id != "" && this.JoinUi2P.OtherPlayerName.text == "???")
                            {
                                this.JoinUi2P.OtherPlayerName.text = user.name;
                                if (string.IsNullOrEmpty(user.profile_pic)) break;
                                StartCoroutine(LoadProfilePic(user.profile_pic, this.JoinUi2P.OtherPlayerImage, user.avatar));
                                break;
                            }
                        }
                    }
                    else
                    {
                        if (MultiplayerGameConfig.NumberOfPlayers == 3)
                        {
                            this.JoinUi4P.FourthPlayerScrollView.transform.parent.gameObject.SetActive(false);
                            List<GameObject> _tmpList = JoinUi4P.CoinStartPositions.ToList();
                            _tmpList.RemoveAt(2);
                            JoinUi4P.CoinStartPositions = _tmpList.ToArray();
                        }
                        this.JoinUi4P.UI.SetActive(true);
                        this.JoinUi4P.RoomCode.text = "Room Code: " + this.rootObject.table.room;
                        this.JoinUi4P.CurrentPlayerName.text = CurrentUser.Name;
                        foreach (OnlinePlayClasses.User user in rootObject.table.users)
                        {

                            if (user.position != this.LOCALPLAYERID && user.id != "")
                            {
                                if (this.JoinUi4P.SecondPlayerName.text == "???")
                                {
                                    this.JoinUi4P.SecondPlayerName.text = user.name;
                                    if (!string.IsNullOrEmpty(user.profile_pic))
                                        StartCoroutine(LoadProfilePic(user.profile_pic, this.JoinUi4P.SecondPlayerImage, user.avatar));
                                }
                                else if (this.JoinUi4P.ThirdPlayerName.text == "???")
                                {
                                    this.JoinUi4P.ThirdPlayerName.text = user.name;
                                    if (!string.IsNullOrEmpty(user.profile_pic))
                                        StartCoroutine(LoadProfilePic(user.profile_pic, this.JoinUi4P.ThirdPlayerImage, user.avatar));
                                }
                                else if (this.JoinUi4P.FourthPlayerName.text == "???")
                                {
                                    this.JoinUi4P.FourthPlayerName.text = user.name;
                                    if (!string.IsNullOrEmpty(user.profile_pic))
                                        StartCoroutine(LoadProfilePic(user.profile_pic, this.JoinUi4P.FourthPlayerImage, user.avatar));
                                }
                            }
                        }
                    }
                    StartAnimation();
                    LoadingScript.Hide();
                }
                else
                {
                    this.ISGameStarted = true;
                    // Parsed again with SimpleJSON for index and key access.
                    var jsonNode = SimpleJSON.JSON.Parse(obj[0].ToString());

                    DiceArray.Clear();
                    DiceArray.Add(Int32.Parse(jsonNode[0].ToString()));
                    DiceValue = DiceArray.Count > 0 ? DiceArray[DiceArray.Count - 1] : 0;
                    ///Disabling others player current dice
                    DeactivateOtherPlayerDice(CurrentTurn);

                    // Same roll-phase trimming as in BackgroundJoinPreviousGame: the single value
                    // added above is removed in either case.
                    if (jsonNode["current_turn_type"] == "roll")
                    {
                        if (DiceArray.Contains(6) || DiceArray.Count > 1)
                            DiceArray.RemoveAt(DiceArray.Count - 1);
                        else
                            DiceArray.Clear();
                    }

                    // History is cleared for every seat, then redrawn for the current one from the
                    // trimmed DiceArray.
                    DisableAllPlayerDiceHistory();
                    DeactivateOtherPlayerToken(CurrentTurn);
                    ShowCurrentPlayerDiceHistory(CurrentTurn);
                    StartTimer(CurrentTurn, this.rootObject.turn_start_at);
                    ShowTurn(CurrentTurn);

                    // Only a resumed local move phase needs the move logic; a roll phase waits for
                    // the player to tap the dice.
                    if (CurrentTurn == LOCALPLAYERID && jsonNode["current_turn_type"] == "move")
                    {
                        DeactivateCurrentPlayerDice(LOCALPLAYERID);
                        StartCoroutine(LocalMoveProcess());
                    }

                    LoadingScript.Hide();
                }
            }
            else if (int.Parse(obj[0].GetField("status").ToString()) == 0)
            {
                LoadingScript.Hide();
                this.JoinfaliedUI.SetActive(true);
                this.txtJoinfaliedInfo.text = obj[0].GetField("message").ToString().JsonToString();
                print(obj[0].GetField("message").ToString().JsonToString());
            }
            else
            {
                // Any status other than 0 or 1 sends the player back to the main scene.
                LoadingScript.Hide();
                SceneManager.LoadScene(sceneName: "MainScene");
            }
        });
    }

    /// <summary>
    /// The current seat's dice returns to its default face, and raycastTarget is set so only the
    /// local seat's dice can be clicked. DiceThrow uses that flag as its guard.
    /// </summary>
    public void DeactivateOtherPlayerDice(int currentPlayer)
    {
        for (int i = 0; i < 4; i++)
        {
            if (i == currentPlayer)
            {
                Game[i].Dice.image.sprite = UIPlayer[i].DefaultDiceSprite;
            }
            Game[i].Dice.image.raycastTarget = i == LOCALPLAYERID;
        }
    }

    public void DeactivateCurrentPlayerDice(int position)
    {
    }

    public void ReplaceDiceArray(SimpleJSON.JSONNode rolledDice)
    {
    }

    /// <summary>
    /// Deactivates the tokens of every seat except the local one that is active and has not left.
    /// It reads rootObject.table.users, so the snapshot needs four entries.
    /// </summary>
    public void DeactivateOtherPlayerToken()
    {
        for (int i = 0; i < 4; i++)
        {
            if (this.rootObject.table.users[i].is_active && !rootObject.table.users[i].is_left && i != this.LOCALPLAYERID)
            {
                for (int j = 0; j < this.rootObject.table.users[i].tokens.Count; j++)
                {
                    Game[i].Player[j].DeActiveMe();
                }
            }
        }
    }

    /// <summary>
    /// Same loop for every active seat that has not left, local one included; it runs over each
    /// user's token count in the snapshot.
    /// </summary>
    public void DeactivateAllPlayerToken()
    {
        for (int i = 0; i < 4; i++)
        {
            if (this.rootObject.table.users[i].is_active && !rootObject.table.users[i].is_left)
            {
                for (int j = 0; j < this.rootObject.table.users[i].tokens.Count; j++)
                {
                    Game[i].Player[j].DeActiveMe();
                }
            }
        }
    }

    /// <summary>
    /// Like the parameterless form, but leaves the given seat's tokens alone instead of the local
    /// seat's.
    /// </summary>
    public void DeactivateOtherPlayerToken(int currentPlayer)
    {
        for (int i = 0; i < 4; i++)
        {
            if (this.rootObject.table.users[i].is_active && !rootObject.table.users[i].is_left && i != currentPlayer)
            {
                for (int j = 0; j < this.rootObject.table.users[i].tokens.Count; j++)
                {
                    Game[i].Player[j].DeActiveMe();
                }
            }
        }
    }

    /// <summary>
    /// Deactivates each local token listed in the snapshot.
    /// </summary>
    public void DeactivateCurrentPlayerToken()
    {
        for (int j = 0; j < this.rootObject.table.users[this.LOCALPLAYERID].tokens.Count; j++)
        {
            Game[this.LOCALPLAYERID].Player[j].DeActiveMe();
        }
    }

    /// <summary>
    /// Lobby countdown. After each second it writes the remaining time as MM:SS, so 75 shows
    /// "01:15" first and "00:01" last. If the count ends while IsJoinwait is still set, it shows
    /// loading for 2 seconds and then the failure panel, unless a join cleared the flag during
    /// those 2 seconds.
    /// </summary>
    private IEnumerator WaitingTimeOut(int seconds = 59)
    {
        IsJoinwait = true;
        print(" WaitingTimeOut");
        for (int i = seconds; i > 0; i--)
        {
            yield return new WaitForSeconds(1f);
            // Example: i = 75 gives 75 % 60 = 15 seconds and 75 / 60 = 1 minute.
            int seconds_ = i % 60;
            int minutes_ = i / 60;
            this.JoinUi2P.TimerText.text = minutes_.ToString("00") + ":" + seconds_.ToString("00");
            this.JoinUi4P.TimerText.text = minutes_.ToString("00") + ":" + seconds_.ToString("00");
        }
        if (IsJoinwait)
        {
            LoadingScript.Show();
            yield return new WaitForSeconds(2f);
            LoadingScript.Hide();
            // The flag is read again after the pause so a join in the meantime cancels the failure
            // message.
            if (!IsJoinwait) yield break;
            this.JoinfaliedUI.SetActive(true);
            this.txtJoinfaliedInfo.text = "Game Can't Start Because No Player Joined!";
        }
        else
        {
            yield break;
        }
    }

    /// <summary>
    /// Shows the failure panel if no join response has set IsJoinSuccess within 15 seconds.
    /// </summary>
    private IEnumerator JoinTimeOut()
    {
        yield return new WaitForSeconds(15f);
        if (!IsJoinSuccess)
        {
            LoadingScript.Hide();
            this.JoinfaliedUI.SetActive(true);
            this.txtJoinfaliedInfo.text = "Table join time out please try again";
        }
    }

    /// <summary>
    /// Hides the three history images of every seat except the given one.
    /// </summary>
    public void DisableOtherPlayerDiceHistory(int user_id)
    {
        for (int i = 0; i < 4; i++)
        {
            if (i != user_id)
            {
                UIPlayer[i].imgDiceHistory[0].enabled = false;
                UIPlayer[i].imgDiceHistory[1].enabled = false;
                UIPlayer[i].imgDiceHistory[2].enabled = false;
            }
        }
    }

    /// <summary>
    /// Hides all three history images of every seat.
    /// </summary>
    public void DisableAllPlayerDiceHistory()
    {
        for (int i = 0; i < 4; i++)
        {
            UIPlayer[i].imgDiceHistory[0].enabled = false;
            UIPlayer[i].imgDiceHistory[1].enabled = false;
            UIPlayer[i].imgDiceHistory[2].enabled = false;
        }
    }

    /// <summary>
    /// Shows one history image per pending die for the given seat; for example, DiceArray [6, 2]
    /// shows faces 6 and 2 in the first two images. Each seat has three images, so more than three
    /// pending dice would index past them.
    /// </summary>
    public void ShowCurrentPlayerDiceHistory(int user_id)
    {
        for (int i = 0; i < DiceArray.Count; i++)
        {
            UIPlayer[user_id].imgDiceHistory[i].sprite = UIPlayer[user_id].DiceVal[DiceArray[i] - 1];
            UIPlayer[user_id].imgDiceHistory[i].enabled = true;
        }
    }

    /// <summary>
    /// Escape opens the exit panel only outside the lobby. M and N call the same background and
    /// foreground handlers as a real pause and resume.
    /// </summary>
    void Update()
    {
        GameObject tmp = EventSystem.current.currentSelectedGameObject;

        if (tmp != null)
        {
            var n = tmp.name;
        }

        if (Input.GetKeyUp(KeyCode.Escape))
        {
            print("Back Pressed ==================>");
            if (!this.JoinUi2P.UI.activeSelf && !this.JoinUi4P.UI.activeSelf)
            {
                Action_Open_Exit();
            }
        }

        // Simulates going to background: notifies the server and stops the ping routines.
        if (Input.GetKeyUp(KeyCode.M))
        {
            GoInBackground();
            print("GoInBackground");
        }
        // Simulates resuming: restarts the routines and resyncs through
        // BackgroundJoinPreviousGame.
        if (Input.GetKeyUp(KeyCode.N))
        {
            ComeInForground();
            print("ComeInForground");
        }
    }


    /// <summary>
    /// Recentres the popup container, then shifts it right by how far its left handle passes the
    /// left screen edge, or left by how far the right handle passes the right edge. Example: an
    /// edge at −2.8 and a left handle at −3.1 move the container 0.3 to the right.
    /// </summary>
    [ContextMenu("AdjustValueContainerPopup")]
    public void AdjustValueContainerPopup()
    {
        valueSelectionContainer.anchoredPosition = Vector2.zero;
        // Handles are measured after the recentring, so their positions reflect the container's
        // default placement.
        if (leftHandle.position.x < minScreenX)
        {
            var diff = minScreenX - leftHandle.position.x;
            valueSelectionContainer.position = new Vector3(valueSelectionContainer.position.x + diff, valueSelectionContainer.position.y, valueSelectionContainer.position.z);
        }
        if (rightHandle.position.x > maxScreenX)
        {
            var diff = maxScreenX - rightHandle.position.x;
            valueSelectionContainer.position = new Vector3(valueSelectionContainer.position.x + diff, valueSelectionContainer.position.y, valueSelectionContainer.position.z);
        }
    }

    /// <summary>
    /// Fills seat names, ids and pictures by server position, so it must run after SetMySeat.
    /// Pictures are loaded only for users with a non-empty name, and the local user's picture also
    /// goes to the lobby's own-player image.
    /// </summary>
    public void SetPlayerUI()
    {
        for (int i = 0; i < rootObject.table.users.Count; i++)
        {
            UIPlayer[i].txtPlayerName.text = rootObject.table.users[i].name;
            UIPlayer[i].userId.text = rootObject.table.users[i].numeric_id;
            joinProfiles[i].txtname.text = rootObject.table.users[i].name;
            if (rootObject.table.users[i].name != "")
            {
                StartCoroutine(LoadProfilePic(rootObject.table.users[i].profile_pic, UIPlayer[i].ProfilePic, rootObject.table.users[i].avatar));
                StartCoroutine(LoadProfilePic(rootObject.table.users[i].profile_pic, joinProfiles[i].profilepic, rootObject.table.users[i].avatar));
            }
            // The local user is found by numeric id, compared as text.
            if (rootObject.table.users[i].numeric_id == $"{CurrentUser.NumericId}")
            {
                if (MultiplayerGameConfig.NumberOfPlayers == 2)
                    StartCoroutine(LoadProfilePic(rootObject.table.users[i].profile_pic, JoinUi2P.CurrentPlayerImage, rootObject.table.users[i].avatar));
                else
                    StartCoroutine(LoadProfilePic(rootObject.table.users[i].profile_pic, JoinUi4P.CurrentPlayerImage, rootObject.table.users[i].avatar));
            }
            //  join UI**//  
            JoinedPlayers_[i].gameObject.SetActive(false);
            Debug.Log("JoinPLayers[Pos] : " + JoinedPlayers_[i].name);
        }
    }

    /// <summary>
    /// Dice button handler. The listener from SetMySeat passes the seat index plus one, which is
    /// turned back to 0-based here. Only the local turn can roll, and raycastTarget is cleared
    /// before rolling so a second tap is ignored until DeactivateOtherPlayerDice enables the dice
    /// again.
    /// </summary>
    public void DiceThrow(int index)
    {
        if (CurrentTurn != LOCALPLAYERID)
        {
            Toast.Show("Wait for your turn.");
            return;
        }
        Hand.SetActive(false);
        index -= 1;
        if (Game[index].Dice.image.raycastTarget)
        {
            Game[index].Dice.image.raycastTarget = false;
            StartCoroutine(OnLineDice(index));
        }
    }

    /// <summary>
    /// Opens the profile card for the UI object named "P" plus the index. It shows the cached
    /// picture and name at once and fills the stats when the profile reply arrives.
    /// </summary>
    public void ProfileButtonClick(int index)
    {
        PlayerUI _selectedPlayerUi = UIPlayer.Find(x => x.name == $"P{index}");
        PlayerProfile.SetProfile((Texture2D)_selectedPlayerUi.ProfilePic.texture);
        PlayerProfile.SetName(_selectedPlayerUi.txtPlayerName.text, _selectedPlayerUi.userId.text);
        PlayerProfile.Show(index == 0);

        Dictionary<string, string> parameters = new Dictionary<string, string>();
        Debug.Log("====> UsedId: " + _selectedPlayerUi.userId.text);
        parameters["user_id"] = _selectedPlayerUi.userId.text;
        parameters["token"] = CurrentUser.Token;

        // Requested by the numeric id shown in the seat's label.
        socket.Emit("profile", new JSONObject(parameters), (obj) =>
        {
            print($"profile {obj.ToString()}");

            JSONObject _data = obj[0].GetField("data");

            float main_wallet = float.Parse(_data.GetField("main_wallet").ToString());
            float win_wallet = float.Parse(_data.GetField("win_wallet").ToString());
            float win_Rate = float.Parse(_data.GetField("winning_percentage").ToString());
            float total_outstanding = float.Parse(_data.GetField("total_win_amount").ToString());
            int _2playerwin = int.Parse(_data.GetField("player_wise_total").GetField("2").ToString());
            int _4playerwin = int.Parse(_data.GetField("player_wise_total").GetField("4").ToString());
            int _PVTGame = int.Parse(_data.GetField("room_wise_total").GetField("PVT").ToString());
            string userName = _data.GetField("name").ToString().JsonToString();
            string userNumerId = _data.GetField("numeric_id").ToString();

            PlayerProfile.SetName(userName, userNumerId);
            // The balance shown is the main wallet plus the winnings wallet; for example, 120.5 +
            // 30 gives 150.5.
            PlayerProfile.SetBalance($"{main_wallet + win_wallet}");
            PlayerProfile.SetTotalEarning(total_outstanding);
            PlayerProfile.SetWinRate(win_Rate);
            PlayerProfile.SetTwoPlayerWin(_2playerwin);
            PlayerProfile.SetFourPlayerWin(_4playerwin);
            PlayerProfile.SetPrivateTableWin(_PVTGame);
        });
    }

    /// <summary>
    /// Arms a rigged roll for the next GiveDiceVal call.
    /// </summary>
    public void SetTestDice(int dice)
    {
        TestDiceVal = dice;
        IsTesting = true;
    }

    /// <summary>
    /// Proposes a roll for the current seat. OnLineDice sends it as dice_value, and the face shown
    /// afterwards is the one the server returns. It avoids stacking the seat's own tokens and
    /// forces a 6 after a long run without one, within the limits below.
    /// </summary>
    public ObscuredInt GiveDiceVal()
    {
        if (IsTesting)
        {
            // Outside the editor the rigged value is used once, then normal rolls resume.
            if (!Application.isEditor) IsTesting = false;
            return TestDiceVal;
        }

        // Random.Range with int bounds excludes the upper bound, giving 1 to 6.
        int index = UnityEngine.Random.Range(1, 7);
        // Tile indices of the current seat's tokens that are on the board and not finished.
        List<int> ActiveIndex = new List<int>();
        foreach (Player p in Game[CurrentTurn].Player)
        {
            if (p.IsActive && !p.IsFinished)
            {
                ActiveIndex.Add(p.Index);
            }
        }
        ActiveIndex.Sort();

        // Rerolls while the value would land an active, unfinished token on a tile already held by
        // another of the same player's tokens, unless every value 1 to 6 would. The scan then
        // restarts from the first token.
        bool HasFreeValue = Enumerable.Range(1, 6).Any(v => !ActiveIndex.Any(a => ActiveIndex.Contains(a + v)));
        // Example: tokens on 5 and 9 with a roll of 4 reach 9, so the value is rerolled. A new 2
        // is checked again from token 5 (5 + 2 = 7, 9 + 2 = 11) and kept. HasFreeValue skips the
        // loop when no value passes.
        for (int i = 0; HasFreeValue && i < ActiveIndex.Count;)
        {
            if (ActiveIndex.Contains(ActiveIndex[i] + index))
            {
                while (ActiveIndex.Contains(ActiveIndex[i] + index))
                {
                    index = UnityEngine.Random.Range(1, 7);
                }

                i = 0;
            }
            else
            {
                i++;
            }
        }

        // Every returned value is recorded. A 6 is recorded without trimming, so the list can grow
        // past six entries.
        DiceHistory.Add(index);
        if (DiceHistory.Count >= 6)
        {
            // Example: history [6, 2, 3, 1, 4] and a roll of 5 gives [6, 2, 3, 1, 4, 5]. Dropping
            // the oldest leaves [2, 3, 1, 4, 5], which has no six, so the 5 is replaced by 6 and 6
            // is returned.
            if (index != 6)
            {
                DiceHistory.RemoveAt(0);
                bool HasToAvoid = false;
                if (!DiceHistory.Contains(6))
                {
                    HasToAvoid = true;

                    // The forced 6 is skipped when two tokens stand exactly six tiles apart,
                    // because a 6 would land one on the other.
                    foreach (int i in ActiveIndex)
                    {
                        if (ActiveIndex.Contains(i + 6))
                        {
                            HasToAvoid = false;
                            break;
                        }
                    }

                    if (HasToAvoid)
                    {
                        // The recorded roll is swapped for the forced 6 so the history matches the
                        // value returned.
                        DiceHistory.RemoveAt(DiceHistory.Count - 1);
                        DiceHistory.Add(6);
                        return 6;
                    }
                }
            }
        }
        return index;
    }

    /// <summary>
    /// Returns true for the listed tile numbers and for 51 and above. Any other tile is safe when
    /// it is empty or its first token belongs to another seat; for example, tile 10 whose first
    /// token is the current seat's own gives false. The tile is looked up on Game[CurrentTurn].Way,
    /// so id must lie inside that path.
    /// </summary>
    public bool ISSafe(int id)
    {
        switch (id)
        {
            case 8:
            case 13:
            case 21:
            case 26:
            case 34:
            case 39:
            case 47:
                return true;
            default:
                if (id >= 51)
                    return true;
                break;
        }

        // Only the first listed token decides ownership, so mixed tiles count by whoever arrived
        // first.
        if (Game[CurrentTurn].Way[id].Players.Count == 0 || Game[CurrentTurn].Way[id].Players[0].PlayerID != CurrentTurn)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same fixed list as ISSafe plus tile 0, with no check of who stands on the tile.
    /// </summary>
    public bool ISAtCheckPoint(int id)
    {
        switch (id)
        {
            case 0:
            case 8:
            case 13:
            case 21:
            case 26:
            case 34:
            case 39:
            case 47:
                return true;
            default:
                if (id >= 51)
                    return true;
                break;
        }

        return false;
    }

    /// <summary>
    /// Sends the proposed roll with an empty pending_dices field. The coroutine ends after one
    /// frame; the dice animation starts in the acknowledgement callback using the server's value.
    /// </summary>
    private IEnumerator OnLineDice(int index)
    {
        DiceValue = GiveDiceVal();
        Debug.Log("OnLineDice Dice Value : " + DiceValue);

        Dictionary<string, string> diceRolledParameter = new Dictionary<string, string>();
        diceRolledParameter["room"] = this.rootObject.table.room;
        diceRolledParameter["dice_value"] = this.DiceValue.ToString();
        diceRolledParameter["pending_dices"] = "";
        MiniJSON.Json.Serialize(DiceArray);
        Debug.Log("pending_dices count " + DiceArray.Count);

        socket.Emit("dice_rolled", new JSONObject(diceRolledParameter), (obj) =>
        {
            print("dice_rolled callback " + obj[0]);

            // The server's dice field is what gets shown and stored, not the proposed value.
            int _tempDice = Int32.Parse(obj[0].GetField("dice").ToString());
            Debug.Log("Dice from Server: " + _tempDice);
            var jsonNode = SimpleJSON.JSON.Parse(obj[0].ToString());
            // DiceArray is reset to the first field of the reply object.
            DiceArray.Clear();
            DiceArray.Add(Int32.Parse(jsonNode[0].ToString()));
            DiceValue = _tempDice;
            // The scale is reset before punching so repeated rolls do not compound the punch.
            Game[index].Dice.transform.localScale = Vector3.one;


            Game[index].Dice.transform.DOPunchScale(Vector3.one, 0.5f, 1, 1f);
            SoundManager.Instance.PlayDiceSound();
            // Stored so a resync can stop the animation before it overwrites the dice face.
            localDiceAnimationRoutine = StartCoroutine(LocalDiceAnimation(index, _tempDice));
            TestingDice = false;
        });

        yield return null;
    }

    /// <summary>
    /// Shows 20 random faces, one every yieldDelay, then the final face through ShowDice.
    /// </summary>
    private IEnumerator LocalDiceAnimation(int index, int diceValue)
    {
        for (int i = 0; i < 20; i++)
        {
            yield return new WaitForSeconds(yieldDelay);
            Game[index].Dice.image.sprite = UIPlayer[index].DiceAni[UnityEngine.Random.Range(0, 6)];
        }
        ShowDice(index, diceValue);
    }

    /// <summary>
    /// Marks any seat whose final tile (56) holds all four tokens as a winner and decides whether
    /// the game ends. For four players it ends on three winners, on one winner with two seats gone,
    /// or when three seats are gone, in which case every seat still marked available is appended.
    /// Any other player count uses seats 0 and 2 and ends on one winner or a departure. The end
    /// checks run inside the seat loop, so they can return before later seats are examined.
    /// </summary>
    public bool WinCheck()
    {
        for (int i = 0; i < 4; i++)
        {
            if (Game[i].Way[56].Players.Count == 4 && !Game[i].ISWin)
            {
                Debug.Log("Winner " + i);
                Game[i].ISWin = true;

                // WinnerSprite is indexed by how many seats finished earlier, so the first winner
                // gets entry 0.
                UIPlayer[i].LeftImage.sprite = WinnerSprite[Winner.Count];
                UIPlayer[i].LeftImage.transform.localScale = Vector3.one;
                UIPlayer[i].LeftImage.gameObject.SetActive(true);

                Winner.Add(i);
                SpecialMove = 0;
                // A 6 that finished the last token is discarded.
                if (DiceValue == 6) DiceValue = 0;
            }

            if (MultiplayerGameConfig.NumberOfPlayers == 4)
            {
                if (Winner.Count == 3)
                {
                    WinLossScreen.Instance.ShowLocalWinnerLosser(Winner, LOCALPLAYERID, UIPlayer, 2);
                    return true;
                }
                else
                {
                    // One winner plus two departed seats leaves one player, so the game ends.
                    if (Winner.Count == 1 && LeftCount() == 2)
                    {
                        WinLossScreen.Instance.ShowLocalWinnerLosser(Winner, LOCALPLAYERID, UIPlayer, 2);
                        return true;
                    }
                    if (LeftCount() == 3)
                    {
                        for (int j = 0; j < 4; j++)
                        {
                            if (Game[j].ISAvailable)
                            {
                                Winner.Add(j);
                            }
                        }
                        WinLossScreen.Instance.ShowLocalWinnerLosser(Winner, LOCALPLAYERID, UIPlayer, 2);
                        return true;
                    }
                }
            }
            else
            {
                if (Winner.Count == 1)
                {
                    WinLossScreen.Instance.ShowLocalWinnerLosser(Winner, LOCALPLAYERID, UIPlayer, 2);
                    return true;
                }
                else
                {
                    // With LeftCount at 1, whichever of seats 0 and 2 is still available is
                    // appended after the existing winners.
                    if (LeftCount() == 1)
                    {
                        if (Game[0].ISAvailable)
                        {
                            Winner.Add(0);
                        }
                        if (Game[2].ISAvailable)
                        {
                            Winner.Add(2);
                        }
                        WinLossScreen.Instance.ShowLocalWinnerLosser(Winner, LOCALPLAYERID, UIPlayer, 2);
                        return true;
                    }
                }
            }
        }
        return false;
    }


    /// <summary>
    /// For four players, counts seats that are unavailable and have not won. Otherwise it returns 1
    /// when seat 0 or seat 2 is unavailable, so the result is at most 1.
    /// </summary>
    public int LeftCount()
    {
        int Left = 0;
        if (MultiplayerGameConfig.NumberOfPlayers == 4)
        {
            for (int i = 0; i < 4; i++)
            {
                if (!Game[i].ISAvailable && !Game[i].ISWin)
                {
                    Left++;
                }
            }
        }
        else
        {
            if (!Game[0].ISAvailable || !Game[2].ISAvailable)
            {
                Left++;
            }
        }
        return Left;
    }

    /// <summary>
    /// Token tap handler. With several pending dice it opens a value popup over the token, or uses
    /// a 6 at once for a token at home. With one die it sends the move immediately; on
    /// acknowledgement it hides that history image, closes the popup, removes the die, hides the
    /// skip button, animates the move and hides the local history.
    /// </summary>
    public void Action_MovePlayer(int index)
    {
        UIActivatedPlayer = index;
        Debug.Log("Current Turn" + LOCALPLAYERID + " Player " + index);

        if (DiceArray.Count > 1)
        {
            // A token still at home can only use a 6. GetSixOrOne gives 6 only when a 6 is pending
            // and a 1 is not, and -1 otherwise.
            if (!Game[LOCALPLAYERID].Player[index].IsActive && GetSixOrOne() != -1)
            {
                Action_DButton_Move(GetSixOrOne());
                return;
            }

            Vector3 pos = Game[LOCALPLAYERID].Player[index].transform.position;
            ValueSelectionPanel.transform.position = pos;
            int i;
            for (i = 0; i < DiceArray.Count; i++)
            {
                dbuttons[i].gameObject.SetActive(true);

                // A button is enabled only if the token can walk that value; it stays visible
                // either way.
                if (Game[LOCALPLAYERID].Player[index].IsWalk(DiceArray[i]))
                {
                    dbuttons[i].interactable = true;
                }
                else
                {
                    dbuttons[i].interactable = false;
                }

                dbuttons[i].onClick.RemoveAllListeners();
                // A fresh local per iteration keeps each listener bound to its own value rather
                // than the loop variable.
                ObscuredInt Values = DiceArray[i];
                dbuttons[i].GetComponentInChildren<Text>().text = Values + "";
                dbuttons[i].onClick.AddListener(() => Action_DButton_Move(Values));
            }
            // Hides the unused buttons, up to the three the popup holds.
            for (; i < 3; i++)
            {
                dbuttons[i].gameObject.SetActive(false);
            }


            // Adjusting one frame later lets the handles take their new positions after the panel
            // has moved and become active.
            StartCoroutine(WaitForOnFrame(() =>
            {
                AdjustValueContainerPopup();
            }));

            ValueSelectionPanel.SetActive(true);
        }
        else if (DiceArray.Count == 1)
        {
            ObscuredInt Dvalues = DiceArray[0];
            this.DeactivateTokensOfPlayer(LOCALPLAYERID);

            // Tokens are deactivated before sending, so no second tap can send another move while
            // the acknowledgement is pending.
            DoAutoMoveAfterCallback(this.rootObject.table.room, LOCALPLAYERID.ToString(),
              index.ToString(), Dvalues.ToString(), MiniJSON.Json.Serialize(DiceArray),
              () => this.CloseReminingDice(Dvalues, LOCALPLAYERID),
              () => this.DisableDiceSelectionButton(),
              () => this.RemoveDice(Dvalues),
              () => SkipButton.gameObject.SetActive(false),
              () => this.StartCoroutine(MovePlayerAuto(index, Dvalues, LOCALPLAYERID)),
              () => this.DisableDiceHistory());
        }

    }

    /// <summary>
    /// Runs the action one frame later.
    /// </summary>
    public IEnumerator WaitForOnFrame(System.Action action)
    {
        yield return null;
        action();
    }

    /// <summary>
    /// Hides all three history images of the local seat.
    /// </summary>
    public void DisableDiceHistory()
    {
        for (int i = 0; i < 3; i++)
        {
            UIPlayer[LOCALPLAYERID].imgDiceHistory[i].enabled = false;
        }
    }

    /// <summary>
    /// Hides the first enabled history image whose sprite name parses to the value. Only one is
    /// hidden, so with two 6s pending one 6 stays visible. Sprite names must be plain numbers, or
    /// Int32.Parse throws.
    /// </summary>
    void CloseReminingDice(int values, int playerid)
    {
        for (int i = 0; i < 3; i++)
        {
            if (UIPlayer[playerid].imgDiceHistory[i].enabled && Int32.Parse(UIPlayer[playerid].imgDiceHistory[i].sprite.name) == values)
            {
                UIPlayer[playerid].imgDiceHistory[i].enabled = false;
                return;
            }
        }
    }

    /// <summary>
    /// Same search for the local seat, returning whether an image was hidden. Callers use the
    /// result as a gate so each pending die is spent once.
    /// </summary>
    bool CloseForMe(int values)
    {
        for (int i = 0; i < 3; i++)
        {
            if (UIPlayer[this.LOCALPLAYERID].imgDiceHistory[i].enabled && Int32.Parse(UIPlayer[this.LOCALPLAYERID].imgDiceHistory[i].sprite.name) == values)
            {
                UIPlayer[this.LOCALPLAYERID].imgDiceHistory[i].enabled = false;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Hides as many value buttons as there are pending dice, then the popup.
    /// </summary>
    public void DisableDiceSelectionButton()
    {
        for (int i = 0; i < DiceArray.Count; i++)
        {
            dbuttons[i].gameObject.SetActive(false);
        }
        ValueSelectionPanel.SetActive(false);
    }

    /// <summary>
    /// Value button handler. It ignores values that are no longer pending or have no visible
    /// history image, then sends the move for UIActivatedPlayer. On acknowledgement it animates,
    /// removes the die and, after 1.5 seconds, re-enables tokens that can still use the remaining
    /// dice.
    /// </summary>
    public void Action_DButton_Move(ObscuredInt values)
    {
        if (!DiceArray.Contains(values))
            return;
        if (!CloseForMe(values))
            return;

        this.DeactivateTokensOfPlayer(LOCALPLAYERID);
        this.DisableDiceSelectionButton();

        DoAutoMoveAfterCallback(this.rootObject.table.room, LOCALPLAYERID.ToString(),
        UIActivatedPlayer.ToString(), values.ToString(), MiniJSON.Json.Serialize(DiceArray),
        () => StartCoroutine(MovePlayerAuto(UIActivatedPlayer, values, LOCALPLAYERID)),
        () => RemoveDice(values),
        () => StartCoroutine(DoActionAfterSomeTime(() => SkipCheck(), 1.5f)));
    }

    /// <summary>
    /// Runs the action after the given number of seconds.
    /// </summary>
    public IEnumerator DoActionAfterSomeTime(System.Action action, float time)
    {
        yield return new WaitForSeconds(time);
        action();
    }

    /// <summary>
    /// Test round trip to the server's knock_knock event; only a status of 1 is logged.
    /// </summary>
    [ContextMenu("knock_knock")]
    public void knock_knock()
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters["test"] = "Hello";
        socket.Emit("knock_knock", new JSONObject(parameters), (obj) =>
        {
            if (Int32.Parse(obj[0].GetField("status").ToString()) == 1)
            {
                Debug.Log(obj[0].GetField("test").ToString());
            }
        });
    }

    /// <summary>
    /// Local skip of the current seat's turn, ignored while a token walks.
    /// </summary>
    public void Action_Skip()
    {
        SoundManager.Instance.PlayTapSound();

        if (MoveInProgress) return;

        for (int j = 0; j < 4; j++)
        {
            Game[CurrentTurn].Player[j].DeActiveMe();
        }

        // While lives remain, one is spent and the turn's dice and values are cleared.
        if (Game[CurrentTurn].Life > 0)
        {
            Game[CurrentTurn].Life--;
            UIPlayer[CurrentTurn].SetLife(Game[CurrentTurn].Life);

            DiceArray.Clear();
            print("Action_Skip Clear 0");

            SpecialMove = 0;
            DiceValue = 0;
            // Stops every coroutine on this object, the turn timer and ping routines included; the
            // ping routines start again below.
            StopAllCoroutines();

        }
        else
        {
            // With no lives left the seat is taken out. Its tokens are hidden and detached from
            // their tiles so stacked tiles regrid without them, and the left marker is shown.
            Game[CurrentTurn].ISAvailable = false;
            for (int j = 0; j < 4; j++)
            {
                Game[CurrentTurn].Player[j].gameObject.SetActive(false);
                int p = Game[CurrentTurn].Player[j].Index;
                // Index is negative for tokens at home, which are not listed on any tile.
                if (p >= 0)
                {
                    Game[CurrentTurn].Way[p].Players.Remove(Game[CurrentTurn].Player[j]);
                    Game[CurrentTurn].Player[j].transform.SetParent(TopUI);
                    SetChild.Instance.SetGridChild(Game[CurrentTurn].Way[p]);
                }
            }
            UIPlayer[CurrentTurn].LeftImage.gameObject.SetActive(true);
            DiceArray.Clear();
            print("Action_Skip Clear 1");

            SpecialMove = 0;
            DiceValue = 0;
            StopAllCoroutines();
        }
        // Restarted here because StopAllCoroutines above stopped them as well.
        pingRoutine = StartCoroutine(PingRoutine());
        internetRoutine = StartCoroutine(CheckInternetRoutine());
    }

    /// <summary>
    /// Animates a move the local player chose, or the server-driven auto move. Values above 6 are
    /// ignored. A home token that can walk the value enters tile 0; a token on the board has its
    /// Index advanced first and then walks through MovePlayer. The coroutine ends one second after
    /// the move.
    /// </summary>
    IEnumerator MovePlayerAuto(int index, ObscuredInt dvalue, int playerpos)
    {
        if (dvalue > 6)
        {
            yield break;
        }
        print("Call Here");
        if (Game[playerpos].Player[index].IsWalk(dvalue) && !Game[playerpos].Player[index].IsActive)
        {
            // The token is listed on tile 0 before the tween, so the tile's grid includes it when
            // regridded.
            Game[playerpos].Way[0].Players.Add(Game[playerpos].Player[index]);

            Vector3 EndRegion = Game[playerpos].Way[0].transform.position;
            Game[playerpos].Player[index].transform.DOMove(EndRegion, 0.13f);
            yield return new WaitForSeconds(0.13f);
            Game[playerpos].Player[index].transform.SetParent(Game[playerpos].Way[0].transform);

            SetChild.Instance.SetGridChild(Game[playerpos].Way[0]);

            Game[playerpos].Player[index].IsActive = true;
            Game[playerpos].Player[index].Index = 0;

            yield return new WaitForSeconds(0.1f);

            print("auto move finished");
        }
        else if (Game[playerpos].Player[index].IsActive)
        {
            int id = Game[playerpos].Player[index].Index;
            // Index is advanced before the walk so MovePlayer's tile 56 check sees the
            // destination.
            Game[playerpos].Player[index].Index = Game[playerpos].Player[index].Index + dvalue;
            yield return StartCoroutine(MovePlayer(Game[playerpos].Player[index], playerpos, id, dvalue, playerpos));
        }
        yield return new WaitForSeconds(1f);
    }

    /// <summary>
    /// Walks a token from Startid to Startid + Value, one tile every 0.2 seconds, the start tile
    /// included, so a move of 4 takes 5 steps, about 1 second. The token is lifted onto TopUI to
    /// travel and leaves a fading trail on each tile. It checks for a kill on the last tile only,
    /// then is listed on and parented to the end tile.
    /// </summary>
    IEnumerator MovePlayer(Player obj, int Pos, int Startid, int Value, int playerpos)
    {
        if (Value > 6)
        {
            yield break;
        }

        var Ways = Game[Pos].Way;
        MoveInProgress = true;
        int Endid = Startid + Value;
        // Removing the token from its start tile first lets that tile regrid without it.
        Game[playerpos].Way[Startid].Players.Remove(obj);

        obj.GetComponent<RectTransform>().sizeDelta = SetChild.Instance.OnePlayer[0].sizeDelta;
        // Parented to TopUI so the local-position tweens below are measured in the same space as
        // the tiles.
        obj.transform.SetParent(TopUI);
        SetChild.Instance.SetGridChild(Game[playerpos].Way[Startid]);
        obj.transform.localScale = Vector3.one;
        var rect = obj.GetComponent<RectTransform>();
        obj.SetStartSize();
        obj.transform.GetChild(0).localPosition = SetChild.Instance.OnePlayer[0].GetChild(0).localPosition;
        obj.transform.GetChild(1).localPosition = SetChild.Instance.OnePlayer[0].GetChild(1).localPosition;

        for (int i = Startid; i <= Endid; i++)
        {
            Vector3 EndRegion = Ways[i].transform.localPosition;
            obj.transform.DOLocalMove(EndRegion, 0.16f);

            if (i != Endid)
                SoundManager.Instance.PlayPlayerMove();

            yield return new WaitForSeconds(0.2f);




            // A capture uses the kills payload from the last token_killed event.
            if (IsCanKill(playerpos, Ways[i]))
            {
                if (i == Endid)
                {
                    print("IsCanKiLllllllllllllllllllllll ");
                    StartCoroutine(KillToken(kills));
                }
            }
            // Each visited tile flashes with the seat's path sprite and fades back over one
            // second.
            Ways[i].GetComponent<Image>().color = BlurActiveColor;
            Ways[i].GetComponent<Image>().sprite = UIPlayer[playerpos].WaySprite;
            Ways[i].GetComponent<Image>().enabled = true;
            Ways[i].GetComponent<Image>().DOColor(BlurInActiveColor, 1f);
            if (i != Endid)
                obj.transform.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.2f, 10, 1f);
        }
        yield return null;

        // Added to the end tile's list before regridding so the grid lays out the new occupant.
        Game[playerpos].Way[Endid].Players.Add(obj);
        obj.transform.SetParent(((Game[playerpos].Way[Endid]).transform));
        SetChild.Instance.SetGridChild(Game[playerpos].Way[Endid]);

        // Reaching tile 56 marks the token finished and counts one more special move.
        if (obj.Index == 56)
        {
            UIPlayer[Pos].HomeParticle.Play();
            obj.IsFinished = true;
            SpecialMove += 1;
            SoundManager.Instance.PlayHome();
            yield return new WaitForSeconds(1f);
        }

        // Cleared only after a finishing token's one-second pause, so SetTokens keeps waiting
        // until then.
        MoveInProgress = false;
    }

    /// <summary>
    /// Counts other seats' tokens on the tile. The highest seat id with exactly one token is taken
    /// as captured, and the list index of its first entry is returned, or -1. Example: one token of
    /// seat 1 and two of seat 3 give seat 1.
    /// </summary>
    public int RemoveIndex(GridElement Path, int expact_player)
    {
        int[] mem = new int[4];
        for (int i = 0; i < Path.Players.Count; i++)
        {
            if (Path.Players[i].PlayerID != expact_player)
            {
                mem[Path.Players[i].PlayerID] += 1;
            }
        }
        int capturedPlayerId = -1;

        for (int i = 0; i < mem.Length; i++)
        {
            if (mem[i] == 1)
            {
                capturedPlayerId = i;
            }
        }

        for (int i = 0; i < Path.Players.Count; i++)
        {
            if (Path.Players[i].PlayerID == capturedPlayerId)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Re-enables local tokens that can walk any pending die; a token matching two dice is added
    /// twice. If none can move, the pending dice, the popup and the local history images are
    /// cleared.
    /// </summary>
    public void SkipCheck()
    {
        List<int> CanMoveCounter = new List<int>();

        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < DiceArray.Count; j++)
            {
                if (Game[LOCALPLAYERID].Player[i].IsWalk(DiceArray[j]))
                {
                    CanMoveCounter.Add(i);
                    Game[LOCALPLAYERID].Player[i].ActiveMe();
                }
            }
        }

        if (CanMoveCounter.Count == 0)
        {
            DiceArray.Clear();
            print("SkipCheck Clear");
            ValueSelectionPanel.SetActive(false);

            for (int i = 0; i < DiceArray.Count; i++)
            {
                dbuttons[i].gameObject.SetActive(false);
                dbuttons[i].interactable = false;
                dbuttons[i].onClick.RemoveAllListeners();
            }

            for (int i = 0; i < 3; i++)
            {
                if (UIPlayer[LOCALPLAYERID].imgDiceHistory[i].enabled)
                {
                    UIPlayer[LOCALPLAYERID].imgDiceHistory[i].enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// Turn countdown for one seat. A duration above 2 seconds is cut by 2, and the loop adds 0.1
    /// every 0.1 seconds from 15 / duration up to duration; for example, 15 becomes 13, the counter
    /// starts at about 1.15 and ends near 13 after about 11.9 seconds. The fill shows (duration −
    /// counter) / duration and turns red below 0.2. On the local turn a warning plays past 9 and
    /// the ticking sound past 10.
    /// </summary>
    private IEnumerator Timer(int id, float duration = 15)
    {
        Debug.Log($"====> Starting Timer: {duration}");
        if (duration - 2f > 0f)
            duration -= 2f;
        var color = UIPlayer[id].PlayerColor;
        turnTimer.StartAnimation(UIPlayer[id].profileboard);

        // Only the timed seat's board frame stays enabled.
        for (int i = 0; i < 4; i++)
        {
            UIPlayer[i].profileboard.enabled = i == id;
        }

        // Simplifies to 15 / duration, so the starting offset shrinks as the duration grows: a
        // duration of 30 is cut to 28 and starts at about 0.54.
        var current = (duration - (duration - 15)) / duration;

        bool beQuickPlayed = false;
        bool TimerSoundPlayed = false;
        while (current < duration)
        {
            current += 0.1f;
            yield return new WaitForSeconds(0.1f);
            float value = (duration - current) / duration;
            UIPlayer[id].TimerImage.fillAmount = value;
            if (0.2f > value)
            {
                UIPlayer[id].TimerImage.color = Color.red;
            }
            else
            {
                UIPlayer[id].TimerImage.color = Color.white;
            }

            // CurrentTurn is first read here, after the first 0.1-second wait, so callers may set
            // it right after StartTimer.
            if (CurrentTurn == LOCALPLAYERID)
            {
                if (current > 9)
                {
                    if (!beQuickPlayed)
                    {
                        SoundManager.Instance.PlayBeQuick();
                        beQuickPlayed = true;
                    }
                }
                if (current > 10)
                {
                    if (!TimerSoundPlayed)
                    {
                        SoundManager.Instance.TimerSoundOn();
                        TimerSoundPlayed = true;
                    }
                }
            }
        }
        // When time runs out, the hand hint is hidden and the seat's colour restored. On the local
        // turn the local tokens, history and dice are cleared.
        this.Hand.SetActive(false);
        UIPlayer[id].TimerImage.color = color;

        if (CurrentTurn == this.LOCALPLAYERID)
        {
            DeactivateTokensOfPlayer(LOCALPLAYERID);
            DisableAllPlayerDiceHistory();
            DiceArray.Clear();

            Dictionary<string, string> parameter = new Dictionary<string, string>();
            parameter["room"] = this.rootObject.table.room;
        }

        // The timed-out seat's tokens are deactivated whether or not it is the local seat.
        for (int j = 0; j < 4; j++)
        {
            Game[id].Player[j].DeActiveMe();
        }

        yield return null;
    }

    /// <summary>
    /// Hides the unused seats' tokens and dice for two players (seats 1 and 3) or three players
    /// (seat 3).
    /// </summary>
    void SetPlayer()
    {
        if (MultiplayerGameConfig.NumberOfPlayers == 2)
        {
            for (int i = 0; i < 4; i++)
            {
                Game[1].Player[i].gameObject.SetActive(false);
                Game[3].Player[i].gameObject.SetActive(false);
                Game[1].Dice.gameObject.SetActive(false);
                Game[3].Dice.gameObject.SetActive(false);
            }
            return;
        }
        if (MultiplayerGameConfig.NumberOfPlayers == 3)
        {
            for (int i = 0; i < 4; i++)
            {
                Game[3].Player[i].gameObject.SetActive(false);
                Game[3].Dice.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Rotates the colour sets left MYCOLORID times, gives set i to UIPlayer i, and turns the board
    /// 90 degrees per step. Example: colour 2 turns [c0, c1, c2, c3] into [c2, c3, c0, c1] and the
    /// board to 180 degrees. It runs before SetMySeat so the colours travel with their UI when
    /// seats rotate.
    /// </summary>
    void SetColors()
    {
        OnLineGameManager.MYCOLORID = MultiplayerGameConfig.Color;
        // list and playerscolors are the same object, so the rotation changes the serialized list.
        var list = playerscolors;
        for (int i = 0; i < OnLineGameManager.MYCOLORID; i++)
        {
            var tmp = list[0];
            list.RemoveAt(0);
            list.Add(tmp);
        }

        // Each seat's token images and their backgrounds take that seat's colour set.
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                playerImages[i].image[j].sprite = list[i].PlayerCoucki;
                playerImagesBg[i].image[j].sprite = list[i].PlayerCouckiBg;
            }
            UIPlayer[i].profilebg.sprite = list[i].PlayerBG;
            UIPlayer[i].Scorebg.sprite = list[i].PlayerTimerBg;
            UIPlayer[i].Scorebg.color = list[i].color;
            UIPlayer[i].WaySprite = list[i].WaySprite;
            UIPlayer[i].PlayerColor = list[i].color;
            UIPlayer[i].DiceAni = list[i].DiceAni;
            UIPlayer[i].DiceVal = list[i].DiceVal;
            UIPlayer[i].DiceImage.sprite = list[i].DiceDefault;
            UIPlayer[i].DefaultDiceSprite = list[i].DiceDefault;
            UIPlayer[i].txtPlayerName.color = list[i].Playernamecolor;
        }

        Debug.Log("My Color ID: " + MYCOLORID);
        // A colour id outside 0 to 3 leaves the board angle unchanged.
        if (OnLineGameManager.MYCOLORID == 0)
        {
            GameBoard.transform.eulerAngles = new Vector3(0, 0, 0);
        }
        else if (OnLineGameManager.MYCOLORID == 1)
        {
            GameBoard.transform.eulerAngles = new Vector3(0, 0, 90);

        }
        else if (OnLineGameManager.MYCOLORID == 2)
        {
            GameBoard.transform.eulerAngles = new Vector3(0, 0, 180);
        }
        else if (OnLineGameManager.MYCOLORID == 3)
        {
            GameBoard.transform.eulerAngles = new Vector3(0, 0, 270);
        }

    }

    /// <summary>
    /// Rotates Game, UIPlayer and joinProfiles right LOCALPLAYERID times, so the first entry of
    /// each lands at the local server position. Example: LOCALPLAYERID 2 turns [A, B, C, D] into
    /// [D, A, B, C] and then [C, D, A, B], putting A at index 2. It then renumbers token owners,
    /// rebinds the dice buttons, marks seats in use for the player count and places tokens from the
    /// snapshot.
    /// </summary>
    public void SetMySeat()
    {
        print("Seat call");
        // A LOCALPLAYERID of 0 leaves the lists as they are.
        for (int i = 0; i < this.LOCALPLAYERID; i++)
        {
            var lastSeat = Game[Game.Count - 1];
            Game.RemoveAt(Game.Count - 1);
            Game.Insert(0, lastSeat);

            var lastSeatUI = UIPlayer[UIPlayer.Count - 1];
            UIPlayer.RemoveAt(UIPlayer.Count - 1);
            UIPlayer.Insert(0, lastSeatUI);

            var lastJoinProfile = joinProfiles[joinProfiles.Count - 1];
            joinProfiles.RemoveAt(joinProfiles.Count - 1);
            joinProfiles.Insert(0, lastJoinProfile);
        }

        //Reset Store Index
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                // PlayerID is reset to the new index, which is what ownership checks such as
                // IsCanKill and RemoveIndexOnline compare.
                Game[i].Player[j].PlayerID = i;
            }
        }

        for (int i = 0; i < this.UIPlayer.Count; i++)
        {
            // Copying i gives each listener its own seat index.
            int localCons = i;

            Game[i].Dice.onClick.RemoveAllListeners();
            Game[i].Dice.onClick.AddListener(() => DiceThrow(localCons + 1));

        }

        // Two-player tables use seats 0 and 2; three-player tables leave seat 3 unused.
        if (MultiplayerGameConfig.NumberOfPlayers == 4)
        {
            for (int i = 0; i < 4; i++)
            {
                Game[i].ISAvailable = true;
            }
        }
        else if (MultiplayerGameConfig.NumberOfPlayers == 3)
        {
            // Three players: seats 0 to 2 are available, and seat 3's dice, UI, tokens and lobby
            // profile are hidden.
            Game[0].ISAvailable = true;
            Game[1].ISAvailable = true;
            Game[2].ISAvailable = true;

            Game[3].Dice.gameObject.SetActive(false);
            UIPlayer[3].Parent.SetActive(false);
            for (int i = 0; i < 4; i++)
            {
                Game[3].Player[i].gameObject.SetActive(false);
            }

            //join UI**//
            for (int i = 0; i < this.joinProfiles.Count - 1; i++)
            {
                this.joinProfiles[i].Parent.SetActive(true);
            }
            this.joinProfiles[3].Parent.SetActive(false);


        }
        else
        {
            // Two players: seats 0 and 2 are available, and seats 1 and 3 lose their dice, UI,
            // tokens and lobby profiles.
            Game[0].ISAvailable = true;
            Game[1].Dice.gameObject.SetActive(false);
            Game[2].ISAvailable = true;
            Game[3].Dice.gameObject.SetActive(false);

            //Set DeActive

            UIPlayer[1].Parent.SetActive(false);
            UIPlayer[3].Parent.SetActive(false);
            for (int i = 0; i < 4; i++)
            {
                Game[1].Player[i].gameObject.SetActive(false);
                Game[3].Player[i].gameObject.SetActive(false);
            }

            //join UI**//
            joinProfiles[0].Parent.SetActive(true);
            joinProfiles[2].Parent.SetActive(true);
            joinProfiles[1].Parent.SetActive(false);
            joinProfiles[3].Parent.SetActive(false);
        }

        // Test dice buttons get the seat-0 face sprites, one per button.
        for (int i = 0; i < dicebuttons.Count; i++)
        {
            dicebuttons[i].image.sprite = UIPlayer[0].DiceVal[i];
        }

        for (int i = 0; i < 4; i++)
        {
            if (this.rootObject.table.users[i].is_active)
            {
                for (int j = 0; j < this.rootObject.table.users[i].tokens.Count; j++)
                {
                    int token_index = this.rootObject.table.users[i].tokens[j];
                    // -1 means at home and is left untouched; 56 is the final tile and also marks
                    // the token finished.
                    if (token_index != -1 && token_index != 56)
                    {
                        Game[i].Player[j].IsActive = true;
                        Game[i].Player[j].Index = token_index;
                        Game[i].Player[j].transform.SetParent(Game[i].Way[token_index].transform);
                        SetChild.Instance.SetGridChild(Game[i].Way[token_index]);
                    }
                    else if (token_index == 56)
                    {
                        Game[i].Player[j].IsActive = true;
                        Game[i].Player[j].Index = token_index;
                        Game[i].Player[j].transform.SetParent(Game[i].Way[token_index].transform);
                        SetChild.Instance.SetGridChild(Game[i].Way[token_index]);
                        Game[i].Player[j].IsFinished = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Places every token from the snapshot for seats that are active and have not left, and
    /// applies their lives. Home tokens (-1) are reset onto TopUI at the start size. Other seats
    /// have their tokens, UI and dice hidden. A second pass marks seats that left and are done,
    /// with the last token short of 56, as gone, and seats with rank 1 or 2 as winners.
    /// </summary>
    void InBetWeen()
    {
        for (int i = 0; i < 4; i++)
        {
            if (this.rootObject.table.users[i].is_active && !this.rootObject.table.users[i].is_left)
            {
                for (int j = 0; j < this.rootObject.table.users[i].tokens.Count; j++)
                {
                    int token_index = this.rootObject.table.users[i].tokens[j];
                    if (token_index != -1 && token_index != 56)
                    {
                        Game[i].Player[j].IsActive = true;
                        Game[i].Player[j].Index = token_index;
                        Game[i].Player[j].transform.SetParent(Game[i].Way[token_index].transform);
                        SetChild.Instance.SetGridChild(Game[i].Way[token_index]);
                    }
                    else if (token_index == 56)
                    {
                        Game[i].Player[j].IsActive = true;
                        Game[i].Player[j].Index = token_index;
                        Game[i].Player[j].transform.SetParent(Game[i].Way[token_index].transform);
                        SetChild.Instance.SetGridChild(Game[i].Way[token_index]);
                        Game[i].Player[j].IsFinished = true;
                    }
                    else if (token_index == -1)
                    {
                        // A home token is lifted back to TopUI and given the start pose and size,
                        // undoing any board placement.
                        Game[i].Player[j].transform.SetParent(TopUI);
                        Game[i].Player[j].SetMeAsStart();
                        Game[i].Player[j].transform.GetComponent<RectTransform>().sizeDelta = new Vector2(101, 138);
                    }
                }
                // Lives come from the snapshot, so a resync shows the server's count.
                UIPlayer[i].SetLife(this.rootObject.table.users[i].life);
            }
            else
            {
                for (int j = 0; j < 4; j++)
                {
                    Game[i].Player[j].gameObject.SetActive(false);
                }
                UIPlayer[i].Parent.SetActive(false);
                Game[i].Dice.gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < rootObject.table.users.Count; i++)
        {
            // Only the fourth token's tile is compared with 56.
            if (rootObject.table.users[i].is_left && rootObject.table.users[i].is_done && rootObject.table.users[i].tokens[3] < 56)
            {
                UIPlayer[i].LeftImage.gameObject.SetActive(true);
                Game[i].ISAvailable = false;
                Game[i].Dice.gameObject.SetActive(false);
            }
            else if (rootObject.table.users[i].rank > 0 && rootObject.table.users[i].rank < 3)
            {
                // Winners keep their marker but lose their timer and dice; WinnerSprite is indexed
                // by rank − 1.
                Game[i].ISWin = true;
                UIPlayer[i].LeftImage.transform.localScale = Vector3.one;
                UIPlayer[i].LeftImage.gameObject.SetActive(true);
                UIPlayer[i].HideTimer();
                Game[i].Dice.gameObject.SetActive(false);

                if (rootObject.table.users[i].rank < 4)
                    UIPlayer[i].LeftImage.sprite = WinnerSprite[rootObject.table.users[i].rank - 1];
            }
        }
    }

    /// <summary>
    /// A kill is possible on a tile that is not a checkpoint and where some other seat has exactly
    /// one token. Two tokens of one seat on the tile do not count, so a pair cannot be captured.
    /// </summary>
    public bool IsCanKill(int playerid, GridElement Way)
    {
        if (Way.CheckPoint)
        {
            return false;
        }
        if (Way.Players.Count == 0)
        {
            return false;
        }
        // Counts per seat id, so PlayerID must be 0 to 3.
        int[] mem = new int[4];
        for (int j = 0; j < Way.Players.Count; j++)
        {
            if (Way.Players[j].PlayerID != playerid)
            {
                mem[Way.Players[j].PlayerID] += 1;
            }
        }
        for (int i = 0; i < mem.Length; i++)
        {
            if (mem[i] == 1)
            {
                Debug.Log("Found " + i);
                return true;
            }
        }
        return false;
    }

    IEnumerator MovePlayerOnPath(GameObject gob, List<Transform> paths, float totalsec)
    {
        float elapsedTime = 0.0f;
        while (elapsedTime < totalsec)
        {
            elapsedTime += Time.deltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// Avatar 0 means a downloaded picture, with relative paths prefixed by the API base URL. Avatar
    /// n from 1 up shows ProfileTextures[n - 1].
    /// </summary>
    IEnumerator LoadProfilePic(string url, RawImage rawImage, int avtr)
    {
        if (avtr == 0)
        {
            // A url that does not start with "http" is treated as relative to the API base.
            WWW www = new WWW(url.StartsWith("http") ? url : Constants.APIBaseURL + url);
            yield return www;
            rawImage.texture = www.texture;
        }
        else
        {
            // Avatar n from 1 upward reads ProfileTextures[n - 1], so 3 picks the third texture.
            rawImage.texture = ProfileTextures[avtr - 1];
        }

        yield return null;
    }

    /// <summary>
    /// Closes the join failure panel and leaves the table the same way the exit dialog does.
    /// </summary>
    public void Action_Back()
    {
        this.JoinfaliedUI.gameObject.SetActive(false);
        Action_Exit_Yes();
    }

    void OnEnable()
    {

        // Registering here and unregistering in OnDisable ties the socket handlers to this
        // component's enabled state.
        Instance = this;
        SubscribeEvent();
        Debug.Log("OnEnable");
    }

    void OnDisable()
    {
        Instance = null;
        UnSubscribeEvent();
        Debug.Log("OnDisable");
    }

    /// <summary>
    /// Returns the text between the first pair of quotes: "\"42\"" splits into "", "42", "" and
    /// gives "42". A string with no quote makes the index 1 throw IndexOutOfRangeException.
    /// </summary>
    private string JsonToString(string target, string s = "\"")
    {
        return Regex.Split(target, s)[1];
    }

    /// <summary>
    /// On connect or reconnect, Join sends the session token and either resyncs or returns to the
    /// main scene.
    /// </summary>
    public void connect(SocketIOEvent e)
    {
        print("connect " + e.name + " " + e.data?.ToString());
        print(socket.sid);
        Join();
    }

    /// <summary>
    /// Only shows a toast; reconnection goes through the connect handler.
    /// </summary>
    public void disconnect(SocketIOEvent e)
    {
        print("disconnect" + e.name + " " + e.data?.ToString());
        print(socket.sid);
        ToastMessage.Instance.showToastOnUiThread("Something went wrong please check your internet");
    }

    /// <summary>
    /// Handles a seat leaving a table that matches this room. The seat's tokens are hidden and
    /// taken off their tiles, its UI and dice are hidden, and the snapshot marks it as left. If the
    /// seat is the local one, the scene returns to the main menu.
    /// </summary>
    private void OnplayerLeft(SocketIOEvent e)
    {
        print("OnplayerLeft " + e.data.ToString());
        if (e.data.GetField("room").ToString().JsonToString() != this.rootObject.table.room)
        {
            return;
        }
        LogInfo.text += "\nOnplayerLeft " + e.data.ToString();


        int leftPalyerPos = System.Int32.Parse(e.data.GetField("position").ToString());
        print("leftPalyerPos : " + leftPalyerPos);

        // Unavailable seats are counted by LeftCount and skipped by WinCheck's fill-in loops.
        Game[leftPalyerPos].ISAvailable = false;
        for (int j = 0; j < 4; j++)
        {
            Game[leftPalyerPos].Player[j].gameObject.SetActive(false);
            int p = Game[leftPalyerPos].Player[j].Index;
            // Home tokens have a negative Index and are not on any tile.
            if (p >= 0)
            {
                Game[leftPalyerPos].Way[p].Players.Remove(Game[leftPalyerPos].Player[j]);
                Game[leftPalyerPos].Player[j].transform.SetParent(TopUI);
                SetChild.Instance.SetGridChild(Game[leftPalyerPos].Way[p]);
            }
        }

        UIPlayer[leftPalyerPos].LeftImage.gameObject.SetActive(true);
        Game[leftPalyerPos].Dice.gameObject.SetActive(false);
        UIPlayer[leftPalyerPos].Parent.SetActive(false);

        // The snapshot flag keeps the token helpers that test is_left from touching this seat
        // again.
        this.rootObject.table.users[leftPalyerPos].is_left = true;
        joinProfiles[leftPalyerPos].txtname.text = "";
        if (leftPalyerPos == this.LOCALPLAYERID)
        {
            ToastMessage.Instance.showToastOnUiThread($"You loss your all life");
            LoadingScript.Show();
            SceneManager.LoadScene(sceneName: "MainScene");
        }
        else
        {
            ToastMessage.Instance.showToastOnUiThread(this.rootObject.table.users[leftPalyerPos].name + " Left the game");
        }
    }

    /// <summary>
    /// Handles a new player for this room. It fills the seat UI, the first free lobby slot and the
    /// picture, marks the user active in the snapshot and shows the seat's tokens.
    /// </summary>
    private void OnplayerJoin(SocketIOEvent e)
    {
        print("OnplayerJoin " + e.data.ToString());
        IsJoinwait = false;
        if (e.data.GetField("room").ToString().JsonToString() != this.rootObject.table.room)
        {
            return;
        }
        LogInfo.text += "\nOnplayerJoin " + e.data.ToString();
        // The server position indexes UIPlayer directly because SetMySeat has already rotated it.
        int position = System.Int32.Parse(((e.data.GetField("position")).ToString()));
        UIPlayer[position].Parent.SetActive(true);
        UIPlayer[position].txtPlayerName.text = e.data.GetField("name").ToString().JsonToString();


        UIPlayer[position].userId.text = e.data.GetField("numeric_id").ToString();

        // First lobby slot still showing "???": 1 for the second slot, 2 for the third, otherwise
        // 3. For example, a filled second slot and an empty third give 2.
        int openSlot = this.JoinUi4P.SecondPlayerName.text == "???" ? 1 : this.JoinUi4P.ThirdPlayerName.text == "???" ? 2 : 3;
        if (MultiplayerGameConfig.NumberOfPlayers == 2)
        {
            this.JoinUi2P.OtherPlayerName.text = e.data.GetField("name").ToString().JsonToString();
        }
        else
        {
            if (openSlot == 1)
            {
                this.JoinUi4P.SecondPlayerName.text = e.data.GetField("name").ToString().JsonToString();
                if (this.JoinUi4P.SecondPlayerName.text == "")
                {
                    this.JoinUi4P.SecondPlayerName.text = "Unnamed";
                }
            }
            else if (openSlot == 2)
            {
                this.JoinUi4P.ThirdPlayerName.text = e.data.GetField("name").ToString().JsonToString();
                if (this.JoinUi4P.ThirdPlayerName.text == "")
                {
                    this.JoinUi4P.ThirdPlayerName.text = "Unnamed";
                }
            }
            else
            {
                this.JoinUi4P.FourthPlayerName.text = e.data.GetField("name").ToString().JsonToString();
                if (this.JoinUi4P.FourthPlayerName.text == "")
                {
                    this.JoinUi4P.FourthPlayerName.text = "Unnamed";
                }
            }
        }

        // Every join enables the start button for the room's creator.
        if (rootObject.table.numeric_created_by == CurrentUser.NumericId + "")
        {
            StartGameBtn.gameObject.SetActive(true);
        }

        // Pictures load only when the event carries a profile field.
        if (e.data.HasField("profile"))
        {
            string profilePic = e.data.GetField("profile").ToString().JsonToString();
            int avatar = Int32.Parse(e.data.GetField("avatar").ToString());
            StartCoroutine(LoadProfilePic(profilePic, UIPlayer[position].ProfilePic, avatar));
            StartCoroutine(LoadProfilePic(profilePic, joinProfiles[position].profilepic, avatar));
            if (MultiplayerGameConfig.NumberOfPlayers == 2)
            {
                StartCoroutine(LoadProfilePic(profilePic, this.JoinUi2P.OtherPlayerImage, avatar));
            }
            else
            {
                RawImage targetPlayerImage;
                if (openSlot == 1) targetPlayerImage = this.JoinUi4P.SecondPlayerImage;
                else if (openSlot == 2) targetPlayerImage = this.JoinUi4P.ThirdPlayerImage;
                else targetPlayerImage = this.JoinUi4P.FourthPlayerImage;
                StartCoroutine(LoadProfilePic(profilePic, targetPlayerImage, avatar));
            }
            //  join UI**//
            JoinedPlayers_[position].gameObject.SetActive(false);
            Debug.Log("user_1[Pos] : " + JoinedPlayers_[position].name);
            this.rootObject.table.users[position].profile_pic = e.data.GetField("profile").ToString().JsonToString();
        }

        joinProfiles[position].txtname.text = e.data.GetField("name").ToString().JsonToString();

        // Writing name and is_active into the snapshot lets later handlers that read users see
        // this player.
        this.rootObject.table.users[position].name = e.data.GetField("name").ToString().JsonToString();
        this.rootObject.table.users[position].is_active = true;

        for (int j = 0; j < 4; j++)
        {
            if (!Game[position].Player[j].gameObject.activeSelf)
            {
                Game[position].Player[j].gameObject.SetActive(true);
            }
        }
        ToastMessage.Instance.showToastOnUiThread(this.rootObject.table.users[position].name + " Join the game");
    }

    /// <summary>
    /// Start of play for this room. It stops the lobby, replaces the snapshot with the event data,
    /// re-lays the board, highlights the first turn and starts a 15-second timer.
    /// </summary>
    private void OnstartGame(SocketIOEvent e)
    {
        print("OnstartGame " + e.data.ToString());

        // The countdown animation starts before the room check, so it runs for a startGame event
        // of any room.
        StartCoroutine(CountDownAnimation());

        string _room = e.data.GetField("room").ToString().JsonToString();
        print(_room);
        if (_room != this.rootObject.table.room)
        {
            return;
        }

        if (Waiting != null)
            StopCoroutine(Waiting);
        this.JoinUi2P.UI.SetActive(false);
        this.JoinUi4P.UI.SetActive(false);
        StopAnimation();
        LogInfo.text += "\nOnstartGame " + e.data.ToString();
        ToastMessage.Instance.showToastOnUiThread("Start the game");
        // The event is parsed as a full snapshot and replaces the lobby one.
        this.rootObject = JsonUtility.FromJson<OnlinePlayClasses.RootObject>(e.data.ToString());
        // The event's position field is taken as the seat that moves first.
        this.CurrentTurn = this.rootObject.position;
        this.InBetWeen();
        LoadingScript.Hide();
        this.ShowTurn(CurrentTurn);

        this.ISGameStarted = true;
        // On the local first turn the hand hint starts, the snapshot's dice value is kept and the
        // device vibrates if vibration is enabled.
        if (CurrentTurn == LOCALPLAYERID)
        {
            if (!Hand.activeSelf)
            {
                Hand.SetActive(true);
                StartCoroutine(HandAnimation());
            }
            DiceValue = this.rootObject.dice;

            if (CurrentUser.Vibration)
            {
                Handheld.Vibrate();
            }
        }

        // The default 15 seconds becomes 13 inside Timer.
        StartTimer(CurrentTurn);
    }

    /// <summary>
    /// Stops the current turn timer if one was started; the handle itself is kept.
    /// </summary>
    public void StopTimer()
    {
        if (coroutine != null)
        {
            Debug.Log("====> STOP TIMER");
            StopCoroutine(coroutine);
        }
    }

    /// <summary>
    /// Loads a token layout from a JSON file under Assets and applies it through SetTokens. The
    /// path is relative to the working directory, which is the project folder in the editor.
    /// </summary>
    [ContextMenu("RunTest")]
    public void TestingTokenMech()
    {
        SimpleJSON.JSONNode json = SimpleJSON.JSON.Parse(System.IO.File.ReadAllText("Assets/Temp.json"));
        this.SetTokens(json);
    }

    /// <summary>
    /// Repositions every token from a tokens list of user_id and tile entries. It is async void so
    /// it can poll every 50 milliseconds until no token is walking; Unity resumes the awaited code
    /// on the main thread. Tokens are matched to seats by user id, so a seat whose id is missing
    /// from the list gets null and the loop throws.
    /// </summary>
    public async void SetTokens(SimpleJSON.JSONNode node)
    {
        while (MoveInProgress)
        {
            await Task.Delay(50);
        }
        print("============> Setting Token");
        tokensData.Clear();
        foreach (var n in node["tokens"].AsArray)
        {
            var i = n.Value;
            TokenData tokenData = new TokenData();
            tokenData.userId = i["user_id"];

            int index = 0;
            foreach (var c in i["tokens"].AsArray)
            {
                var token = c.Value;
                // tokenTiles is filled in list order, so more entries than its length throw.
                tokenData.tokenTiles[index] = int.Parse(token.ToString());
                index++;
            }

            tokensData.Add(tokenData);
        }

        // Four seats are read from the snapshot; inactive or departed seats are hidden instead.
        for (int i = 0; i < 4; i++)
        {
            if (this.rootObject.table.users[i].is_active && !this.rootObject.table.users[i].is_left)
            {
                var tokenData = tokensData.Find(x => x.userId.Equals(rootObject.table.users[i].id));

                for (int j = 0; j < tokenData.tokenTiles.Length; j++)
                {
                    int token_index = tokenData.tokenTiles[j];

                    // -1 means home, 56 means finished, and anything else is a board tile.
                    if (token_index != -1 && token_index != 56)
                    {
                        Game[i].Player[j].IsActive = true;
                        Game[i].Player[j].Index = token_index;
                        Game[i].Player[j].transform.SetParent(Game[i].Way[token_index].transform);
                        SetChild.Instance.SetGridChild(Game[i].Way[token_index]);
                    }
                    else if (token_index == 56)
                    {
                        Game[i].Player[j].IsActive = true;
                        Game[i].Player[j].Index = token_index;
                        Game[i].Player[j].transform.SetParent(Game[i].Way[token_index].transform);
                        SetChild.Instance.SetGridChild(Game[i].Way[token_index]);
                        Game[i].Player[j].IsFinished = true;
                    }
                    else if (token_index == -1)
                    {
                        Game[i].Player[j].transform.SetParent(TopUI);
                        Game[i].Player[j].SetMeAsStart();
                        Game[i].Player[j].transform.GetComponent<RectTransform>().sizeDelta = new Vector2(101, 138);
                    }
                }

                // Lives, visibility and labels are refreshed with the tokens, so a resync also
                // restores the seat UI.
                UIPlayer[i].SetLife(this.rootObject.table.users[i].life);

                for (int j = 0; j < 4; j++)
                {
                    Game[i].Player[j].gameObject.SetActive(true);
                }

                UIPlayer[i].Parent.SetActive(true);

                UIPlayer[i].txtPlayerName.text = rootObject.table.users[i].name;
                UIPlayer[i].userId.text = rootObject.table.users[i].numeric_id;
            }
            else
            {
                for (int j = 0; j < 4; j++)
                {
                    Game[i].Player[j].gameObject.SetActive(false);
                }
                UIPlayer[i].Parent.SetActive(false);
            }

            UIPlayer[i].txtPlayerName.text = rootObject.table.users[i].name;
            UIPlayer[i].userId.text = rootObject.table.users[i].numeric_id;
        }
    }

    /// <summary>
    /// Start of a roll turn. It resyncs tokens, starts a 15-second timer for the seat and rebuilds
    /// DiceArray from dices_rolled minus the current die. For the local seat it plays the turn
    /// sound and shows the hand hint.
    /// </summary>
    private void NewOnMakeDiceRoll(SocketIOEvent e)
    {
        print("Onmake_diceroll " + e.data.ToString());
        LogInfo.text += "\nOnmake_diceroll " + e.data.ToString();

        SimpleJSON.JSONNode response = SimpleJSON.JSON.Parse(e.data.ToString());
        // If a token is walking, SetTokens returns at its first wait and finishes later while the
        // code below continues.
        this.SetTokens(response);

        if ((string)response["room"] != this.rootObject.table.room) return;

        int position = Int32.Parse((string)response["position"]);

        // Timer reads CurrentTurn only after its first wait, so assigning it on the next line is
        // still in time.
        this.StartTimer(position, 15);
        CurrentTurn = position;
        DiceArray.Clear();
        foreach (var d in response["dices_rolled"].AsArray)
        {
            DiceArray.Add(int.Parse(d.Value.ToString()));
        }
        DiceValue = int.Parse((string)response["dice"]);
        // Removes the first entry equal to the current die: [6, 6, 3] with dice 3 leaves [6, 6]. A
        // die missing from the list makes IndexOf return -1 and RemoveAt throw.
        DiceArray.RemoveAt(DiceArray.IndexOf(DiceValue));

        LastTurn = CurrentTurn;
        if (position == LOCALPLAYERID)
        {
            if (!Hand.activeSelf)
            {
                Hand.SetActive(true);
                StartCoroutine(HandAnimation());
            }
            SoundManager.Instance.PlayYourTurn();
            if (CurrentUser.Vibration)
            {
                Handheld.Vibrate();
            }
        }
        else
        {
            SoundManager.Instance.PlayOtherTurn();
        }

        // Every seat's tokens are deactivated so only the roll is possible until the move phase.
        this.DeactivateAllPlayerToken();
        DisableAllPlayerDiceHistory();
        ShowCurrentPlayerDiceHistory(CurrentTurn);
        ShowTurn(CurrentTurn);

    }

    /// <summary>
    /// Animates any seat's roll from a dice_rolled broadcast for this room.
    /// </summary>
    private void NewOnDiceRolled(SocketIOEvent e)
    {
        SimpleJSON.JSONNode response = SimpleJSON.JSON.Parse(e.data.ToString());

        print("NewOnDiceRolled " + e.data.ToString());

        if ((string)response["room"] != this.rootObject.table.room) return;

        int position = Int32.Parse((string)response["position"]);
        int diceValue = Int32.Parse((string)response["dice_value"]);

        StartCoroutine(DiceAnimation(position, diceValue));
    }

    /// <summary>
    /// Punches the dice, shows 20 random faces and ends on the rolled face.
    /// </summary>
    private IEnumerator DiceAnimation(int position, int value)
    {
        // The scale is reset one frame before the punch so an unfinished earlier punch does not
        // stack.
        Game[position].Dice.transform.localScale = Vector3.one;
        yield return null;
        Game[position].Dice.transform.DOPunchScale(Vector3.one, 0.5f, 1, 1f);
        SoundManager.Instance.PlayDiceSound();
        for (int i = 0; i < 20; i++)
        {
            Game[position].Dice.image.sprite = UIPlayer[position].DiceAni[UnityEngine.Random.Range(0, 6)];
            yield return new WaitForSeconds(yieldDelay);
        }
        Game[position].Dice.image.sprite = UIPlayer[position].DiceVal[value - 1];
        Game[position].Dice.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Starts the move phase for a seat from a JSONObject payload. The local seat runs
    /// LocalMoveProcess, other seats show which tokens could move, and the timer restarts with the
    /// event's timer value.
    /// </summary>
    private void Onmake_move(SocketIOEvent e)
    {
        print("Onmake_move " + e.data.ToString());

        if (e.data.GetField("room").ToString().JsonToString() != this.rootObject.table.room) return;

        LogInfo.text += "\nOnmake_move " + e.data.ToString();
        int position = System.Int32.Parse(e.data.GetField("position").ToString());
        float timer = float.Parse(e.data.GetField("timer").ToString());

        if (position == LOCALPLAYERID)
        {
            SoundManager.Instance.PlayTokenTurn();
            StartCoroutine(LocalMoveProcess());
        }
        else
        {
            List<int> CanMoveCounter = new List<int>();

            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < DiceArray.Count; j++)
                {
                    if (Game[position].Player[i].IsWalk(DiceArray[j]))
                    {
                        CanMoveCounter.Add(i);
                        Game[position].Player[i].ActivetOfOther();
                    }
                }
            }
        }

        this.StartTimer(position, timer);
    }

    /// <summary>
    /// Move-phase handler registered for make_move. It rebuilds DiceArray from dices_rolled, sets
    /// the turn, runs the local move logic or highlights another seat's movable tokens, and
    /// refreshes the timer text and dice history.
    /// </summary>
    private void NewOnMakeMove(SocketIOEvent e)
    {
        SimpleJSON.JSONNode response = SimpleJSON.JSON.Parse(e.data.ToString());

        DiceArray.Clear();
        foreach (var d in response["dices_rolled"].AsArray)
        {
            DiceArray.Add(int.Parse(d.Value.ToString()));
        }
        
        print("NewOnMakeMove " + e.data.ToString());
        string room = (string)response["room"];
        string timer = (string)response["timer"];

        if (room != this.rootObject.table.room) return;

        

        LogInfo.text += "\nOnmake_move " + e.data.ToString();
        int position = System.Int32.Parse((string)response["position"]);

        CurrentTurn = position;
        // The local seat goes through LocalMoveProcess, which may move automatically or activate
        // tokens for a tap.
        if (position == LOCALPLAYERID)
        {
            SoundManager.Instance.PlayTokenTurn();
            StartCoroutine(LocalMoveProcess());
        }
        else
        {
            // For other seats, tokens able to walk any pending die get the spectator highlight.
            List<int> CanMoveCounter = new List<int>();

            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < DiceArray.Count; j++)
                {
                    if (Game[position].Player[i].IsWalk(DiceArray[j]))
                    {
                        CanMoveCounter.Add(i);
                        Game[position].Player[i].ActivetOfOther();
                    }
                }
            }
        }

        DeactivateOtherPlayerTimerText(CurrentTurn);
        DisableAllPlayerDiceHistory();
        ShowCurrentPlayerDiceHistory(CurrentTurn);
    }

    /// <summary>
    /// Silences the ticking sound, stops the running timer, refills all four timer images and
    /// starts a new Timer, so one countdown runs at a time.
    /// </summary>
    public void StartTimer(int id, float duration = 15)
    {
        SoundManager.Instance.TimerSoundoff();
        StopTimer();

        for (int i = 0; i < 4; i++)
        {
            UIPlayer[i].TimerImage.enabled = true;

            UIPlayer[i].TimerImage.fillAmount = 1;
            UIPlayer[i].TimerImage.color = Color.white;
        }

        coroutine = StartCoroutine(Timer(id, duration));
    }

    /// <summary>
    /// Applies another seat's move from a JSONObject payload, hides that seat's matching history
    /// image and removes the die from DiceArray.
    /// </summary>
    private void Onmove_made(SocketIOEvent e)
    {
        if (e.data.GetField("room").ToString().JsonToString() != this.rootObject.table.room)
        {
            return;
        }
        LogInfo.text += "\nmove_made " + e.data.ToString();
        int player_index = System.Int32.Parse(e.data.GetField("player_index").ToString());
        Debug.Log("player_index " + player_index);
        Debug.Log("DiceArray Count " + DiceArray.Count);
        int token_index = System.Int32.Parse(e.data.GetField("token_index").ToString());
        int dice_value = System.Int32.Parse(e.data.GetField("dice_value").ToString());
        Debug.Log("## token_index " + token_index + " dice_value " + dice_value);

        StartCoroutine(OtherMovePlayerAuto(token_index, dice_value, player_index));

        ///To DeActivate Other Player Tokens
        for (int i = 0; i < 4; i++)
        {
            Game[player_index].Player[i].DeActivetOfOther();
        }

        CloseReminingDice(dice_value, player_index);

        if (DiceArray.Count > 0)
        {
            Debug.Log("Dice Removed : " + DiceArray.Count);
            // List.Remove drops only the first equal value, so [6, 6] with a 6 leaves [6].
            DiceArray.Remove(dice_value);
            Debug.Log("Remaining Dice Array Count : " + DiceArray.Count);
        }

        if (DiceArray.Count == 0)
        {
            for (int i = 0; i < 3; i++)
            {
                UIPlayer[player_index].imgDiceHistory[i].enabled = false;
            }
        }
    }

    /// <summary>
    /// Registered move_made handler: animates the reported token move and clears that seat's token
    /// highlights.
    /// </summary>
    private void NewOnMoveMade(SocketIOEvent e)
    {
        SimpleJSON.JSONNode response = SimpleJSON.JSON.Parse(e.data.ToString());
        print("move_made " + e.data.ToString());

        if ((string)response["room"] != this.rootObject.table.room) return;

        LogInfo.text += "\nmove_made " + e.data.ToString();

        int player_index = System.Int32.Parse((string)response["player_index"]);
        Debug.Log("player_index " + player_index);
        Debug.Log("DiceArray Count " + DiceArray.Count);

        int token_index = System.Int32.Parse((string)response["token_index"]);
        int dice_value = System.Int32.Parse((string)response["dice_value"]);

        Debug.Log("## token_index " + token_index + " dice_value " + dice_value);



        StartCoroutine(OtherMovePlayerAuto(token_index, dice_value, player_index));
        DeactivateTokenForOtherPlayer(player_index);
    }

    /// <summary>
    /// Clears the spectator highlight from all four of a seat's tokens.
    /// </summary>
    public void DeactivateTokenForOtherPlayer(int player_index)
    {
        for (int i = 0; i < 4; i++)
        {
            Game[player_index].Player[i].DeActivetOfOther();
        }
    }

    /// <summary>
    /// Replays a move for a seat from a broadcast. A home token that can walk the value enters tile
    /// 0 and the snapshot records 0. A board token waits 0.3 seconds, advances its Index and
    /// snapshot tile by the value, then walks. A home token that cannot walk the value is left
    /// where it is.
    /// </summary>
    IEnumerator OtherMovePlayerAuto(int index, int dvalue, int playerpos)
    {
        if (Game[playerpos].Player[index].IsWalk(dvalue) && !Game[playerpos].Player[index].IsActive)
        {
            Debug.Log("auto Player Move 1 ");

            Game[playerpos].Player[index].IsActive = true;
            Game[playerpos].Player[index].Index = 0;
            Game[playerpos].Way[0].Players.Add(Game[playerpos].Player[index]);

            Vector3 EndRegion = Game[playerpos].Way[0].transform.position;
            Game[playerpos].Player[index].transform.DOMove(EndRegion, 0.2f);
            yield return new WaitForSeconds(0.2f);
            Game[playerpos].Player[index].transform.SetParent(Game[playerpos].Way[0].transform);

            SetChild.Instance.SetGridChild(Game[playerpos].Way[0]);

            rootObject.table.users[playerpos].tokens[index] = 0;

        }
        else if (Game[playerpos].Player[index].IsActive)
        {
            Debug.Log("auto Player Move 2 ");

            yield return new WaitForSeconds(0.3f);
            int id = Game[playerpos].Player[index].Index;
            Game[playerpos].Player[index].Index = Game[playerpos].Player[index].Index + dvalue;

            // The snapshot tile tracks the token so later resync logic sees the new position.
            rootObject.table.users[playerpos].tokens[index] += dvalue;

            yield return StartCoroutine(OtherMovePlayer(Game[playerpos].Player[index], playerpos, id, dvalue, playerpos));
        }

    }

    /// <summary>
    /// Same walk as MovePlayer for a broadcast move, with the end tile written into the snapshot
    /// first. MoveInProgress is cleared before the finish pause here. After the walk, a token not
    /// listed on the tile its Index names is parented to that tile and regridded.
    /// </summary>
    IEnumerator OtherMovePlayer(Player obj, int Pos, int Startid, int Value, int playerpos)
    {
        var Ways = Game[Pos].Way;
        MoveInProgress = true;
        int Endid = Startid + Value;
        // The snapshot is keyed by MyOwnID, the token's own index within its seat.
        this.rootObject.table.users[playerpos].tokens[obj.MyOwnID] = Endid;
        Game[playerpos].Way[Startid].Players.Remove(obj);
        obj.GetComponent<RectTransform>().sizeDelta = SetChild.Instance.OnePlayer[0].sizeDelta;

        obj.transform.SetParent(TopUI);
        SetChild.Instance.SetGridChild(Game[playerpos].Way[Startid]);

        obj.transform.localScale = Vector3.one;
        var rect = obj.GetComponent<RectTransform>();
        obj.SetStartSize();

        for (int i = Startid; i <= Endid; i++)
        {
            Vector3 EndRegion = Ways[i].transform.localPosition;
            obj.transform.DOLocalMove(EndRegion, 0.16f);
            if (i != Endid)
                SoundManager.Instance.PlayPlayerMove();
            yield return new WaitForSeconds(0.2f);

            if (IsCanKill(playerpos, Ways[i]))
            {
                if (i == Endid)
                    StartCoroutine(KillToken(kills));
            }

            Ways[i].GetComponent<Image>().color = BlurActiveColor;
            Ways[i].GetComponent<Image>().sprite = UIPlayer[playerpos].WaySprite;
            Ways[i].GetComponent<Image>().enabled = true;
            Ways[i].GetComponent<Image>().DOColor(BlurInActiveColor, 1f);
            if (i != Endid)
                obj.transform.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.2f, 10, 1f);
        }

        Game[playerpos].Way[Endid].Players.Add(obj);
        obj.transform.SetParent(Game[playerpos].Way[Endid].transform);
        SetChild.Instance.SetGridChild(Game[playerpos].Way[Endid]);
        MoveInProgress = false;

        if (obj.Index == 56)
        {
            UIPlayer[Pos].HomeParticle.Play();
            obj.IsFinished = true;
            SpecialMove += 1;
            SoundManager.Instance.PlayHome();
            yield return new WaitForSeconds(0.5f);
        }

        // The token can be missing from that list when the tile list changed during the walk; it
        // is parented and regridded here but not added to Players.
        int finalIndex = obj.Index;
        if (!Game[playerpos].Way[finalIndex].Players.Contains(obj))
        {
            obj.GetComponent<RectTransform>().sizeDelta = SetChild.Instance.OnePlayer[0].sizeDelta;
            obj.transform.SetParent(TopUI);
            obj.transform.SetParent(Game[playerpos].Way[finalIndex].transform);
            SetChild.Instance.SetGridChild(Game[playerpos].Way[finalIndex]);
            Debug.Log("Detect Glitch");

        }
        else
        {
            Debug.Log("No Glitch");
        }
    }

    /// <summary>
    /// Stores the captured tokens for this room; KillToken consumes them when a walk ends on a
    /// capturable tile.
    /// </summary>
    private void Ontoken_killed(SocketIOEvent e)
    {
        if (e.data.GetField("room").ToString().JsonToString() != this.rootObject.table.room)
        {
            return;
        }

        print("token_killed  ...... " + e.data.ToString());
        kills = JsonUtility.FromJson<OnlinePlayClasses.KillElements>(e.data.ToString());
        print("dead_tokens" + kills.dead_tokens.Count);
    }
    /// <summary>
    /// Marks a seat finished with the sprite for its rank, hides its timer and closes the value
    /// popup; rank 1 picks WinnerSprite[0].
    /// </summary>
    private void Oncomplete_turn(SocketIOEvent e)
    {
        print("Oncomplete_turn " + e.data.ToString());

        if (e.data.GetField("room").ToString().JsonToString() != this.rootObject.table.room)
        {
            return;
        }

        int position = System.Int32.Parse(e.data.GetField("player_position").ToString());

        int rank = System.Int32.Parse(e.data.GetField("rank").ToString());

        Game[position].ISWin = true;
        UIPlayer[position].LeftImage.sprite = WinnerSprite[rank - 1];
        UIPlayer[position].LeftImage.transform.localScale = Vector3.one;
        UIPlayer[position].LeftImage.gameObject.SetActive(true);
        UIPlayer[position].HideTimer();
        DisableDiceSelectionButton();
    }

    /// <summary>
    /// Shows the win/loss screen from a fixed sample ranking for four seats.
    /// </summary>
    private void EndGameTest()
    {
        string gameData = "{\n  \"room\": \"812\",\n  \"game_data\": [\n    {\n      \"player_index\": 0,\n      \"name\": \"player_one\",\n      \"numeric_id\": 11112,\n      \"rank\": 0,\n      \"amount\": 100\n    },\n    {\n      \"player_index\": 1,\n      \"name\": \"Rock\",\n      \"numeric_id\": 11111,\n      \"rank\": 1,\n      \"amount\": 100\n    },\n    {\n      \"player_index\": 2,\n      \"name\": \"test1\",\n      \"numeric_id\": 11117,\n      \"rank\": 2,\n      \"amount\": 100\n    },\n    {\n      \"player_index\": 3,\n      \"name\": \"\",\n      \"numeric_id\": \"\",\n      \"rank\": 0,\n      \"amount\": 100\n    }\n  ]\n}";
        gameRanks = JsonUtility.FromJson<OnlinePlayClasses.GameRanks>(gameData);
        WinLossScreen.Instance.ShowLocalWinnerLosserOnline(gameRanks.game_data, 0, UIPlayer, 3);
    }

    /// <summary>
    /// End of game for this room: stops the turn timer and shows the result screen half a second
    /// later with the server's ranks.
    /// </summary>
    private void Onend_game(SocketIOEvent e)
    {
        SoundManager.Instance.TimerSoundoff();
        print("Onend_game " + e.data.ToString());
        print("Onend_game " + e.name.ToString());

        if (e.data.GetField("room").ToString().JsonToString() != this.rootObject.table.room)
        {
            return;
        }

        gameRanks = JsonUtility.FromJson<OnlinePlayClasses.GameRanks>(e.data.ToString());

        if (coroutine != null)
            StopCoroutine(coroutine);

        CallBackDelay.Instace.LateCall(0.5f,
            () =>
            {
                WinLossScreen.Instance.ShowLocalWinnerLosserOnline(gameRanks.game_data, this.LOCALPLAYERID, UIPlayer, rootObject.table.no_of_players);
            });
    }

    /// <summary>
    /// A seat lost a life in this room. Its snapshot life drops by one, its dice and history are
    /// cleared and its tokens lose the spectator highlight.
    /// </summary>
    private void Onlife_deduct(SocketIOEvent e)
    {
        DisableDiceSelectionButton();
        print("Onlife_deduct" + e.data.ToString());
        if (e.data.GetField("room").ToString().JsonToString() != this.rootObject.table.room)
        {
            return;
        }
        int position = int.Parse(e.data.GetField("position").ToString());
        this.rootObject.table.users[position].life -= 1;
        UIPlayer[position].SetLife(this.rootObject.table.users[position].life);
        DiceArray.Clear();
        print("Onlife_deduct DiceArray Clear");
        for (int i = 0; i < 3; i++)
        {
            UIPlayer[position].imgDiceHistory[i].enabled = false;
        }

        for (int i = 0; i < 4; i++)
        {
            Game[position].Player[i].DeActivetOfOther();
        }

        // Game[].Life is kept in step for the local seat only, and reaching 0 shows a toast.
        if (position == LOCALPLAYERID)
        {
            Game[position].Life -= 1;
            Debug.Log("Your Remaining Life: " + Game[position].Life);
            if (Game[position].Life == 0)
            {
                ToastMessage.Instance.showToastOnUiThread($"You lost your all lifes.");
            }
        }
    }

    /// <summary>
    /// List index of the seat's first token on the tile, or -1.
    /// </summary>
    int RemoveIndexOnline(int userid, GridElement way)
    {
        for (int i = 0; i < way.Players.Count; i++)
        {
            if (way.Players[i].PlayerID == userid)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Sends each dead token home. It is found by seat on the tile its Index names, removed from
    /// that tile and stepped back tile by tile every 0.03 seconds to tile 0 before taking the home
    /// pose; from tile 20 that is 21 steps, about 0.63 seconds plus 0.1. If no token of that seat
    /// is on the tile, the named token is sent home directly.
    /// </summary>
    IEnumerator KillToken(OnlinePlayClasses.KillElements kill)
    {
        Debug.Log("Kills: " + kill.dead_tokens.Count);

        for (int i = 0; i < kill.dead_tokens.Count; i++)
        {
            int player_position = kill.dead_tokens[i].user;
            int token_index = kill.dead_tokens[i].token;

            int Endid = Game[player_position].Player[token_index].Index;
            SoundManager.Instance.PlayPlayerKill();

            Debug.Log("Endid " + Endid);

            Debug.Log("Player Count " + Game[player_position].Way[Endid].Players.Count);
            // The removed token is the seat's first one on the tile, not necessarily token_index.
            int Index = RemoveIndexOnline(player_position, Game[player_position].Way[Endid]);

            if (Index != -1)
            {
                SoundManager.Instance.PlayOhNo();
                SoundManager.Instance.PlayPlayerKill();

                Debug.Log("Remove ID" + Index);
                Player P = Game[player_position].Way[Endid].Players[Index];
                Game[player_position].Way[Endid].Players.RemoveAt(Index);
                P.transform.SetParent(TopUI);
                SetChild.Instance.SetGridChild(Game[player_position].Way[Endid]);
                P.GetComponent<RectTransform>().sizeDelta = SetChild.Instance.OnePlayer[0].sizeDelta;
                P.SetStartSize();

                // The walk back follows the dead token's own seat path, Game[P.PlayerID].Way.
                for (int j = P.Index; j >= 0; j--)
                {
                    Vector3 EndRegion = Game[P.PlayerID].Way[j].transform.position;
                    P.transform.position = EndRegion;
                    yield return new WaitForSeconds(0.03f);
                }

                yield return new WaitForSeconds(0.1f);
                P.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(101, 138);
                P.SetMeAsStart();
            }
            else
            {
                Debug.Log("Kill Not Found");
                Game[player_position].Player[token_index].transform.SetParent(TopUI);
                Game[player_position].Player[token_index].SetMeAsStart();
                Game[player_position].Player[token_index].transform.GetComponent<RectTransform>().sizeDelta = new Vector2(101, 138);
            }
        }
    }

    /// <summary>
    /// Local move phase. With one die it moves automatically when exactly one token can use it and
    /// the move stays within tile 56, or when all four tokens are at home and the die is a 6;
    /// otherwise the movable tokens are activated for a tap. With several dice it counts each
    /// movable token once and applies the same all-home rule. With no movable token it does nothing
    /// until the turn timer runs out.
    /// </summary>
    private IEnumerator LocalMoveProcess()
    {
        this.DeactivateTokensOfPlayer(this.LOCALPLAYERID);

        yield return new WaitForSeconds(0.05f);
        DiceValue = 0;

        if (DiceArray.Count == 1)
        {
            List<int> CanMoveCounter = new List<int>();
            int ActivePlayerID = 0;

            for (int i = 0; i < Game[this.LOCALPLAYERID].Player.Count; i++)
            {
                if (Game[this.LOCALPLAYERID].Player[i].IsWalk(DiceArray[0]))
                {
                    CanMoveCounter.Add(i);
                    ActivePlayerID = i;
                }
            }
            Debug.Log("CanMoveCounter: " + CanMoveCounter.Count);

            if (CanMoveCounter.Count == 1)
            {
                Debug.Log("ActivePlayerID:- " + ActivePlayerID);
                var obtained_index = Game[this.LOCALPLAYERID].Player[ActivePlayerID].Index;
                // Example: a token on 53 with a 4 would reach 57 and is not moved automatically.
                if (Game[this.LOCALPLAYERID].Player[ActivePlayerID].Index + DiceArray[0] <= 56)
                {
                    Debug.Log("Dice Array Count " + DiceArray.Count);

                    yield return new WaitForSeconds(0.5f);
                    ObscuredInt DValue = DiceArray[0];

                    Debug.Log("Dice Array Count " + DiceArray.Count);

                    // A home token must first hide its die's history image; if none is visible,
                    // the move is not sent. The board-token branch below sends without that check.
                    if (Game[this.LOCALPLAYERID].Player[ActivePlayerID].Index == -1)
                    {
                        if (!CloseForMe(DValue))
                        {
                            yield break;
                        }

                        this.DeactivateTokensOfPlayer(this.LOCALPLAYERID);


                        DoAutoMoveAfterCallback(this.rootObject.table.room, LOCALPLAYERID.ToString(),
                            ActivePlayerID.ToString(), DValue.ToString(), MiniJSON.Json.Serialize(DiceArray),
                           () => RemoveDice(DValue),
                           () => StartCoroutine(MovePlayerAuto(ActivePlayerID, DValue, this.LOCALPLAYERID)));
                    }
                    else
                    {
                        this.DeactivateTokensOfPlayer(this.LOCALPLAYERID);

                        DoAutoMoveAfterCallback(this.rootObject.table.room, LOCALPLAYERID.ToString(),
                            ActivePlayerID.ToString(), DValue.ToString(), MiniJSON.Json.Serialize(DiceArray),
                           () => RemoveDice(DValue),
                           () => StartCoroutine(MovePlayerAuto(ActivePlayerID, DValue, this.LOCALPLAYERID)));
                    }
                }
            }
            else if (CanMoveCounter.Count > 1)
            {
                int PredefineMove = 0;

                for (var i = 0; i < CanMoveCounter.Count; i++)
                {
                    if (Game[this.LOCALPLAYERID].Player[CanMoveCounter[0]].Index == Game[this.LOCALPLAYERID].Player[CanMoveCounter[i]].Index && Game[this.LOCALPLAYERID].Player[CanMoveCounter[i]].Index != -1)
                    {
                        PredefineMove += 1;
                    }
                }

                Debug.Log("PredefineMove " + PredefineMove + " Canmove " + CanMoveCounter.Count);

                // tokensAtHome counts tokens whose Index is -1.
                int tokensAtHome = 0;
                for (int i = 0; i < 4; i++)
                {
                    if (Game[this.LOCALPLAYERID].Player[i].Index == -1)
                    {
                        tokensAtHome += 1;
                    }
                }

                // All four tokens at home and all able to move happens only with a 6; the first
                // token is sent out with it.
                if (CanMoveCounter.Count == 4 && tokensAtHome == 4)
                {
                    // GetSixOrOne returns 6 only when no 1 is pending.
                    if (this.GetSixOrOne() == 6)
                    {
                        ObscuredInt values = this.GetSixOrOne();

                        if (!CloseForMe(values))
                        {
                            yield break;
                        }

                        this.DeactivateTokensOfPlayer(this.LOCALPLAYERID);

                        DoAutoMoveAfterCallback(this.rootObject.table.room, this.LOCALPLAYERID.ToString(),
                           CanMoveCounter[0].ToString(), values.ToString(), MiniJSON.Json.Serialize(DiceArray),
                          () => StartCoroutine(MovePlayerAuto(CanMoveCounter[0], values, this.LOCALPLAYERID)),
                          () => RemoveDice(values),
                           () => this.DeactivateTokensOfPlayer(this.LOCALPLAYERID));
                    }
                    else
                    {
                        this.ActivateTokensOfPlayer(this.LOCALPLAYERID, CanMoveCounter);
                    }
                }
                else
                {
                    this.ActivateTokensOfPlayer(this.LOCALPLAYERID, CanMoveCounter);
                }
            }
        }
        else
        {
            List<int> CanMoveCounter = new List<int>();
            for (int i = 0; i < Game[this.LOCALPLAYERID].Player.Count; i++)
            {
                for (int j = 0; j < DiceArray.Count; j++)
                {
                    // A token that can use two dice is listed twice here; Distinct below keeps one
                    // entry per token.
                    if (Game[this.LOCALPLAYERID].Player[i].IsWalk(DiceArray[j]))
                    {
                        CanMoveCounter.Add(i);
                    }
                }
            }

            int tokensAtHome = 0;
            for (int i = 0; i < 4; i++)
            {
                if (Game[this.LOCALPLAYERID].Player[i].Index == -1)
                {
                    tokensAtHome += 1;
                }
            }

            List<int> CanPlayingtoken = new List<int>();

            CanPlayingtoken = CanMoveCounter.Distinct().ToList();
            CanMoveCounter = CanPlayingtoken;

            Debug.Log("CanMoveCounter: " + CanMoveCounter.Count);

            if (CanMoveCounter.Count > 0)
            {
                if (CanMoveCounter.Count == 4 && tokensAtHome == 4)
                {
                    if (this.GetSixOrOne() == 6)
                    {
                        int values = this.GetSixOrOne();

                        if (!CloseForMe(values))
                        {
                            yield break;
                        }

                        this.DeactivateTokensOfPlayer(this.LOCALPLAYERID);

                        DoAutoMoveAfterCallback(this.rootObject.table.room, this.LOCALPLAYERID.ToString(),
                          CanMoveCounter[0].ToString(), values.ToString(), MiniJSON.Json.Serialize(DiceArray),
                          () => StartCoroutine(MovePlayerAuto(CanMoveCounter[0], values, this.LOCALPLAYERID)),
                          () => RemoveDice(values),
                          () => this.DeactivateTokensOfPlayer(this.LOCALPLAYERID));
                    }
                    else
                    {
                        this.ActivateTokensOfPlayer(this.LOCALPLAYERID, CanMoveCounter);
                    }
                }
                else
                {
                    this.ActivateTokensOfPlayer(this.LOCALPLAYERID, CanMoveCounter);
                }
            }
        }
    }

    /// <summary>
    /// Calls DeActiveMe on all four tokens of a seat.
    /// </summary>
    public void DeactivateTokensOfPlayer(int indexOfPlayer)
    {
        for (int i = 0; i < 4; i++)
        {
            Game[indexOfPlayer].Player[i].DeActiveMe();
        }
    }

    /// <summary>
    /// Calls DisableToken on all four tokens of a seat.
    /// </summary>
    public void DisableTokensOfPlayer(int indexOfPlayer)
    {
        for (int i = 0; i < 4; i++)
        {
            Game[indexOfPlayer].Player[i].DisableToken();
        }
    }

    /// <summary>
    /// Activates only the listed tokens; a duplicate index activates the same token twice.
    /// </summary>
    public void ActivateTokensOfPlayer(int indexOfPlayer, List<int> tokenIndexes)
    {
        for (int i = 0; i < tokenIndexes.Count; i++)
        {
            Game[indexOfPlayer].Player[tokenIndexes[i]].ActiveMe();
        }
    }

    /// <summary>
    /// Sends move_made with the room, seat, token, die and the pending dice serialized before
    /// removal. The success actions run in the given order when the server acknowledges; the
    /// acknowledgement content is not checked, and nothing runs if no acknowledgement arrives.
    /// </summary>
    public void DoAutoMoveAfterCallback(string roomNo, string playerIndex, string tokenIndex,
        string diceValue, string serializedDiceArray, params System.Action[] doActionOnSuccess)
    {
        Dictionary<string, string> diceRolledParameter = new Dictionary<string, string>();
        diceRolledParameter["room"] = roomNo;
        diceRolledParameter["player_index"] = playerIndex;
        diceRolledParameter["token_index"] = tokenIndex;
        diceRolledParameter["dice_value"] = diceValue;
        diceRolledParameter["pending_dices"] = serializedDiceArray;

        this.socket.Emit("move_made", new JSONObject(diceRolledParameter), (obj) =>
        {
            for (int i = 0; i < doActionOnSuccess.Length; i++)
            {
                doActionOnSuccess[i].Invoke();
            }
        });
    }

    /// <summary>
    /// The exit panel opens only outside the lobby.
    /// </summary>
    public void Action_Open_Exit()
    {
        SoundManager.Instance.PlayTapSound();
        if (!this.JoinUi2P.UI.activeSelf && !this.JoinUi4P.UI.activeSelf)
        {
            AnimationHandler.instance.SlideAnimation(ExitUI, true, AnimationType.SlideLeftToRight);
        }
    }

    public void Action_Close_Exit()
    {
        SoundManager.Instance.PlayTapSound();
        AnimationHandler.instance.SlideAnimation(ExitUI, false, AnimationType.SlideLeftToRight);
    }

    /// <summary>
    /// Sends leaveTable and loads the main scene from the acknowledgement; the loading screen shows
    /// while waiting.
    /// </summary>
    public void Action_Exit_Yes()
    {
        AnimationHandler.instance.SlideAnimation(ExitUI, false, AnimationType.SlideLeftToRight);
        SoundManager.Instance.PlayTapSound();

        Dictionary<string, string> _param = new Dictionary<string, string>();
        _param["token"] = CurrentUser.Token;
        _param["room"] = this.rootObject.table.room;

        socket.Emit("leaveTable", new JSONObject(_param), (obj) =>
        {
            Debug.Log("Room Quit " + this.rootObject.table.room + " " + obj[0]);
            SceneManager.LoadScene(sceneName: "MainScene");
        });
        LoadingScript.Show();
    }

    /// <summary>
    /// Returns 6 when a 6 is pending and a 1 is not, else -1: [6, 3] gives 6, [6, 1] gives -1 and
    /// [3] gives -1.
    /// </summary>
    int GetSixOrOne()
    {
        if (DiceArray.Contains(6) && DiceArray.Contains(1))
        {
            return -1;
        }
        if (DiceArray.Contains(6))
        {
            return 6;
        }
        return -1;
    }

    public void Action_TestingDice(int val)
    {
        TestingDice = true;
        ExpactedDice = val;
    }

    /// <summary>
    /// Toggles the emoji panel.
    /// </summary>
    public void Action_Emoji_Open()
    {
        SoundManager.Instance.PlayTapSound();
        if (!EmojiUI.activeSelf)
            EmojiUI.SetActive(true);
        else
            EmojiUI.SetActive(false);
    }

    /// <summary>
    /// Removes the first entry equal to the value. A value absent from a non-empty list makes
    /// IndexOf return -1 and RemoveAt throw.
    /// </summary>
    public void RemoveDice(int diceValue)
    {
        if (DiceArray.Count > 0)
            DiceArray.RemoveAt(DiceArray.IndexOf(diceValue));
    }

    public void Action_Emoji_Close()
    {
        SoundManager.Instance.PlayTapSound();
        this.EmojiUI.SetActive(false);
    }

    /// <summary>
    /// Sends an emoji index for the local seat and plays it at once at the local seat without
    /// waiting for the reply.
    /// </summary>
    public void Action_Emoji_Send(int index)
    {
        SoundManager.Instance.PlayTapSound();

        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters["room"] = this.rootObject.table.room;
        parameters["position"] = this.LOCALPLAYERID.ToString();
        parameters["emoji_index"] = index.ToString();

        socket.Emit("send_emoji", new JSONObject(parameters), (obj) =>
        {
            print("send_emoji " + obj);
        });
        this.EmojiUI.SetActive(false);

        GameObject emojiObject = Instantiate(EmojiPrefab);

        emojiObject.GetComponent<EmojiAnimation>().sprites = this.Emojis[index].sprites;

        emojiObject.transform.SetParent(this.EmojiParent);
        emojiObject.transform.position = Game[this.LOCALPLAYERID].EmojiPos.position;
        emojiObject.transform.localScale = Vector3.one;
        emojiObject.SetActive(true);
    }

    /// <summary>
    /// Plays a received emoji for this room, only when the game chat setting is on.
    /// </summary>
    private void Onreceived_emoji(SocketIOEvent e)
    {
        print("Onreceived_emoji " + e.data.ToString());

        if (CurrentUser.GameChat)
        {
            if (e.data.GetField("room").ToString().JsonToString() != this.rootObject.table.room) return;

            int position = int.Parse(e.data.GetField("position").ToString().JsonToString());
            int emoji_index = int.Parse(e.data.GetField("emoji_index").ToString().JsonToString());
            int emoji_send_to = int.Parse(e.data.GetField("emoji_send_to").ToString().JsonToString());

            StartCoroutine(ReceivedEmoji(emoji_index, position, emoji_send_to));
        }
    }

    /// <summary>
    /// Spawns the emoji at the sender's seat, flies it over one second to the seat whose user id
    /// label equals emojiTo, and destroys it after three seconds. If no label matches, Find gives
    /// null, IndexOf gives -1 and Game[-1] throws.
    /// </summary>
    IEnumerator ReceivedEmoji(int emojiIndex, int emojiFrom, int emojiTo)
    {
        GameObject _emojiObject = Instantiate(EmojiObjects[emojiIndex]);
        _emojiObject.transform.position = Game[emojiFrom].EmojiPos.position;
        _emojiObject.transform.SetParent(this.EmojiParent);
        _emojiObject.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);

        var _target = UIPlayer.Find(x => x.userId.text == emojiTo.ToString());
        var _targetIndex = UIPlayer.IndexOf(_target);
        var _targetPos = Game[_targetIndex].EmojiPos.position;

        _emojiObject.transform.DOMove(_targetPos, 1);
        yield return new WaitForSeconds(3);
        Destroy(_emojiObject);
    }

    /// <summary>
    /// Sends an emoji aimed at a user id and plays the same flight locally.
    /// </summary>
    public void SendEmoji(int emojiIndex, int targetUserId)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters["room"] = this.rootObject.table.room;
        parameters["position"] = this.LOCALPLAYERID.ToString();
        parameters["emoji_index"] = emojiIndex.ToString();
        parameters["emoji_send_to"] = targetUserId.ToString();

        socket.Emit("send_emoji", new JSONObject(parameters), (obj) =>
        {
            print("send_emoji " + obj);
        });

        StartCoroutine(OnEmojiSent(emojiIndex, targetUserId));
    }

    IEnumerator OnEmojiSent(int index, int targetUserId)
    {
        GameObject _emojiObject = Instantiate(EmojiObjects[index]);
        _emojiObject.transform.position = Game[LOCALPLAYERID].EmojiPos.position;
        _emojiObject.transform.SetParent(this.EmojiParent);
        _emojiObject.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);

        var _target = UIPlayer.Find(x => x.userId.text == $"{targetUserId}");
        var _targetIndex = UIPlayer.IndexOf(_target);
        var _targetPos = Game[_targetIndex].EmojiPos.position;

        _emojiObject.transform.DOMove(_targetPos, 1);
        yield return new WaitForSeconds(3);
        Destroy(_emojiObject);
    }

    /// <summary>
    /// Sends a preset chat message index with message_send_to fixed at "1", and shows the bubble at
    /// the local seat for three seconds.
    /// </summary>
    public void SendMessage(int chatIndex)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters["room"] = this.rootObject.table.room;
        parameters["position"] = this.LOCALPLAYERID.ToString();
        parameters["message_index"] = chatIndex.ToString();
        parameters["message_send_to"] = "1";

        socket.Emit("send_message", new JSONObject(parameters), (obj) =>
        {
            print("send_message " + obj);
        });

        StartCoroutine(OnMessageSent(chatIndex));
    }

    IEnumerator OnMessageSent(int index)
    {
        GameObject _messageObject = Instantiate(ChatPrefab);
        _messageObject.GetComponentInChildren<Text>().text = ChatMessages[index].text;
        _messageObject.transform.position = Game[LOCALPLAYERID].ChatPos.position;
        _messageObject.transform.SetParent(ChatPrefab.transform.parent);
        _messageObject.transform.localScale = Vector3.one;
        _messageObject.SetActive(true);
        yield return new WaitForSeconds(3);
        Destroy(_messageObject);
    }

    /// <summary>
    /// Shows a preset message for this room at the sender's seat, only when game chat is on.
    /// </summary>
    private void OnReceivedMessage(SocketIOEvent e)
    {
        if (CurrentUser.GameChat)
        {
            print("OnReceivedChat " + e.data.ToString());

            if (e.data.GetField("room").ToString().JsonToString() != this.rootObject.table.room) return;

            int position = int.Parse(e.data.GetField("position").ToString().JsonToString());
            int message_index = int.Parse(e.data.GetField("message_index").ToString().JsonToString());

            StartCoroutine(ReceivedMessage(message_index, position));
        }
    }

    IEnumerator ReceivedMessage(int messageIndex, int messageFrom)
    {
        GameObject _messageObject = Instantiate(ChatPrefab);
        _messageObject.GetComponentInChildren<Text>().text = ChatMessages[messageIndex].text;
        _messageObject.transform.position = Game[messageFrom].ChatPos.position;
        _messageObject.transform.SetParent(ChatPrefab.transform.parent);
        _messageObject.transform.localScale = Vector3.one;
        _messageObject.SetActive(true);
        yield return new WaitForSeconds(3);
        Destroy(_messageObject);
    }

    /// <summary>
    /// During a game, losing focus records the time. On return, an absence longer than 90 seconds,
    /// such as 120, reloads the main scene.
    /// </summary>
    void OnApplicationFocus(bool hasFocus)
    {
        if (!ISGameStarted) return;
        if (!hasFocus)
        {
            ExitTime = Time.realtimeSinceStartup;
        }
        else
        {
            float diff = Time.realtimeSinceStartup - ExitTime;
            print("diff " + diff);
            if (diff > 90f)
            {
                LoadingScript.Show();
                SceneManager.LoadScene(sceneName: "MainScene");
            }
            ExitTime = 0;
        }
        print("Connect " + socket.socket.IsAlive);
    }

    /// <summary>
    /// Asks the server for the token list; the tokens arrive as a tokenList event that
    /// OnTokenListReceived handles.
    /// </summary>
    [ContextMenu("RequestForTokenList")]
    public void RequestForTokenList()
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters["room"] = this.rootObject.table.room;
        Debug.Log("requestTokens ");
        socket.Emit("requestTokens", new JSONObject(parameters), (obj) =>
        {
            Debug.Log("requestTokens Response ");
        });
    }

    /// <summary>
    /// Applies a tokenList event through SetTokens.
    /// </summary>
    public void OnTokenListReceived(SocketIOEvent e)
    {
        SimpleJSON.JSONNode response = SimpleJSON.JSON.Parse(e.data.ToString());
        this.SetTokens(response);

        print(response.ToString());
    }

    public void OnKnock_Knock(SocketIOEvent e)
    {

        SimpleJSON.JSONNode response = SimpleJSON.JSON.Parse(e.data.ToString());
        print(response.ToString());
    }

    /// <summary>
    /// Maps each server event to its handler; connect_error uses an inline lambda that only logs.
    /// </summary>
    public void SubscribeEvent()
    {
        socket.On("connect", connect);
        socket.On("connect_error", (SocketIOEvent obj) =>
        {
            print("connect_error " + obj.data.ToString());
        });
        socket.On("disconnect", disconnect);
        socket.On("playerJoin", OnplayerJoin);
        socket.On("playerLeft", OnplayerLeft);
        socket.On("startGame", OnstartGame);
        socket.On("make_diceroll", NewOnMakeDiceRoll);
        socket.On("dice_rolled", NewOnDiceRolled);
        socket.On("make_move", NewOnMakeMove);
        socket.On("move_made", NewOnMoveMade);
        socket.On("token_killed", Ontoken_killed);
        socket.On("complete_turn", Oncomplete_turn);
        socket.On("end_game", Onend_game);
        socket.On("received_emoji", Onreceived_emoji);
        socket.On("received_message", OnReceivedMessage);
        socket.On("life_deduct", Onlife_deduct);
        socket.On("tokenList", OnTokenListReceived);
        socket.On("pong", OnPongReceived);
        socket.On("knock_knock", OnKnock_Knock);
        socket.On("startGameAbort", OnGameAbort);
        socket.On("auto_move_dice", AutoMoveOnSkip);
    }

    /// <summary>
    /// Removes the handlers registered by SubscribeEvent, using the same method references.
    /// </summary>
    public void UnSubscribeEvent()
    {
        socket.Off("connect", connect);
        socket.Off("disconnect", disconnect);
        socket.Off("playerJoin", OnplayerJoin);
        socket.Off("playerLeft", OnplayerLeft);
        socket.Off("startGame", OnstartGame);
        socket.Off("make_diceroll", NewOnMakeDiceRoll);
        socket.Off("dice_rolled", NewOnDiceRolled);
        socket.Off("make_move", NewOnMakeMove);
        socket.Off("move_made", NewOnMoveMade);
        socket.Off("token_killed", Ontoken_killed);
        socket.Off("complete_turn", Oncomplete_turn);
        socket.Off("end_game", Onend_game);
        socket.Off("received_emoji", Onreceived_emoji);
        socket.Off("received_message", OnReceivedMessage);
        socket.Off("life_deduct", Onlife_deduct);
        socket.Off("tokenList", OnTokenListReceived);
        socket.Off("pong", OnPongReceived);
        socket.Off("knock_knock", OnKnock_Knock);
        socket.Off("startGameAbort", OnGameAbort);
        socket.Off("auto_move_dice", AutoMoveOnSkip);
    }

    /// <summary>
    /// Server-chosen move for the current seat. In a roll phase the dice animation plays first and
    /// the move follows one second later; otherwise the move runs at once.
    /// </summary>
    public void AutoMoveOnSkip(SocketIOEvent e)
    {
        Debug.Log("auto_move_dice: " + e.data);

        int diceVal = int.Parse(e.data["dice"].ToString());
        int tokenIndex = int.Parse(e.data["token_index"].ToString());

        if (e.data["current_turn_type"].ToString().JsonToString() == "roll")
        {
            StartCoroutine(AutoDiceRollAndThenAutoMove(diceVal, tokenIndex));
        }
        else
        {
            AutoMove(diceVal, tokenIndex);
        }
    }

    private IEnumerator AutoDiceRollAndThenAutoMove(int diceVal, int tokenIndex)
    {
        Hand.SetActive(false);
        Game[CurrentTurn].Dice.image.raycastTarget = false;

        SoundManager.Instance.PlayDiceSound();
        localDiceAnimationRoutine = StartCoroutine(LocalDiceAnimation(CurrentTurn, diceVal));

        // One second covers the 20-frame animation of about 0.66 seconds.
        yield return new WaitForSeconds(1f);

        AutoMove(diceVal, tokenIndex);
    }

    /// <summary>
    /// Clears the pending dice and moves the token whose MyOwnID equals tokenIndex. The condition
    /// reads (active and not finished) or a 6, so with a 6 even a home token qualifies and the walk
    /// check is skipped. Only the first matching token moves.
    /// </summary>
    private void AutoMove(int diceVal, int tokenIndex)
    {
        DiceArray.Clear();

        for (int i = 0; i < Game[CurrentTurn].Player.Count; i++)
        {
            var t = Game[CurrentTurn].Player[i];

            if (t.IsActive && !t.IsFinished || diceVal == 6)
            {
                if ((t.IsWalk(diceVal) || diceVal == 6) && t.MyOwnID == tokenIndex)
                {
                    Debug.Log("movingggggggggggggggggggggggggggggggggggggggggggggggggg");
                    StartCoroutine(MovePlayerAuto(t.MyOwnID, diceVal, CurrentTurn));
                    break;
                }
                Debug.Log($"Move Not Possible... Token Index: {t.Index}");
            }
        }
    }

    /// <summary>
    /// Returns to the main scene when the aborted table's room number equals this room.
    /// </summary>
    public void OnGameAbort(SocketIOEvent e)
    {
        SimpleJSON.JSONNode response = SimpleJSON.JSON.Parse(e.data.ToString());

        Debug.Log(response.ToString());

        int room = response["table"]["room"].AsInt;

        if (this.roomCode == room)
        {
            ToastMessage.Instance.showToastOnUiThread("Something Went wrong.");
            SceneManager.LoadScene(sceneName: "MainScene");
        }
    }

    /// <summary>
    /// Tells the server the app went to background; the payload is empty and the reply is ignored.
    /// </summary>
    [ContextMenu("SendGameInBackgroundEmit")]
    void SendGameInBackgroundEmit()
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();

        socket.Emit("go_in_background", new JSONObject(parameters), (obj) =>
        {
        });
    }

    /// <summary>
    /// Runs the resume path as if the app had come back from background.
    /// </summary>
    [ContextMenu("ComeInForground")]
    void ComeInForground()
    {
        OnApplicationPause(false);
    }

    /// <summary>
    /// Runs the pause path as if the app had gone to background.
    /// </summary>
    [ContextMenu("GoInBackground")]
    void GoInBackground()
    {
        OnApplicationPause(true);
    }

    /// <summary>
    /// On resume it resets the missed-ping count, restarts the ping and internet routines, shows
    /// loading and resyncs through BackgroundJoinPreviousGame. On pause it notifies the server,
    /// clears IsJoinSuccess and stops both routines. The restarted routines wait until the resync
    /// sets IsJoinSuccess again.
    /// </summary>
    void OnApplicationPause(bool isApplicationPause)
    {
        Debug.Log("OnApplicationPause : " + isApplicationPause);
        if (!isApplicationPause)
        {
            pingCount = 0;
            StopCoroutine(pingRoutine);
            StopCoroutine(internetRoutine);
            pingRoutine = StartCoroutine(PingRoutine());
            internetRoutine = StartCoroutine(CheckInternetRoutine());
            LoadingScript.Show();
            BackgroundJoinPreviousGame();
        }
        else
        {
            SendGameInBackgroundEmit();
            IsJoinSuccess = false;
            StopCoroutine(pingRoutine);
            StopCoroutine(internetRoutine);
        }
    }

    /// <summary>
    /// Shows the local user's profile: avatar 0 downloads the picture, and avatar n from 1 upward
    /// shows ProfileTextures[n - 1].
    /// </summary>
    public void ShowProfile()
    {
        if (CurrentUser.Avatar == 0)
        {
            StartCoroutine(SetProfileTexture());
        }
        else
        {
            ProfileAvatar.texture = ProfileTextures[CurrentUser.Avatar - 1];
        }
        ProfileName.text = CurrentUser.Name;

        ProfilePanel.SetActive(true);
    }

    /// <summary>
    /// Copies name and picture from the tapped seat's UI into the other-player panel.
    /// </summary>
    public void ShowOtherUserProfile(PlayerUI playerUI)
    {
        OtherPlayerProfileName.text = playerUI.txtPlayerName.text;
        OtherPlayerProfileImage.texture = playerUI.ProfilePic.texture;

        OtherPlayerProfilePanel.SetActive(true);
    }

    public void CloseProfile()
    {
        ProfilePanel.SetActive(false);
    }

    public void CloseOtherUserProfile()
    {
        OtherPlayerProfilePanel.SetActive(false);
    }

    /// <summary>
    /// Downloads the local user's picture; relative paths get the API base prefix.
    /// </summary>
    IEnumerator SetProfileTexture()
    {
        string url = CurrentUser.ProfilePic.StartsWith("http") ? CurrentUser.ProfilePic : Constants.APIBaseURL + CurrentUser.ProfilePic;
        WWW www = new WWW(url);
        yield return www;
        ProfileAvatar.texture = www.texture;
    }

    /// <summary>
    /// Sets seat 0's picture after the frame ends, downloading for avatar 0 with the API base
    /// always prefixed.
    /// </summary>
    IEnumerator SetPlayerTexture()
    {
        yield return new WaitForEndOfFrame();
        if (CurrentUser.Avatar == 0)
        {
            string url = Constants.APIBaseURL + CurrentUser.ProfilePic;
            WWW www = new WWW(url);
            yield return www;
            UIPlayer[0].ProfilePic.texture = www.texture;
        }
        else
        {
            UIPlayer[0].ProfilePic.texture = ProfileTextures[CurrentUser.Avatar - 1];
        }
    }

    /// <summary>
    /// Asks the server to start the game for the room shown in txtroomcode.
    /// </summary>
    public void SkipWaitingStartGame()
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters["room"] = txtroomcode.text;

        socket.Emit("startGame", new JSONObject(parameters), (obj) =>
        {
            print("---> res: " + obj);
        });

        print("Emitted: startGame ");
        print("room: " + txtroomcode.text);
    }

    /// <summary>
    /// Takes a screenshot and opens the share sheet with it. CaptureScreenshot writes the file at
    /// the end of the frame, under the persistent data path on mobile, so the 500-millisecond wait
    /// gives it time before sharing.
    /// </summary>
    public async void CatureAndShare()
    {
        string title = "I've just WON!";
        string subject = "Hey, I've just won a match in ObviRix!";

        string _fileName = $"/LudoCash-{txtroomcode.text}.png";
        string screenShotPath = Application.persistentDataPath + _fileName;
        ScreenCapture.CaptureScreenshot(_fileName);
        await Task.Delay(500);
        print("Successfully Taken Screenshot: PATH:: " + screenShotPath);
        new NativeShare().SetTitle(title).AddFile(screenShotPath).SetText(subject).Share();
    }

    /// <summary>
    /// Toggles the given menu object.
    /// </summary>
    public void ToggleMenu(GameObject menu)
    {
        SoundManager.Instance.PlayTapSound();
        menu.SetActive(!menu.activeSelf);
    }

    /// <summary>
    /// Test layout that stacks every token of every seat on tile 1.
    /// </summary>
    public void Test()
    {
        print("Test-------------------------Started");

        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                this.Game[i].Player[j].Index = 1;
                this.Game[i].Player[j].IsActive = true;
                this.Game[i].Way[1].Players.Add(this.Game[i].Player[j]);
                this.Game[i].Player[j].transform.SetParent(this.Game[i].Way[1].transform);
                SetChild.Instance.SetGridChild(this.Game[i].Way[1]);
            }
        }
        print("Test-------------------------Ended");
    }

    /// <summary>
    /// Any pong resets the missed-ping count.
    /// </summary>
    public void OnPongReceived(SocketIOEvent e)
    {
        SimpleJSON.JSONNode response = SimpleJSON.JSON.Parse(e.data.ToString());
        this.pingCount = 0;
    }

    /// <summary>
    /// Reconnect join: a joined value of 1 resyncs through BackgroundJoinPreviousGame, and any
    /// other value loads the main scene. A status other than 1 is ignored.
    /// </summary>
    public void Join()
    {
        Dictionary<string, string> joinTableParameter = new Dictionary<string, string>();
        joinTableParameter["token"] = CurrentUser.Token;

        socket.Emit("join", new JSONObject(joinTableParameter), (obj) =>
        {
            if (int.Parse(obj[0].GetField("status").ToString()) == 1)
            {
                int _joined = int.Parse(obj[0].GetField("joined").ToString());
                if (_joined == 1)
                {
                    this.pingCount = 0;
                    BackgroundJoinPreviousGame();
                }
                else
                {
                    SceneManager.LoadScene(sceneName: "MainScene");
                }
            }
        });
    }

    /// <summary>
    /// Raises onInternetDisconnected on a change away from On and onInternetConnected on a change
    /// away from Off, then stores the new status. A repeated status raises nothing.
    /// </summary>
    public void ChangeCurrentInternetStatus(InternetStatus targetStatus)
    {
        if (this.currentInternetStatus != targetStatus)
        {
            if (this.currentInternetStatus == InternetStatus.On)
            {
                onInternetDisconnected.Invoke();
            }
            else if (this.currentInternetStatus == InternetStatus.Off)
            {
                onInternetConnected.Invoke();
            }
        }
        currentInternetStatus = targetStatus;
    }

    public void TurnOffTimerSound()
    {
        SoundManager.Instance.TimerSoundoff();
    }

    #region PingPong

    /// <summary>
    /// waitTime is the number of seconds between pings; pingDropCount is how many unanswered pings
    /// are tolerated before going Off.
    /// </summary>
    [Header("PingPong")]
    public float waitTime;
    public int pingDropCount;
    /// <summary>
    /// Pings sent since the last reply; CheckInternetRoutine sets it to 1000 to hold the status
    /// Off.
    /// </summary>
    public int pingCount;
    Coroutine pingRoutine;
    Coroutine internetRoutine;
    /// <summary>
    /// Status last set through ChangeCurrentInternetStatus.
    /// </summary>
    public InternetStatus currentInternetStatus;

    public UnityEvent onInternetConnected;
    public UnityEvent onInternetDisconnected;
    /// <summary>
    /// IPv6 address seen on the previous check; a change counts as a lost connection.
    /// </summary>
    public string lastIP;

    /// <summary>
    /// Waits for a join, then pings forever. Each cycle first updates the status: more than
    /// pingDropCount unanswered pings gives Off, fewer while Off gives On, and a count equal to the
    /// limit changes nothing. Example: with pingDropCount 3, the fourth unanswered ping brings the
    /// count to 4 and the next cycle goes Off. The acknowledgement or a pong resets the count to 0.
    /// </summary>
    public IEnumerator PingRoutine()
    {
        while (!this.IsJoinSuccess)
            yield return null;

        while (true)
        {
            if (pingCount > pingDropCount)
            {
                ChangeCurrentInternetStatus(InternetStatus.Off);
            }
            if (pingCount < pingDropCount && currentInternetStatus == InternetStatus.Off)
            {
                ChangeCurrentInternetStatus(InternetStatus.On);
            }

            // The wait comes between the status check and the next ping, so the status lags by one
            // interval.
            yield return new WaitForSeconds(waitTime);

            Dictionary<string, string> pingParameter = new Dictionary<string, string>();
            pingParameter["pingCount"] = (pingCount % 1000000007).ToString();
            socket.Emit("ping", new JSONObject(pingParameter), (obj) =>
            {
                SimpleJSON.JSONNode response = SimpleJSON.JSON.Parse(obj[0].ToString());
                this.pingCount = 0;
            });
            pingCount++;
            yield return null;
        }
    }

    /// <summary>
    /// Records the IPv6 address until a join succeeds, then checks every frame. No reachability or
    /// a changed address marks the internet Off and sets pingCount to 1000, which keeps PingRoutine
    /// from going back On until a reply resets the count.
    /// </summary>
    public IEnumerator CheckInternetRoutine()
    {
        while (!IsJoinSuccess)
        {
            lastIP = IPManager.GetIP(ADDRESSFAM.IPv6);
            yield return null;
        }

        while (true)
        {
            string currentIP = IPManager.GetIP(ADDRESSFAM.IPv6);
            if (Application.internetReachability == NetworkReachability.NotReachable || lastIP != currentIP)
            {
                ChangeCurrentInternetStatus(InternetStatus.Off);
                lastIP = currentIP;
                pingCount = 1000;
                Debug.Log("Internet is not reachable Called");
            }
            yield return null;
        }
    }
    #endregion

    /// <summary>
    /// Mutes all audio while the loading screen shows; HideLoadingScreen restores full volume.
    /// </summary>
    public void ShowLoadingScreen()
    {
        AudioListener.volume = 0f;
        LoadingScript.Show();
    }

    public void HideLoadingScreen()
    {
        AudioListener.volume = 1f;
        LoadingScript.Hide();
    }

    /// <summary>
    /// Stops the ping and internet routines when this object is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        StopCoroutine(pingRoutine);
        StopCoroutine(internetRoutine);
    }
}
