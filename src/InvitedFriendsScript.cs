/*
 * Shows the player's referred friends in two tabs, level one and level two. Opening the panel
 * selects level one. Select sets both tab sprites and posts the token with the chosen level to the
 * invited friends endpoint. The response handler clears the scroller and adds a first row with the
 * total commission. It then adds one row per friend with serial number, name, commission and
 * picture.
 */
using UnityEngine;
using UnityEngine.UI;
public class InvitedFriendsScript : MonoBehaviour
{
    public static InvitedFriendsScript instance;
    public GameObject InvitedFriendsPanel, LevelOneClicked, LevelTwoUnclicked;
    public Sprite LevelOneSelected, LevelTwoSelected, LevelOneUnSelected,LevelTwoUnSelected;
    public Transform InvitedFriendsScroller;
    public GameObject InvitedFriendsRecord;
    void Awake()
    {
        instance = this;
    }

    public void HideOrShow(bool visible)
    {
        AnimationHandler.instance.SlideAnimation(InvitedFriendsPanel, visible, AnimationType.SlideRightToLeft, 0.7f);
        if (visible)
            Select("LEVELONE");

    }

    /// <summary>
    /// Resets both tabs to the unselected look; Select calls it first and then highlights the
    /// chosen tab.
    /// </summary>
    public void Unselected()
    {
        LevelOneClicked.GetComponent<Image>().sprite = LevelOneUnSelected;
        LevelTwoUnclicked.GetComponent<Image>().sprite = LevelTwoUnSelected;
        
    }
    public void Select(string selection)
    {
        Unselected();
        // Any other selection string leaves both tabs unselected and loads nothing.
        switch (selection)
        {
            case "LEVELONE":
                {
                    LevelOneClicked.GetComponent<Image>().sprite = LevelOneSelected;
                    LevelTwoUnclicked.GetComponent<Image>().sprite = LevelTwoUnSelected;
                    LoadLevelOneData();
                    break;
                }
            case "LEVELTWO":
                {
                    LevelTwoUnclicked.GetComponent<Image>().sprite = LevelTwoSelected;
                    LevelOneClicked.GetComponent<Image>().sprite = LevelOneUnSelected;
                    LoadLevelTwoData();
                    break;
                }
        }
    }

    /// <summary>
    /// Both loaders share OnInvitedFriendsRequestProcessed and differ only in the level, sent as
    /// the string "1" or "2".
    /// </summary>
    public void LoadLevelOneData()
    {
        LoadingScript.Show();
        FormsScript.InvitedFriendsForm form = new FormsScript.InvitedFriendsForm
        {
            token = CurrentUser.Token,
            level="1"
        };
        
        string json = JsonUtility.ToJson(form);
        WebRequestHandler.instance.Post(Constants.InvitedFriends, json, OnInvitedFriendsRequestProcessed);
    }

    public void LoadLevelTwoData()
    {
        LoadingScript.Show();
        FormsScript.InvitedFriendsForm form = new FormsScript.InvitedFriendsForm
        {
            token = CurrentUser.Token,
            level="2"
        };

        string json = JsonUtility.ToJson(form);
        WebRequestHandler.instance.Post(Constants.InvitedFriends, json, OnInvitedFriendsRequestProcessed);
    }

    void OnInvitedFriendsRequestProcessed(string json, bool success)
    {
        LoadingScript.Hide();
        if (!success)
        {
            Toast.Show("Something went wrong.");
            return;
        }
        InvitedFriendsModel.InvitedFriendsResponse model = InvitedFriendsModel.InvitedFriendsResponse.FromJson(json);

        // On any status other than 1, the list keeps its previous rows.
        if (model.Status == 1)
        {
            //Destroy old instances
            foreach (Transform item in InvitedFriendsScroller)
            {
                // Clears rows from the previous tab or load before the new list is built; Destroy
                // takes effect at the end of the frame.
                Destroy(item.gameObject);
            }

            //Toal Commission
            GameObject infoItem = Instantiate(InvitedFriendsRecord, InvitedFriendsScroller);
            // The total row uses the same prefab as the friend rows, but only its Total field is
            // filled.
            InvitedFriendsitemscript infoModel = infoItem.GetComponent<InvitedFriendsitemscript>();
            infoModel.Total.text = "₹" + model.Total.ToString();

            // An empty list still keeps the total row and also shows a toast.
            if (model.Data.Count == 0)
            {
                //No Refer any friends
                Toast.Show("Coming Soon...");
            }

            for (int i = 0; i < model.Data.Count; i++)
            {
                GameObject item = Instantiate(InvitedFriendsRecord, InvitedFriendsScroller);
                InvitedFriendsitemscript friendModel = item.GetComponent<InvitedFriendsitemscript>();
                // Serial numbers start at 1, so the third friend shows 3.
                friendModel.SrNo.text = (i+1).ToString();
                
                if (!string.IsNullOrEmpty(model.Data[i].Name))
                    friendModel.Name.text = model.Data[i].Name;
                else 
                    friendModel.Name.text = "Unnamed";


                friendModel.Commission.text = "+ ₹" + model.Data[i].ReferAmount.ToString();

                // Avatar 0 means a custom picture downloaded from the API. Any other value loads
                // the resource named "Avatar" plus that number; for example, 3 loads Avatar3.
                if (model.Data[i].Avatar == 0)
                {
                    WebRequestHandler.instance.DownloadSprite(Constants.APIBaseURL + model.Data[i].Profile, (sprite) =>
                    {
                        // The lambda captures this row's friendModel, so each download fills its
                        // own row even if it finishes after the loop.
                        onSpriteDownloaded(friendModel.UserImage, sprite);
                    });
                }
                else
                {
                    friendModel.UserImage.sprite = Resources.Load<Sprite>("Avatar" + model.Data[i].Avatar);
                }
                item.SetActive(true);

            }
        }
    }

    void onSpriteDownloaded(Image image, Sprite sprite)
    {
        image.sprite = sprite;
    }

    
 }
