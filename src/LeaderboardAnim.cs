/*
 * Plays a ping-pong flipbook on a RawImage, stepping through images from index 34 up to 80 and
 * back; Change and ChangeRev call each other with a delay between frames.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Threading.Tasks;

public class LeaderboardAnim : MonoBehaviour
{

    public RawImage img;

    public List<Texture2D> images;
    public int currentImage = 34;

    // Start is called before the first frame update
    void Start()
    {
        currentImage = 34;
    }

    // Update is called once per frame
    void Update()
    {

    }

    async void Change()
    {
        if(currentImage == 80)
        {
            ChangeRev();
        }
        else
        {
            currentImage++;
            // images must hold at least 81 textures, since the index reaches 80.
            img.texture = images[currentImage];
            await Task.Delay(70);
            Change();
        }
        
        
    }
    async void ChangeRev()
    {
        if (currentImage == 34)
        {
            Change();
        }
        else
        {
            currentImage--;
            img.texture = images[currentImage];
            // Reverse steps wait 50 ms, shorter than the 70 ms forward steps.
            await Task.Delay(50);
            ChangeRev();
        }
    }
}
