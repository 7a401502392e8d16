/*
 * Button handler that opens the store through StoreScript's shared instance.
 */
using UnityEngine;


#pragma warning disable CS0168
public class PaytmController : MonoBehaviour
{
    
    private UniWebView webView;
    public UnityEngine.UI.Text Statustext;

    void Start()
    {
    }
    public async void Action_OpenPaytm()
    {
       
        StoreScript.instance.Show();
    }
}
