using System;
using UnityEngine;
public class UpiPaymentScript : MonoBehaviour
{
    private AndroidJavaClass unityClass;
    private AndroidJavaObject unityActivity;
    private AndroidJavaObject pluginInstance;
    public static UpiPaymentScript instance;
    // Start is called before the first frame update
    void Start()
    {
        instance = this;
        //provide the plugin name
        InitializePluging("com.or.unityupi.PluginInstance");
    }
    /// <summary>
    ///  initialize plugin name
    /// </summary>
    /// <param name="pluginName">Java plugin package name</param>
    private void InitializePluging(string pluginName)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            //create android class
            unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            //get current activity instance
            unityActivity = unityClass.GetStatic<AndroidJavaObject>("currentActivity");
            //initialize plugin instance
            pluginInstance = new AndroidJavaObject(pluginName);

            if (pluginInstance == null)
            {
                Debug.Log("plugin instance error");
            }

            //receive current unity activity
            pluginInstance.CallStatic("receiveUnityActivity", unityActivity);
        }
    }

    /// <summary>
    /// Start payment method
    /// </summary>
    /// <param name="amount">Amount</param>
    public void StartPayment(string amount, string payType)
    {
        if (pluginInstance != null)
        {
            pluginInstance.Call("payment", amount, payType,"Ludo Quametec", "merchant.example@upi", new AndroidPluginCallback());
        }
    }
}
class AndroidPluginCallback : AndroidJavaProxy
{
    public AndroidPluginCallback() : base("com.or.unityupi.PayCallBack")
    {

    }
    /// <summary>
    /// Receiving upi transcation callback
    /// </summary>
    /// <param name="status">Transcation status</param>
    /// <param name="tId">Transaction</param>
    public void PayComplete(string status, string tId)
    {
        Debug.Log("Status: " + status);
        Debug.Log("TransactionId: " + tId);
        //if success process the order
        if (status.ToLower() == "success" && tId != null && tId != "")
        {
            ObviRixStoreScript.instance.OnPaymentSuccessAddMoney(tId);
        }
        // Fail other wise
        else
		{
            Toast.Show("Transaction Failed or App Not Found");
        }

        Debug.Log("callback method unity");
    }
}
