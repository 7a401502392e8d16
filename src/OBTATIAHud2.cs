/*
 * A loading overlay that is kept across scene loads as one copy: the first instance survives
 * through DontDestroyOnLoad and later copies destroy themselves. The single-argument ShowHud fills
 * the loader over 4 seconds and starts a 20-second timeout. When the timeout ends it shows
 * "Failed"; one second later it hides the overlay, or loads scene 0 if the active scene is build
 * index 3. The three-argument ShowHud fills over 5.5 seconds and stops any timeout without
 * starting a new one. Each hide method stops the timeout.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class OBTATIAHud2 : MonoBehaviour
{
    static OBTATIAHud2 instance;

    public static OBTATIAHud2 Instance;
    public List<Sprite> ImageSprite;
    public Sprite Frontpart;
    public List<Image> Cards;
    public List<int> RandomNos;
    public Text extraMessage;
    public Image Loader;
    public GameObject Hud;
    public Text HudMessage;
    Coroutine coroutine;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
    }

    public void ShowHud(string Msg = "Loading...")
    {
        SoundManager.Instance.TimerSoundoff();
        // The fill is reset to empty first, so each show starts the 4-second fill from zero.
        Loader.fillAmount = 0;
        extraMessage.gameObject.SetActive(false);
        HudMessage.text = Msg;
       	Loader.DOFillAmount(1, 4);
        Hud.SetActive(true);

        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }
        // Any earlier timeout is stopped before a new one starts, so at most one runs through this
        // field.
        coroutine = StartCoroutine(Waiting());
        GameDefaults.MyLog("Default Called");
    }
    /// <summary>
    /// A call with only a message resolves to the overload above, because C# prefers the candidate
    /// that fills no optional parameters; this one runs only when the bool is passed.
    /// </summary>
    public void ShowHud(string Msg, bool shouldShowExtraMessage = false, string extraText = "")
    {
        Loader.fillAmount = 0;
        Loader.DOFillAmount(1, 5.5f);
        // No new timeout is started here, so the overlay stays until a hide method is called.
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
        Hud.SetActive(true);
        GameDefaults.MyLog("Custom Called");
    }

    public void HudHideFailed()
    {
		Loader.fillAmount = 0;
        HudMessage.text = "Failed";
        Hud.SetActive(false);
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }
    }

    public void HudHide()
    {
        // The fill is zeroed both through a zero-length tween and directly.
        Loader.DOFillAmount(0, 0);
		Loader.fillAmount = 0;
        Hud.SetActive(false);
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }
    }

    public void HudHideSuccess()
    {
        Loader.DOFillAmount(0,0);
		Loader.fillAmount = 0;
        HudMessage.text = "Sccuess";
        Hud.SetActive(false);
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }
    }
    System.Collections.IEnumerator Waiting()
    {
        Debug.Log("Call Waiting Start");
        yield return new WaitForSeconds(20);
        HudMessage.text = "Failed";
        yield return new WaitForSeconds(1);
        // Outside build index 3 the overlay just hides; in index 3 the game returns to scene 0,
        // and the overlay is left as it is.
        if (SceneManager.GetActiveScene().buildIndex != 3)
        {
            Hud.SetActive(false);
        }
        else
        {
            SceneManager.LoadScene(0);
        }
        Debug.Log("Call Waiting Stop");
        yield return null;
    }
}
