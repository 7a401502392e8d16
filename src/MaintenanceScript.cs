/*
 * Shows the maintenance note from the loaded app settings, and Exit quits the application.
 */
using UnityEngine;
using UnityEngine.UI;

public class MaintenanceScript : MonoBehaviour
{
    public static MaintenanceScript instance;
    public GameObject Panel;
    public Text Message;

    private void Start()
    {
        instance = this;
    }

    public void Show()
    {
        // Needs Constants.appVersion loaded. The instance is set in Start, so calls made before
        // that find it null.
        Message.text = Constants.appVersion.Data.Note;
        Panel.SetActive(true);
    }

    public void Exit()
    {
        Application.Quit();
    }
}
