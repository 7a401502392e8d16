/*
 * On Start, fetches the banner list and creates a row under the scroller for each active entry.
 * For each row it downloads the image and makes the button open that entry's link. The panel is
 * only switched on from SetSprite, once an image has arrived and showBanner is set, so it stays
 * closed until at least one banner image loads. HideOrShow(false) clears showBanner, so images
 * that arrive later do not reopen the panel.
 */
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

public class BannerScript : MonoBehaviour
{
    public static BannerScript instance;
    public GameObject BannerPanel;
    public Transform BannerScroller;
    public GameObject BannerRecord;
    private bool showBanner;
    void Start()
    {
        // The instance is set in Start, so code reading BannerScript.instance before this object's
        // Start has run gets null.
        instance = this;
        LoadBannerData();
    }
    public void HideOrShow(bool visible)
    {
        BannerPanel.SetActive(visible);
        if (!visible)
        {
            showBanner = false;
        }
    }

    #region FetchBannerData
    public void LoadBannerData()
    {
        LoadingScript.Show();
        WebRequestHandler.instance.Get(Constants.GetBanners, (string json, bool status) =>
        {
            LoadingScript.Hide();
            BannerModelScript bannerResponse = BannerModelScript.FromJson(json);
            if (bannerResponse.Status == 1)
            {
                // A status other than 1, or an empty list, creates no rows and leaves the panel
                // state as it was.
                if (bannerResponse.Data.Count != 0)
                {
                    foreach (BannerModelScript.BannerData item in bannerResponse.Data)
                    {
                        if (item.IsActive)
                        {
                            GameObject bannerItem = Instantiate(BannerRecord, BannerScroller);
                            var model = bannerItem.GetComponent<BannerItemScript>();
                            if (model != null)
                            {
                                WebRequestHandler.instance.DownloadSprite(item.Image, (Sprite sprite) =>
                                {
                                    SetSprite(model.AdImg, sprite);
                                });
                                // Each foreach pass has its own item variable, so every button
                                // opens the link of its own entry.
                                model.LoadURLBtn.onClick.AddListener(() =>
                                {
                                    print("URL Responseeeeeeeeeeeee " + item.URL);
                                    Application.OpenURL(item.URL);
                                });
                            }
                            else
                            {
                                // Even without a BannerItemScript on the row, the row is still
                                // activated and counts toward showBanner.
                                Toast.Show(bannerResponse.Message);
                            }
                            bannerItem.SetActive(true);
                            showBanner = true;
                        }
                    }
                }
            }
        });
    }
    #endregion

    void SetSprite(Image image, Sprite sprite)
    {
        if (image)
        {
            image.sprite = sprite;
            // showBanner is set in the loop right after each row is made, before any download
            // finishes, so it is normally already true when an image arrives.
            if (showBanner)
            {
                HideOrShow(showBanner);
            }
        }
    }
}
