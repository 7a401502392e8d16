/*
 * Shows a loading panel with a coin animated one sprite per frame, and hides it on request or
 * after 60 seconds with a toast. The static Show and Hide use the instance set in Awake, so Awake
 * must run first.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class LoadingScript : MonoBehaviour
{
    public static LoadingScript instance;
    public GameObject Panel;
    public Image CoinImage;
    public Sprite[] Sprites;
    int index = 1;
    Coroutine timeOutRoutine;

    private void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public static void Show()
    {
        instance.Panel.SetActive(true);
        if (instance.timeOutRoutine != null)
            instance.StopCoroutine(instance.timeOutRoutine);
        // Restarting the timer gives each Show call a full 60 seconds from that call.
        instance.timeOutRoutine = instance.StartCoroutine(TimeOut());
    }

    public static void Hide()
    {
        instance.Panel.SetActive(false);
        if (instance.timeOutRoutine != null)
        {
            instance.StopCoroutine(instance.timeOutRoutine);
            instance.timeOutRoutine = null;
        }
    }

    private void Update()
    {
        if (Panel.activeSelf)
        {
            CoinImage.sprite = Sprites[index];
            // Wraps to the first sprite after the last one: with three sprites, index 2 looks up
            // 3, gets null and resets to 0.
            index = Sprites.ElementAtOrDefault(index + 1) == null ? 0 : index + 1;
        }
    }

    static IEnumerator TimeOut()
    {
        yield return new WaitForSeconds(60);
        if (instance.Panel.activeSelf)
        {
            instance.Panel.SetActive(false);
            Toast.Show("Cannot Process Your Request, Please Try Again Later...");
        }
    }
}
