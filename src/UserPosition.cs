/*
 * Scrolls a scroll view from top to bottom by 0.0013 of its scroll range each frame and jumps back
 * to the top once it reaches the bottom, so a full pass takes about 770 frames.
 */
using UnityEngine;
using UnityEngine.UI;

public class UserPosition : MonoBehaviour
{
    public ScrollRect scrollView;

    void Start()
    {
        scrollView.verticalNormalizedPosition = 1;
    }

    void Update()
    {
        if (scrollView.verticalNormalizedPosition > 0)
        {
            scrollView.verticalNormalizedPosition -= 0.0013f;
        }
        else
            scrollView.verticalNormalizedPosition = 1;
    }
}
