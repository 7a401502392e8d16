/*
 * Keeps one persistent copy alive across scenes and polls reachability every 4 seconds for its
 * lifetime. Outside build index 3, losing the network shows NetfailedUI, and regaining it while
 * the panel is up hides the panel and reloads MainScene. In build index 3 the panel is simply
 * hidden. The public methods let other code raise the same panel directly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CheckInternet : MonoBehaviour {

    public static CheckInternet Instance;
    public GameObject NetfailedUI;

    public bool Otherrunning;
    
    [Header("Version Checker")]
    public GameObject VersionUI;

    [Header("Under Maintance")]
    public GameObject UnderMaintanceUI;
    public Text txtUnderMaintMesssage;

    void Start () {

        if (Instance  == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
        StartCoroutine(CheckNetContinue());
    }

    /// <summary>
    /// Raises the panel and starts its timeout routine, but only outside build index 0 and only
    /// when the panel is not already showing.
    /// </summary>
    public void Hide()
    {
        if (!NetfailedUI.activeSelf)
        {
            if (SceneManager.GetActiveScene().buildIndex != 0)
            {
                if (!NetfailedUI.activeSelf)
                {
                  
                    NetfailedUI.SetActive(true);
                    StartCoroutine("InternetTimeOut");
                }
                Debug.Log("Internet not availble");
            }
        }
    }
    public void Show()
    {
        if (!NetfailedUI.activeSelf)
        { 
            StartCoroutine("InternetTimeOut");
        }
    }

    /// <summary>
    /// Turns the panel on now and again after 10 seconds, so it is up again even if the poll hid it
    /// in between.
    /// </summary>
    IEnumerator InternetTimeOut()
    {
        NetfailedUI.SetActive(true);
        yield return new WaitForSeconds(10);
        NetfailedUI.SetActive(true);
    }

    public void ShowOther(int id=0)
    {
        if (!NetfailedUI.activeSelf)
        {
            StartCoroutine("InternetTimeOutOther");
            if (id==1)
            {
                NetfailedUI.SetActive(true);
            }
        }
    }
    IEnumerator CheckNetContinue()
    {
        while (true)
        {
            
            if (SceneManager.GetActiveScene().buildIndex != 3)
            {
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    NetfailedUI.SetActive(true);
                }
                else if (NetfailedUI.activeSelf)
                {
                    NetfailedUI.SetActive(false);
                    SceneManager.LoadScene("MainScene");
                }
            }
            else if (NetfailedUI.activeSelf)
            {
                NetfailedUI.SetActive(false);
            }
            yield return new WaitForSeconds(4);
        }
    }

    /// <summary>
    /// LoadScene finishes on the next frame, so Hide still sees the current scene's build index.
    /// </summary>
    public void CheckInternetOK()
    {
        SoundManager.Instance.PlayTapSound();
        SceneManager.LoadScene(0);
        Hide();
    }
    
}
