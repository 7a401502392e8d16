/*
 * Runs a dice-and-token race game in the Ludo style for two or four seats. The local player holds
 * one seat, and in AI mode a computer routine rolls and moves for the others. Start sets up seats,
 * colours and lives, then GetActiveTurn drives every turn: NexTurn picks the seat, and a roll
 * (DiceAction for the player, AIDICEMove then AITAKETURN for the computer) fills DiceArray. The
 * chosen token is then walked square by square by MovePlayerAuto and MovePlayer, or by
 * AIMovePlayer. DiceValue, DiceArray, DICECOUNTER and SpecialMove are shared by all these steps
 * and decide whether a seat keeps the turn, and WinCheck ends the game at the first seat with four
 * tokens on square 56 or when one seat is left.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// When set, GiveDiceVal returns TestDiceVal for every roll instead of a random value; it is
    /// checked before TestingDice.
    /// </summary>
    public bool IsTesting = false;
    public int TestDiceVal;
    public static GameManager Instance;
    [HideInInspector] public List<Transform> P1Green;
    [HideInInspector] public List<Transform> P2Yellow;
    [HideInInspector] public List<Transform> P3Blue;
    [HideInInspector] public List<Transform> P4Red;

    public List<Transform> P1;
    public List<Transform> P2;
    public List<Transform> P3;
    public List<Transform> P4;

    public GameObject PX;
    /// <summary>
    /// One entry per seat, holding its tokens, path squares, die, lives and state flags; SetMySeat
    /// rotates this list once at start.
    /// </summary>
    public List<GameElements> Game;

    [HideInInspector] public bool ShowPathGreen;
    [HideInInspector] public bool ShowPathYellow;
    [HideInInspector] public bool MoveOnPathGreen = false;
    [HideInInspector] public float val;

    public List<Button> Dice;
    public List<Sprite> Dicemat;
    /// <summary>
    /// True while MovePlayer or AIMovePlayer is walking a token; Action_Skip does nothing while it
    /// is set.
    /// </summary>
    public bool MoveInProgress = false;

    public Transform TopUI;
    public GameObject GameBoard;

    /// <summary>
    /// Per-seat UI, rotated in step with Game by SetMySeat so UIPlayer[i] belongs to Game[i].
    /// </summary>
    public List<PlayerUI> UIPlayer;
    public List<PlayerColor> playerscolors;
    public List<PlayerImage> playerImages;
    public List<PlayerImage> playerImagesBg;
    public List<Sprite> WinnerSprite;

    /// <summary>
    /// Seat index of the local player: its die is left clickable, turns equal to it wait for the
    /// player instead of the computer, and SetMySeat rotates the seat lists by it.
    /// </summary>
    public int LOCALPLAYERID;
    /// <summary>
    /// Set by SetColors from ComputerPlayConfig.Color; it decides how far the colour list is
    /// rotated and the board angle.
    /// </summary>
    public static int MYCOLORID;
    /// <summary>
    /// Lives each seat starts with; Action_Skip spends one per skip.
    /// </summary>
    public static int MAXLIFE = 3;

    [Header("New Moves")] public GameObject ValueSelectionPanel;
    public RectTransform valueSelectionContainer;
    public Transform leftHandle, rightHandle;
    public List<Button> dbuttons;
    /// <summary>
    /// Number of rolls in the current run of sixes; it selects the dice-history image for the next
    /// roll. NexTurn resets it when the turn moves on or a bonus turn is spent.
    /// </summary>
    public int DICECOUNTER;
    /// <summary>
    /// Dice values not yet played this turn, in roll order; every move removes the value it used.
    /// </summary>
    public List<int> DiceArray;
    /// <summary>
    /// Token index the value picker was opened for; Action_DButton_Move moves this token.
    /// </summary>
    public int UIActivatedPlayer;
    /// <summary>
    /// Bonus turns earned by captures and by tokens reaching square 56; NexTurn keeps the seat and
    /// spends one per turn, WinCheck zeroes it.
    /// </summary>
    public int SpecialMove;


    //Profile

    public GameObject ProfilePanel;
    public RawImage ProfileAvatar;
    public Text ProfileName, ProfileBalance;
    public InputField ProfileMobile, ProfileEmail;
    public Text ProfileReferralCode, ProfileKYCStatus;
    public List<Texture2D> ProfileTextures;

    public Sprite[] CountDownSprites;
    public GameObject CountDownPanel;
    private float minScreenX;
    private float maxScreenX;

    public GameObject MenuOption;

    public Color BlurActiveColor;
    public Color BlurInActiveColor;

    public GameObject Hand;
    private Vector3 HandStartPosition;

    /// <summary>
    /// Last rolled value; a 6 left here makes NexTurn keep the current seat. DiceAction clears it
    /// once a non-six roll is to be played.
    /// </summary>
    public int DiceValue = 0;
    /// <summary>
    /// With TestingDice set and IsTesting clear, every roll returns ExpactedDice.
    /// </summary>
    public int ExpactedDice = 1;
    public bool TestingDice = false;

    /// <summary>
    /// Seat indexes in finishing order; its Count picks the WinnerSprite for the next finisher.
    /// </summary>
    public List<int> Winner;

    [HideInInspector] public List<Players> GamePlayer;


    [Header("Skip")] public GameObject SkipButton;
    /// <summary>
    /// Handle of the running Timer coroutine, stopped before a new one starts and when the game
    /// ends.
    /// </summary>
    private Coroutine coroutine;
    /// <summary>
    /// currentTime and maxTime are the seconds left and the total for the turn timer.
    /// </summary>
    private float currentTime = 0;
    private float maxTime = 0;

    public TurnTimer turnTimer;

    /// <summary>
    /// Seat whose turn it is; Start sets it one step before seat 0 so the first NexTurn lands on
    /// seat 0.
    /// </summary>
    public int CurrentTurn = 0;

    [Header("Exit UI")] public GameObject ExitUI;

    private void Awake()
    {
        // Left screen edge in world units; the right edge is taken as its mirror about x = 0, so
        // these bounds fit a camera centred on the origin.
        var convert =
            Camera.main.ScreenToWorldPoint(new Vector2(0f, 0f)); //Convert value of screen pixel in world unites

        minScreenX = convert.x; //convert to its negative
        maxScreenX = Mathf.Abs(minScreenX); //convert to its positive value
    }

    //Enable and disable PopUp panel
    public void GameMenuButton()
    {
        if (MenuOption.activeSelf)
        {
            MenuOption.SetActive(false);
        }
        else
        {
            MenuOption.SetActive(true);
        }
    }

    public void MainSceneBtn() //LudoExit
    {
        MenuOption.SetActive(false);
        ExitLobbyScript.instance.HideOrShow(true);
    }

    public void HideMenu()
    {
        MenuOption.SetActive(false);
    }

    public void GameSettingBtn() //Settings
    {
        MenuOption.SetActive(false);
        GameSettingsScript.instance.HideOrShow(true);
    }

    /// <summary>
    /// Runs action one frame later; Action_MovePlayer uses it so the popup is adjusted after the
    /// panel has been positioned and switched on in the same call.
    /// </summary>
    public IEnumerator WaitForOnFrame(Action action)
    {
        yield return null;
        action();
    }

    [ContextMenu("AdjustValueContainerPopup")]
    public void AdjustValueContainerPopup()
    {
        // Resets the container to its default offset first, so shifts from an earlier opening do
        // not add up.
        valueSelectionContainer.anchoredPosition = new Vector2(0, 30);
        // Example: with minScreenX at -2.8 and the left handle at -3.1, the container moves right
        // by 0.3 world units.
        float leftHandleX = leftHandle.position.x;

        //LeftHandle
        if (leftHandleX < minScreenX)
        {
            float difference = (minScreenX - leftHandleX);
            valueSelectionContainer.position = new Vector3(valueSelectionContainer.position.x + difference,
                valueSelectionContainer.position.y, valueSelectionContainer.position.z);
        }

        //RightHandle
        if (rightHandle.position.x > maxScreenX)
        {
            // Mirror of the left case: a handle 0.2 past maxScreenX moves the container 0.2 to the
            // left.
            float difference = (rightHandle.position.x - maxScreenX);
            valueSelectionContainer.position = new Vector3(valueSelectionContainer.position.x - difference,
                valueSelectionContainer.position.y, valueSelectionContainer.position.z);
        }
    }

    // Start is called before the first frame update
    IEnumerator Start()
    {
        // Loading stays on screen while the seats are arranged; SetMySeat's rotation decides the
        // order in which all later code indexes Game and UIPlayer.
        LoadingScript.Show();
        // Saved so HandAnimation can return the pointer to this spot after each swing.
        HandStartPosition = Hand.transform.position;
        SetPlayer();
        SetColors();
        SetMySeat();

        yield return new WaitForSeconds(0.2f);


        // Every token starts inactive, so it cannot be picked, and every seat gets MAXLIFE lives.
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                Game[i].Player[j].DeActiveMe();
                Game[i].Life = MAXLIFE;
            }
        }

        // CurrentTurn starts one step before seat 0: with four players NexTurn turns 3 into 4 and
        // wraps it to 0, and with two it adds 2 to 2 and wraps 4 to 0.
        if (ComputerPlayConfig.NumberOfPlayers == 4)
        {
            CurrentTurn = 3;
            for (int i = 0; i < 4; i++)
            {
                Game[i].ISAvailable = true;
                UIPlayer[i].SetLife(MAXLIFE);
            }
        }
        else
        {
            CurrentTurn = 2;
            // With two players only seats 0 and 2 take part; seats 1 and 3 lose their panels and
            // dice.
            Game[0].ISAvailable = true;
            Game[2].ISAvailable = true;
            UIPlayer[0].SetLife(MAXLIFE);
            UIPlayer[2].SetLife(MAXLIFE);
            UIPlayer[2].txtPlayerName.text = "Computer";
            UIPlayer[1].Parent.SetActive(false);
            UIPlayer[3].Parent.SetActive(false);
            Game[1].Dice.gameObject.SetActive(false);
            Game[3].Dice.gameObject.SetActive(false);
        }

        // GetActiveTurn runs one second after the countdown starts, however many countdown frames
        // there are.
        yield return new WaitForSeconds(2);
        LoadingScript.Hide();
        Hand.SetActive(false);
        StartCoroutine(CountDownAnimation());
        yield return new WaitForSeconds(1);
        GetActiveTurn();
    }

    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            ExitLobbyScript.instance.HideOrShow(true);
        }
    }

    IEnumerator HandAnimation()
    {
        // One swing moves 0.25 world units out in 0.25 s and back in 0.25 s; after the 0.5 s wait
        // the position is snapped to the start so each cycle begins from the same place.
        Hand.transform.DOMoveX(Hand.transform.position.x + 0.25f, 0.25f).SetEase(Ease.OutQuad).OnComplete(() =>
        {
            Hand.transform.DOMoveX(HandStartPosition.x, 0.25f).SetEase(Ease.InQuad);
        });
        yield return new WaitForSeconds(0.5f);
        Hand.transform.position = HandStartPosition;
        // The loop restarts itself only while Hand is shown, so hiding it, as DiceThrow does, ends
        // the cycle after the current swing.
        if (Hand.activeSelf)
        {
            StartCoroutine(HandAnimation());
        }
    }

    IEnumerator CountDownAnimation()
    {
        CountDownPanel.SetActive(true);
        SoundManager.Instance.PlayCountDown();
        // Each sprite shows for 0.033 s, about 30 frames a second, on the panel's first child
        // image.
        foreach (Sprite s in CountDownSprites)
        {
            CountDownPanel.transform.GetChild(0).GetComponent<Image>().sprite = s;
            yield return new WaitForSeconds(0.033f);
        }

        CountDownPanel.SetActive(false);
    }

    public void DiceThrow(int index)
    {
        Hand.SetActive(false);
        // Dice buttons pass the seat index plus one (see SetMySeat), so the decrement restores the
        // seat index; the local die is clickable on other turns too, and those rolls are turned
        // away here.
        if (CurrentTurn == LOCALPLAYERID)
        {
            GameDefaults.MyLog("DiceThrow");
            index--;
            StartCoroutine(DiceAction(index));
        }
        else
        {
            Toast.Show("Wait for your turn.");
        }
    }

    public int GiveDiceVal()
    {
        if (IsTesting)
        {
            return TestDiceVal;
        }

        if (TestingDice)
        {
            return ExpactedDice;
        }

        // Rolls 1 to 6, since Random.Range excludes its upper int bound.
        int diceval = UnityEngine.Random.Range(1, 7);
        // Positions of this seat's tokens that are on the board and not finished; two tokens on
        // one square add the same value twice.
        List<int> activeTokenIndexes = new List<int>();
        foreach (Player p in Game[CurrentTurn].Player)
        {
            if (p.IsActive == true && p.IsFinished == false)
            {
                activeTokenIndexes.Add(p.Index);
            }
        }

        activeTokenIndexes.Sort();
        // When every value from 1 to 6 collides somewhere, no redraw can help: the roll stands.
        if (Enumerable.Range(1, 6).All(v => activeTokenIndexes.Any(p => activeTokenIndexes.Contains(p + v))))
        {
            return diceval;
        }

        // Redraws any roll that would land a token exactly on another token of the same seat.
        // Example: tokens at 10 and 13 with a roll of 3 give 10 + 3 = 13, so values are drawn
        // until one hits neither token. With no active tokens the list is empty and the first roll
        // stands.
        for (int i = 0; i < activeTokenIndexes.Count; i++)
        {
            if (activeTokenIndexes.Contains(activeTokenIndexes[i] + diceval))
            {
                do
                {
                    diceval = UnityEngine.Random.Range(1, 7);
                } while (activeTokenIndexes.Contains(activeTokenIndexes[i] + diceval));

                // Resetting to -1 restarts the scan from the first token after a redraw, because
                // the new value may collide with a token already checked. A value that collides
                // nowhere exists (checked above), so the scan ends.
                i = -1;
            }
        }


        return diceval;
    }

    public bool ISSafe(int id)
    {
        // Squares listed here and every square from 51 on count as safe; any other square is
        // unsafe only when its first occupant belongs to the current seat.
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
        }

        if (id >= 51)
        {
            return true;
        }

        if (Game[CurrentTurn].Way[id].Players.Count > 0 &&
            Game[CurrentTurn].Way[id].Players[0].PlayerID == CurrentTurn)
        {
            return false;
        }

        return true;
    }

    public bool ISAtCheckPoint(int id)
    {
        // Same squares as ISSafe plus square 0, the seat's start square; indexes 51 to 56 lie near
        // the finish.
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
        }

        if (id >= 51)
        {
            return true;
        }

        return false;
    }

    IEnumerator DiceAction(int index, bool CheckAgain = false)
    {
        GameDefaults.MyLog(index);
        // With CheckAgain false a new die is rolled and recorded. With CheckAgain true, used after
        // a move while dice remain, the roll is skipped and the remaining DiceArray is offered
        // again; index is then only logged.
        if (CheckAgain == false)
        {
            // Blocks further taps on this die while it rolls.
            Game[index].Dice.GetComponent<Image>().raycastTarget = false;

            DiceValue = GiveDiceVal();

            DiceArray.Add(DiceValue);

            Game[index].Dice.transform.DOPunchScale(Vector3.one, 0.75f, 1, 1);
            SoundManager.Instance.PlayDiceSound();
            // 20 random faces at yieldDelay (0.033 s) each give about 0.66 s of animation before
            // the real face is shown.
            for (int i = 0; i < 20; i++)
            {
                Game[index].Dice.image.sprite = UIPlayer[index].DiceAni[UnityEngine.Random.Range(0, 6)];
                yield return new WaitForSeconds(yieldDelay);
            }

            Game[index].Dice.image.sprite = UIPlayer[index].DiceVal[DiceValue - 1];

            // History image number DICECOUNTER, from 0 to 2, shows this roll.
            UIPlayer[index].imgDiceHistory[DICECOUNTER].sprite = UIPlayer[index].DiceVal[DiceValue - 1];
            UIPlayer[index].imgDiceHistory[DICECOUNTER].enabled = true;

            DICECOUNTER++;

            // A six on the first or second roll ends this call without playing it here. DiceValue
            // stays 6, so NexTurn, called from GetActiveTurn, keeps the seat and also keeps
            // DiceArray while no bonus is pending.
            if (DICECOUNTER < 3 && DiceValue == 6)
            {
                GetActiveTurn();
                yield break;
            }

            Game[index].Dice.GetComponent<Image>().raycastTarget = false;

            // A third six in a row drops the turn: the stored rolls are thrown away and the turn
            // passes on. Any other third roll is played with the two sixes.
            if (DICECOUNTER == 3 && DiceValue == 6)
            {
                // The 2 s pause leaves the third six on screen before the history is cleared;
                // DiceValue is set to 0 so NexTurn moves the turn on.
                yield return new WaitForSeconds(2f);
                DiceArray.Clear();
                DiceValue = 0;
                for (int i = 0; i < 3; i++)
                {
                    UIPlayer[index].imgDiceHistory[i].enabled = false;
                }

                GetActiveTurn();
                yield break;
            }
        }

        // From here the dice are played, so once they are used up the seat keeps its turn only
        // through SpecialMove or a later six.
        DiceValue = 0;

        if (DiceArray.Count == 1)
        {
            // One die to play: collect every token that can use it.
            List<int> CanMoveCounter = new List<int>();
            int activeplayerid = 0;
            for (int i = 0; i < Game[CurrentTurn].Player.Count; i++)
            {
                if (Game[CurrentTurn].Player[i].IsWalk(DiceArray[0]) == true)
                {
                    CanMoveCounter.Add(i);
                    activeplayerid = i;
                }
            }


            if (CanMoveCounter.Count == 1)
            {
                GameDefaults.MyLog("ActivePlayerID:- " + activeplayerid);

                // Example: a token on 52 with a 5 gives 57, past the last square 56, so the turn
                // passes after 1.5 s instead of moving.
                if ((Game[CurrentTurn].Player[activeplayerid].Index + DiceArray[0]) <= 56)
                {
                    // The hint shows the move's path while it runs: the move uses the die, and
                    // the turn change at its end clears the dice and the hint.
                    List<int> GetHints = new List<int>();

                    for (int i = 0; i < CanMoveCounter.Count; i++)
                    {
                        GetHints.Add(Game[CurrentTurn].Player[CanMoveCounter[i]].Index);
                    }

                    if (HintManager.Instance != null)
                    {
                        HintManager.Instance.ShowHint(CurrentTurn, GetHints, DiceArray[0]);
                    }

                    // The die is removed before the move starts, so the move's end check finds no
                    // dice left and passes the turn.
                    int Dpoints = DiceArray[0];
                    DiceArray.RemoveAt(0);
                    // MovePlayerAuto brings a token in the yard out, or walks one on the way.
                    yield return StartCoroutine(MovePlayerAuto(activeplayerid, Dpoints));
                    SoundManager.Instance.PlayTokenTurn();
                }
                else
                {
                    yield return new WaitForSeconds(1.5f);
                    GetActiveTurn();
                }
            }
            else if (CanMoveCounter.Count > 1)
            {
                // sameindex counts the movable tokens sharing the first movable token's square,
                // leaving out yard tokens at -1; it is only logged.
                int sameindex = 0;


                for (int i = 0; i < CanMoveCounter.Count; i++)
                {
                    if (Game[CurrentTurn].Player[CanMoveCounter[0]].Index ==
                        Game[CurrentTurn].Player[CanMoveCounter[i]].Index)
                    {
                        if (Game[CurrentTurn].Player[CanMoveCounter[i]].Index != -1)
                        {
                            sameindex++;
                        }
                    }
                }

                GameDefaults.MyLog("PredefineMove " + sameindex + " Canmove " + CanMoveCounter.Count);
                GameDefaults.MyLog("Manual Turn");

                // HomeSeat counts the local seat's tokens still in the yard, whose Index is -1.
                int HomeSeat = 0;
                for (int i = 0; i < 4; i++)
                {
                    if (Game[LOCALPLAYERID].Player[i].Index == -1)
                    {
                        HomeSeat++;
                    }
                }


                // With all four tokens in the yard and exactly one of 1 or 6 among the dice, the
                // first token is brought out without asking, since every yard token is in the same
                // place.
                if ((CanMoveCounter.Count == 4 && HomeSeat == 4) &&
                    (GetSixOrOne() == 1 || GetSixOrOne() == 6))
                {
                    int nValue = GetSixOrOne();

                    // MovePlayerAuto is started before the die is removed, but it first waits for
                    // its 0.3 s tween, so the value is gone by the time it checks DiceArray.
                    StartCoroutine(MovePlayerAuto(CanMoveCounter[0], nValue));
                    DiceArray.Remove(nValue);

                    for (int i = 0; i < 4; i++)
                    {
                        Game[LOCALPLAYERID].Player[i].DeActiveMe();
                    }

                    CloseReminingDice(nValue, LOCALPLAYERID);
                    yield break;
                }

                List<int> GetHints = new List<int>();

                // Otherwise every movable token is made selectable and marked by the hint, and the
                // move waits for the player.
                for (int i = 0; i < CanMoveCounter.Count; i++)
                {
                    Game[CurrentTurn].Player[CanMoveCounter[i]].ActiveMe();
                    GetHints.Add(Game[CurrentTurn].Player[CanMoveCounter[i]].Index);
                }

                if (HintManager.Instance != null)
                {
                    HintManager.Instance.ShowHint(CurrentTurn, GetHints, DiceArray[0]);
                }

                SoundManager.Instance.PlayTokenTurn();
            }
            else
            {
                // No token can use the die, so the turn passes after 1.5 s.
                yield return new WaitForSeconds(1.5f);
                GetActiveTurn();
            }
        }
        else
        {
            // Several dice: collect each token that can use at least one of them.
            List<int> CanMoveCounter = new List<int>();
            int activeplayerid = 0;
            for (int i = 0; i < Game[CurrentTurn].Player.Count; i++)
            {
                for (int j = 0; j < DiceArray.Count; j++)
                {
                    if (Game[CurrentTurn].Player[i].IsWalk(DiceArray[j]) == true)
                    {
                        CanMoveCounter.Add(i);
                        activeplayerid = i;
                    }
                }
            }


            int HomeSeat = 0;
            for (int i = 0; i < 4; i++)
            {
                if (Game[CurrentTurn].Player[i].Index == -1)
                {
                    HomeSeat++;
                }
            }

            List<int> GetHints = new List<int>();

            // A token is added once for each die it can use, so Distinct leaves one entry per
            // token.
            CanMoveCounter = CanMoveCounter.Distinct().ToList();
            GameDefaults.MyLog("CanMoveCounter: " + CanMoveCounter.Count);
            if (CanMoveCounter.Count > 0)
            {
                if (CanMoveCounter.Count == 1)
                {
                    if (DiceArray.Count > 0)
                    {
                        // One movable token, and exactly one of 1 or 6 among the dice, which it
                        // can use: that value is played first.
                        if ((GetSixOrOne() == 1 || GetSixOrOne() == 6) && Game[CurrentTurn].Player[CanMoveCounter[0]].IsWalk(GetSixOrOne()))
                        {
                            int nValue = GetSixOrOne();
                            DiceArray.Remove(nValue);
                            StartCoroutine(MovePlayerAuto(CanMoveCounter[0], nValue));
                            CloseReminingDice(nValue, CurrentTurn);
                            for (int i = 0; i < 4; i++)
                            {
                                Game[CurrentTurn].Player[i].DeActiveMe();
                            }
                        }
                        else
                        {
                            // Otherwise the dice list is walked, and each value the token accepts
                            // when it is reached is removed and then played.
                            for (int d = 0; d < DiceArray.Count; d++)
                            {
                                int value = DiceArray[d];
                                Debug.Log(value + "Hhhhhhhhhhhhhhhhhh : "+ Game[CurrentTurn].Player[activeplayerid].IsWalk(value));
                                if (Game[CurrentTurn].Player[activeplayerid].IsWalk(value) == true)
                                {
                                    DiceArray.RemoveAt(d);
                                    // MovePlayerAuto brings a token in the yard out, or walks one on the way.
                                    yield return StartCoroutine(MovePlayerAuto(activeplayerid, value));
                                }
                            }
                        }
                    }
                }

                else if (CanMoveCounter.Count > 1)
                {
                    // All four tokens movable and all in the yard: as with a single die, a lone 1
                    // or 6 brings the first token out automatically.
                    if (CanMoveCounter.Count == 4 && HomeSeat == 4)
                    {
                        if (GetSixOrOne() == 1 || GetSixOrOne() == 6)
                        {
                            int nValue = GetSixOrOne();
                            DiceArray.Remove(nValue);

                            StartCoroutine(MovePlayerAuto(CanMoveCounter[0], nValue));
                            CloseReminingDice(nValue, CurrentTurn);
                            for (int i = 0; i < 4; i++)
                            {
                                Game[CurrentTurn].Player[i].DeActiveMe();
                            }

                            yield break;
                        }
                    }


                    // Otherwise the tokens become selectable and the choice of token and value is
                    // left to the player.
                    for (int i = 0; i < CanMoveCounter.Count; i++)
                    {
                        Game[CurrentTurn].Player[CanMoveCounter[i]].ActiveMe();
                    }

                    SoundManager.Instance.PlayTokenTurn();
                }
            }
            else
            {
                // No token can use any die, so the turn passes at once.
                GetActiveTurn();
            }
        }
    }


    public bool WinCheck()
    {
        // Seats are checked in order; a seat whose square 56 holds four tokens is recorded as a
        // winner once, and ISWin keeps it from being counted again.
        for (int i = 0; i < 4; i++)
        {
            if (Game[i].Way[56].Players.Count == 4 && Game[i].ISWin == false)
            {
                GameDefaults.MyLog("Winner " + i);
                Game[i].ISWin = true;

                // The finishing place picks the sprite: the first winner gets WinnerSprite[0].
                UIPlayer[i].LeftImage.sprite = WinnerSprite[Winner.Count];
                UIPlayer[i].LeftImage.transform.localScale = Vector3.one;
                UIPlayer[i].LeftImage.gameObject.SetActive(true);

                Winner.Add(i);

                SpecialMove = 0;
                // Clearing a six here stops the winner from keeping the turn through NexTurn.
                if (DiceValue == 6)
                {
                    DiceValue = 0;
                }
            }

            // The game ends with the first winner, and while the count stays 1 this check returns
            // true on later calls as well.
            if (Winner.Count == 1)
            {
                List<OnlinePlayClasses.WinUserModel> WinnerOutPut = new List<OnlinePlayClasses.WinUserModel>();
                for (int j = 0; j < Game.Count; j++)
                {
                    var result = 0;
                    // Points are the sum of token positions, so a yard token at -1 subtracts one.
                    // Example: 56, 56, 56, 56 scores 224, and 10, 3, -1, -1 scores 11.
                    foreach (Player Players in Game[j].Player)
                    {
                        result += Players.Index;
                    }


                    WinnerOutPut.Add(new OnlinePlayClasses.WinUserModel()
                    {
                        TotalPoints = result,
                        name = UIPlayer[j].txtPlayerName.text,
                        texture = UIPlayer[j].ProfilePic.texture as Texture2D
                    });
                    print("Player: " + UIPlayer[j].txtPlayerName.text);
                    print("Points: " + result);
                }

                // Sorted highest score first before the result screen is shown.
                WinnerOutPut.Sort((x, y) => y.TotalPoints.CompareTo(x.TotalPoints));


                WinLossScreen.Instance.ShowComputerGameWinnerLooser(WinnerOutPut);


                return true;
            }

            // A game ends when a single seat is left in play: in two-player mode once seat 0 or
            // seat 2 is no longer available, in four-player mode once three seats have dropped out.
            if (LeftCount() == ComputerPlayConfig.NumberOfPlayers - 1)
            {
                // Each seat still available is added to Winner for the result screen.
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


        return false;
    }

    public int LeftCount()
    {
        // With four players this counts seats that dropped out without winning, so seats 1 and 3
        // out give 2 and WinCheck waits for a third. With two players it is 1 as soon as seat 0 or
        // seat 2 is out.
        int left = 0;
        if (ComputerPlayConfig.NumberOfPlayers == 4)
        {
            for (int i = 0; i < 4; i++)
            {
                if (Game[i].ISAvailable == false && Game[i].ISWin == false)
                {
                    left++;
                }
            }
        }
        else
        {
            if (Game[0].ISAvailable == false || Game[2].ISAvailable == false)
            {
                left++;
            }
        }

        return left;
    }

    public void Action_MovePlayer(int index)
    {
        // With no dice to play, a tap on a token does nothing.
        if (DiceArray.Count == 0)
        {
            return;
        }

        // Stored for Action_DButton_Move, which runs later from a picker button.
        UIActivatedPlayer = index;
        GameDefaults.MyLog("Current Turn" + CurrentTurn + " Player " + index);
        // A token that even the smallest die takes past square 56 cannot be chosen; the picker's
        // buttons then turn off each die that this token cannot use (IsWalk).
        if (Game[CurrentTurn].Player[index].Index + DiceArray.Min() > 56)
        {
            return;
        }

        if (DiceArray.Count > 1)
        {
            // A token in the yard, with exactly one 1 or 6 among the dice, skips the picker and
            // uses that value.
            if (Game[CurrentTurn].Player[index].IsActive == false && GetSixOrOne() != -1)
            {
                Action_DButton_Move(GetSixOrOne());
                return;
            }

            // The picker opens 0.3 world units above the token.
            Vector3 worldPos = Game[CurrentTurn].Player[index].transform.position;
            worldPos.y += 0.3f;
            ValueSelectionPanel.transform.position = worldPos;

            int Activatebtns = 0;
            // One button per die, up to three; a button is clickable only if this token can use
            // its value.
            while (Activatebtns < DiceArray.Count)
            {
                dbuttons[Activatebtns].gameObject.SetActive(true);

                if (Game[CurrentTurn].Player[index].IsWalk(DiceArray[Activatebtns]))
                {
                    dbuttons[Activatebtns].interactable = true;
                }
                else
                {
                    dbuttons[Activatebtns].interactable = false;
                }

                // Old listeners are removed first, otherwise a button would fire once for every
                // earlier opening.
                dbuttons[Activatebtns].onClick.RemoveAllListeners();
                // The value is copied into a local inside the loop so each listener keeps its own
                // die; capturing Activatebtns would give every listener its final value.
                int value = DiceArray[Activatebtns];
                dbuttons[Activatebtns].GetComponentInChildren<Text>().text = value.ToString();
                dbuttons[Activatebtns].onClick.AddListener(() => { Action_DButton_Move(value); });
                Activatebtns++;
            }

            // Buttons beyond the current dice count are hidden.
            while (Activatebtns < 3)
            {
                dbuttons[Activatebtns].gameObject.SetActive(false);
                Activatebtns++;
            }


            // The adjustment runs next frame, after the panel below has been positioned and
            // switched on.
            StartCoroutine(WaitForOnFrame(() => { AdjustValueContainerPopup(); }));
            ValueSelectionPanel.SetActive(true);
        }
        else if (DiceArray.Count == 1)
        {
            // A single die: the token moves at once with that value and no picker opens.
            for (int j = 0; j < 4; j++)
            {
                Game[CurrentTurn].Player[j].DeActiveMe();
            }

            int value = DiceArray[0];
            for (int i = 0; i < DiceArray.Count; i++)
            {
                dbuttons[i].gameObject.SetActive(false);
            }

            // As in DiceAction, the value is removed before the move starts so the move's end
            // check sees the dice that remain.
            DiceArray.RemoveAt(0);


            StartCoroutine(MovePlayerAuto(index, value));


            CloseReminingDice(value, CurrentTurn);
        }
    }

    public void Action_DButton_Move(int values)
    {
        GameDefaults.MyLog("values: " + values);
        for (int j = 0; j < DiceArray.Count; j++)
        {
            dbuttons[j].gameObject.SetActive(false);
        }

        for (int j = 0; j < 4; j++)
        {
            Game[CurrentTurn].Player[j].DeActiveMe();
        }

        // The history image at the value's position in DiceArray is hidden, looked up before the
        // value is removed below.
        int historySlot = DiceArray.IndexOf(values);
        UIPlayer[CurrentTurn].imgDiceHistory[historySlot].enabled = false;
        ValueSelectionPanel.SetActive(false);
        // MovePlayerAuto pauses at its first wait, so the Remove below still runs before the move
        // checks the remaining dice.
        StartCoroutine(MovePlayerAuto(UIActivatedPlayer, values));
        DiceArray.Remove(values);
        // CloseReminingDice also hides the first shown history image whose face matches the value.
        CloseReminingDice(values, CurrentTurn);
    }

    public void Action_Skip()
    {
        SoundManager.Instance.PlayTapSound();
        // A skip is ignored while a token is walking, so the walk is not cut off halfway.
        if (MoveInProgress)
        {
            return;
        }

        for (int i = 0; i < 4; i++)
        {
            Game[CurrentTurn].Player[i].DeActiveMe();
        }

        // Example with MAXLIFE 3: lives go 3, 2, 1, 0 over three skips, and the fourth skip, with
        // Life at 0, takes the seat out.
        if (Game[CurrentTurn].Life > 0)
        {
            Game[CurrentTurn].Life--;
            UIPlayer[CurrentTurn].SetLife(Game[CurrentTurn].Life);

            // Dice, SpecialMove and DiceValue are cleared so NexTurn moves to the next seat;
            // StopAllCoroutines first halts this object's running roll, move, AI and timer
            // coroutines.
            DiceArray.Clear();

            SpecialMove = 0;
            DiceValue = 0;
            StopAllCoroutines();
            GetActiveTurn();
        }
        else
        {
            // With no lives left the seat is taken out: NexTurn skips it in four-player mode and
            // LeftCount counts it.
            Game[CurrentTurn].ISAvailable = false;
            for (int i = 0; i < 4; i++)
            {
                Game[CurrentTurn].Player[i].gameObject.SetActive(false);
                int index = Game[CurrentTurn].Player[i].Index;
                // Tokens in the yard, with Index below 0, sit on no square; the others are taken
                // off their square's list, and the square is laid out again.
                if (index >= 0)
                {
                    Game[CurrentTurn].Way[index].Players.Remove(Game[CurrentTurn].Player[i]);
                    Game[CurrentTurn].Player[i].transform.SetParent(TopUI);
                    SetChild.Instance.SetGridChild(Game[CurrentTurn].Way[index]);
                }
            }


            UIPlayer[CurrentTurn].LeftImage.gameObject.SetActive(true);


            DiceArray.Clear();

            SpecialMove = 0;
            DiceValue = 0;
            StopAllCoroutines();
            GetActiveTurn();
        }
    }

    IEnumerator MovePlayerAuto(int index, int dvalue)
    {
        // A yard token that can use the value is placed on square 0 of its seat's path.
        if (Game[CurrentTurn].Player[index].IsWalk(dvalue) == true && Game[CurrentTurn].Player[index].IsActive == false)
        {
            Game[CurrentTurn].Way[0].Players.Add(Game[CurrentTurn].Player[index]);
            Vector3 startpos = Game[CurrentTurn].Way[0].transform.position;
            Game[CurrentTurn].Player[index].transform.DOMove(startpos, 0.3f);
            yield return new WaitForSeconds(0.3f);
            Game[CurrentTurn].Player[index].transform.SetParent(Game[CurrentTurn].Way[0].transform);
            SetChild.Instance.SetGridChild(Game[CurrentTurn].Way[0]);
            Game[CurrentTurn].Player[index].IsActive = true;
            // Index 0 is the start square; from now on the token counts as on the board.
            Game[CurrentTurn].Player[index].Index = 0;


            yield return new WaitForSeconds(0.1f);


            // After leaving the yard, the turn passes if no dice are left; otherwise DiceAction
            // checks the rest again without rolling.
            if (DiceArray.Count == 0)
            {
                GetActiveTurn();
            }
            else
            {
                List<int> CanMoveCounter = new List<int>();
                for (int i = 0; i < 4; i++)
                {
                    for (int j = 0; j < DiceArray.Count; j++)
                    {
                        if (Game[CurrentTurn].Player[i].IsWalk(DiceArray[j]) == true)
                        {
                            CanMoveCounter.Add(i);
                        }
                    }
                }

                if (CanMoveCounter.Count == 0)
                {
                    GetActiveTurn();
                }
                else
                {
                    GameDefaults.MyLog("More Dice");
                    StartCoroutine(DiceAction(0, true));
                }
            }
        }

        else if (Game[CurrentTurn].Player[index].IsActive == true)
        {
            // Index is advanced before the walk; MovePlayer gets the old index as its start and
            // works out the end from it.
            int currentindex = Game[CurrentTurn].Player[index].Index;
            Game[CurrentTurn].Player[index].Index = Game[CurrentTurn].Player[index].Index + dvalue;

            yield return StartCoroutine(MovePlayer(Game[CurrentTurn].Player[index], CurrentTurn, currentindex, dvalue));
        }

        // The extra second delays callers that wait on this coroutine, such as DiceAction.
        yield return new WaitForSeconds(1);
    }

    IEnumerator MovePlayer(Player obj, int Pos, int Startid, int Value)
    {
        // Pos is the seat whose path and colours are used for the walk.
        List<GridElement> Ways = Game[Pos].Way;
        MoveInProgress = true;
        int Endid = Startid + Value;
        // The token leaves its square's list and is parented to TopUI at single-token size so it
        // can travel over the board; the square is then laid out again for the tokens left there.
        Game[CurrentTurn].Way[Startid].Players.Remove(obj);
        obj.GetComponent<RectTransform>().sizeDelta = SetChild.Instance.OnePlayer[0].sizeDelta;
        obj.transform.SetParent(TopUI);
        SetChild.Instance.SetGridChild(Game[CurrentTurn].Way[Startid]);

        obj.transform.localScale = Vector3.one;
        obj.SetStartSize();
        // The two child visuals are set to the positions used by the single-token template
        // OnePlayer[0].
        obj.transform.GetChild(0).localPosition = SetChild.Instance.OnePlayer[0].GetChild(0).localPosition;
        obj.transform.GetChild(1).localPosition = SetChild.Instance.OnePlayer[0].GetChild(1).localPosition;

        // The walk starts on the square the token already stands on, so a move of 3 from square 10
        // visits 10, 11, 12 and 13 at 0.2 s each, 0.8 s in all.
        for (int i = Startid; i <= Endid; i++)
        {
            Vector3 pos = Ways[i].transform.localPosition;
            obj.transform.DOLocalMove(pos, 0.16f);
            if (i != Endid)
            {
                SoundManager.Instance.PlayPlayerMove();
            }

            yield return new WaitForSeconds(0.2f);
            // Each visited square flashes with the seat's WaySprite and fades from BlurActiveColor
            // to BlurInActiveColor over 1 s.
            Ways[i].GetComponent<Image>().color = BlurActiveColor;
            Ways[i].GetComponent<Image>().sprite = UIPlayer[Pos].WaySprite;
            Ways[i].GetComponent<Image>().enabled = true;
            Ways[i].GetComponent<Image>().DOColor(BlurInActiveColor, 1f);

            if (i != Endid)
            {
                obj.transform.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.2f, 10, 1);
            }
        }

        yield return null;
        // The mover joins the end square's list before the capture check; RemoveIndex ignores the
        // mover's own seat when counting.
        Game[CurrentTurn].Way[Endid].Players.Add(obj);
        obj.transform.SetParent(Game[CurrentTurn].Way[Endid].transform);
        SetChild.Instance.SetGridChild(Game[CurrentTurn].Way[Endid]);
        // No captures happen on checkpoint squares; elsewhere RemoveIndex picks a lone opponent
        // token to send back.
        if (Game[CurrentTurn].Way[Endid].CheckPoint == false)
        {
            if (Game[CurrentTurn].Way[Endid].Players.Count > 1)
            {
                GameDefaults.MyLog("Intersact");
                int CheckIndex = RemoveIndex(Game[CurrentTurn].Way[Endid], CurrentTurn);
                if (CheckIndex != -1)
                {
                    SoundManager.Instance.PlayPlayerKill();
                    Player P = Game[CurrentTurn].Way[Endid].Players[CheckIndex];
                    Game[CurrentTurn].Way[Endid].Players.RemoveAt(CheckIndex);


                    P.transform.SetParent(TopUI);
                    SetChild.Instance.SetGridChild(Game[CurrentTurn].Way[Endid]);
                    P.GetComponent<RectTransform>().sizeDelta = SetChild.Instance.OnePlayer[0].sizeDelta;
                    P.SetStartSize();

                    // The captured token walks back along its own seat's path, from its Index down
                    // to 0 at 0.07 s a square. Way lists of different seats share square objects
                    // but number them from each seat's own start, so its Index is read against
                    // Game[P.PlayerID].
                    for (int i = P.Index; i >= 0; i--)
                    {
                        Vector3 pos = Game[P.PlayerID].Way[i].transform.position;
                        P.transform.position = pos;
                        yield return new WaitForSeconds(0.07f);
                    }

                    yield return new WaitForSeconds(0.2f);
                    P.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);

                    P.SetMeAsStart();

                    // The capture earns the mover a bonus turn through SpecialMove.
                    SpecialMove++;
                }
            }
        }

        // Square 56 is the last one: the token is finished and the seat earns a bonus turn.
        if (obj.Index == 56)
        {
            UIPlayer[Pos].HomeParticle.Play();
            obj.IsFinished = true;
            SpecialMove++;
            SoundManager.Instance.PlayHome();
            yield return new WaitForSeconds(1f);
            SoundManager.Instance.Play6Dice1();
        }

        // MoveInProgress is cleared before WinCheck and the next turn, so Action_Skip works again
        // from here.
        MoveInProgress = false;
        yield return new WaitForSeconds(0.25f);

        if (WinCheck() == false)
        {

            // Every remaining die is tested, as after a token leaves the yard.
            if (DiceArray.Count == 0)
            {
                GetActiveTurn();
            }
            else
            {
                List<int> CanMoveCounter = new List<int>();
                for (int i = 0; i < 4; i++)
                {
                    if (DiceArray.Any(value => Game[CurrentTurn].Player[i].IsWalk(value)))
                    {
                        CanMoveCounter.Add(i);
                    }
                }

                if (CanMoveCounter.Count == 0)
                {
                    GetActiveTurn();
                }
                else
                {
                    GameDefaults.MyLog("More Dice");
                    StartCoroutine(DiceAction(0, true));
                }
            }
        }
        else
        {
            // After a win the turn timer is stopped and no new turn starts.
            if (coroutine != null) StopCoroutine(coroutine);
        }
    }


    /// <summary>
    /// Returns the list position of the single token to capture on a square. An opponent colour
    /// with exactly one token there can be captured, while two or more of the same colour form a
    /// block and are left alone. When several colours qualify, the highest player id wins because
    /// later matches overwrite capturedPlayerId. Returns -1 when there is nothing to capture.
    /// </summary>
    public int RemoveIndex(GridElement Path, int expact_player)
    {
        // Example: a mover from seat 0 on a square with one token of seat 1 and two of seat 3
        // gives counts [0, 1, 0, 2]; only seat 1 has exactly one, so the position of its token is
        // returned.
        int[] counter = new int[4];

        for (int j = 0; j < Path.Players.Count; j++)
        {
            if (Path.Players[j].PlayerID != expact_player)
            {
                counter[Path.Players[j].PlayerID]++;
            }
        }


        int capturedPlayerId = -1;
        for (int i = 0; i < counter.Length; i++)
        {
            if (counter[i] == 1)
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

    IEnumerator AIDICEMove(int id)
    {
        // The computer waits 2 s, then rolls one die into a fresh DiceArray. A six keeps the seat
        // through NexTurn, which brings control back here for the next roll.
        yield return new WaitForSeconds(2f);

        DiceArray.Clear();
        DiceValue = 0;
        DICECOUNTER = 0;
        yield return new WaitForSeconds(0.5f);

        DiceValue = GiveDiceVal();

        DiceArray.Add(DiceValue);


        Game[id].Dice.transform.DOPunchScale(Vector3.one, 0.75f, 1, 1);
        SoundManager.Instance.PlayDiceSound();
        for (int i = 0; i < 20; i++)
        {
            Game[id].Dice.image.sprite = UIPlayer[id].DiceAni[UnityEngine.Random.Range(0, 6)];
            yield return new WaitForSeconds(yieldDelay);
        }

        Game[id].Dice.image.sprite = UIPlayer[id].DiceVal[DiceValue - 1];
        // DICECOUNTER was reset above, so the computer's roll always fills history image 0.
        UIPlayer[id].imgDiceHistory[DICECOUNTER].enabled = true;
        UIPlayer[id].imgDiceHistory[DICECOUNTER].sprite = UIPlayer[id].DiceVal[DiceValue - 1];


        DICECOUNTER++;


        if (DICECOUNTER < 3 && DiceValue == 6 && DICECOUNTER == 2)
        {
            SoundManager.Instance.Play6Dice1();
        }

        if (DICECOUNTER == 3 && DiceArray[0] == 6 && DiceArray[1] == 6 && DiceArray[2] == 6)
        {
            SoundManager.Instance.PlayYouMissIt();
            yield return new WaitForSeconds(2f);
            DiceArray.Clear();
            DiceValue = 0;
            for (int i = 0; i < 3; i++)
            {
                UIPlayer[id].imgDiceHistory[i].enabled = false;
            }

            GetActiveTurn();
            yield break;
        }

        GameDefaults.MyLog("AI Dice Move Finish");
        GameDefaults.MyLog("DICECOUNTER: " + DICECOUNTER);
        GameDefaults.MyLog("SpecialMove: " + SpecialMove);
        // A further 2 s lets the roll be seen before AITAKETURN plays it.
        yield return new WaitForSeconds(2f);
        StartCoroutine(AITAKETURN(id));
    }

    IEnumerator AITAKETURN(int index)
    {
        GameDefaults.MyLog("AITAKETURN Come" + DiceArray.Count);

        // Each pass plays at most one die, chosen by priority: first a capture, then bringing a
        // token out of the yard, then the furthest token with the first die. The loop repeats
        // while some token can still use a remaining die.
        List<int> NextMoves;
        do
        {
            var IsMoveFind = false;

            #region Kill Opponent if there is only one opponent and have dice value

            if (DiceArray.Count > 0)
            {
                int MinPlayerID = -1;
                int MinCanMoveValue = -1;
                for (int i = 0; i < Game[index].Player.Count; i++)
                {
                    for (int j = 0; j < DiceArray.Count; j++)
                    {
                        int value = DiceArray[j];
                        // nextpos is where the token would land; squares from 51 on are never
                        // tested for captures.
                        int nextpos = Game[index].Player[i].Index + value;


                        // When several token and die pairs can capture, the last pair found is
                        // used.
                        if (nextpos < 51 && Game[index].Player[i].IsWalk(value) == true &&
                            IsCanKill(Game[index].Player[i].PlayerID, Game[index].Way[nextpos]))
                        {
                            // MyOwnID is passed to AIMovePlayer as the token's position in the
                            // seat's Player list.
                            MinPlayerID = Game[index].Player[i].MyOwnID;
                            MinCanMoveValue = value;
                        }
                    }
                }


                if (MinPlayerID != -1 && MinCanMoveValue != -1)
                {
                    // The die's history image is hidden and its value removed before the move, so
                    // later passes see only dice not yet played.
                    CloseReminingDice(MinCanMoveValue, CurrentTurn);
                    DiceArray.Remove(MinCanMoveValue);
                    IsMoveFind = true;
                    yield return StartCoroutine(AIMovePlayer(MinPlayerID, MinCanMoveValue));
                }
            }

            #endregion

            GameDefaults.MyLog("Kill Check Sucess");

            #region Out if there is only one milestone and have dice value

            if (DiceArray.Count > 0 && IsMoveFind == false)
            {
                GameDefaults.MyLog("DiceArray" + DiceArray.Count);
                int MinPlayerID = -1;
                int MinCanMoveValue = -1;
                for (int i = 0; i < Game[index].Player.Count; i++)
                {
                    for (int j = 0; j < DiceArray.Count; j++)
                    {
                        int value = DiceArray[j];

                        // Any yard token that can use a value qualifies; again the last pair found
                        // is used.
                        if (Game[index].Player[i].IsWalk(value) == true && Game[index].Player[i].IsActive == false)
                        {
                            MinPlayerID = Game[index].Player[i].MyOwnID;
                            MinCanMoveValue = value;
                        }
                    }
                }


                if (MinPlayerID != -1 && MinCanMoveValue != -1)
                {
                    CloseReminingDice(MinCanMoveValue, CurrentTurn);
                    DiceArray.Remove(MinCanMoveValue);
                    IsMoveFind = true;
                    yield return StartCoroutine(AIMovePlayer(MinPlayerID, MinCanMoveValue));
                }
            }

            #endregion

            GameDefaults.MyLog("Out Check Sucess 3");


            #region move if there is only one milestone and have dice value

            if (DiceArray.Count > 0 && IsMoveFind == false)
            {
                List<Player> CanMoveCounter = new List<Player>();
                // Only the first die is tried here; if no token can use it, it is thrown away so
                // the next pass tries the following die.
                int value = DiceArray[0];
                for (int i = 0; i < 4; i++)
                {
                    if (Game[CurrentTurn].Player[i].IsWalk(value) == true)
                    {
                        CanMoveCounter.Add(Game[CurrentTurn].Player[i]);
                    }
                }

                if (CanMoveCounter.Count == 0)
                {
                    CloseReminingDice(value, CurrentTurn);
                    DiceArray.Remove(value);
                }
                else if (CanMoveCounter.Count == 1)
                {
                    CloseReminingDice(value, CurrentTurn);
                    DiceArray.Remove(value);
                    yield return StartCoroutine(AIMovePlayer(CanMoveCounter[0].MyOwnID, value));
                }
                else if (CanMoveCounter.Count > 1)
                {
                    CloseReminingDice(value, CurrentTurn);
                    DiceArray.Remove(value);
                    // With several choices the token furthest along, the one with the highest
                    // Index, moves.
                    CanMoveCounter = CanMoveCounter.OrderByDescending(x => x.Index).ToList();
                    yield return StartCoroutine(AIMovePlayer(CanMoveCounter[0].MyOwnID, value));
                }
            }

            #endregion

            GameDefaults.MyLog("Move Check Sucess");


            // The win is checked here after each move, since AIMovePlayer does no win check of its
            // own.
            if (WinCheck())
            {
                if (coroutine != null) StopCoroutine(coroutine);

                yield break;
            }
            else if (DiceArray.Count == 0)
            {
                GetActiveTurn();
                yield break;
            }
            else
            {
                NextMoves = new List<int>();
                for (int i = 0; i < 4; i++)
                {
                    for (int j = 0; j < DiceArray.Count; j++)
                    {
                        if (Game[index].Player[i].IsWalk(DiceArray[j]) == true)
                        {
                            NextMoves.Add(i);
                        }
                    }
                }

                GameDefaults.MyLog("CanMoveCounter " + NextMoves.Count);
            }
        } while (NextMoves.Count != 0);

        // Dice that no token can use are dropped before the turn passes.
        DiceArray.Clear();

        GetActiveTurn();
    }

    IEnumerator AIMovePlayer(int index, int dvalue)
    {
        // Same steps as MovePlayerAuto and MovePlayer, but the yard exit takes 1 s, and the next
        // die, the win and the turn are left to AITAKETURN.
        if (Game[CurrentTurn].Player[index].IsWalk(dvalue) == true && Game[CurrentTurn].Player[index].IsActive == false)
        {
            Game[CurrentTurn].Way[0].Players.Add(Game[CurrentTurn].Player[index]);
            Vector3 startpos = Game[CurrentTurn].Way[0].transform.position;
            Game[CurrentTurn].Player[index].transform.DOMove(startpos, 1f);
            yield return new WaitForSeconds(1f);
            Game[CurrentTurn].Player[index].transform.SetParent(Game[CurrentTurn].Way[0].transform);
            SetChild.Instance.SetGridChild(Game[CurrentTurn].Way[0]);
            Game[CurrentTurn].Player[index].IsActive = true;
            Game[CurrentTurn].Player[index].Index = 0;


            yield return new WaitForSeconds(0.1f);

            GameDefaults.MyLog("AIMovePlayer removed");
        }

        else if (Game[CurrentTurn].Player[index].IsActive == true)
        {
            int currentindex = Game[CurrentTurn].Player[index].Index;
            Game[CurrentTurn].Player[index].Index = Game[CurrentTurn].Player[index].Index + dvalue;


            GameDefaults.MyLog("AIMovePlayer 1");
            List<GridElement> Ways = Game[CurrentTurn].Way;
            MoveInProgress = true;
            Player obj = Game[CurrentTurn].Player[index];
            int Endid = currentindex + dvalue;
            Game[CurrentTurn].Way[currentindex].Players.Remove(obj);
            obj.GetComponent<RectTransform>().sizeDelta = SetChild.Instance.OnePlayer[0].sizeDelta;
            obj.transform.SetParent(TopUI);
            SetChild.Instance.SetGridChild(Game[CurrentTurn].Way[currentindex]);

            obj.transform.localScale = Vector3.one;
            obj.SetStartSize();

            for (int i = currentindex; i <= Endid; i++)
            {
                Vector3 pos = Ways[i].transform.localPosition;
                obj.transform.DOLocalMove(pos, 0.16f);
                if (i != Endid)
                {
                    SoundManager.Instance.PlayPlayerMove();
                }

                yield return new WaitForSeconds(0.2f);
                Ways[i].GetComponent<Image>().color = BlurActiveColor;
                Ways[i].GetComponent<Image>().sprite = UIPlayer[CurrentTurn].WaySprite;
                Ways[i].GetComponent<Image>().enabled = true;
                Ways[i].GetComponent<Image>().DOColor(BlurInActiveColor, 1f);

                if (i != Endid)
                {
                    obj.transform.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.2f, 10, 1);
                }
            }

            yield return null;
            GameDefaults.MyLog("AIMovePlayer 2");
            Game[CurrentTurn].Way[Endid].Players.Add(obj);




            obj.transform.SetParent(Game[CurrentTurn].Way[Endid].transform);
            SetChild.Instance.SetGridChild(Game[CurrentTurn].Way[Endid]);
            if (Game[CurrentTurn].Way[Endid].CheckPoint == false)
            {
                if (Game[CurrentTurn].Way[Endid].Players.Count > 1)
                {
                    GameDefaults.MyLog("Intersact");
                    int CheckIndex = RemoveIndex(Game[CurrentTurn].Way[Endid], CurrentTurn);
                    if (CheckIndex != -1)
                    {
                        SoundManager.Instance.PlayOhNo();
                        SoundManager.Instance.PlayPlayerKill();
                        Player P = Game[CurrentTurn].Way[Endid].Players[CheckIndex];
                        Game[CurrentTurn].Way[Endid].Players.RemoveAt(CheckIndex);


                        P.transform.SetParent(TopUI);
                        SetChild.Instance.SetGridChild(Game[CurrentTurn].Way[Endid]);
                        P.GetComponent<RectTransform>().sizeDelta = SetChild.Instance.OnePlayer[0].sizeDelta;
                        P.SetStartSize();

                        for (int i = P.Index; i >= 0; i--)
                        {
                            Vector3 pos = Game[P.PlayerID].Way[i].transform.position;
                            P.transform.position = pos;
                            yield return new WaitForSeconds(0.07f);
                        }

                        yield return new WaitForSeconds(0.2f);
                        P.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);

                        P.SetMeAsStart();

                        SpecialMove++;
                    }
                }
            }

            if (obj.Index == 56)
            {
                UIPlayer[CurrentTurn].HomeParticle.Play();
                obj.IsFinished = true;
                SpecialMove++;
                SoundManager.Instance.PlayHome();
                yield return new WaitForSeconds(1f);
                SoundManager.Instance.Play6Dice1();
            }

            MoveInProgress = false;
        }
    }


    public void GetActiveTurn()
    {
        // The hint from the last move is cleared, then WinCheck decides whether any turn is left
        // at all.
        if (HintManager.Instance != null)
        {
            HintManager.Instance.ClearHint();
        }

        if (WinCheck())
        {
            if (coroutine != null) StopCoroutine(coroutine);
            return;
        }

        // NexTurn either keeps CurrentTurn, after a six or with a bonus pending, or moves it on.
        int activeturn = NexTurn();
        foreach (PlayerUI p in UIPlayer)
        {
            p.TimerImage.fillAmount = 1;
        }

        // Only one Timer runs at a time: the previous one is stopped before the new seat's starts.
        if (coroutine != null) StopCoroutine(coroutine);
        coroutine = StartCoroutine(Timer(activeturn));


        for (int i = 0; i < Dice.Count; i++)
        {
            if (i == activeturn)
            {
                // The die shows its blank face only when no value is waiting to be played.
                if (DiceArray.Count == 0)
                {
                    Game[i].Dice.GetComponent<Image>().sprite = UIPlayer[i].DefaultDiceSprite;
                }

                Game[i].Dice.GetComponent<Image>().raycastTarget = true;
            }
            else
            {
                Game[i].Dice.GetComponent<Image>().raycastTarget = false;
            }


            // The local die is made clickable even on other seats' turns; DiceThrow turns those
            // rolls away with a message.
            if (i == LOCALPLAYERID)
            {
                Game[i].Dice.GetComponent<Image>().raycastTarget = true;
            }
        }


        if (activeturn == LOCALPLAYERID)
        {
            GameDefaults.MyLog("Your Turn");
            SoundManager.Instance.PlayYourTurn();
            if (CurrentUser.Vibration)
            {
                Handheld.Vibrate();
            }

            if (!Hand.activeSelf)
            {
                Hand.SetActive(true);
                StartCoroutine(HandAnimation());
            }
        }
        else
        {
            GameDefaults.MyLog("AI Turn");
            // A computer seat rolls by itself only in AI mode; in other modes nothing here starts
            // its roll.
            if (TitleScreen.GameMode == GameMode.AI)
            {
                SoundManager.Instance.PlayOtherTurn();
                Game[activeturn].Dice.GetComponent<Image>().raycastTarget = false;
                StartCoroutine(AIDICEMove(activeturn));
            }
        }


        // A value kept after a six, since NexTurn left DiceArray in place, must be played before
        // the next roll: the die is blocked and every token able to use DiceArray[0] becomes
        // selectable.
        if (DiceArray.Count != 0)
        {
            Game[activeturn].Dice.GetComponent<Image>().raycastTarget = false;

            List<int> CanMoveCounter = new List<int>();
            for (int i = 0; i < Game[CurrentTurn].Player.Count; i++)
            {
                if (Game[CurrentTurn].Player[i].IsWalk(DiceArray[0]) == true)
                {
                    CanMoveCounter.Add(i);
                }
            }

            List<int> GetHints = new List<int>();

            for (int i = 0; i < CanMoveCounter.Count; i++)
            {
                Game[CurrentTurn].Player[CanMoveCounter[i]].ActiveMe();
            }

            // If no token can use a kept six, it is dropped and the die becomes clickable again so
            // the seat rolls at once.
            if (CanMoveCounter.Count == 0 && DiceArray[0] == 6)
            {
                DiceArray.Clear();

                DiceValue = 0;
                Game[activeturn].Dice.GetComponent<Image>().raycastTarget = true;
            }
        }
    }

    IEnumerator Timer(int id)
    {
        turnTimer.StartAnimation(UIPlayer[id].profileboard);

        // Only the active seat's profile board stays highlighted.
        for (int i = 0; i < 4; i++)
        {
            UIPlayer[i].profileboard.enabled = i == id;
        }

        maxTime = 30;
        Color color = UIPlayer[id].TimerImage.color;

        // Ticks once a second for 30 s. The timer image turns red when less than 20% is left,
        // which happens from the 25th tick, when 5 of 30 seconds remain (5 / 30 ≈ 0.17).
        for (int i = 1; i <= maxTime; i++)
        {
            yield return new WaitForSeconds(1f);
            if (currentTime < maxTime)
            {
                currentTime = maxTime - i;
                float per = currentTime / maxTime;
                if (0.2f > per)
                {
                    UIPlayer[id].TimerImage.color = Color.red;
                }
                else
                {
                    UIPlayer[id].TimerImage.color = color;
                }
            }
            else
            {
                currentTime = 0;
            }
        }

        // At the end the colour and fill are restored; this coroutine does not change the turn.
        UIPlayer[id].TimerImage.color = color;
        UIPlayer[id].TimerImage.fillAmount = 1;
        yield return null;
    }

    public int NexTurn()
    {
        // A six or a pending bonus keeps the seat. A bonus is spent one at a time and also clears
        // the dice and the roll count, while a six alone keeps both, so a run of sixes keeps
        // counting toward three.
        if (DiceValue == 6 || SpecialMove >= 1)
        {
            if (SpecialMove >= 1)
            {
                DICECOUNTER = 0;
                DiceArray.Clear();
                SpecialMove--;
            }


            return CurrentTurn;
        }
        else
        {
            // Passing the turn clears the dice, the roll count and all three history images of
            // every seat.
            DICECOUNTER = 0;
            DiceArray.Clear();
            for (int c = 0; c < 4; c++)
            {
                UIPlayer[c].imgDiceHistory[0].enabled = false;
                UIPlayer[c].imgDiceHistory[1].enabled = false;
                UIPlayer[c].imgDiceHistory[2].enabled = false;
            }

            // Four players: step forward and wrap, skipping seats that dropped out or already won.
            // Example: from seat 3 with seat 0 out, 4 wraps to 0, which is skipped, giving seat 1.
            if (ComputerPlayConfig.NumberOfPlayers == 4)
            {
                CurrentTurn++;
                while (true)
                {
                    if (CurrentTurn >= 4)
                    {
                        CurrentTurn = 0;
                    }

                    if (Game[CurrentTurn].ISAvailable && Game[CurrentTurn].ISWin == false)
                    {
                        break;
                    }

                    CurrentTurn++;
                }
            }
            else
            {
                // Two players alternate between seats 0 and 2: 0 + 2 = 2, and 2 + 2 = 4 is wrapped
                // below to 0.
                CurrentTurn = CurrentTurn + 2;
            }
        }

        if (CurrentTurn >= 4)
        {
            CurrentTurn = 0;
        }

        return CurrentTurn;
    }

    private void SetPlayer()
    {
        // The avatar loads in a coroutine; with two players the tokens of seats 1 and 3 are
        // hidden.
        StartCoroutine(SetPlayerTexture());

        if (ComputerPlayConfig.NumberOfPlayers == 2)
        {
            for (int i = 0; i < 4; i++)
            {
                Game[1].Player[i].gameObject.SetActive(false);
                Game[3].Player[i].gameObject.SetActive(false);
            }
        }
    }

    IEnumerator SetPlayerTexture()
    {
        // Waiting for the end of the frame lets Start's SetMySeat rotate UIPlayer first, so
        // UIPlayer[0] is read after the rotation.
        yield return new WaitForEndOfFrame();
        if (CurrentUser.Avatar == 0)
        {
            // Avatar 0 means a downloaded picture, whose path is appended to the API base address.
            string LOADIMAGEURL = Constants.APIBaseURL + CurrentUser.ProfilePic;
            WWW www = new WWW(LOADIMAGEURL);
            yield return www;
            UIPlayer[0].ProfilePic.texture = www.texture;
        }
        else
        {
            // As in ShowProfile, avatar ids 1 and up map to ProfileTextures starting at 0.
            UIPlayer[0].ProfilePic.texture = ProfileTextures[CurrentUser.Avatar - 1];
        }
    }

    /// <summary>
    /// Rotates the colour list left by the chosen colour id so this player's colour lands at seat
    /// 0, and turns the board by 90 degrees per id to match. colors is the same list as
    /// playerscolors, so the rotation changes playerscolors too.
    /// </summary>
    private void SetColors()
    {
        // Example: MYCOLORID 2 turns [A, B, C, D] into [C, D, A, B] after two rotations, and the
        // board below turns 180 degrees; MYCOLORID 0 leaves the order as it is.
        MYCOLORID = ComputerPlayConfig.Color;

        List<PlayerColor> colors = playerscolors;

        for (int i = 0; i < MYCOLORID; i++)
        {
            PlayerColor P = colors[0];
            colors.RemoveAt(0);
            colors.Add(P);
        }

        // Seat j takes the j-th colour of the rotated list for its token images, panels, path
        // sprite and dice.
        for (int j = 0; j < 4; j++)
        {
            for (int i = 0; i < 4; i++)
            {
                playerImages[j].image[i].sprite = playerscolors[j].PlayerCoucki;
                playerImagesBg[j].image[i].sprite = playerscolors[j].PlayerCouckiBg;
            }

            UIPlayer[j].profilebg.sprite = colors[j].PlayerBG;
            UIPlayer[j].Scorebg.sprite = colors[j].PlayerTimerBg;
            UIPlayer[j].Scorebg.color = colors[j].color;


            UIPlayer[j].WaySprite = colors[j].WaySprite;

            UIPlayer[j].DiceAni = playerscolors[j].DiceAni;
            UIPlayer[j].DiceVal = playerscolors[j].DiceVal;
            UIPlayer[j].DiceImage.sprite = playerscolors[j].DiceDefault;
            UIPlayer[j].DefaultDiceSprite = playerscolors[j].DiceDefault;
            UIPlayer[j].txtPlayerName.color = playerscolors[j].Playernamecolor;
        }


        print("My Color ID: " + MYCOLORID);
        // Ids outside 0 to 3 leave the board angle unchanged.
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
    }

    public void SetMySeat()
    {
        GameDefaults.MyLog("Seat call");
        // Game and UIPlayer are rotated together to the right by LOCALPLAYERID places. Example:
        // LOCALPLAYERID 1 turns [S0, S1, S2, S3] into [S3, S0, S1, S2].
        for (int i = 0; i < LOCALPLAYERID; i++)
        {
            GameElements lastSeat = Game[Game.Count - 1];
            Game.RemoveAt(Game.Count - 1);
            Game.Insert(0, lastSeat);
            PlayerUI lastSeatUI = UIPlayer[UIPlayer.Count - 1];
            UIPlayer.RemoveAt(UIPlayer.Count - 1);
            UIPlayer.Insert(0, lastSeatUI);
        }


        // After the rotation each token's PlayerID is set to its seat's new index, which capture
        // code uses to index Game and to count tokens by seat.
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                Game[i].Player[j].PlayerID = i;
            }
        }


        for (int i = 0; i < UIPlayer.Count; i++)
        {
            Game[i].Dice.onClick.RemoveAllListeners();
            // j is a fresh copy in each iteration, so each listener keeps its own seat; it passes
            // the seat plus one, which DiceThrow takes away again.
            int j = i;
            j = j + 1;
            Game[i].Dice.onClick.AddListener(() => { DiceThrow(j); });
        }
    }

    public bool IsCanKill(int playerid, GridElement Way)
    {
        // Works like RemoveIndex but before the move: true if some seat other than playerid has
        // exactly one token on a square that is not a checkpoint. Two tokens of one seat form a
        // block and do not count.
        if (Way.CheckPoint)
        {
            return false;
        }

        if (Way.Players.Count == 0)
        {
            return false;
        }

        int[] opolayercount = new int[4];

        for (int i = 0; i < Way.Players.Count; i++)
        {
            if (Way.Players[i].PlayerID != playerid)
            {
                opolayercount[Way.Players[i].PlayerID]++;
            }
        }


        for (int i = 0; i < opolayercount.Length; i++)
        {
            if (opolayercount[i] == 1)
            {
                GameDefaults.MyLog("Found " + i);
                return true;
            }
        }

        return false;
    }

    IEnumerator MovePlayerOnPath(GameObject gob, List<Transform> paths, float totalsec)
    {
        // Yields once a frame until the summed frame times reach totalsec.
        float elapsedTime = 0;
        while (elapsedTime < totalsec)
        {
            elapsedTime += Time.deltaTime;
            yield return null;
        }
    }

    IEnumerator LoadProfilePic(string url, RawImage rawImage)
    {
        WWW www = new WWW(url);
        yield return www;
        // The texture is set only when the download reports no error; an exception while reading
        // it is caught and the image keeps its old texture.
        try
        {
            if (www.error == null)
            {
                rawImage.texture = www.texture;
            }
        }
        catch (Exception)
        {
        }

        yield return null;
    }

    public void Action_Back()
    {
        SoundManager.Instance.PlayTapSound();
        SceneManager.LoadScene("MainScene");
    }

    private void OnEnable()
    {
        // Instance points at this object while it is enabled and is cleared on disable, so code
        // reading GameManager.Instance finds null once it is off.
        Instance = this;
    }

    private void OnDisable()
    {
        Instance = null;
    }


    public void Action_Open_Exit()
    {
        SoundManager.Instance.PlayTapSound();
        ExitUI.SetActive(true);
    }

    public void Action_Close_Exit()
    {
        SoundManager.Instance.PlayTapSound();
        ExitUI.SetActive(false);
    }

    public void Action_Exit_Yes()
    {
        SoundManager.Instance.PlayTapSound();
        OBTATIAHud.Instance.ShowHud("Connecting...");
        SceneManager.LoadScene(1);
    }


    /// <summary>
    /// Seconds per frame of the dice animation; 20 frames make about 0.66 s.
    /// </summary>
    float yieldDelay = 0.033f;

    private int GetSixOrOne()
    {
        // Returns a value only when exactly one of 6 and 1 is among the dice. Example: [6, 6, 3]
        // gives 6, [1, 4] gives 1, and both [6, 1] and [2, 5] give -1.
        if (DiceArray.Contains(6) && DiceArray.Contains(1))
        {
            return -1;
        }
        else if (DiceArray.Contains(6))
        {
            return 6;
        }
        else if (DiceArray.Contains(1))
        {
            return 1;
        }
        else
        {
            return -1;
        }
    }

    private void CloseReminingDice(int values, int playerid)
    {
        // Hides the first shown history image whose sprite name, read as a number, equals the
        // value, so the face sprites must be named by their number or int.Parse throws; each call
        // hides at most one image.
        for (int d = 0; d < 3; d++)
        {
            if (UIPlayer[playerid].imgDiceHistory[d].enabled)
            {
                if (int.Parse(UIPlayer[playerid].imgDiceHistory[d].sprite.name) == values)
                {
                    UIPlayer[playerid].imgDiceHistory[d].enabled = false;
                    return;
                }
            }
        }
    }

    public void ShowProfile()
    {
        // Avatar 0 downloads the picture in SetProfileTexture, which sets it after the panel is
        // already shown; other ids use ProfileTextures[Avatar - 1].
        if (CurrentUser.Avatar == 0)
        {
            StartCoroutine(SetProfileTexture());
        }
        else
        {
            ProfileAvatar.texture = ProfileTextures[CurrentUser.Avatar - 1];
        }

        ProfileName.text = CurrentUser.Name;
        ProfileBalance.text = CurrentUser.Balance.ToString();
        ProfileMobile.text = CurrentUser.MobileNo;
        ProfileEmail.text = CurrentUser.Email;
        ProfileReferralCode.text = CurrentUser.ReferralCode;
        ProfileKYCStatus.text = CurrentUser.KycStatus;
        ProfilePanel.SetActive(true);
    }

    public void CloseProfile()
    {
        ProfilePanel.SetActive(false);
    }

    IEnumerator SetProfileTexture()
    {
        string LOADIMAGEURL = Constants.APIBaseURL + CurrentUser.ProfilePic;
        WWW www = new WWW(LOADIMAGEURL);
        yield return www;
        ProfileAvatar.texture = www.texture;
    }
}
