/*
 * Opens the device gallery through the AndroidGallery singleton and, when its ImageLoaded callback
 * fires, puts the returned sprite into the frame Image; Exit quits the application.
 */
using LukeWaffel.AndroidGallery;
using UnityEngine.UI;
using UnityEngine;

public class DemoScript : MonoBehaviour
{
    [Header("Refrences")]
    public Image frame;

    private void Start()
    {

    }

    private void Update()
    {

    }

    public void OpenGalleryButton()
    {
        AndroidGallery.Instance.OpenGallery(ImageLoaded);
    }

    public void ImageLoaded()
    {
        Debug.Log("The image has succesfully loaded!");

        Sprite sprite = AndroidGallery.Instance.GetSprite();
        frame.sprite = sprite;
    }

    public void Exit()
    {
        Application.Quit();
    }

}
