/*
 * Shows the details of a private room and lets the player start or share it. StartPrivateGameBtn
 * copies the room code, player count and bet from the panel's text fields into
 * MultiplayerGameConfig and loads the multiplayer scene. ShareBtn sends the same details as text
 * through the Android share sheet.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class JoinGameInfoScript : MonoBehaviour
{
    public static JoinGameInfoScript instance;
    public GameObject JoinGameInfoPanel;
    public Text RoomCode, TotalPlayers, BetAmount;
    void Start()
    {
        instance = this;
    }

    public void HideOrShow(bool visible)
    {
        AnimationHandler.instance.SlideAnimation(JoinGameInfoPanel, visible, AnimationType.SlideTopToBottom, 0.7f);
    }

    public void StartPrivateGameBtn()
    {
        MultiplayerGameConfig.RoomCode = RoomCode.text;
        // TotalPlayers and BetAmount must hold plain integers; otherwise int.Parse throws and the
        // scene is not loaded.
        MultiplayerGameConfig.NumberOfPlayers = int.Parse(TotalPlayers.text);
        // The player starts with colour 1 and is marked as a fresh join at a private table.
        MultiplayerGameConfig.Color = 1;
        MultiplayerGameConfig.GameFee = int.Parse(BetAmount.text);
        MultiplayerGameConfig.AlreadyJoined = false;
        MultiplayerGameConfig.PublicTable = false;
        SceneManager.LoadScene("MultiPlayerGame");

      
    }

    public void ShareBtn()
    {
       var shareMessage = "Do you want to join game? \nRoom Code: " + RoomCode.text + ", " +
            "\nGame Mode: Classic, " +
            "\nMax Player: " + TotalPlayers.text + ", " +
            "\nBet Amount: " + BetAmount.text + " \n" + CurrentUser.Website;

        // Outside the editor an Android chooser is launched; in the editor the message is only
        // logged.
        if (Application.isEditor == false)
        {
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
            intentObject.Call<AndroidJavaObject>("setType", "text/plain");
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), "");
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), shareMessage);
            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share");
            currentActivity.Call("startActivity", chooser);
        }
        else Debug.Log("Share Message: " + shareMessage);
    }
}
