/*
 * Runs an update check as soon as its object starts. It fetches the update endpoint, parses the
 * JSON into UpdateResponse, and then either loads MainScene or downloads a new package. The
 * download coroutine streams the file into persistent storage and refreshes ProgressText every
 * frame. It then records the path in downloadedFilePath and calls InstallAPK, which asks Android
 * to open that file with the package installer. Every failure, whether a bad status or a thrown
 * exception, ends in OnFailed, which shows FailedUi with the message.
 */
using System;
using System.Collections;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class AppUpdateScript : MonoBehaviour
{
    public GameObject FailedUi;
    public Text ProgressText;
    public Text FailedUiText;

    /// <summary>
    /// CheckForUpdate sets downloadUrl just before starting StartDownloading, which reads it.
    /// downloadedFilePath is set only after a successful download, and InstallAPK builds its file
    /// from it.
    /// </summary>
    private string downloadUrl;
    private string downloadedFilePath;

    private void Start()
    {
        CheckForUpdate();
    }

    /// <summary>
    /// The text is written before the panel is activated, so the panel appears already showing this
    /// message.
    /// </summary>
    public void OnFailed(string message)
    {
        FailedUiText.text = message;
        FailedUi.SetActive(true);
    }

    public void Exit()
    {
        Application.Quit();
    }

    public void RedirectToWebsite()
    {
    }

    /// <summary>
    /// Two cases end here: no download is offered, or the installed version already matches. Both
    /// continue into MainScene.
    /// </summary>
    public void OnUpdateSkipped()
    {
        SceneManager.LoadScene("MainScene");
    }



    public void CheckForUpdate()
    {
        // The success flag is ignored and whatever text arrives is parsed, so a failed request
        // shows up through the status check or the catch below.
        WebRequestHandler.instance.Get(Constants.UpdateCheck, (json, success) =>
        {
            try
            {
                // Invalid JSON, or a null response or response.data, throws here, and the catch
                // reports it through OnFailed.
                UpdateResponse response = JsonConvert.DeserializeObject<UpdateResponse>(json);
                if (response.status == 1)
                {
                    if (response.data.can_download)
                    {
                        // This is plain string equality, so any difference triggers a download.
                        // For example, installed 1.2 downloads against server 1.3 and also against
                        // 1.1.
                        if (Application.version == response.data.version)
                        {
                            OnUpdateSkipped();
                        }
                        else
                        {
                            downloadUrl = response.data.app_link;
                            StartCoroutine(StartDownloading());
                        }

                    }
                    else
                    {
                        OnUpdateSkipped();
                    }
                }
                else
                {
                    OnFailed("Failed to check for updates. \nError: " + response.message);
                }
            }
            catch (Exception e)
            {
                OnFailed("Something went wrong! \nError: " + e.Message);
            }
        });
    }

    private IEnumerator StartDownloading()
    {
        ProgressText.text = "Downloading Update...";
        UnityWebRequest www = new UnityWebRequest(downloadUrl);
        // Every update is written to this same fixed file name in persistent storage.
        string filePath = System.IO.Path.Combine(Application.persistentDataPath, "UpdatedApplication.apk");
        www.downloadHandler = new DownloadHandlerFile(filePath);
        UnityWebRequestAsyncOperation operation = www.SendWebRequest();
        while (!operation.isDone)
        {
            // downloadProgress runs from 0 to 1, so 0.4567 becomes 45.67 after scaling and
            // rounding to two places.
            double progressPercent = Math.Round((www.downloadProgress * 100f), 2);
            ProgressText.text = "Downloading Update...\n" + progressPercent + "%";
            // Yielding null resumes on the next frame, so the text refreshes once per frame until
            // the request finishes.
            yield return null;
        }


        if (www.result == UnityWebRequest.Result.Success)
        {
            ProgressText.text = "Download Successful, Installing...";

            downloadedFilePath = filePath;
            InstallAPK();
        }
        else
        {
            OnFailed("Failed to download update. \nError: " + www.error);
        }
        // Disposed after either branch, once the result and error have been read.
        www.Dispose();
    }

    /// <summary>
    /// Uses the JNI bridge to build an ACTION_VIEW intent for the downloaded file and start it from
    /// Unity's current activity. The file is exposed through a FileProvider content URI whose
    /// authority is the package name plus ".provider", so a provider with that authority must be
    /// declared for the app. The read-permission flag lets the installer open the URI.
    /// </summary>
    public void InstallAPK()
    {
        try
        {
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject context = currentActivity.Call<AndroidJavaObject>("getApplicationContext");

            string authority = context.Call<string>("getPackageName") + ".provider";

            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            string actionView = intentClass.GetStatic<string>("ACTION_VIEW");

            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent", actionView);

            int flagActivityNewTaskValue = intentClass.GetStatic<int>("FLAG_ACTIVITY_NEW_TASK");
            int flagGrantReadUriPermissionValue = intentClass.GetStatic<int>("FLAG_GRANT_READ_URI_PERMISSION");

            // Create a URI for the APK file using FileProvider
            AndroidJavaObject fileObject = new AndroidJavaObject("java.io.File", downloadedFilePath);

            AndroidJavaClass fileProviderClass = new AndroidJavaClass("androidx.core.content.FileProvider");
            AndroidJavaObject apkUri = fileProviderClass.CallStatic<AndroidJavaObject>("getUriForFile", context, authority, fileObject);

            intentObject.Call<AndroidJavaObject>("setDataAndType", apkUri, "application/vnd.android.package-archive");
            intentObject.Call<AndroidJavaObject>("addFlags", flagActivityNewTaskValue);
            intentObject.Call<AndroidJavaObject>("addFlags", flagGrantReadUriPermissionValue);

            currentActivity.Call("startActivity", intentObject);
            print("successfully installed");
        }
        catch (Exception e)
        {
            // Any Java-side exception, or a platform where these Android classes cannot be loaded,
            // lands here.
            OnFailed("Failed to install the update. Please try again later.\nError: " + e.Message);
        }
    }





    /// <summary>
    /// Json.NET maps these field names to the JSON keys. A status of 1 means the check succeeded,
    /// and data carries the server's version, download link and whether a download is allowed.
    /// </summary>
    public class UpdateResponse
    {
        public int status;
        public string message;
        public Data data;

        public class Data
        {
            public string version;
            public string app_link;
            public bool can_download;
        }
    }
}
