/*
 * Singleton message dialog, shown by enabling its canvas. Each Show overload sets the message,
 * shows or hides the title, and either stores callbacks or clears them. OK runs the stored
 * callbacks in order and then hides the dialog, while Close only hides it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class WarningScreen : MonoBehaviour
{
    public Text warningText;
    public Text title;
    public Canvas canvas;
    public Action[] actions;
    public static WarningScreen instance;

    public void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// The dialog is hidden at start, so it appears only after a Show call.
    /// </summary>
    void Start()
    {
        Hide();
    }

    public void Show(string warningMessage, params Action[] actions)
    {
        title.gameObject.SetActive(false);
        warningText.gameObject.SetActive(true);

        this.actions = actions;
        warningText.text = warningMessage;
        canvas.enabled = true;
    }

    public void Show(string warningMessage)
    {
        title.gameObject.SetActive(false);
        warningText.gameObject.SetActive(true);

        warningText.text = warningMessage;
        canvas.enabled = true;
        // Clearing actions keeps callbacks from an earlier Show from firing on this dialog's OK.
        actions = null;
    }

    public void Show(string title, string message)
    {
        this.title.text = title;
        this.title.gameObject.SetActive(true);
        canvas.enabled = true;

        warningText.text = message;
        warningText.gameObject.SetActive(true);
        actions = null;
    }

    public void Show(string title, string message, params Action[] actions)
    {
        this.title.text = title;
        this.title.gameObject.SetActive(true);
        canvas.enabled = true;

        warningText.text = message;
        warningText.gameObject.SetActive(true);
        this.actions = actions;
    }

    public void Hide()
    {
        canvas.enabled = false;
    }

    public void OnOkButtonClick()
    {
        SoundManager.Instance.PlayTapSound();
        // When actions is null or empty, OK only plays the tap sound and hides the dialog.
        if (actions != null)
        {
            foreach  (Action a in actions)
            {
                a();
            }

        }

        Hide();
    }

    public void OnCloseButtonClick()
    {
        SoundManager.Instance.PlayTapSound();
        Hide();
    }

}
