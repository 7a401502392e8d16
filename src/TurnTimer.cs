/*
 * Marks whose turn it is by pulsing one board image between C1 and C2, in a loop that lasts one
 * second. StartAnimation resets every listed image and the previous image to C2, then moves the
 * pulse to the new image. StopAnimation halts the pulse and resets the images.
 */
using Kakera;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TurnTimer : MonoBehaviour
{
    public Image image;
    public Color C1,C2;

    public List<Image> images;
    // Start is called before the first frame update
    void Start()
    {
        
    }



    public void StartAnimation(Image board)
    {
        // Stopping coroutines first keeps only one pulse loop running at a time.
        StopAllCoroutines();
        
        for (int i=0;i<images.Count;i++)
        {
            images[i].color = C2;
        }
        
        if (image != null)
        {
            image.color = C2;
        }
        
        image = board;
        StartCoroutine(TurnAnimation());

    }

    public void StopAnimation()
    {
        StopAllCoroutines();
        for(int i=0;i<images.Count;i++)
        {
            images[i].color = C2;
        }

        if (image != null)
        {
            // Killing the image's tweens stops a fade already under way from overwriting the C2
            // reset.
            image.DOKill();
            image.color = C2;
        }
    }
    IEnumerator TurnAnimation()
    {
        while (true)
        {
            image.DOColor(C1,  0.5f);
            yield return new WaitForSeconds(0.5f);
            image.DOColor(C2, 0.5f);
            yield return new WaitForSeconds(0.5f);
        }
    }
}
