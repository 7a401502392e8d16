/*
 * Edits the user's profile: name, display name, state, referral code and picture. The picture is
 * either an avatar chosen from the profile image array, or a camera or gallery photo. A chosen
 * avatar is marked by halving its alpha and tracked in selectedIndex, while a photo is tracked in
 * SelectedImgPath. SaveBtn validates the fields and posts a form carrying the photo file or the
 * avatar index; the response updates CurrentUser and the profile and home images, then reopens the
 * profile panel. Start and LoadProfileSprite rely on ProfileScript.Instance and
 * HomeScript.instance already being set.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class ProfileSelection : MonoBehaviour
{
    public GameObject updateProfilePanel;
    public GameObject ImageSourcePanel;

    public static ProfileSelection instance;

    public InputField DisplayName;
    public InputField ReferCode;
    public InputField MobileNumber;
    public InputField Name;
    public Dropdown State;
    public RawImage CameraProfile;
    public Sprite CameraIcon;

    public Image[] profile;

    /// <summary>
    /// This holds the path of a picked photo. When it is non-empty, SaveBtn uploads that file
    /// instead of an avatar index, and SelectImage clears it.
    /// </summary>
    private string SelectedImgPath;

    void Start()
    {
        instance = this;

        LoadProfileSprite();

        // Index 0 is the "Select State" placeholder, so a state value is its list position and 0
        // means none. SaveBtn rejects 0, and the form sends this index.
        State.options.Clear();
        foreach (string item in new List<string>()
        {
            "Select State", "Andhra Pradesh", "Arunachal Pradesh", "Assam", "Bihar", "Chhattisgarh", "Goa", "Gujarat",
            "Haryana", "Himachal Pradesh", "Jharkhand", "Karnataka", "Kerala", "Madhya Pradesh", "Maharashtra", "Manipur",
            "Meghalaya", "Mizoram", "Nagaland", "Odisha", "Punjab", "Rajasthan", "Sikkim", "Tamil Nadu", "Telangana",
            "Tripura", "Uttar Pradesh", "Uttarakhand", "West Bengal", "Andaman and Nicobar Islands", "Chandigarh",
            "Dadra and Nagar Haveli and Daman and Diu", "Delhi", "Lakshadweep", "Puducherry"
        })
        {
            State.options.Add(new Dropdown.OptionData()
            {
                text = item
            });
        }

        State.value = CurrentUser.State;
    }

    /// <summary>
    /// This runs every frame. It makes the first Toggle under the dropdown non-interactive, and it
    /// shows the caption in bold white once a real state is selected, normal otherwise.
    /// </summary>
    void Update()
    {
        var toggle = State.GetComponentInChildren<Toggle>();
        if (toggle != null)
        {
            if (toggle.interactable)
            {
                toggle.interactable = false;
            }
        }

        if (State.captionText.text == "Select State")
        {
            State.captionText.fontStyle = FontStyle.Normal;
        }
        else
        {
            State.captionText.fontStyle = FontStyle.Bold;
            State.captionText.color = Color.white;
        }
    }

    /// <summary>
    /// This runs only when no uploaded picture exists. It applies the saved avatar to the profile
    /// and home images, dims it as selected and syncs selectedIndex. CurrentUser.Avatar must be a
    /// valid index into profile.
    /// </summary>
    void LoadProfileSprite()
    {
        if (string.IsNullOrEmpty(CurrentUser.ProfilePic))
        {
            var avatarIndex = CurrentUser.Avatar;
            ProfileScript.Instance.userProfile.sprite = profile[avatarIndex].sprite;
            HomeScript.instance.UpdateProfile(profile[avatarIndex].sprite);

            Color imageColor = profile[avatarIndex].color;
            imageColor.a = 0.5f;
            profile[avatarIndex].color = imageColor;
            selectedIndex = avatarIndex;
        }
    }

    public void ShowHideUpdateProfile(bool visible)
    {
        Name.text = CurrentUser.Name;
        DisplayName.text = CurrentUser.DisplayName;
        MobileNumber.contentType = InputField.ContentType.IntegerNumber;
        MobileNumber.characterLimit = 10;
        MobileNumber.text = CurrentUser.MobileNo;
        State.value = CurrentUser.State;
        // A null ReferredBy leaves the field editable, and once a referrer exists it is shown and
        // locked.
        if (CurrentUser.ReferredBy == null)
        {
            ReferCode.interactable = true;
        }
        else
        {
            ReferCode.text = CurrentUser.ReferredBy;
            ReferCode.interactable = false;
        }

        // Closing is refused while the name or display name is empty, so a first-time user must
        // save before leaving. Opening is never blocked.
        if ((string.IsNullOrEmpty(CurrentUser.Name) || string.IsNullOrEmpty(CurrentUser.DisplayName)) && !visible)
        {
            Toast.Show("Please Save Your Profile First!");
        }
        else
        {
            AnimationHandler.instance.SlideAnimation(updateProfilePanel, visible, AnimationType.SlideRightToLeft, 0.7f);
            if (!visible)
            {
                ProfileScript.Instance.ShowHideProfile(true);
            }
        }
        // The dimming is reset and then reapplied from the saved avatar when no uploaded picture
        // exists, which drops any unsaved pick made while the panel was open.
        UnSelectImage();
        LoadProfileSprite();
    }

    /// <summary>
    /// Choosing an avatar clears SelectedImgPath, so the avatar wins over a photo picked earlier.
    /// </summary>
    public void SelectImage(int index)
    {
        selectedIndex = index;
        UnSelectImage();
        Color imageColor = profile[index].color;
        imageColor.a = 0.5f;
        profile[index].color = imageColor;
        SelectedImgPath = "";
    }

    public void UnSelectImage()
    {
        foreach (Image image in profile)
        {
            var imageColor = image.color;
            imageColor.a = 1;
            image.color = imageColor;
        }
    }

    public void ShowHideImageSourcePanel(bool visible)
    {
        ImageSourcePanel.SetActive(visible);
    }

    public void takeSelfie()
    {
        ShowHideImageSourcePanel(false);
        // The image is loaded at a maximum size of 256, and a null path means the user cancelled,
        // so nothing changes. Avatar dimming is cleared, but selectedIndex keeps its value, which
        // SaveBtn ignores while a path is set.
        NativeCamera.TakePicture((path) =>
        {
            if (path != null)
            {
                // Create a Texture2D from the captured image
                Texture2D texture = NativeCamera.LoadImageAtPath(path, 256, true, true);
                if (texture == null)
                {
                    Debug.Log("Couldn't load texture from " + path);
                    return;
                }
                CameraProfile.texture = texture;
                SelectedImgPath = path;
                UnSelectImage();
            }
        }, 256);
    }

    public void pickImage()
    {
        ShowHideImageSourcePanel(false);
        // This follows the same flow as takeSelfie, using a gallery pick limited to image MIME
        // types.
        NativeGallery.GetImageFromGallery((path) =>
        {
            if (path != null)
            {
                Texture2D texture = NativeGallery.LoadImageAtPath(path, 256, true, true);
                if (texture == null)
                {
                    Debug.Log("Couldn't load texture from " + path);
                    return;
                }
                CameraProfile.texture = texture;
                SelectedImgPath = path;
                UnSelectImage();
            }
        }, "", "image/*");
    }

    public void SaveBtn()
    {
        // Checks run in the order display name, state, then name, and only the first failure is
        // toasted.
        if (DisplayName.text != "")
        {
            if (State.value != 0)
            {
                if (Name.text != "")
                {
                    LoadingScript.Show();
                    WWWForm form = new WWWForm();
                    form.AddField("token", CurrentUser.Token);
                    form.AddField("name", Name.text);
                    form.AddField("referral_code", ReferCode.text);
                    form.AddField("display_name", DisplayName.text);
                    form.AddField("state", State.value);

                    // A photo takes precedence: with a path set, the file bytes are sent as
                    // profile_pic. Otherwise a nonzero selectedIndex is sent as avatar, and with
                    // neither, only the text fields are sent.
                    if (!string.IsNullOrEmpty(SelectedImgPath))
                    {
                        byte[] fileData = File.ReadAllBytes(SelectedImgPath);
                        form.AddBinaryData("profile_pic", fileData, "pic.png", "image/png");
                        print("SelectedImgPath--->>>>>" + SelectedImgPath);
                    }
                    else if (selectedIndex != 0)
                    {
                        print("SelectedImgPath222222--->>>>>" + SelectedImgPath);

                        form.AddField("avatar", selectedIndex);
                    }

                    WebRequestHandler.instance.Post(Constants.UpdateProfile, form, OnUpdateProfileRequestProcessed);
					print("UpdateProfilePostRequest--->>>" + SelectedImgPath);
					print("UpdateProfilePostRequestFormmmmmmmmmm-->>>" + JsonUtility.ToJson(form));

				}
                else
                {
                    Toast.Show("Name Can't Be Empty!");
                }
            }
            else
            {
                Toast.Show("Please Select A Valid State!");
            }
        }
        else
        {
            Toast.Show("Display Name Can't Be Empty!");
        }
    }

    void OnUpdateProfileRequestProcessed(string json, bool success)
    {
        LoadingScript.Hide();
        UpdateProfileModel.UpdateProfileResponse response = UpdateProfileModel.UpdateProfileResponse.FromJson(json);

        // On success the server's values replace the cached profile, and State arrives as a string
        // that is parsed into the dropdown index.
        if (response.Status == 1)
        {
            updateProfilePanel.SetActive(false);

            CurrentUser.DisplayName = response.Data.DisplayName;
            CurrentUser.State = int.Parse(response.Data.State);
            CurrentUser.Name = response.Data.Name;
            CurrentUser.Avatar = response.Data.Avatar;
            CurrentUser.ProfilePic = response.Data.Profilepic;

            if (response.Data.ReferredBy == null)
            {
                ReferCode.interactable = true;
            }
            else
            {
                ReferCode.text = response.Data.ReferredBy.ToString();
                ReferCode.interactable = false;
            }

            LoadAvatarOrPic();
            HomeScript.instance.UpdateName();
            ProfileScript.Instance.ShowHideProfile(true);
        }
        else
        {
            Toast.Show(response.Message);
        }
    }

    void LoadAvatarOrPic()
    {
        // Avatar 0 means no avatar, so the uploaded picture is downloaded from the API base URL
        // plus its relative path and set on both images. A nonzero avatar is marked as selected
        // and its sprite is used.
        if (CurrentUser.Avatar != 0)
        {
            SelectImage(CurrentUser.Avatar);
            ProfileScript.Instance.userProfile.sprite = profile[CurrentUser.Avatar].sprite;
            HomeScript.instance.UpdateProfile(profile[CurrentUser.Avatar].sprite);
        }
        else
        {
            WebRequestHandler.instance.DownloadSprite(Constants.APIBaseURL + CurrentUser.ProfilePic, (Sprite sprite) =>
            {
                ProfileScript.Instance.userProfile.sprite = sprite;
                HomeScript.instance.userProfile.sprite = sprite;
            });
        }
    }

    public void OnSpriteDownload(Sprite sprite)
    {
        CurrentUser.UpdateProfilePicture(sprite);
    }

    /// <summary>
    /// Starts at 0, no avatar, so a save sends an avatar only when one is loaded or picked.
    /// </summary>
    int selectedIndex = 0;
}
