/*
 * Takes the user through a payment. GetPaymentURL disables the store's pay buttons, posts a
 * request with a generated transaction id, and opens the returned qr_string through
 * Application.OpenURL. When the app regains focus, the stored linkResponse triggers CheckStatus,
 * and a PENDING answer starts Recheck, which polls every five seconds up to ten times.
 * LoadingPanel's active state doubles as the polling flag. RecheckCount and linkResponse are
 * shared across these calls, and each failure path re-enables both buttons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using WebSocketSharp;
using Random = System.Random;

public class LetsPayHandler : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, so it stays unset until this component's Start has run.
    /// </summary>
    public static LetsPayHandler instance;
#region UI
    public GameObject LoadingPanel;
    public GameObject LoadingIcon;
#endregion

#region Payin
    /// <summary>
    /// Counts status polls for the current payment. GetPaymentURL resets it, and Recheck and
    /// CheckStatus cap it at 10.
    /// </summary>
    private int RecheckCount = 0;
    /// <summary>
    /// Holds the latest link response until the next focus gain uses its transaction_id for a
    /// single status check.
    /// </summary>
    private GeneratePaymentLinkResponse linkResponse;
    const string Token = "YOUR_LETSPAY_API_TOKEN";
    const string GeneratePaymentURL = "https://letspaywallet.in/api/v1/upi/upiQrGenerateAuth";
    const string CheckStatusURL = "http://letspaywallet.in/api/v1/upi/upiTxnStatusCheck";
    const string GeneratePayoutURL = "http://letspaywallet.in/api/v1/upi/upiPayoutAuth";
    public class GeneratePaymentLinkResponse
    {
        public int status_code;
        public string status_msg;
        public string qr_string;
        public string transaction_id;
    }
     public class GeneratePaymentLinkRequest
    {
        public string token;
        public string transaction_id;
        public string name;
        public string email;
        public string mobile;
        public string amount;
    }

    public class CheckStatusRequest
    {
        public string transaction_id;
        public string token;
    }
    public class CheckStatusResponse
    {
        
        public int status_code;
        public string txn_status;
        public string status_msg;
        public string transaction_id;
        public string amount;
        public string utr;
    }

    private void Start()
    {
        instance = this;
    }

    private void Update()
    {
        // Turns the icon 10 degrees clockwise each frame while the panel shows, so the spin speed
        // follows the frame rate.
        if (LoadingPanel.activeSelf)
        {
            LoadingIcon.transform.Rotate(0, 0, -10);
        }
    }

    /// <summary>
    /// Produces three uppercase letters followed by length minus three digits; for 19 that is three
    /// letters and 16 digits. A length below 3 still yields three letters.
    /// </summary>
    public string GenerateRandomString(int length)
    {
        StringBuilder stringBuilder = new StringBuilder();
        Random random = new Random();

        for (int i = 0; i < 3; i++)
        {
            char randomChar = (char)('A' + random.Next(26));
            stringBuilder.Append(randomChar);
        }
        for (int i = 3; i < length; i++)
        {
            int randomNumber = random.Next(10);
            stringBuilder.Append(randomNumber);
        }

        return stringBuilder.ToString();
    }

    public void GetPaymentURL(string amount)
    {
        // Resetting here gives each new payment its full ten status polls.
        RecheckCount = 0;
        GenerateURL(amount);
        ObviRixStoreScript.instance.UPIBtn.interactable = false;
        ObviRixStoreScript.instance.PayOnlineBtn.interactable = false;
    }

    private void GenerateURL(string amount)
    {
        Toast.Show("Creating Payment Link, Please Wait...");
        GeneratePaymentLinkRequest body = new GeneratePaymentLinkRequest
        {
            token = CurrentUser.Token,
            transaction_id = GenerateRandomString(19),
            amount = amount,
            email = CurrentUser.Email.IsNullOrEmpty() ? "email@nomail.com" : CurrentUser.Email,
            mobile = CurrentUser.MobileNo,
            name = CurrentUser.Name
        };
        // A status_code of 1 means a link was issued. linkResponse is stored in either case, so
        // the next focus gain checks its transaction_id.
        WebRequestHandler.instance.Post(Constants.PaymentURL, JsonUtility.ToJson(body), (json, success) =>
        {
            print("res-->>>>>>: " + json);
            linkResponse = JsonUtility.FromJson<GeneratePaymentLinkResponse>(json);
            if (linkResponse.status_code == 1)
            {
                Application.OpenURL(linkResponse.qr_string);
            }
            else
            {
                Toast.Show(linkResponse.status_msg);
                ObviRixStoreScript.instance.UPIBtn.interactable = true;
                ObviRixStoreScript.instance.PayOnlineBtn.interactable = true;
            }
        });
    }

    /// <summary>
    /// Builds the multipart body by hand from the serialized sections, a CRLF, and a closing
    /// delimiter of two dashes, the boundary and two dashes. The Content-Type header names the same
    /// boundary so the parts can be split. The response text goes to OnResponse whatever the
    /// request's result.
    /// </summary>
    IEnumerator CallApi(string url, List<IMultipartFormSection> form, System.Action<string> OnResponse)
    {
        UnityWebRequest www = UnityWebRequest.Post(url, form);
        byte[] boundary = UnityWebRequest.GenerateBoundary();
        byte[] formSectionsData = UnityWebRequest.SerializeFormSections(form, boundary);
        byte[] terminate = Encoding.UTF8.GetBytes(String.Concat("\r\n--", Encoding.UTF8.GetString(boundary), "--"));
        byte[] body = new byte[formSectionsData.Length + terminate.Length];
        Buffer.BlockCopy(formSectionsData, 0, body, 0, formSectionsData.Length);
        Buffer.BlockCopy(terminate, 0, body, formSectionsData.Length, terminate.Length);
        string contentType = String.Concat("multipart/form-data; boundary=", Encoding.UTF8.GetString(boundary));
        www.uploadHandler = new UploadHandlerRaw(body) { contentType = contentType };
        www.SetRequestHeader("Token",Token);

        yield return www.SendWebRequest();
        OnResponse.Invoke(www.downloadHandler.text);
    }

    public void CheckStatus(string Tid)
    {
        CheckStatusRequest body = new CheckStatusRequest
        {
            transaction_id = Tid,
            token = CurrentUser.Token
        };
        
        WebRequestHandler.instance.Post(Constants.CheckPaymentURL, JsonUtility.ToJson(body), (json, success) =>
        {
            print("res: " + json);
            var checkStatusResponse = JsonUtility.FromJson<CheckStatusResponse>(json);
            if (checkStatusResponse.txn_status.Equals("SUCCESS"))
            {
                // Hiding the panel first also makes a running Recheck stop at its next wake-up
                // instead of polling again.
                LoadingPanel.SetActive(false);
                ObviRixStoreScript.instance.OnPaymentSuccessAddMoney(Tid);
            }
            else if (checkStatusResponse.txn_status.Equals("PENDING"))
            {
                // Only the first PENDING starts polling. Later PENDING answers arrive while the
                // panel is active and change nothing, so the running Recheck simply continues.
                if (!LoadingPanel.activeSelf && RecheckCount < 10)
                {
                    LoadingPanel.SetActive(true);
                    StartCoroutine(Recheck(Tid));
                }
            }
            else
            {
                Toast.Show("Transaction not successful");
                ObviRixStoreScript.instance.UPIBtn.interactable = true;
                ObviRixStoreScript.instance.PayOnlineBtn.interactable = true;
            }
        });
    }

    /// <summary>
    /// Each pass waits five seconds and polls only if the panel is still showing. A hidden panel
    /// means a SUCCESS answer ended the payment, so the loop stops silently. After ten polls, about
    /// 50 seconds, it reports failure, hides the panel and re-enables both buttons.
    /// </summary>
    IEnumerator Recheck(string Tid)
    {
        while (RecheckCount < 10)
        {
            yield return new WaitForSeconds(5f);
            if (LoadingPanel.activeSelf)
            {
                CheckStatus(Tid);
                RecheckCount++;
                print("Recheck count---->>> " + RecheckCount);
            }
            else
            {
                yield break;
            }
        }
        LoadingPanel.SetActive(false);
        Toast.Show("Transaction Failed");
        ObviRixStoreScript.instance.UPIBtn.interactable = true;
        ObviRixStoreScript.instance.PayOnlineBtn.interactable = true;
    }

    void OnApplicationFocus(bool focus)
    {
        print("focus--->>>" + focus);
        // Returning focus after the payment URL was opened is the cue to check. Clearing
        // linkResponse afterwards limits this to one check per link.
        if (focus && linkResponse != null)
        {
            print("linkResponse--->>>" + linkResponse);
            CheckStatus(linkResponse.transaction_id);
            linkResponse = null;
        }
    }
#endregion
}
