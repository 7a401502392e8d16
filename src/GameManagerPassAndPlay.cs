/*
 * Runs a local pass-and-play game of a four-seat token race on one screen, with two, three or four
 * seats in play, and ends it through a win screen. Start sets up the seats, lives and colours,
 * then calls GetActiveTurn, which asks NexTurn for the seat and starts a 30-second Timer. A dice
 * tap goes through DiceThrow to DiceAction, which collects rolls in DiceArray, up to three while
 * sixes keep coming. DiceAction then either walks a token itself through MovePlayer or activates
 * tokens so the player can tap one; Action_MovePlayer and Action_DButton_Move each spend one die
 * value through MovePlayerAuto. After each move MovePlayer runs WinCheck and either re-enters
 * DiceAction for the dice left or hands the turn on. AIDICEMove, AITAKETURN and AIMovePlayer roll
 * and pick moves without taps, and every path shares CurrentTurn, DiceArray, DICECOUNTER,
 * DiceValue, SpecialMove and MoveInProgress.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Newtonsoft.Json;
using OnlinePlayClasses;

/// <summary>
/// The per-seat lists Game, UIPlayer and Hands are all indexed by seat number 0 to 3, and Start
/// reads four entries from each.
/// </summary>
public class GameManagerPassAndPlay : MonoBehaviour
{
    public GameObject Red, Blue, Yellow, Green;
    /// <summary>
    /// Only OnDrawGizmos reads these, and it checks nothing but their counts.
    /// </summary>
    [HideInInspector] public List<Transform> P1Green, P2Yellow, P3Blue, P4Red;
    public List<Transform> P1, P2, P3, P4;
    public GameObject PX;
    /// <summary>
    /// One entry per seat holds its four tokens (Player), its own path of cells (Way, with index 56
    /// as the final cell), its dice button, its Life and its ISAvailable and ISWin flags.
    /// </summary>
    public List<GameElements> Game = new List<GameElements>();

    [HideInInspector] public bool ShowPathGreen, ShowPathYellow, MoveOnPathGreen;
    [HideInInspector] public float val;
    public List<Button> Dice = new List<Button>();
    public List<Sprite> Dicemat = new List<Sprite>();

    /// <summary>
    /// Is true while MovePlayer or AIMovePlayer walks a token, and Action_Skip does nothing while
    /// it is set.
    /// </summary>
    public bool MoveInProgress;
    /// <summary>
    /// Counts extra turns earned by captures and by tokens reaching index 56; each NexTurn call
    /// that sees it above zero keeps the same seat and uses up one.
    /// </summary>
    public int SpecialMove = 0;
    public Transform TopUI;
    public GameObject GameBoard;
    public List<PlayerUI> UIPlayer = new List<PlayerUI>();
    public List<PlayerColor> playerscolors = new List<PlayerColor>();
    public List<PlayerImage> playerImages = new List<PlayerImage>();
    public List<PlayerImage> playerImagesBg = new List<PlayerImage>();

    public List<Sprite> WinnerSprite = new List<Sprite>();
    /// <summary>
    /// SetMySeat sets this to 0, and GetActiveTurn keeps that seat's dice tappable whoever holds
    /// the turn.
    /// </summary>
    public int LOCALPLAYERID = 0;
    /// <summary>
    /// SetColors sets this to 1 and rotates the colour list left that many times.
    /// </summary>
    public static int MYCOLORID;
    /// <summary>
    /// Start fills these before it hides the hands, and HandAnimation snaps each hand back to its
    /// entry after every swing.
    /// </summary>
    private Vector3[] HandsInitPosition = new Vector3[4];
    /// <summary>
    /// A seat starts with this many lives, and each skip costs one. A skip at zero lives drops the
    /// seat, so with 3 lives the fourth skip removes it.
    /// </summary>
    public static int MAXLIFE = 3;
    /// <summary>
    /// The wait between dice animation frames; the 20-frame roll takes about 20 × 0.033 ≈ 0.66 s.
    /// </summary>
    float yieldDelay = 0.033f;
    //-----------------Select Value---------------------//

    [Header("New Moves")]
    public GameObject ValueSelectionPanel;
    /// <summary>
    /// AdjustValueContainerPopup slides this container sideways so that leftHandle and rightHandle
    /// stay inside the screen bounds found in Awake.
    /// </summary>
    public RectTransform valueSelectionContainer;
    public Transform leftHandle, rightHandle;
    /// <summary>
    /// Holds at most three buttons, one per rolled value, to match the three dice history slots;
    /// Action_MovePlayer shows one for each entry in DiceArray and hides the rest.
    /// </summary>
    public List<Button> dbuttons = new List<Button>();
    /// <summary>
    /// Counts the rolls taken this turn and is the index of the next imgDiceHistory slot (0 to 2).
    /// NexTurn resets it when the seat changes or an extra turn is used.
    /// </summary>
    public int DICECOUNTER = 0;
    /// <summary>
    /// Holds the die values rolled this turn that are not yet spent; each move removes the value it
    /// used.
    /// </summary>
    public List<int> DiceArray = new List<int>();
    /// <summary>
    /// The token index in the current seat's Player list last tapped through Action_MovePlayer;
    /// Action_DButton_Move moves this token.
    /// </summary>
    public int UIActivatedPlayer = 0;


    public GameObject ProfilePanel;
    public RawImage ProfileAvatar;
    public Text ProfileName, ProfileBalance;
    public InputField ProfileMobile, ProfileEmail;
    public Text ProfileReferralCode, ProfileKYCStatus;
    public List<Texture2D> ProfileTextures = new List<Texture2D>();
    public GameObject MenuOption;

    public Sprite[] CountDownSprites;
    public GameObject CountDownPanel;
    /// <summary>
    /// MovePlayer and AIMovePlayer tint each crossed cell with the first colour and fade it to the
    /// second over one second.
    /// </summary>
    public Color BlurActiveColor, BlurInActiveColor;
    /// <summary>
    /// One pointing hand per seat, shown and animated at the seat whose turn it is.
    /// </summary>
    public GameObject[] Hands;
    /// <summary>
    /// World-space x limits for the value popup. The right limit mirrors the left one, so it
    /// matches the right screen edge when the camera sits at x = 0.
    /// </summary>
    private float minScreenX, maxScreenX;
    /// <summary>
    /// Set in OnEnable and cleared in OnDisable.
    /// </summary>
    public static GameManagerPassAndPlay Instance;
    private void Awake()
    {
        // Screen pixel (0,0) converted to world space gives the left screen edge.
        Vector3 screenLeftBound = Camera.main.ScreenToWorldPoint(Vector2.zero);
        minScreenX = screenLeftBound.x;
        maxScreenX = Mathf.Abs(minScreenX);
    }

    void OnDrawGizmos()
    {
        if (P1Green.Count > 2)
        {
            if (ShowPathGreen)
            {
                if (MoveOnPathGreen)
                {

                }
            }
        }

        if (P2Yellow.Count > 2)
        {
            if (ShowPathYellow)
            {

            }
        }
    }

    /// <summary>
    /// Swings a seat's hand 0.25 world units and back over 0.5 s, then starts itself again while
    /// the hand is still active. Seats 0 and 1 swing right and seats 2 and 3 swing left, and hiding
    /// the hand (as DiceThrow does) ends the loop after the current swing.
    /// </summary>
    IEnumerator HandAnimation(int index)
    {
        float rightX = Hands[index].transform.position.x + 0.25f;
        float leftX = Hands[index].transform.position.x - 0.25f;

        Hands[index].transform.DOMoveX(index <= 1 ? rightX : leftX, 0.25f).SetEase(Ease.OutQuad).OnComplete(() =>
        {
            Hands[index].transform.DOMoveX(HandsInitPosition[index].x, 0.25f).SetEase(Ease.InQuad);
        });
        yield return new WaitForSeconds(0.5f);
        // Snaps the hand to its recorded spot so repeated swings cannot drift it.
        Hands[index].transform.position = HandsInitPosition[index];
        if (Hands[index].activeSelf)
        {
            StartCoroutine(HandAnimation(index));
        }

    }

    /// <summary>
    /// Seats are filled in the order red, green, yellow, blue. A blank name becomes "Player" plus
    /// the seat number counted from 1, so an empty yellow name shows as "Player 3".
    /// </summary>
    public void LoadPlayersName()
    {
        UIPlayer[0].txtPlayerName.text = PassPlayGameConfig.RedPlayerName;
        UIPlayer[1].txtPlayerName.text = PassPlayGameConfig.GreenPlayerName;
        UIPlayer[2].txtPlayerName.text = PassPlayGameConfig.YellowPlayerName;
        UIPlayer[3].txtPlayerName.text = PassPlayGameConfig.BluePlayerName;

        for (int i = 0; i < UIPlayer.Count; i++)
        {
            if (UIPlayer[i].txtPlayerName.text == "")
            {
                UIPlayer[i].txtPlayerName.text = "Player " + (i + 1);
            }
        }
    }

    // Menu Option Buttons
    // Show menu
    public void GameMenuButton(){
        // Toggles the in-game menu on and off.
        if (MenuOption.activeSelf)
            MenuOption.SetActive(false);

        else
            MenuOption.SetActive(true);
    }


    public void MainSceneBtn()
    {
        MenuOption.SetActive(false);
        // Closes the menu and opens the exit prompt that the Escape key also opens.
        ExitLobbyScript.instance.HideOrShow(true);
    }

    public void HideMenu()
    {
        MenuOption.SetActive(false);
    }


    public void GameSettingBtn()
    {
        MenuOption.SetActive(false);
        GameSettingsScript.instance.HideOrShow(true);
    }

    /// <summary>
    /// Runs the action one frame later; Action_MovePlayer uses this so the value panel it has just
    /// activated is laid out before its handle positions are read.
    /// </summary>
    public IEnumerator WaitForOnFrame(System.Action action){
        yield return null;
        action.Invoke();
    }

    /// <summary>
    /// Puts the container 30 units above its anchor, then shifts it sideways by however far a
    /// handle crosses a bound. With minScreenX at −2.8 and leftHandle at −3.1, the container moves
    /// 0.3 to the right. The right check comes second, so it sees the result of the left shift.
    /// </summary>
    [ContextMenu("AdjustValueContainerPopup")]
    public void AdjustValueContainerPopup(){
        valueSelectionContainer.anchoredPosition = new Vector2(0, 30);
        if (leftHandle.position.x < minScreenX){
            // we are possibly out of bound
            float offset = minScreenX - leftHandle.position.x;
            valueSelectionContainer.position = new Vector3(valueSelectionContainer.position.x + offset, valueSelectionContainer.position.y, valueSelectionContainer.position.z);
        }
        if (rightHandle.position.x > maxScreenX){
            // we are possibly out of bound
            float offset = maxScreenX - rightHandle.position.x;
            valueSelectionContainer.position = new Vector3(valueSelectionContainer.position.x + offset, valueSelectionContainer.position.y, valueSelectionContainer.position.z);
        }
    }

    IEnumerator Start()
    {
        LoadingScript.Show();

        // Hand positions are stored before the hands are hidden, because HandAnimation swings
        // relative to them.
        for (int i = 0; i < 4; i++)
        {
            HandsInitPosition[i] = Hands[i].transform.position;
            Hands[i].SetActive(false);
        }

        // Only seat 0's portrait is loaded from the signed-in user's picture.
        StartCoroutine(LoadProfilePic(CurrentUser.ProfilePic, UIPlayer[0].ProfilePic));
        // SetPlayer hides the tokens of unused seats, SetColors gives each seat its sprites, and
        // SetMySeat stamps the seat ids on tokens and wires the dice buttons; later code relies on
        // those ids.
        SetPlayer();
        SetColors();
        SetMySeat();
        yield return new WaitForSeconds(0.2f);

        // Every token starts inactive, and every seat's Life starts at MAXLIFE.
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                Game[i].Player[j].DeActiveMe();
                Game[i].Life = MAXLIFE;
            }

        }

        LoadPlayersName();
        // In each branch CurrentTurn is one step before seat 0, so the first NexTurn lands on seat
        // 0. With 4 players 3+1 wraps to 0; with 3 players 2+1 = 3 is skipped as unavailable and 4
        // wraps to 0. With 2 players (seats 0 and 2) 2+2 = 4 goes through the wrap loop to 0.
        if (PassPlayGameConfig.NumberOfPlayers == 4)
        {
            for (int i = 0; i < 4; i++)
            {
                Game[i].ISAvailable = true;
                UIPlayer[i].SetLife(MAXLIFE);
            }

            CurrentTurn = 3;
        }
        else if (PassPlayGameConfig.NumberOfPlayers == 3)
        {
            Game[0].ISAvailable = true;
            Game[1].ISAvailable = true;
            Game[2].ISAvailable = true;
            Game[3].ISAvailable = false;
            UIPlayer[0].SetLife(MAXLIFE);
            UIPlayer[1].SetLife(MAXLIFE);
            UIPlayer[2].SetLife(MAXLIFE);
            UIPlayer[3].Parent.SetActive(false);
            Game[3].Dice.gameObject.SetActive(false);
            CurrentTurn = 2;
        }
        else
        {
            Game[0].ISAvailable = true;
            Game[1].ISAvailable = false;
            Game[2].ISAvailable = true;
            Game[3].ISAvailable = false;
            UIPlayer[0].SetLife(MAXLIFE);
            UIPlayer[1].Parent.SetActive(false);
            UIPlayer[2].SetLife(MAXLIFE);
            UIPlayer[3].Parent.SetActive(false);
            Game[1].Dice.gameObject.SetActive(false);
            Game[3].Dice.gameObject.SetActive(false);
            CurrentTurn = 2;
        }

        // Holds the loading screen for 2 s. The countdown then runs for about 1 s before the first
        // turn starts.
        yield return new WaitForSeconds(2f);
        LoadingScript.Hide();

        StartCoroutine(CountDownAnimation());
        yield return new WaitForSeconds(2 * 0.5f);

        GetActiveTurn();
    }

    // PopUp screen
    private IEnumerator CountDownAnimation()
    {
        // Shows each countdown sprite for 0.033 s on the panel's first child, then hides the
        // panel.
        CountDownPanel.SetActive(true);
        SoundManager.Instance.PlayCountDown();
        foreach (Sprite sprite in CountDownSprites)
        {
            CountDownPanel.transform.GetChild(0).GetComponent<Image>().sprite = sprite;
            yield return new WaitForSeconds(0.033f);
        }
        CountDownPanel.SetActive(false);
    }

    void Update()
    {
        // Escape is also the Android back button, and either one opens the exit prompt.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            ExitLobbyScript.instance.HideOrShow(true);
        }
    }

    public void DiceThrow(int index)
    {
        // The current seat's hand is hidden even when the tap is turned away below.
        Hands[CurrentTurn].SetActive(false);
        print("whoes turn: " + CurrentTurn);
        print("index: " + index);
        print("LOCALPLAYERID: " + LOCALPLAYERID);
        // The listeners from SetMySeat pass the seat number counted from 1, so seat 2's die sends
        // 3; a tap from any seat other than CurrentTurn only shows a toast.
        if (index - 1 != CurrentTurn)
        {
            Toast.Show("Wait for your turn.");
            return;
        }

        GameDefaults.MyLog("DiceThrow");

        index = index - 1;
        StartCoroutine(DiceAction(index));
    }

    /// <summary>
    /// GiveDiceVal returns this fixed value while TestingDice is set.
    /// </summary>
    public int ExpactedDice = 1;
    /// <summary>
    /// Rolls 1 to 6. If the roll would put an active, unfinished token of the current seat exactly
    /// onto another such token's path index, it rolls again.
    /// </summary>
    public int GiveDiceVal()
    {
        if (TestingDice)
        {
            return ExpactedDice;
        }
        else
        {
            int Val = Random.Range(1, 7);

            List<int> activeTokenIndexes = new List<int>();

            foreach (var play in Game[CurrentTurn].Player)
            {
                if (play.IsActive && !play.IsFinished)
                {
                    activeTokenIndexes.Add(play.Index);
                }
            }

            // Only tokens on the board count, since tokens in the yard and finished tokens are
            // left out of the list.
            activeTokenIndexes.Sort();
            // When every value from 1 to 6 lands on another own token, no reroll can help: the roll stands.
            if (Enumerable.Range(1, 6).All(v => activeTokenIndexes.Any(p => activeTokenIndexes.Contains(p + v))))
            {
                return Val;
            }

            for (int i = 0; i < activeTokenIndexes.Count; i++)
            {
                // A clash means the token at this index plus Val lands on another own token. The
                // roll repeats until this token is clear, then i = -1 restarts the scan from the
                // first token, because the new value may clash for a token already checked. The
                // early return above leaves at least one value that clashes for no token, so the
                // search can end. With tokens at 3 and 7 and a roll of 4, 3+4 = 7 clashes; a
                // reroll of 2 gives 5 and 9, and 2 is returned.
                if ((activeTokenIndexes.Contains(activeTokenIndexes[i] + Val)))
                {
                    do
                    {
                        Val = Random.Range(1, 7);
                    }
                    while (activeTokenIndexes.Contains(activeTokenIndexes[i] + Val));
                    i = -1;
                }

            }

            return Val;
        }
    }

    /// <summary>
    /// Returns true on the fixed checkpoint cells, on every index of 51 or more, on an empty cell,
    /// or on a cell whose first token belongs to another seat. It returns false only when the
    /// current seat's own token is first on that cell of its path.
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
        }

        //Block path
        if (id >= 51)
            return true;

        if ((Game[CurrentTurn].Way[id].Players.Count == 0)
            || (Game[CurrentTurn].Way[id].Players[0].PlayerID != CurrentTurn))
            return true;

        return false;
    }

    /// <summary>
    /// Uses the same checkpoint list as ISSafe plus the start cell 0 and every index of 51 or more,
    /// and never looks at the board.
    /// </summary>
    public bool ISAtCheckPoint(int id)
    {
        switch (id)
        {
            case 0: //StartPos
            case 8:
            case 13:
            case 21:
            case 26:
            case 34:
            case 39:
            case 47:
                return true;
        }

        //Block Path
        if (id >= 51)
            return true;

        return false;
    }

    /// <summary>
    /// With CheckAgain false it rolls one die for the seat and decides what happens next. With
    /// CheckAgain true the roll is skipped and the dice still in DiceArray are dealt out again, and
    /// index only reaches the log.
    /// </summary>
    IEnumerator DiceAction(int index, bool CheckAgain = false)
    {
        GameDefaults.MyLog(index);

        if (!CheckAgain)
        {
            // The die stays untappable until GetActiveTurn enables it again.
            Game[index].Dice.image.raycastTarget = false;
            DiceValue = GiveDiceVal();
            DiceArray.Add(DiceValue);   // Add value in array to distribute it

            Game[index].Dice.transform.DOPunchScale(Vector3.one, 0.75f, 1);

            SoundManager.Instance.PlayDiceSound();

            for (int i = 0; i < 20; i++)
            {
                // DiceVal and DiceAni are filled per seat by SetColors; the face shown is
                // DiceVal[value − 1], so a 4 shows entry 3.
                Game[index].Dice.image.sprite = UIPlayer[index].DiceAni[Random.Range(0, 6)];
                yield return new WaitForSeconds(yieldDelay);
            }

            Game[index].Dice.image.sprite = UIPlayer[index].DiceVal[DiceValue - 1];

            // set dice image for movement visualization
            UIPlayer[index].imgDiceHistory[DICECOUNTER].sprite = UIPlayer[index].DiceVal[DiceValue - 1];
            UIPlayer[index].imgDiceHistory[DICECOUNTER].enabled = true;
            DICECOUNTER = DICECOUNTER + 1;

            // A six on the first or second roll hands control to GetActiveTurn. NexTurn keeps the
            // seat because DiceValue is still 6, and it leaves DiceArray and DICECOUNTER
            // untouched, so the six stays held while the seat continues.
            if (DICECOUNTER < 3 && DiceValue == 6)
            {
                GetActiveTurn();
                yield break;
            }

            Game[index].Dice.image.raycastTarget = false;

            // special case when player earn three 6 value
            if (DICECOUNTER == 3 && DiceValue == 6)
            {
                // A third six in a row ends the turn with no move: the held dice and history are
                // cleared, and DiceValue = 0 lets NexTurn pass the turn.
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

        // From here DiceValue is 0, so once these dice are spent NexTurn passes the turn unless
        // SpecialMove is pending.
        DiceValue = 0;

        if (DiceArray.Count == 1)
        {
            // If there are varing number of tokens to be played with this dice
            List<int> CanMoveCounter = new List<int>();
            // ActivePlayerID ends as the last token found that can walk the single held value.
            int ActivePlayerID = 0;

            for (int i = 0; i < Game[CurrentTurn].Player.Count; i++)
            {
                if (Game[CurrentTurn].Player[i].IsWalk(DiceArray[0]))
                {
                    CanMoveCounter.Add(i);
                    ActivePlayerID = i;
                }
            }

            // With exactly one token able to walk and it already on the board, the move is made
            // without a tap.
            if (CanMoveCounter.Count == 1 && Game[CurrentTurn].Player[ActivePlayerID].IsActive)
            {
                GameDefaults.MyLog("ActivePlayerID:- " + ActivePlayerID);
                int PreIndex = Game[CurrentTurn].Player[ActivePlayerID].Index;

                // move the token
                if (Game[CurrentTurn].Player[ActivePlayerID].Index + DiceArray[0] <= 56)
                {
                    // The die is removed and the token's Index advanced before MovePlayer runs.
                    // MovePlayer reads the Index for the finish check and the dice left for its
                    // follow-up.
                    int tempvalue = DiceArray[0];
                    DiceArray.RemoveAt(0);
                    Game[CurrentTurn].Player[ActivePlayerID].Index = Game[CurrentTurn].Player[ActivePlayerID].Index + tempvalue;
                    yield return StartCoroutine(MovePlayer(Game[CurrentTurn].Player[ActivePlayerID], CurrentTurn, PreIndex, tempvalue));
                    List<int> hintStarts = new List<int>();
                    for (int i = 0; i < CanMoveCounter.Count; i++)
                    {
                        hintStarts.Add(Game[CurrentTurn].Player[CanMoveCounter[i]].Index);
                    }

                    SoundManager.Instance.PlayTokenTurn();
                    if (HintManager.Instance != null && DiceArray.Count > 0)
                        HintManager.Instance.ShowHint(CurrentTurn, hintStarts, DiceArray[0]);
                }
                else
                {
                    // Reaching past index 56 is refused, and the turn passes after a short pause.
                    yield return new WaitForSeconds(1.5f);
                    GetActiveTurn();
                }
            }
            // 2 Token to move with current value, or one still in the yard: the player taps it
            else if (CanMoveCounter.Count > 0)
            {
                // Here several tokens can walk the value, or the only one that can is still in the
                // yard, so the player picks the token.
                int samePositionCounter = 0;
                for (int i = 0; i < CanMoveCounter.Count; i++)
                {
                    // To check the tokens are overlapping
                    if ((Game[CurrentTurn].Player[CanMoveCounter[0]].Index == Game[CurrentTurn].Player[CanMoveCounter[i]].Index)
                    && (Game[CurrentTurn].Player[CanMoveCounter[i]].Index != -1))
                        samePositionCounter++;
                }

                GameDefaults.MyLog("PredefineMove " + samePositionCounter + " Canmove " + CanMoveCounter.Count);
                GameDefaults.MyLog("Manual Turn");
                // Counts tokens still in the yard, which have Index −1.
                int tokensAtHome = 0;
                for (int i = 0; i < 4; i++)
                {
                    if (Game[CurrentTurn].Player[i].Index == -1)
                        tokensAtHome++;
                }

                // Here we have to if the token is complete avail and we can move then thor the privillege!
                if (CanMoveCounter.Count == 4 && tokensAtHome == 4)
                {
                    // When all four tokens are in the yard and all can walk the value, there is
                    // nothing to choose. The first token leaves at once with the held 6 or 1.
                    if ((GetSixOrOne() == 1) || (GetSixOrOne() == 6))
                    {
                        int value = GetSixOrOne();
                        // StartCoroutine runs MovePlayerAuto only up to its first wait. It reads
                        // DiceArray only after its waits, so the removal on the next line has
                        // already happened.
                        StartCoroutine(MovePlayerAuto(CanMoveCounter[0], value));
                        DiceArray.Remove(value);
                        for (int j = 0; j < 4; j++)
                            Game[CurrentTurn].Player[j].DeActiveMe();
                        CloseReminingDice(value, CurrentTurn);
                        yield break;
                    }
                }

                // 2 And more tokens available to move we must ask player to select token
                List<int> HintArray = new List<int>();
                // Each movable token is activated for tapping, and its path index is passed to the
                // hint along with the value.
                for (int i = 0; i < CanMoveCounter.Count; i++)
                {
                    Game[CurrentTurn].Player[CanMoveCounter[i]].ActiveMe();
                    HintArray.Add(Game[CurrentTurn].Player[CanMoveCounter[i]].Index);
                }

                if (HintManager.Instance != null)
                    HintManager.Instance.ShowHint(CurrentTurn, HintArray, DiceArray[0]);

                SoundManager.Instance.PlayTokenTurn();
            }
            else
            {
                // No token can use the value, so the turn passes after 1.5 s; NexTurn clears the
                // unused die.
                yield return new WaitForSeconds(1.5f);
                GetActiveTurn();
            }

        }
        else
        {
            // store all values when there more than one tokens and their values too;
            List<int> CanMoveCounter = new List<int>();
            // Collects every token that can walk any held value. A token can appear once per
            // value, so the list is made distinct below, and ActivePlayerID keeps the last match.
            int ActivePlayerID = 0;
            for (int i = 0; i < Game[CurrentTurn].Player.Count; i++)
            {
                for (int j = 0; j < DiceArray.Count; j++)
                {
                    if (Game[CurrentTurn].Player[i].IsWalk(DiceArray[j]))
                    {
                        CanMoveCounter.Add(i);
                        ActivePlayerID = i;
                    }
                }
            }

            // Here we have to if the token is complete avail and we can move then thor the privillege!
            int tokensAtHome = 0;
            for (int i = 0; i < 4; i++)
            {
                if (Game[CurrentTurn].Player[i].Index == -1)
                    tokensAtHome++;
            }

            List<int> HintArray = new List<int>();
            CanMoveCounter = CanMoveCounter.ToList().Distinct().ToList();
            GameDefaults.MyLog("CanMoveCounter: " + CanMoveCounter.Count);

            if (CanMoveCounter.Count > 0)
            {
                // The automatic route is taken when exactly one token can move and it is either on
                // the board or a six is held without a one.
                if (CanMoveCounter.Count == 1 && (Game[CurrentTurn].Player[ActivePlayerID].IsActive || GetSixOrOne() == 6))
                {
                    if (DiceArray.Count > 0)
                    {
                        // GetSixOrOne gives 6 or 1 only when exactly one of them is held. If this
                        // token can walk that value, it is spent first.
                        if (((GetSixOrOne() == 1) || (GetSixOrOne() == 6)) && Game[CurrentTurn].Player[CanMoveCounter[0]].IsWalk(GetSixOrOne()))
                        {
                            int value = GetSixOrOne();
                            DiceArray.Remove(value);
                            StartCoroutine(MovePlayerAuto(CanMoveCounter[0], value));
                            CloseReminingDice(value, CurrentTurn);
                            for (int j = 0; j < 4; j++)
                                Game[CurrentTurn].Player[j].DeActiveMe();
                        }
                        else
                        {
                            // Plays the first die value this single token can use. MovePlayer then
                            // checks the values left and starts another DiceAction for them.
                            for (int i = 0; i < DiceArray.Count; i++)
                            {
                                // The value is taken out of DiceArray before MovePlayer starts,
                                // because MovePlayer decides what comes next from what remains.
                                int tempvalue = DiceArray[i];
                                Debug.Log(tempvalue + "Hhhhhhhhhhhhhhhhhh : " + Game[CurrentTurn].Player[ActivePlayerID].IsWalk(tempvalue));
                                if (Game[CurrentTurn].Player[ActivePlayerID].IsWalk(tempvalue))
                                {
                                    DiceArray.RemoveAt(i);
                                    int startvalue = Game[CurrentTurn].Player[ActivePlayerID].Index;
                                    Game[CurrentTurn].Player[ActivePlayerID].Index = Game[CurrentTurn].Player[ActivePlayerID].Index + tempvalue;
                                    yield return StartCoroutine(MovePlayer(Game[CurrentTurn].Player[ActivePlayerID], CurrentTurn, startvalue, tempvalue));
                                    yield break;
                                }
                            }
                        }
                    }
                }
                else  // If there are more than 1 tokesn to be played with more than 1 moves with overlapping, or one in the yard that needs a six
                {
                    // Here we have to if the token is complete avail and we can move then thor the privillege!
                    if (CanMoveCounter.Count == 4 && tokensAtHome == 4)
                    {
                        // With all four tokens in the yard and all four movable, the held 6 or 1
                        // brings the first token out without a tap.
                        if ((GetSixOrOne() == 1) || (GetSixOrOne() == 6))
                        {
                            int value = GetSixOrOne();
                            DiceArray.Remove(value);
                            StartCoroutine(MovePlayerAuto(CanMoveCounter[0], value));
                            CloseReminingDice(value, CurrentTurn);
                            for (int j = 0; j < 4; j++)
                                Game[CurrentTurn].Player[j].DeActiveMe();
                            yield break;
                        }
                    }

                    // Otherwise every movable token is activated and waits for a tap, which goes
                    // to Action_MovePlayer.
                    for (int i = 0; i < CanMoveCounter.Count; i++)
                        Game[CurrentTurn].Player[CanMoveCounter[i]].ActiveMe();

                    SoundManager.Instance.PlayTokenTurn();
                }
            }
            else
            {
                // No held value fits any token, so the turn moves on; NexTurn clears the leftover
                // dice.
                GetActiveTurn();
            }
        }
    }

    /// <summary>
    /// Marks a seat as winner once its final cell (Way[56]) holds all four of its tokens. Its place
    /// badge is WinnerSprite[Winner.Count] taken before the add, so the first winner gets entry 0.
    /// The end-of-game checks sit inside the seat loop and return true at the first one that fires;
    /// false means play goes on.
    /// </summary>
    public bool WinCheck()
    {
        for (int i = 0; i < 4; i++)
        {
            if (Game[i].Way[56].Players.Count == 4 && !Game[i].ISWin)
            {
                print("Winner " + i);
                Game[i].ISWin = true;
                UIPlayer[i].LeftImage.sprite = WinnerSprite[Winner.Count];
                UIPlayer[i].LeftImage.transform.localScale = Vector3.one;
                UIPlayer[i].LeftImage.gameObject.SetActive(true);
                Winner.Add(i);
                SpecialMove = 0;

                // A winning seat earns no further roll from a six.
                if (DiceValue == 6)
                    DiceValue = 0;
            }


            // Once any seat has won, each seat in Game is scored by adding its tokens' path
            // indexes. Yard tokens count −1, so tokens at 56, 56, 20 and the yard score 131. The
            // list is sorted from highest score to lowest for the results screen.
            if (Winner.Count == 1)
            {
                List<WinUserModel> winUsers = new List<WinUserModel>();
                for (int j = 0; j < Game.Count; j++)
                {
                    int totalPoints = 0;
                    foreach (Player player in Game[j].Player)
                    {
                        totalPoints += player.Index;
                    }
                    winUsers.Add(new WinUserModel{TotalPoints = totalPoints, name = UIPlayer[j].txtPlayerName.text, texture = UIPlayer[j].ProfilePic.texture as Texture2D});

                    print("Player: " + UIPlayer[j].txtPlayerName.text);
                    print("Points: " + totalPoints);
                }

                winUsers.Sort((x, y) => y.TotalPoints.CompareTo(x.TotalPoints));        // To decrease to increase use x...CompareTo(y...)

                WinLossScreen.Instance.ShowLocalGameWinnerLooser(winUsers);
                return true;
            }

            if (Winner.Count == 1)
            {
                WinLossScreen.Instance.ShowLocalWinnerLosser(Winner, LOCALPLAYERID, UIPlayer, 2);
                return true;
            }

            // The game ends here once every seat but one has dropped out. The seat still in play
            // is listed as the winner.
            if (LeftCount() == PassPlayGameConfig.NumberOfPlayers - 1)
            {
                // Every seat still flagged available is added to Winner.
                if (Game[0].ISAvailable)
                {
                    Winner.Add(0);
                }

                if (Game[1].ISAvailable)
                {
                    Winner.Add(1);
                }

                if (Game[2].ISAvailable)
                {
                    Winner.Add(2);
                }

                if (Game[3].ISAvailable)
                {
                    Winner.Add(3);
                }

                WinLossScreen.Instance.ShowLocalWinnerLosser(Winner, LOCALPLAYERID, UIPlayer, 2);
                return true;
            }

        }
        return false;
    }

    /// <summary>
    /// Counts seats that dropped out through Action_Skip without winning. With 3 players only seats
    /// 0 to 2 are checked. With 2 players the result is 1 if seat 0 or seat 2 has dropped,
    /// otherwise 0.
    /// </summary>
    public int LeftCount()
    {
        int count = 0;
        if (PassPlayGameConfig.NumberOfPlayers == 4)
        {
            for (int i = 0; i < 4; i++)
            {
                if (Game[i].ISAvailable == false && Game[i].ISWin == false)
                {
                    count++;
                }
            }
        }
        else if (PassPlayGameConfig.NumberOfPlayers == 3)
        {
            for (int i = 0; i < 3; i++)
            {
                if (Game[i].ISAvailable == false && Game[i].ISWin == false)
                {
                    count++;
                }
            }
        }
        else
        {
            if (Game[0].ISAvailable == false || Game[2].ISAvailable == false)
            {
                count++;
            }
        }
        return count;
    }

    public void Action_MovePlayer(int index)
    {
        // index is the tapped token's position in the current seat's Player list.
        UIActivatedPlayer = index;
        // get active token of corrsponding id
        GameDefaults.MyLog("Current Turn" + CurrentTurn + " Player " + index);

        if (DiceArray.Count > 1)
        {
            GameDefaults.MyLog("Current Turn On" + DiceArray.Count + " Player " + index);
            // With several dice held and the token still in the yard, a held 6 or 1 (not both) is
            // spent on it at once, without the value panel.
            if (!Game[CurrentTurn].Player[index].IsActive && GetSixOrOne() != -1)
            {
                GameDefaults.MyLog("Current Turn Off" + !Game[CurrentTurn].Player[index].IsActive + " Player " + index);

                Action_DButton_Move(GetSixOrOne());
                return;
            }

            // The value panel opens over the tapped token and shows one button per held value. A
            // button is clickable only if this token can walk that value.
            Vector3 tempPos = Game[CurrentTurn].Player[index].transform.position;
            ValueSelectionPanel.transform.position = tempPos;
            int count = 0;
            for (; count < DiceArray.Count; count++)
            {
                dbuttons[count].gameObject.SetActive(true);
                if (Game[CurrentTurn].Player[index].IsWalk(DiceArray[count]))
                {
                    GameDefaults.MyLog("Current Turn All" + Game[CurrentTurn].Player[index].IsWalk(DiceArray[count]) + " Player " + index);
                    dbuttons[count].interactable = true;
                }
                else
                    dbuttons[count].interactable = false;

                dbuttons[count].onClick.RemoveAllListeners();
                // Copying the value into a local per pass gives each listener its own value rather
                // than the last one in the loop.
                int aValue = DiceArray[count];
                dbuttons[count].GetComponentInChildren<Text>().text = DiceArray[count].ToString();
                dbuttons[count].onClick.AddListener(
                    delegate { Action_DButton_Move(aValue); }
                );
            }
            // Buttons beyond the number of held values are hidden, up to the three that exist.
            for (; count < 3; count++)
            {
                dbuttons[count].gameObject.SetActive(false);
            }

            StartCoroutine(WaitForOnFrame(() =>
            {
                AdjustValueContainerPopup();
            }));
            ValueSelectionPanel.SetActive(true);
        }
        else if (DiceArray.Count == 1)
        {
            GameDefaults.MyLog("Current Turn2 =>" + DiceArray.Count + " Player " + index);
            // With one die held the tapped token moves straight away, and every token is
            // deactivated first so no second tap lands mid-move.
            for (int i = 0; i < 4; i++)
            {
                Game[CurrentTurn].Player[i].DeActiveMe();
            }
            int values = DiceArray[0];
            for (int i = 0; i < DiceArray.Count; i++)
                dbuttons[i].gameObject.SetActive(false);

            // As in DiceAction, the value leaves DiceArray before MovePlayerAuto reads what
            // remains.
            DiceArray.RemoveAt(0);
            StartCoroutine(MovePlayerAuto(index, values));
            CloseReminingDice(values, CurrentTurn);
        }
    }

    /// <summary>
    /// Spends the value picked on the panel on the token stored in UIActivatedPlayer. The value's
    /// position in DiceArray is used as the history slot to hide. MovePlayerAuto reads DiceArray
    /// only after its first wait, so the removal that follows is in place by then.
    /// </summary>
    public void Action_DButton_Move(int values)
    {
        GameDefaults.MyLog("values: " + values);
        for (int i = 0; i < DiceArray.Count; i++)
            dbuttons[i].gameObject.SetActive(false);

        for (int i = 0; i < 4; i++)
        {
            Game[CurrentTurn].Player[i].DeActiveMe();
        }
        int index = DiceArray.IndexOf(values);
        UIPlayer[CurrentTurn].imgDiceHistory[index].enabled = false;
        ValueSelectionPanel.SetActive(false);
        StartCoroutine(MovePlayerAuto(UIActivatedPlayer, values));
        DiceArray.Remove(values);
        CloseReminingDice(values, CurrentTurn);
    }

    public void Action_Skip()
    {

        SoundManager.Instance.PlayTapSound();

        // A skip is ignored while a token is walking.
        if (MoveInProgress == true)
        {
            return;
        }

        for (int i = 0; i < 4; i++)
        {
            Game[CurrentTurn].Player[i].DeActiveMe();
        }
        ValueSelectionPanel.SetActive(false);

        // At zero lives the seat drops out. Its tokens are hidden, and any on the board are taken
        // off their cells and moved under TopUI. The cells they left are laid out again, and
        // LeftCount counts the seat from now on.
        if (Game[CurrentTurn].Life <= 0)
        {
            Game[CurrentTurn].ISAvailable = false;
            for (int i = 0; i < 4; i++)
            {
                Game[CurrentTurn].Player[i].gameObject.SetActive(false);
                int temp = Game[CurrentTurn].Player[i].Index;
                if (temp >= 0)
                {
                    Game[CurrentTurn].Way[temp].Players.Remove(Game[CurrentTurn].Player[i]);
                    Game[CurrentTurn].Player[i].transform.SetParent(TopUI);
                    SetChild.Instance.SetGridChild(Game[CurrentTurn].Way[temp]);
                }
            }

            UIPlayer[CurrentTurn].LeftImage.gameObject.SetActive(true);
        }
        else
        {
            // Otherwise the skip costs one life, and the seat's life display is updated.
            Game[CurrentTurn].Life--;
            UIPlayer[CurrentTurn].SetLife(Game[CurrentTurn].Life);
        }

        // Clearing the dice, SpecialMove and DiceValue makes NexTurn pass the turn rather than
        // keep it.
        DiceArray.Clear();
        SpecialMove = 0;
        DiceValue = 0;

        // Stops every coroutine on this component, including a running DiceAction, move or Timer,
        // before GetActiveTurn starts the next turn's Timer.
        StopAllCoroutines();
        GetActiveTurn();
    }

	IEnumerator MovePlayerAuto(int index, int dvalue)
    {
        // A yard token that can walk the value is placed on its path's cell 0 with Index 0 and
        // made active; the value's size does not move it further. Then it checks whether any token
        // can use any held value. If one can, DiceAction runs again with CheckAgain true; if none
        // can or no dice are left, the turn passes.
        if ((Game[CurrentTurn].Player[index].IsWalk(dvalue)) && !Game[CurrentTurn].Player[index].IsActive)
        {
            Game[CurrentTurn].Way[0].Players.Add(Game[CurrentTurn].Player[index]);
            Vector3 pos = Game[CurrentTurn].Way[0].transform.position;
            Game[CurrentTurn].Player[index].transform.DOMove(pos, 0.3f);
            yield return new WaitForSeconds(0.3f);
            Game[CurrentTurn].Player[index].transform.SetParent(Game[CurrentTurn].Way[0].transform);
            SetChild.Instance.SetGridChild(Game[CurrentTurn].Way[0]);
            Game[CurrentTurn].Player[index].IsActive = true;
            Game[CurrentTurn].Player[index].Index = 0;
            yield return new WaitForSeconds(0.1f);

            //After movement to home check can we move more card 
            if (DiceArray.Count == 0)
                GetActiveTurn();
            else
            {
                List<int> CanMoveCounter = new List<int>();
                for (int i = 0; i < 4; i++)
                {
                    for (int j = 0; j < DiceArray.Count; j++)
                    {
                        if (Game[CurrentTurn].Player[i].IsWalk(DiceArray[j]))
                        {
                            CanMoveCounter.Add(i);
                        }
                    }
                }

                if (CanMoveCounter.Count == 0)
                    GetActiveTurn();
                else
                {
                    GameDefaults.MyLog("More Dice");
                    StartCoroutine(DiceAction(0, true));
                }
            }
        }
        else if (Game[CurrentTurn].Player[index].IsActive)
        {
            // An active token's Index is advanced first, as in DiceAction, and MovePlayer does the
            // walk and the follow-up.
            int PreIndex = Game[CurrentTurn].Player[index].Index;
            Game[CurrentTurn].Player[index].Index = Game[CurrentTurn].Player[index].Index + dvalue;
            yield return StartCoroutine(MovePlayer(Game[CurrentTurn].Player[index], CurrentTurn, PreIndex, dvalue));
        }

        yield return new WaitForSeconds(1f);
    }

    /// <summary>
    /// Walks obj from Startid to Startid + Value on seat Pos's path; the caller must already have
    /// set obj.Index to the end cell, and every caller passes CurrentTurn as Pos. After the walk it
    /// settles the token, captures a lone opposing token, marks a finish, then either ends the
    /// game, re-enters DiceAction for the dice left, or passes the turn.
    /// </summary>
    IEnumerator MovePlayer(Player obj, int Pos, int Startid, int Value)
    {

        List<GridElement> Ways = Game[Pos].Way;

        MoveInProgress = true;

        int Endid = Startid + Value;
        // Remove from current position
        Game[CurrentTurn].Way[Startid].Players.Remove(obj);

        // Set token on the middle of the ui
        obj.GetComponent<RectTransform>().sizeDelta = SetChild.Instance.OnePlayer[0].sizeDelta;
        // The token leaves its start cell and goes under TopUI with the single-token size, so it
        // is out of the cell's grid while walking. SetGridChild then lays out the tokens left
        // behind.
        obj.transform.SetParent(TopUI);
        SetChild.Instance.SetGridChild(Game[CurrentTurn].Way[Startid]);

        obj.transform.localScale = Vector3.one;
        RectTransform rt = obj.gameObject.GetComponent<RectTransform>();

        obj.SetStartSize();
        // The token's two child images get the single-token template's positions, so it looks as
        // it does when alone on a cell.
        obj.transform.GetChild(0).localPosition = SetChild.Instance.OnePlayer[0].GetChild(0).localPosition;
        obj.transform.GetChild(1).localPosition = SetChild.Instance.OnePlayer[0].GetChild(1).localPosition;

        // Play the animation between block to block 
        for (int i = Startid; i <= Endid; i++)
        {
            // Both ends of the range are visited: Startid 10 with Value 3 visits 10, 11, 12 and
            // 13, about 0.8 s in all. The step sound and punch are skipped on the last cell.
            Vector3 from = Ways[i].transform.localPosition;

            print("CurrentTurn: " + CurrentTurn);
            // play DOTween animation
            obj.transform.DOLocalMove(from, 0.16f);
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

        // As the movement complete. Now set the token to the final position
        Game[CurrentTurn].Way[Endid].Players.Add(obj);
        // The token is added to the end cell's list and parented there before the capture check,
        // so that cell's count includes it.
        obj.transform.SetParent(Game[CurrentTurn].Way[Endid].transform);
        SetChild.Instance.SetGridChild(Game[CurrentTurn].Way[Endid]);

        // Special check for Kill now
        if ((Game[CurrentTurn].Way[Endid].CheckPoint == false) && (Game[CurrentTurn].Way[Endid].Players.Count > 1))
        {
            // Only non-checkpoint cells with two or more tokens can see a capture, and RemoveIndex
            // chooses the token.
            GameDefaults.MyLog("Intersact");
            int index = RemoveIndex(Game[CurrentTurn].Way[Endid], CurrentTurn);
            if (index != -1)
            {
                SoundManager.Instance.PlayPlayerKill();
                Player P = Game[CurrentTurn].Way[Endid].Players[index];
                Game[CurrentTurn].Way[Endid].Players.RemoveAt(index);
                P.transform.SetParent(TopUI);
                SetChild.Instance.SetGridChild(Game[CurrentTurn].Way[Endid]);
                P.GetComponent<RectTransform>().sizeDelta = SetChild.Instance.OnePlayer[0].sizeDelta;
                P.SetStartSize();

                // Now Token move in Animation

                for (int i = P.Index; i >= 0; i--)
                {
                    // The captured token steps back along its own seat's path, from its Index down
                    // to 0 at 0.07 s per cell, before SetMeAsStart returns it to the yard.
                    Vector3 to = Game[P.PlayerID].Way[i].transform.position;
                    P.transform.position = to;
                    yield return new WaitForSeconds(0.07f);
                }

                yield return new WaitForSeconds(0.2f);
                P.transform.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(100f, 100f);


                //Send in P yard.
                P.SetMeAsStart();

                // Capturing gives an extra turn
                SpecialMove++;
            }
        }

        // Finish the game
        if (obj.Index == 56)
        {
            // After the final killed celebrate the victory on home position
            UIPlayer[Pos].HomeParticle.Play();
            // Index 56 is the final cell. The token is marked finished, which keeps GiveDiceVal
            // from counting it, and the seat earns an extra turn.
            obj.IsFinished = true;

            // Reaching home gives an extra turn
            SpecialMove++;
            SoundManager.Instance.PlayHome();
            yield return new WaitForSeconds(1f);
            SoundManager.Instance.Play6Dice1();
        }

        // The walk is over, so Action_Skip works again from here.
        MoveInProgress = false;

        yield return new WaitForSeconds(0.25f);

        if (!WinCheck())
        {
            if (DiceArray.Count == 0)
                GetActiveTurn();
            else
            {
                List<int> CanMoveCounter = new List<int>();
                for (int i = 0; i < 4; i++)
                {
                    // Every remaining die value is tested, as in MovePlayerAuto.
                    if (DiceArray.Any(value => Game[CurrentTurn].Player[i].IsWalk(value)))
                    {
                        // A token counts as movable if any held value fits it. If none fits, the
                        // turn passes and NexTurn clears the unused dice.
                        CanMoveCounter.Add(i);
                    }
                }

                if (CanMoveCounter.Count == 0)
                    GetActiveTurn();
                else
                {
                    GameDefaults.MyLog("More Dice");
                    StartCoroutine(DiceAction(0, true));
                }
            }
        }
        else
        {
            // When the game has ended, the turn Timer is stopped.
            if (coroutine != null)
                StopCoroutine(coroutine);
        }
    }

    /// <summary>
    /// Counts the tokens of every seat other than expact_player on the cell and picks the
    /// highest-numbered seat with exactly one there. It returns the list position of that seat's
    /// token, or −1 if no seat qualifies. If seat 0 moves onto a cell holding two seat-1 tokens and
    /// one seat-3 token, the counts are [0,2,0,1] and seat 3's token is returned; a pair from one
    /// seat is never picked.
    /// </summary>
    public int RemoveIndex(GridElement Path, int expact_player)
    {
        int[] count = new int[4];
        for (int i = 0; i < Path.Players.Count; i++)
        {
            if (Path.Players[i].PlayerID != expact_player)
            {
                count[Path.Players[i].PlayerID]++;
            }
        }
        int id = -1;
        for (int i = 0; i < count.Length; i++)
        {
            if (count[i] == 1)
            {
                id = i;
            }
        }
        for (int i = 0; i < Path.Players.Count; i++)
        {
            if (Path.Players[i].PlayerID == id)
            {
                return i;
            }
        }
        return -1;
    }


    /// <summary>
    /// Rolls for seat id with no taps. It rolls every 0.5 s while it keeps getting sixes, up to
    /// three rolls, and fills DiceArray and the history slots as DiceAction does. Then AITAKETURN
    /// spends the dice.
    /// </summary>
    IEnumerator AIDICEMove(int id)
    {
        yield return new WaitForSeconds(2f);
        DiceArray.Clear();
        DiceValue = 0;
        DICECOUNTER = 0;
        while (true)
        {
            yield return new WaitForSeconds(0.5f);
            DiceValue = GiveDiceVal();
            DiceArray.Add(DiceValue);
            Game[id].Dice.transform.DOPunchScale(Vector3.one, 0.75f, 1);
            SoundManager.Instance.PlayDiceSound();
            for (int i = 0; i < 20; i++)
            {
                Game[id].Dice.image.sprite = UIPlayer[id].DiceAni[Random.Range(0, 6)];
                yield return new WaitForSeconds(yieldDelay);
            }
            Game[id].Dice.image.sprite = UIPlayer[id].DiceVal[DiceValue - 1];
            UIPlayer[id].imgDiceHistory[DICECOUNTER].enabled = true;
            UIPlayer[id].imgDiceHistory[DICECOUNTER].sprite = UIPlayer[id].DiceVal[DiceValue - 1];
            DICECOUNTER = DICECOUNTER + 1;
            if (DICECOUNTER < 3 && DiceValue == 6)
            {
                // A sound plays when the second roll is also a six.
                if (DICECOUNTER == 2)
                    SoundManager.Instance.Play6Dice1();
                continue;
            }
            else
                break;
        }

        // As on the manual path, a third six ends the turn with no move.
        if (DICECOUNTER == 3 && DiceArray[2] == 6)
        {
            // DiceArray[2] is the third roll, and it is checked here because the loop stops after
            // three rolls.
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

        DiceValue = 0;
        GameDefaults.MyLog("AI Dice Move Finish" + DiceArray.Count);
        yield return new WaitForSeconds(2f);
        StartCoroutine(AITAKETURN(id));
    }

    /// <summary>
    /// Spends at most one held value per pass of the loop, in this order: a move that captures,
    /// then a move out of the yard, then DiceArray[0] on the token furthest along. A value no token
    /// can use is thrown away. Each pass ends with WinCheck, and the turn passes once the dice run
    /// out or none can be used.
    /// </summary>
    IEnumerator AITAKETURN(int index)
    {
        GameDefaults.MyLog("AITAKETURN Come" + DiceArray.Count);

        while (true)
        {
            bool IsMoveFind = false;
            if (DiceArray.Count > 0)
            {

                int indexOFTOKEN = -1;
                int dValue = -1;
                for (int i = 0; i < Game[index].Player.Count; i++)
                {
                    for (int j = 0; j < DiceArray.Count; j++)
                    {

                        int tempD = DiceArray[j];
                        int nextPosition = Game[index].Player[i].Index + tempD;
                        // Only landing cells below index 51 are checked for captures.
                        if (nextPosition < 51)
                        {
                            if (Game[index].Player[i].IsWalk(tempD) && IsCanKill(Game[index].Player[i].PlayerID, Game[index].Way[nextPosition]))
                            {
                                // The token's MyOwnID is used as its position in the seat's Player
                                // list. When several token and value pairs can capture, the last
                                // one found is chosen.
                                indexOFTOKEN = Game[index].Player[i].MyOwnID;
                                dValue = tempD;
                            }
                        }

                    }

                }

                if (indexOFTOKEN != -1 && dValue != -1)
                {
                    CloseReminingDice(dValue, CurrentTurn);
                    DiceArray.Remove(dValue);
                    IsMoveFind = true;
                    yield return StartCoroutine(AIMovePlayer(indexOFTOKEN, dValue));
                }
            }

            GameDefaults.MyLog("Kill Check Sucess");

            if (DiceArray.Count > 0 && IsMoveFind == false)
            {
                GameDefaults.MyLog("DiceArray" + DiceArray.Count);

                int indexOFTOKEN = -1;
                int dValue = -1;
                for (int i = 0; i < Game[index].Player.Count; i++)
                {
                    for (int j = 0; j < DiceArray.Count; j++)
                    {

                        int tempD = DiceArray[j];
                        if (Game[index].Player[i].IsWalk(tempD))
                        {
                            // Of the tokens able to walk a value, only yard tokens are picked
                            // here, and the last pair found wins.
                            if (Game[index].Player[i].IsActive == false)
                            {
                                indexOFTOKEN = Game[index].Player[i].MyOwnID;
                                dValue = tempD;
                            }
                        }

                    }

                }

                if (indexOFTOKEN != -1 && dValue != -1)
                {
                    CloseReminingDice(dValue, CurrentTurn);
                    DiceArray.Remove(dValue);
                    IsMoveFind = true;
                    yield return StartCoroutine(AIMovePlayer(indexOFTOKEN, dValue));
                }
            }

            GameDefaults.MyLog("Out Check Sucess 3");

            if (DiceArray.Count > 0 && IsMoveFind == false)
            {
                List<Player> CurrentActivePlayer = new List<Player>();
                int dValue = DiceArray[0];
                for (int i = 0; i < 4; i++)
                {
                    if (Game[CurrentTurn].Player[i].IsWalk(dValue))
                    {
                        CurrentActivePlayer.Add(Game[CurrentTurn].Player[i]);
                    }
                }

                if (CurrentActivePlayer.Count == 0)
                {
                    CloseReminingDice(dValue, CurrentTurn);
                    DiceArray.Remove(dValue);
                }
                else if (CurrentActivePlayer.Count == 1)
                {
                    CloseReminingDice(dValue, CurrentTurn);
                    DiceArray.Remove(dValue);
                    IsMoveFind = true;
                    yield return StartCoroutine(AIMovePlayer(CurrentActivePlayer[0].MyOwnID, dValue));
                }
                else if (CurrentActivePlayer.Count > 1)
                {
                    CloseReminingDice(dValue, CurrentTurn);
                    DiceArray.Remove(dValue);
                    // When several tokens can walk DiceArray[0], the one with the highest Index,
                    // the furthest along its path, moves.
                    CurrentActivePlayer = CurrentActivePlayer.ToList().OrderByDescending(x => x.Index).ToList();
                    IsMoveFind = true;
                    yield return StartCoroutine(AIMovePlayer(CurrentActivePlayer[0].MyOwnID, dValue));
                }

            }

            GameDefaults.MyLog("Move Check Sucess");
            if (WinCheck())
            {
                if (coroutine != null)
                    StopCoroutine(coroutine);
                yield break;
            }
            if (DiceArray.Count == 0)
            {
                GetActiveTurn();
                yield break;
            }
            else
            {
                List<int> CanMoveCounter = new List<int>();
                for (int i = 0; i < 4; i++)
                {
                    for (int j = 0; j < DiceArray.Count; j++)
                    {
                        if (Game[index].Player[i].IsWalk(DiceArray[j]))
                        {
                            CanMoveCounter.Add(i);
                        }

                    }
                }

                GameDefaults.MyLog("CanMoveCounter " + CanMoveCounter.Count);

                // The held values fit no token, so they are cleared and the turn passes.
                if (CanMoveCounter.Count == 0)
                {
                    DiceArray.Clear();
                    GetActiveTurn();
                    yield break;
                }
            }

        }


    }

    /// <summary>
    /// Does what MovePlayerAuto and MovePlayer do together: it brings a yard token out over 1 s or
    /// walks an active one, captures and marks a finish. Choosing the next step is left to
    /// AITAKETURN's loop.
    /// </summary>
    IEnumerator AIMovePlayer(int index, int dvalue)
    {
        if ((Game[CurrentTurn].Player[index].IsWalk(dvalue)) && !Game[CurrentTurn].Player[index].IsActive)
        {
            Game[CurrentTurn].Way[0].Players.Add(Game[CurrentTurn].Player[index]);
            Vector3 pos = Game[CurrentTurn].Way[0].transform.position;
            Game[CurrentTurn].Player[index].transform.DOMove(pos, 1f);
            yield return new WaitForSeconds(1f);
            Game[CurrentTurn].Player[index].transform.SetParent(Game[CurrentTurn].Way[0].transform);
            SetChild.Instance.SetGridChild(Game[CurrentTurn].Way[0]);
            Game[CurrentTurn].Player[index].IsActive = true;
            Game[CurrentTurn].Player[index].Index = 0;
            yield return new WaitForSeconds(0.1f);
            GameDefaults.MyLog("AIMovePlayer removed");
        }
        else if (Game[CurrentTurn].Player[index].IsActive)
        {
            // The token's Index is advanced before the walk, so the finish check below sees the
            // end cell.
            int startValue = Game[CurrentTurn].Player[index].Index;
            Game[CurrentTurn].Player[index].Index = Game[CurrentTurn].Player[index].Index + dvalue;
            GameDefaults.MyLog("AIMovePlayer 1");

            List<GridElement> Ways = Game[CurrentTurn].Way;

            MoveInProgress = true;

            Player obj = Game[CurrentTurn].Player[index];
            int Endid = startValue + dvalue;
            // Remove from current position
            Game[CurrentTurn].Way[startValue].Players.Remove(obj);

            // Set token on the middle of the ui
            obj.GetComponent<RectTransform>().sizeDelta = SetChild.Instance.OnePlayer[0].sizeDelta;
            obj.transform.SetParent(TopUI);
            SetChild.Instance.SetGridChild(Game[CurrentTurn].Way[startValue]);

            obj.transform.localScale = Vector3.one;
            RectTransform rt = obj.gameObject.GetComponent<RectTransform>();

            obj.SetStartSize();

            // Play the animation between block to block 
            for (int i = startValue; i <= Endid; i++)
            {
                // As in MovePlayer, both ends of the range are visited, and each crossed cell is
                // tinted and faded.
                Vector3 from = Ways[i].transform.localPosition;

                // play DOTween animation
                obj.transform.DOLocalMove(from, 0.16f);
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
            // As the movement complete. Now set the token to the final position
            Game[CurrentTurn].Way[Endid].Players.Add(obj);
            obj.transform.SetParent(Game[CurrentTurn].Way[Endid].transform);
            SetChild.Instance.SetGridChild(Game[CurrentTurn].Way[Endid]);

            // Special check for Kill now
            if ((Game[CurrentTurn].Way[Endid].CheckPoint == false) && (Game[CurrentTurn].Way[Endid].Players.Count > 1))
            {
                GameDefaults.MyLog("Intersact");
                int tempIndex = RemoveIndex(Game[CurrentTurn].Way[Endid], CurrentTurn);
                if (tempIndex != -1)
                {
                    SoundManager.Instance.PlayOhNo();
                    SoundManager.Instance.PlayPlayerKill();
                    Player P = Game[CurrentTurn].Way[Endid].Players[tempIndex];
                    Game[CurrentTurn].Way[Endid].Players.RemoveAt(tempIndex);
                    P.transform.SetParent(TopUI);
                    SetChild.Instance.SetGridChild(Game[CurrentTurn].Way[Endid]);
                    P.GetComponent<RectTransform>().sizeDelta = SetChild.Instance.OnePlayer[0].sizeDelta;
                    P.SetStartSize();

                    // Now Token move in Animation

                    for (int i = P.Index; i >= 0; i--)
                    {
                        // The captured token steps back along its own seat's path to cell 0 before
                        // SetMeAsStart.
                        Vector3 to = Game[P.PlayerID].Way[i].transform.position;
                        P.transform.position = to;
                        yield return new WaitForSeconds(0.07f);
                    }

                    yield return new WaitForSeconds(0.2f);
                    P.transform.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(100f, 100f);


                    //Send in P yard.
                    P.SetMeAsStart();

                    // Capturing gives an extra turn
                    SpecialMove++;
                }
            }

            // Finish the game
            if (obj.Index == 56)
            {
                // After the final killed celebrate the victory on home position
                UIPlayer[CurrentTurn].HomeParticle.Play();
                // Reaching 56 marks the token finished and adds an extra turn, as in MovePlayer.
                obj.IsFinished = true;

                // Reaching home gives an extra turn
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
        // Begins each turn: it clears hints, stops if WinCheck reports the game over, and gets the
        // seat from NexTurn, which may keep the current one. It then restarts the Timer for that
        // seat and opens that seat's die.
        if (HintManager.Instance != null)
            HintManager.Instance.ClearHint();

        if (WinCheck() == true)
        {
            if (coroutine != null)
                StopCoroutine(coroutine);
            return;
        }

        // NexTurn changes CurrentTurn as a side effect, so later lines reading CurrentTurn see the
        // new seat.
        int turn = NexTurn();
        foreach (var item in UIPlayer)
            item.TimerImage.fillAmount = 1;

        // Only one Timer runs at a time; the old one is stopped before the new one starts.
        if (coroutine != null)
            StopCoroutine(coroutine);
        coroutine = StartCoroutine(Timer(turn));

        for (int i = 0; i < Dice.Count; i++)
        {
            if (i == turn)
            {
                // Reset the dice and raycast true only
                if (DiceArray.Count == 0){
                    // A die showing a held value keeps its face, and only an empty DiceArray
                    // resets it to the blank sprite.
                    Game[i].Dice.image.sprite = UIPlayer[i].DefaultDiceSprite;
                }
                Game[i].Dice.image.raycastTarget = true;
            }
            // Seat 0's die stays tappable outside its turn; DiceThrow turns away taps from any
            // seat whose turn it is not.
            if (i == LOCALPLAYERID)
            {
                Game[i].Dice.GetComponent<Image>().raycastTarget = true;
            }

        }

        if (turn != LOCALPLAYERID && TitleScreen.GameMode == GameMode.PassAndPlay)
        {
            Game[turn].Dice.image.raycastTarget = true;
        }

        SoundManager.Instance.PlayYourTurn();

        // Vibration for Players
        if (CurrentUser.Vibration && Application.platform == RuntimePlatform.Android)
        {
            // Vibrates only on Android and only when the user has vibration enabled.
            Handheld.Vibrate();
        }

        // A hand already swinging is left alone, so a kept turn does not start a second
        // HandAnimation loop.
        if (!Hands[turn].activeSelf)
        {
            Hands[turn].SetActive(true);
            StartCoroutine(HandAnimation(turn));
        }
        if (DiceArray.Count != 0)
        {
            // With a value still held, usually a six kept by NexTurn, the die is locked and the
            // tokens that can walk DiceArray[0] are activated, so the seat moves before it rolls
            // again.
            Game[turn].Dice.image.raycastTarget = false;    // Prevent hidden moves

            List<int> CanMoveCounter = new List<int>();
            for (int i = 0; i < Game[CurrentTurn].Player.Count; i++)
            {
                if (Game[CurrentTurn].Player[i].IsWalk(DiceArray[0]))
                {
                    CanMoveCounter.Add(i);
                }
            }

            List<int> HintArray = new List<int>();
            for (int i = 0; i < CanMoveCounter.Count; i++)
            {
                Game[CurrentTurn].Player[CanMoveCounter[i]].ActiveMe();
            }

            if (CanMoveCounter.Count == 0 && DiceArray[0] == 6)
            {
                // If the held six fits no token, it is dropped and the die is opened for the next
                // roll.
                DiceArray.Clear();
                DiceValue = 0;
                Game[turn].Dice.image.raycastTarget = true; // Hidden moves
            }
        }
    }

    /// <summary>
    /// Shows seat id's profile board as the only active one and counts 30 one-second steps. The
    /// timer image turns red when under a fifth of the time is left: at step 24, 6/30 = 0.2 stays
    /// normal, and at step 25, 5/30 ≈ 0.17 turns red. When the count ends the image is restored,
    /// and the coroutine takes no action on the seat.
    /// </summary>
    IEnumerator Timer(int id)
    {
        // Here we first move the rotator to the panel;
        turnTimer.StartAnimation(UIPlayer[id].profileboard);
        // Enable only the screen!
        for (int i = 0; i < 4; i++)
            UIPlayer[i].profileboard.enabled = (i == id ? true : false);


        // maxTime is reset each turn, and currentTime carries over from the previous count.
        maxTime = 30;
        Color firstColor = UIPlayer[id].TimerImage.color;

        for (int i = 1; i <= maxTime; i++)
        {
            yield return new WaitForSeconds(1);
            if (currentTime < maxTime)
            {
                currentTime = maxTime - i;

                var ratio = currentTime / maxTime;
                if (0.2 > ratio)
                {
                    UIPlayer[id].TimerImage.color = Color.red;
                }
                else
                {
                    UIPlayer[id].TimerImage.color = firstColor;
                }
            }
            else
            {
                currentTime = 0;
            }
        }

        UIPlayer[id].TimerImage.fillAmount = 1;
        UIPlayer[id].TimerImage.color = firstColor;

        yield return null;
    }

    public int NexTurn()
    {
        // A held six or a pending extra turn keeps the same seat. An extra turn uses up one
        // SpecialMove and starts a fresh roll sequence by clearing DiceArray and DICECOUNTER. A
        // six alone keeps both, so the next roll counts toward the three-six limit.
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

            // Passing the turn clears the held dice and every seat's history slots.
            DICECOUNTER = 0;
            DiceArray.Clear();
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 3; j++)
                    UIPlayer[i].imgDiceHistory[j].enabled = false;
            }

            if (PassPlayGameConfig.NumberOfPlayers == 4)
            {
                // With 3 or 4 players the turn moves to the next seat that is still available and
                // has not won, wrapping from 3 back to 0.
                CurrentTurn++;
                while (true)
                {

                    if (CurrentTurn >= 4)
                        CurrentTurn = 0;

                    if (Game[CurrentTurn].ISAvailable && !Game[CurrentTurn].ISWin)
                    {
                        break;
                    }
                    else
                    {
                        CurrentTurn++;
                    }
                }
            }
            else if (PassPlayGameConfig.NumberOfPlayers == 3)
            {
                CurrentTurn++;
                while (true)
                {

                    if (CurrentTurn >= 4)
                        CurrentTurn = 0;

                    if (Game[CurrentTurn].ISAvailable && !Game[CurrentTurn].ISWin)
                    {
                        break;
                    }
                    else
                    {
                        CurrentTurn++;
                    }
                }
            }
            else
            {
                // With 2 players the seats are 0 and 2. From 0 the turn goes to 2; from 2, +2
                // gives 4, and the wrap loop below turns that into 0.
                CurrentTurn += 2;
            }

            if (CurrentTurn >= 4)
            {
                CurrentTurn++;
                while (true)
                {

                    if (CurrentTurn >= 4)
                        CurrentTurn = 0;

                    if (Game[CurrentTurn].ISAvailable && !Game[CurrentTurn].ISWin)
                    {
                        break;
                    }
                    else
                    {
                        CurrentTurn++;
                    }
                }
            }

            return CurrentTurn;
        }

    }

    void SetPlayer()
    {
        // With 2 players the tokens of seats 1 and 3 are hidden, and with 3 players those of seat
        // 3.
        StartCoroutine(SetPlayerTexture());

        for (int i = 0; i < 4; i++)
        {
            if (PassPlayGameConfig.NumberOfPlayers == 2)
            {
                Game[1].Player[i].gameObject.SetActive(false);
                Game[3].Player[i].gameObject.SetActive(false);
            }
            else if (PassPlayGameConfig.NumberOfPlayers == 3)
            {
                Game[3].Player[i].gameObject.SetActive(false);
            }
        }
    }

    IEnumerator SetPlayerTexture()
    {
        yield return new WaitForEndOfFrame();
    }

    void SetColors()
    {
        MYCOLORID = 1;
        // Turns the board a quarter turn, then rotates the colour list left by MYCOLORID, so
        // [a,b,c,d] becomes [b,c,d,a]. tempList is the same list object as playerscolors, so
        // playerscolors is rotated too, and each rotation stays for any later call.
        GameBoard.transform.eulerAngles = new Vector3(0f, 0f, 90f);
        List<PlayerColor> tempList = playerscolors;

        for (int i = 0; i < MYCOLORID; i++)
        {
            PlayerColor tempColor = tempList[0];
            tempList.RemoveAt(0);
            tempList.Add(tempColor);
        }

        for (int j = 0; j < 4; j++)
        {
            for (int i = 0; i < 4; i++)
            {
                // Seat j takes colour set j of the rotated list for its token images, timer
                // background, dice animation, dice faces, blank die and path tint.
                playerImages[j].image[i].sprite = tempList[j].PlayerCoucki;
                playerImagesBg[j].image[i].sprite = playerscolors[j].PlayerCouckiBg;
            }
            UIPlayer[j].Scorebg.sprite = tempList[j].PlayerTimerBg;
            UIPlayer[j].DiceAni = tempList[j].DiceAni;
            UIPlayer[j].DiceVal = tempList[j].DiceVal;
            UIPlayer[j].DiceImage.sprite = tempList[j].DiceDefault;
            UIPlayer[j].DefaultDiceSprite = tempList[j].DiceDefault;
            UIPlayer[j].WaySprite = tempList[j].WaySprite;
        }
    }

    public void SetMySeat()
    {
        //Let me find my seat and shift player order in such a way that local player is always 0
        LOCALPLAYERID = 0;

        // LOCALPLAYERID is 0 here, so no rotation of Game or UIPlayer takes place.
        for (int i = 0; i < LOCALPLAYERID; i++)
        {
            GameElements tempElements = Game[Game.Count - 1];
            Game.RemoveAt(Game.Count - 1);
            Game.Insert(0, tempElements);

            PlayerUI tempUiPlayer = UIPlayer[UIPlayer.Count - 1];
            UIPlayer.RemoveAt(UIPlayer.Count - 1);
            UIPlayer.Insert(0, tempUiPlayer);
        }

        // Set Id for all players
        // Game.Count => 4
        // Game[i].Player.Count => 4
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                // Each token's PlayerID becomes its seat index. RemoveIndex, IsCanKill and the
                // capture walk back use this id to index seat arrays and paths.
                Game[i].Player[j].PlayerID = i;
            }
        }

        for (int i = 0; i < UIPlayer.Count; i++)
        {
            Game[i].Dice.onClick.RemoveAllListeners();
            // A local per pass gives each dice listener its own seat number counted from 1, which
            // DiceThrow expects.
            int aIndex = i + 1;
            Game[i].Dice.onClick.AddListener(
                    delegate
                    {
                        DiceThrow(aIndex);
                    }
                );
        }
    }

    /// <summary>
    /// Uses the same rule as RemoveIndex, answered as true or false. It is false on a checkpoint or
    /// an empty cell, and true when some seat other than playerid has exactly one token on the
    /// cell.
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

        int[] count = new int[4];
        for (int i = 0; i < Way.Players.Count; i++)
        {
            if (Way.Players[i].PlayerID != playerid)
            {
                count[Way.Players[i].PlayerID]++;
            }
        }
        for (int i = 0; i < count.Length; i++)
        {
            if (count[i] == 1)
            {
                GameDefaults.MyLog("Found " + i);
                return true;
            }
        }
        return false;
    }

    IEnumerator MovePlayerOnPath(GameObject gob, List<Transform> paths, float totalsec)
    {
        float elapsedTime = 0f;
        while (elapsedTime < totalsec)
        {
            elapsedTime += Time.deltaTime;
            yield return null;
        }
    }

    IEnumerator LoadProfilePic(string url, RawImage rawImage)
    {
        // A picture path that does not start with "http" is treated as relative to the API base
        // URL.
        WWW www = new WWW(url.StartsWith("http") ? url : Constants.APIBaseURL + url);
        yield return www;
        try
        {
            // The texture is set only when the download reports no error, and an exception leaves
            // the portrait unchanged.
            if (www.error == null)
            {
                rawImage.texture = www.texture;
            }
        }
        catch (System.Exception)
        {
        }

        yield return null;
    }

    public void Action_Back()
    {
        SoundManager.Instance.PlayTapSound();
        // Loads the main scene by name without any prompt.
        SceneManager.LoadScene("MainScene");
    }


    void OnEnable()
    {
        Instance = this;
    }
    void OnDisable()
    {
        Instance = null;
    }
    public void Action_Open_Exit()
    {
        SoundManager.Instance.PlayTapSound();
        // Opens and closes the exit confirmation panel.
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
        // Shows a connecting HUD and loads the scene at build index 1.
        OBTATIAHud.Instance.ShowHud("Connecting...");
        SceneManager.LoadScene(1);
    }

    /// <summary>
    /// Seat numbers in the order they finished; WinCheck uses its count to choose each winner's
    /// badge.
    /// </summary>
    public List<int> Winner = new List<int>();

    [HideInInspector] public List<Players> GamePlayer = new List<Players>();

    [HeaderAttribute("Skip")]
    public GameObject SkipButton;

    /// <summary>
    /// Holds the running Timer so GetActiveTurn, MovePlayer and AITAKETURN can stop it.
    /// </summary>
    Coroutine coroutine;
    /// <summary>
    /// Timer state: maxTime is set to 30 at the start of each count, and currentTime holds the
    /// seconds left.
    /// </summary>
    float currentTime;
    float maxTime;
    /// <summary>
    /// The latest roll. A 6 here makes NexTurn keep the seat, so it is zeroed once a roll no longer
    /// earns another.
    /// </summary>
    public int DiceValue;

    public bool TestingDice = false;


    public TurnTimer turnTimer;

    /// <summary>
    /// Seat index 0 to 3 whose turn it is; NexTurn changes it.
    /// </summary>
    public int CurrentTurn;

    [HeaderAttribute("Exit UI")]
    public GameObject ExitUI;


    /// <summary>
    /// Holds only a transform for each entry in GamePlayer.
    /// </summary>
    [System.Serializable]
    public class Players
    {
        public Transform RemovePlace;
    }

    // for set profile

    public void ShowProfile()
    {
        // Avatar 0 means the user's own picture, downloaded from the API. Otherwise it is a
        // built-in texture at Avatar − 1, so Avatar 2 shows ProfileTextures[1].
        if (CurrentUser.Avatar == 0)
        {
            StartCoroutine(SetProfileTexture());
        }
        else
        {
            ProfileAvatar.texture = ProfileTextures[CurrentUser.Avatar-1];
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
        // Always puts the API base URL in front, unlike LoadProfilePic.
        string url = Constants.APIBaseURL + CurrentUser.ProfilePic;
        WWW www = new WWW(url);
        yield return www;
        ProfileAvatar.texture = www.texture;
    }

    /// <summary>
    /// Returns 6 or 1 when exactly one of them is held and −1 when both or neither are: [6,6,2]
    /// gives 6, and [6,1,3] gives −1.
    /// </summary>
    private int GetSixOrOne()
    {
        if (DiceArray.Contains(6) && DiceArray.Contains(1))
            return -1;
        else if (DiceArray.Contains(6))
            return 6;
        else if (DiceArray.Contains(1))
            return 1;
        else
            return -1;
    }

    /// <summary>
    /// Hides the first visible history slot whose sprite name reads as the spent value. With slots
    /// showing 6, 6 and 3 and the value 6, only the first slot is hidden. int.Parse throws if a
    /// visible slot's sprite name is not a number.
    /// </summary>
    private void CloseReminingDice(int values, int playerid)
    {
        for (int i = 0; i < 3; i++)
        {
            if (UIPlayer[playerid].imgDiceHistory[i].enabled)
            {
                if (int.Parse(UIPlayer[playerid].imgDiceHistory[i].sprite.name) == values)
                {
                    UIPlayer[playerid].imgDiceHistory[i].enabled = false;
                    break;
                }
            }
        }
    }
}
