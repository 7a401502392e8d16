/*
 * Exchanges an authorization code taken from a redirect URL for a token by posting a form, and
 * separately fetches basic profile info, showing each response or error in a UI Text. Both public
 * methods only start coroutines, so results reach the text field and the log, never the caller.
 * Instance is registered in Start.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class GameApiManager : MonoBehaviour
{

    /// <summary>
    /// Set by the first component whose Start runs; later ones leave it unchanged.
    /// </summary>
    public static GameApiManager Instance;

    public Text text;

    private void Start() {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    // Update is called once per frame
    private void Update()
    {

    }
    public void GetRequestTokan(string Url)
    {
        Debug.Log("URL Main   " + Url.Split('?')[0]);
        StartCoroutine(LoadRequerst(Url));
    }

    private IEnumerator LoadRequerst(string Url)
    {

        string[] words = Url.Split('?')[1].Split('=');

        string Key = "";

        if (words[0] == "code")
        {
            Key = words[1];
        }

        Debug.Log("Find Key is : " + (Key != "" ? "***" : ""));

        Debug.Log("Now Secoud Api Call Frome Here");

        if (Key != "")
        {

            WWWForm Form = new WWWForm();

            // Form fields sent as application/x-www-form-urlencoded; redirect_uri and client_id
            // are fixed values.
            Form.AddField("grant_type", "authorization_code");
            Form.AddField("client_id", (41).ToString());
            Form.AddField("code", Key);
            Form.AddField("redirect_uri", "slotsapp://com.gamestudio.example/portal/auth");

            string Data = "{code:" + Key;
            Data = Data + "," + "grant_type:authorization_code" + "," + "client_id:41" + "," + "redirect_uri:slotsapp://com.gamestudio.example/portal/auth}";

            Debug.Log("Data Api : " + Data.Replace(Key, "***"));

            UnityWebRequest www = UnityWebRequest.Post("https://api.gameportal.example/auth/token", Form);

            www.SetRequestHeader("Content-Type", "application/x-www-form-urlencoded");

            yield return www.Send();


            // check for errors
            yield return www;
            if (www.error != null)
            {
                text.text = "Error  : " + www.error;
                Debug.Log("### Failed " + www.error);
            }
            else
            {
                // Success appends to the existing text, while an error replaces it.
                text.text = text.text + "" + "\nData : " + www.downloadHandler.text;

                string Mystring = "";

                Debug.Log("### Failed Scu " + www.error);
                Debug.Log("### Data : " + Mystring);
            }
            www.Dispose();
        }

        yield return new WaitForSeconds(1);
    }

    public void Action_GetUserProfile()
    {
        StartCoroutine(GetProfile());

    }

    private IEnumerator GetProfile()
    {
        // Plain GET with no token or headers attached; its result overwrites whatever the token
        // exchange wrote.
        var www = new WWW("https://api.gameportal.example/Profile/basicinfo");
        yield return www;
        if (www.error != null)
        {

            text.text = "Error  : " + www.error;
            Debug.Log("### Failed " + www.error);
        }
        else
        {
            text.text = "Prifole Info : " + www.text;
            string MyString = "";

            Debug.Log("### Failed Scu " + www.error);
            Debug.Log("### Data : " + MyString);
        }
        www.Dispose();
    }
}
