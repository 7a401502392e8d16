/*
 * Store panel that clears and shows an amount field, then posts a top-up request with the user
 * token and amount to the store endpoint and reacts to the JSON status it returns.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using MiniJSON;

public class StoreScript : MonoBehaviour
{
    public static StoreScript instance;
    public GameObject Panel;
    public InputField AmountInputField;
    // Start is called before the first frame update
    void Start()
    {
        // Assigned in Start, so instance is null for callers that run before this object's Start.
        instance = this;
    }




    public void Show()
    {
        AmountInputField.text = string.Empty;
        Panel.SetActive(true);
    }

    public void Hide()
    {
        Panel.SetActive(false);
    }

    public void Buy(int amount)
    {
        StartCoroutine(AddMoney(amount));
        print(amount);
    }



    public void BuyManual()
    {
        if (!string.IsNullOrEmpty(AmountInputField.text))
        {
            // int.Parse throws on non-numeric text or a value outside the int range.
            int value = int.Parse(AmountInputField.text);
            StartCoroutine(AddMoney(value));
        }
        else
        {
            ToastMessage.Instance.showToastOnUiThread("Please eneter amount!");
        }
    }
    /// <summary>
    /// Sends the form and waits for the response; an empty response is ignored.
    /// </summary>
    IEnumerator AddMoney(int amount)
    {
        WWWForm form = new WWWForm();
        form.AddField("token", CurrentUser.Token);
        form.AddField("txn_id", "108346235827");
        form.AddField("payment_mode", "N/A");
        form.AddField("txn_amount", amount);
        WWW www = new WWW(Constants.Store, form);
        yield return www;
        GameDefaults.MyLog(www.text);
        if (www.text != null && www.text != "")
        {
            // Expects a JSON object with status and message keys; status 1 refreshes the title
            // screen, shows a success toast and hides the panel, status 3 shows the server
            // message, and any other status does nothing.
            Dictionary<string, object> dict = Json.Deserialize(www.text) as Dictionary<string, object>;
            int status = int.Parse(dict["status"].ToString());
            string res_msg = dict["message"].ToString();
            if (status == 1)
            {
                TitleScreen.Instance.RefreshData();
                ToastMessage.Instance.showToastOnUiThread("Amount " + amount.ToString() + " Added Successfully");
                Hide();
            }
            else if (status == 3)
            {
                ToastMessage.Instance.showToastOnUiThread(res_msg);
            }
        }
    }
}
