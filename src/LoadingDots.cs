using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// This script uses DoTween to create a progress indicator using 9 dots.
/// </summary>

public class LoadingDots : MonoBehaviour
{
    public List<GameObject> dots; //Use it for future use like more or less than 9 dots

    public float repeatTime = 1.0f;  //Time between two sets of animation.
    public float bounceTime = 0.25f; //Time taken to move up and down
    public float bounceHeight = 10;

    void Start()
    {
        if (repeatTime < dots.Count * bounceTime) //So that the animation doesn't overlap and look awkward
        {
            repeatTime = dots.Count * bounceTime;
        }
        InvokeRepeating("Animate", 0f, repeatTime);
    }

    void Animate()
    {
        for (int ind = 0; ind < dots.Count; ind++)
        {
            int dotIndex = ind; //Save it before going inside delegate
            dots[dotIndex].transform.DOMoveY(dots[dotIndex].transform.position.y + bounceHeight, bounceTime / 2).SetDelay((dotIndex * bounceTime) / 2).SetEase(Ease.OutQuad).OnComplete
            (() =>
            {
                dots[dotIndex].transform.DOMoveY(dots[dotIndex].transform.position.y - bounceHeight, bounceTime / 2).SetEase(Ease.InQuad);
            });
        }
    }
}
