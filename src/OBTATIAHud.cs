/*
 * Shows and hides a persistent loading overlay. The default ShowHud resets the loader, spins the
 * dice and arms a 20-second timeout; the hide methods stop that timeout before hiding. The spin
 * coroutine polls shouldStopDiceAnim, which the hide methods and the timeout set to end it. Only
 * the first instance survives scene loads; later copies destroy themselves in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Threading.Tasks;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class OBTATIAHud : MonoBehaviour
{
    static OBTATIAHud instance;
    public static OBTATIAHud Instance;

    public List<Sprite> ImageSprite;
    public Sprite Frontpart;
    public List<Image> Cards;
    public List<int> RandomNos;
    public Text extraMessage;
    public Image Loader;
    public GameObject Dice;
    public List<Sprite> DiceAni;
    public Sprite DiceSix;
    public bool shouldStopDiceAnim = false;

    public GameObject Hud;
    public Text HudMessage;
    Coroutine coroutine;
    Coroutine diceCoroutine;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
            return;
        }

    }

    public void ShowHud(string Msg = "Connecting...")
    {
        // Reset before the spin starts, otherwise a flag left true by an earlier hide would end
        // the new loop at once.
        shouldStopDiceAnim = false;
        SoundManager.Instance.TimerSoundoff();
        Loader.fillAmount = 0;
        if (diceCoroutine != null) StopCoroutine(diceCoroutine);
        diceCoroutine = StartCoroutine(StartDiceAnimation());
        extraMessage.gameObject.SetActive(false);
        HudMessage.text = Msg;
        Loader.DOFillAmount(1, 4);
        LoadingScript.Show();
        if (coroutine != null) StopCoroutine(coroutine);
        coroutine = StartCoroutine(Waiting());
        GameDefaults.MyLog("Default Called");
    }

    IEnumerator StartDiceAnimation()
    {
        print("StartDiceAnimation");
        float Xrot = 0;
        float Yrot = 0;
        float Zrot = 0;
        string lastMove = "x";
        while (!shouldStopDiceAnim)
        {
            // Random.Range with ints excludes the top, so each step adds 100 to 149 degrees; the Y
            // step halves it with integer division to 50 to 74.
            int amount = Random.Range(100, 150);
            if (lastMove == "x")
            {
                lastMove = "y";
                Xrot = Xrot + amount;
            }
            else if (lastMove == "y")
            {
                lastMove = "z";
                Yrot = Yrot + (amount / 2);
            }
            else
            {
                lastMove = "x";
                Zrot = Zrot + amount;
            }

            Vector3 newRot = new Vector3(Xrot, Yrot, Zrot);
            // This 0.1 s tween matches the 0.1 s wait below, so each step ends as the next begins.
            iTween.RotateTo(Dice, iTween.Hash("rotation", newRot, "time", 0.1f, "easetype", iTween.EaseType.linear));


            yield return new WaitForSeconds(0.1f);
        }
        // After stopping, the dice jumps to a fixed pose and turns back to zero rotation over 1 s.
        Dice.transform.rotation = Quaternion.Euler(new Vector3(100, 200, 0));
        iTween.RotateTo(Dice, iTween.Hash("rotation", new Vector3(0, 0, 0), "time", 1f, "easetype", iTween.EaseType.linear));

        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Unlike the default overload, this one starts no dice spin and stops any pending timeout
    /// without arming a new one, so nothing here hides the overlay later.
    /// </summary>
    public void ShowHud(string Msg, bool shouldShowExtraMessage = false, string extraText = "")
    {
        // Reset so that a HudHide still pending from before leaves this overlay up.
        shouldStopDiceAnim = false;
        Loader.fillAmount = 0;
        Loader.DOFillAmount(1, 5.5f);
        if (coroutine != null) StopCoroutine(coroutine);
        HudMessage.text = Msg;
        if (shouldShowExtraMessage)
        {
            extraMessage.text = extraText;
            extraMessage.gameObject.SetActive(true);
        }
        else
        {
            extraMessage.gameObject.SetActive(false);
        }
        LoadingScript.Show();
        GameDefaults.MyLog("Custom Called");
    }

    public void HudHideFailed()
    {
        shouldStopDiceAnim = true;
        Loader.fillAmount = 0;
        HudMessage.text = "Failed";
        LoadingScript.Hide();
        if (coroutine != null) StopCoroutine(coroutine);
    }

    public async void HudHide()
    {
        shouldStopDiceAnim = true;
        // The 1 s pause lets the spin loop see the flag and begin settling before the overlay is
        // hidden.
        await Task.Delay(1000);
        // A ShowHud during the pause reset the flag: that overlay is not this hide's to close.
        if (!shouldStopDiceAnim) return;
        Loader.DOFillAmount(0, 0);
        Loader.fillAmount = 0;
        LoadingScript.Hide();
        if (coroutine != null) StopCoroutine(coroutine);
    }

    public void HudHideSuccess()
    {
        shouldStopDiceAnim = true;
        Loader.DOFillAmount(0, 0);
        Loader.fillAmount = 0;
        HudMessage.text = "Sccuess";
        LoadingScript.Hide();
        if (coroutine != null) StopCoroutine(coroutine);
    }

    IEnumerator Waiting()
    {
        Debug.Log("Call Waiting Start");
        yield return new WaitForSeconds(20f);
        HudMessage.text = "Failed";
        shouldStopDiceAnim = true;
        yield return new WaitForSeconds(1f);

        // Outside build index 3 the overlay is just hidden; in that scene the timeout loads
        // MainScene instead.
        if (SceneManager.GetActiveScene().buildIndex != 3)
        {
            LoadingScript.Hide();
        }
        else
        {
            SceneManager.LoadScene("MainScene");
        }
        Debug.Log("Call Waiting Stop");
        yield return null;
    }
}
