/*
 * Sends the game's HTTP requests through UnityWebRequest from a lazily created singleton that
 * survives scene loads, so any script can use it, even from Awake. Each callback runs on the
 * game's thread with the reply's text and whether the request succeeded.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

public class WebRequestHandler : MonoBehaviour
{
    static WebRequestHandler _instance;
    public static WebRequestHandler instance
    {
        get
        {
            if (_instance == null)
            {
                var handlerObject = new GameObject("WebRequestHandler");
                _instance = handlerObject.AddComponent<WebRequestHandler>();
                DontDestroyOnLoad(handlerObject);
            }
            return _instance;
        }
    }

    public void Get(string url, Action<string, bool> callback)
    {
        StartCoroutine(Send(UnityWebRequest.Get(url), callback));
    }

    /// <summary>
    /// Sends json as the request body with an application/json content type.
    /// </summary>
    public void Post(string url, string json, Action<string, bool> callback)
    {
        UnityWebRequest request = new UnityWebRequest(url, "POST");
        request.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(json));
        request.downloadHandler = new DownloadHandlerBuffer();
        request.SetRequestHeader("Content-Type", "application/json");
        StartCoroutine(Send(request, callback));
    }

    public void Post(string url, WWWForm form, Action<string, bool> callback)
    {
        StartCoroutine(Send(UnityWebRequest.Post(url, form), callback));
    }

    /// <summary>
    /// Calls back only when an image arrived, so a failed download leaves the caller's picture as
    /// it is.
    /// </summary>
    public void DownloadSprite(string url, Action<Sprite> callback)
    {
        StartCoroutine(Download(url, callback));
    }

    IEnumerator Send(UnityWebRequest request, Action<string, bool> callback)
    {
        yield return request.SendWebRequest();
        callback(request.downloadHandler.text, request.result == UnityWebRequest.Result.Success);
    }

    IEnumerator Download(string url, Action<Sprite> callback)
    {
        UnityWebRequest request = UnityWebRequest.Get(url);
        yield return request.SendWebRequest();
        Texture2D texture = new Texture2D(2, 2);
        if (request.result == UnityWebRequest.Result.Success && texture.LoadImage(request.downloadHandler.data))
        {
            callback(Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f)));
        }
    }
}
