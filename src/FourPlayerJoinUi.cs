/*
 * Animates the waiting screen while a multiplayer table fills. Each frame, while UI is active, it
 * spins a loader and scrolls each opponent slot whose name still reads "???", and it snaps filled
 * slots back to the top. Once the needed names are set elsewhere, it starts a one-time coin burst:
 * clones of a coin image fly from each start position to the treasure image and are destroyed on
 * arrival. MultiplayerGameConfig.NumberOfPlayers decides whether the fourth slot must fill too.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FourPlayerJoinUi : MonoBehaviour
{
    public GameObject UI;
    public Text EntryFee, TimerText;

    public RawImage CurrentPlayerImage, SecondPlayerImage, ThirdPlayerImage, FourthPlayerImage;
    public Text CurrentPlayerName, SecondPlayerName, ThirdPlayerName, FourthPlayerName;
    public Image Spinner;
    public ScrollRect SecondPlayerScrollView, ThirdPlayerScrollView, FourthPlayerScrollView;

    public GameObject TreasureParent;
    public Image TreasureImage, CoinImage;
    public GameObject[] CoinStartPositions;
    public Text RoomCode;

    private void Start()
    {
        // A normalized position of 1 is the top of a ScrollRect, so each placeholder list begins
        // its sweep from the top.
        SecondPlayerScrollView.verticalNormalizedPosition = 1;
        ThirdPlayerScrollView.verticalNormalizedPosition = 1;
        FourthPlayerScrollView.verticalNormalizedPosition = 1;
    }

    /// <summary>
    /// Set true on the first burst and never cleared in this class, so the coin animation plays at
    /// most once per component lifetime.
    /// </summary>
    private bool AnimationStarted;
    
    // Update is called once per frame
    void Update()
    {
        // Nothing moves while the panel is hidden, so the scroll positions freeze where they were.
        // The spinner turns a fixed 2 degrees per frame, so its speed depends on frame rate.
        if (!UI.activeSelf) return;
        //Spinner Position
        Spinner.transform.eulerAngles += new Vector3(0, 0, -2f);
        //ScrollPosition

        var ScrollingSpeed = 0.2f * Time.deltaTime;

        // "???" marks an unfilled slot. The speed is 0.2 normalized units per second, so one sweep
        // from top (1) to bottom (0) takes about 5 seconds; at 60 fps each frame subtracts about
        // 0.0033.
        if (this.SecondPlayerName.text == "???")
        {
            if (this.SecondPlayerScrollView.verticalNormalizedPosition > 0)
            {
                this.SecondPlayerScrollView.verticalNormalizedPosition = this.SecondPlayerScrollView.verticalNormalizedPosition - ScrollingSpeed;
            }
            else
            {
                // Wraps to the top once the bottom is reached, which makes the scroll loop
                // endlessly.
                this.SecondPlayerScrollView.verticalNormalizedPosition = 1;
            }
        }
        else
        {
            this.SecondPlayerScrollView.verticalNormalizedPosition = 1;
        }

        if (ThirdPlayerName.text == "???")
        {
            if (this.ThirdPlayerScrollView.verticalNormalizedPosition > 0)
            {
                this.ThirdPlayerScrollView.verticalNormalizedPosition = this.ThirdPlayerScrollView.verticalNormalizedPosition - ScrollingSpeed;
            }
            else
            {
                this.ThirdPlayerScrollView.verticalNormalizedPosition = 1;
            }
        }
        else
        {
            this.ThirdPlayerScrollView.verticalNormalizedPosition = 1;
        }

        if (this.FourthPlayerName.text == "???")
        {
            if (this.FourthPlayerScrollView.verticalNormalizedPosition > 0)
            {
                this.FourthPlayerScrollView.verticalNormalizedPosition = this.FourthPlayerScrollView.verticalNormalizedPosition - ScrollingSpeed;
            }
            else
            {
                this.FourthPlayerScrollView.verticalNormalizedPosition = 1;
            }
        }
        else
        {
            this.FourthPlayerScrollView.verticalNormalizedPosition = 1;
        }

        //When Loading Completed
        if (!AnimationStarted && this.SecondPlayerName.text != "???" && this.ThirdPlayerName.text != "???" && this.FourthPlayerName.text != "???")
        {
            AnimationStarted = true;
            StartCoroutine(StartAnimation());
        }
        else
        {
            // The first check needs all three opponent names. This one lets a three-player table
            // start once only the second and third are set.
            if (!AnimationStarted && MultiplayerGameConfig.NumberOfPlayers == 3 && this.SecondPlayerName.text != "???" && this.ThirdPlayerName.text != "???")
            {
                AnimationStarted = true;
                StartCoroutine(StartAnimation());
            }
        }
    }
    
    /// <summary>
    /// Spawns ten waves 0.05 s apart, with one coin per start position in each wave; with 4 start
    /// positions that is 40 coins over about half a second. Each coin runs its own MoveCoin
    /// coroutine, so the waves overlap in flight.
    /// </summary>
    IEnumerator StartAnimation()
    {
        TreasureParent.SetActive(true);
        for (int i = 0; i < 10; i++)
        {
            foreach (var Position in this.CoinStartPositions)
            {
                // The clone is parented under TreasureParent and copies the template's active
                // state, which is why it is activated explicitly below.
                var Coin = Instantiate(this.CoinImage.gameObject, this.TreasureParent.transform);
                Coin.transform.position = Position.transform.position;
                Coin.SetActive(true);
                StartCoroutine(MoveCoin(Coin));
            }
            yield return new WaitForSeconds(0.05f);
        }
    }

    IEnumerator MoveCoin(GameObject coin)
    {
        // DOMove tweens for 1 second to the treasure position as read at this moment. The matching
        // 1-second wait lets the coin arrive before it is destroyed.
        coin.transform.DOMove(TreasureImage.gameObject.transform.position, 1);
        yield return new WaitForSeconds(1);
        Destroy(coin.gameObject);
    }
}
