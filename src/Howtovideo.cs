/*
 * Streams a how-to-play video into a RawImage: Start launches the PlayVideo coroutine, which
 * prepares the player, waits until it is ready, then shows its texture and plays.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.UI;
public class Howtovideo : MonoBehaviour
{
    [SerializeField] RawImage rawImage;
    [SerializeField] VideoPlayer videoPlayer;
    [SerializeField] AudioSource audioSource;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine("PlayVideo");
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    IEnumerator PlayVideo()
    {
        videoPlayer.url = "https://media.example/howto/howtoplay.mp4";
        videoPlayer.Prepare();
        videoPlayer.SetTargetAudioSource(0, audioSource);
        while (!videoPlayer.isPrepared)
        {
            // Checks readiness once a second, so playback may start up to a second after
            // preparation finishes.
            yield return new WaitForSeconds(1);
        }
        rawImage.texture = videoPlayer.texture;

        videoPlayer.Play();

        audioSource.Play();
    }
}
