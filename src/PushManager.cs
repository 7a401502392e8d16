/*
 * Keeps one instance alive across scene loads, destroys later copies, and initialises the
 * ToastMessage singleton on wake. GetPushID always returns an empty string.
 */
using UnityEngine;
using OneSignalSDK;

public class PushManager : MonoBehaviour
{
    public static PushManager Instance;


    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
        // This also runs on a duplicate, because Destroy only takes effect at the end of the
        // frame, so Init can be called more than once.
        ToastMessage.Instance.Init();
    }

    public string GetPushID()
    {
        return "";
       
    }
    // Start is called before the first frame update
    void Start()
    {

        
    }


}
