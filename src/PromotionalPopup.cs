/*
 * Shows a one-time promotional image. Awake publishes the instance. GetImageTexture waits two
 * seconds, then starts a coroutine that downloads imageUrl. A successful download is handed to
 * ShowPromotionalPopup, which displays the image only if the shared GameDefaults flag is still
 * unset.
 */
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

public class PromotionalPopup : MonoBehaviour
{
    public static PromotionalPopup ins;

    public GameObject PromotionalPopupPanel;
    public RawImage PromotionalImage;
    public string imageUrl = "https://images.pexels.com/photos/674010/pexels-photo-674010.jpeg?cs=srgb&dl=pexels-anjana-c-674010.jpg&fm=jpg";
    private void Awake()
    {
        ins = this;
    }

    public void ShowPromotionalPopup(Texture2D texture2D)
    {
        // The flag is set once the popup is shown, so later calls do nothing while it stays true.
        if (!GameDefaults.PromotionalPopupDisplayed)
        {
            PromotionalPopupPanel.SetActive(true);
            PromotionalImage.texture = texture2D;
            GameDefaults.PromotionalPopupDisplayed = true;
        }

    }

    public void ClosePromotionalPopup()
    {
        PromotionalPopupPanel.SetActive(false);
    }

    public async void GetImageTexture()
    {
        await Task.Delay(2000);
        StartCoroutine(GetImage());
    }

    IEnumerator GetImage()
    {
        WWW www = new WWW(imageUrl);

        yield return www;
        // Only a downloaded image is shown; a failed download leaves the popup for a later one.
        if (string.IsNullOrEmpty(www.error))
        {
            ShowPromotionalPopup(www.texture);
        }
        // Releases the request whether or not the download succeeded.
        www.Dispose();
    }
}
