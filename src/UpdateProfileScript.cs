/*
 * Profile editor: opens a panel with the stored name and avatar, lets the user choose a built-in
 * avatar or pick a picture from the device, and posts the result to the update-profile endpoint.
 * imageTexture holds a picked picture; while it is null, the selected avatar number is sent
 * instead. On success the stored profile values are updated, and every RawImage in ProfileImages
 * is refreshed, either from a built-in texture or by downloading the new picture.
 */
using Kakera;
using MiniJSON;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UpdateProfileScript : MonoBehaviour
{
    [SerializeField]
    Unimgpicker uniImagePicker;
    public static UpdateProfileScript instance;
    public GameObject Panel;
    public InputField NameField;
    public GameObject Avatars;
    public RawImage ProfileImage;
    public Texture2D AddTexture;
    int SelectedAvatar = 1;
    public List<RawImage> ProfileImages;
    public List<Texture2D> ProfileTextures;

    Texture2D imageTexture;
    void Start()
    {
        instance = this;
        // The picked file is loaded only after SelectAvatar(0) has run, because SelectAvatar
        // destroys and clears imageTexture; in the reverse order the new picture would be thrown
        // away.
        uniImagePicker.Completed += path =>
        {
            SelectAvatar(0);

            var bytes = System.IO.File.ReadAllBytes(path);
            // The 2×2 size is only a placeholder, since LoadImage replaces it with the decoded
            // image's dimensions.
            Texture2D texture = new Texture2D(2, 2);
            texture.LoadImage(bytes);

            imageTexture = texture;
            ProfileImage.texture = imageTexture;
        };
    }

    public void ShowUpdateProfile()
    {
        Panel.SetActive(true);
        NameField.text = GameDefaults.FULLNAME;
        SelectAvatar (GameDefaults.AVATAR);
    }

    public void CloseUpdateProfile()
    {
        Panel.SetActive(false);
    }

    public void PerfoormUpdate()
    {
        // An empty name sends nothing.
        if (NameField.text != "")
        {
            StartCoroutine(CallUpdate());
        }
    }

    public void UploadPicture()
    {
        uniImagePicker.Show("Select Image", "unimagepicker", 256);
    }

    /// <summary>
    /// Avatar 0 stands for a custom picture. Every call discards a previously picked picture and
    /// shows AddTexture. The button whose child index equals avatar is tinted white and the rest
    /// gray.
    /// </summary>
    public void SelectAvatar(int avatar)
    {
        SelectedAvatar = avatar;

        if (imageTexture != null) Destroy(imageTexture);
        imageTexture = null;
        ProfileImage.texture = AddTexture;

        Button[] buttons = Avatars.GetComponentsInChildren<Button>();
        for (int i = 0; i < buttons.Length; i++)
        {
            Image image = buttons[i].GetComponentInChildren<Image>();
            if (i == avatar)
            {
                image.color = Color.white;
            }
            else
            {
                image.color = Color.gray;
            }
        }
    }


    IEnumerator CallUpdate()
    {
        OBTATIAHud.Instance.ShowHud("Connecting...");

        var data = new WWWForm();
        data.AddField("token", CurrentUser.Token);
        data.AddField("name", NameField.text);
        if (imageTexture != null)
        {
            data.AddBinaryData("profile_pic", imageTexture.EncodeToPNG(), "pic.png", "image/png");
        }
        else
        {
            data.AddField("avatar", SelectedAvatar);
        }

        WWW www = new WWW(Constants.UpdateProfile, data);

        yield return www;

        GameDefaults.MyLog(www.text);

        if (www.text != null && www.text != "")
        {
            var dict = Json.Deserialize(www.text) as Dictionary<string, object>;
            // A response that is not a JSON object, or has no status, counts as status 0, which
            // leaves the panel open.
            int TStatus = dict != null && dict.ContainsKey("status") ? int.Parse(dict["status"].ToString()) : 0;

            if (TStatus == 1)
            {
                var results = (Dictionary<string, object>)dict["data"];
                
                if (imageTexture != null)
                {
                    GameDefaults.PROFILEPIC = results["profilepic"].ToString();
                    SetProfilePictures(0, GameDefaults.PROFILEPIC);
                }
                else
                {
                    GameDefaults.AVATAR = int.Parse(results["avatar"].ToString());
                    SetProfilePictures(GameDefaults.AVATAR, "");
                }

                GameDefaults.FULLNAME = results["name"].ToString();
                TitleScreen.Instance.SetUserName();

                CloseUpdateProfile();
            }
        }
        // Once a response arrives, the request is disposed and the HUD hidden, whatever the
        // status.
        www.Dispose();
        OBTATIAHud.Instance.HudHide();
    }

    /// <summary>
    /// Avatar numbers start at 1, so avatar 3 uses ProfileTextures[2]. Avatar 0 instead downloads
    /// pic, relative to the API base URL.
    /// </summary>
    public void SetProfilePictures (int avatar, string pic)
    {
        if (avatar == 0)
        {
            StartCoroutine(GetProfileTexture(pic));
        }
        else
        {
            foreach (RawImage image in ProfileImages)
            {
                image.texture = ProfileTextures[avatar-1];
            }
        }
    }


    IEnumerator GetProfileTexture(string pic)
    {
        WWW www = new WWW(Constants.APIBaseURL + pic);

        yield return www;

        Texture2D texture = www.texture;
        foreach (RawImage image in ProfileImages)
        {
            image.texture = texture;
        }
        www.Dispose();
    }

}
