/*
 * Streams the default webcam onto this object's renderer material, and stops the camera when the
 * object is destroyed. TakePhoto waits for the end of the frame, copies the current camera pixels
 * into a new texture, and writes it as photo.png in the temporary cache folder, replacing any
 * earlier file.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WebCamPhotoCamera : MonoBehaviour
{
    private WebCamTexture webCamTexture;


    void Start()
    {
        webCamTexture = new WebCamTexture();
        GetComponent<Renderer>().material.mainTexture = webCamTexture;
        webCamTexture.Play();
    }

    void OnDestroy()
    {
        if (webCamTexture != null) webCamTexture.Stop();
    }

    IEnumerator TakePhoto()
    {
        yield return new WaitForEndOfFrame();
        Texture2D photo = new Texture2D(webCamTexture.width, webCamTexture.height);
        photo.SetPixels(webCamTexture.GetPixels());
        photo.Apply();

        //Encode to a PNG
        byte[] bytes = photo.EncodeToPNG();
        //Write out the PNG.
        System.IO.File.WriteAllBytes(System.IO.Path.Combine(Application.temporaryCachePath, "photo.png"), bytes);
    }
}
