/*
 * Animates UI panels in and out. Each panel's own Image fades between two colours while its first
 * child either slides from an off-screen anchor to the centre anchor or scales between 0.2 and 1.
 * Callers reach it through the static instance, which is set in Start, so it cannot be used before
 * that runs. SlideAnimation activates a panel when showing it and starts the Slide coroutine.
 * Slide runs the iTween move or scale and the DOTween colour fade side by side, waits the same
 * duration, then, for a hide, deactivates the panel and re-centres its child.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AnimationHandler : MonoBehaviour
{
    public static AnimationHandler instance;
    public GameObject centerLeft, centerRight, centerMiddle, centerTop, centerBottom;
    public Color TransparentColor, DimColor;

    void Start()
    {
        instance = this;
    }

    public void SlideAnimation(GameObject gameObject, bool visible, AnimationType animationType = AnimationType.SlideLeftToRight, float duration = 0.7f)
    {
        if (visible)
            gameObject.SetActive(true);

        StartCoroutine(Slide(gameObject, visible, animationType, duration));
    }

    IEnumerator Slide(GameObject gameObject, bool visible, AnimationType animationType, float time)
    {
        // Every panel passed in needs an Image on itself and the content to move or scale as its
        // first child.
        GameObject TargetObject = gameObject.transform.GetChild(0).gameObject;
        // Snaps the backdrop to its starting colour, transparent when showing and dim when hiding,
        // before fading it to the other.
        gameObject.GetComponent<Image>().color = visible ? TransparentColor : DimColor;
        if (animationType == AnimationType.ZoomSmallToBig || animationType == AnimationType.ZoomBigToSmall)
        {
            //for visibility true
            var InitScale = GetScale(animationType, true);
            var FinalScale = GetScale(animationType, false);
            // Only showing sets the starting scale; hiding tweens from the current scale down to
            // InitScale. For example, ZoomSmallToBig shows from 0.2 to 1 and hides from 1 to 0.2.
            if (visible)
                TargetObject.transform.localScale = InitScale;
            iTween.ScaleTo(TargetObject, iTween.Hash("scale", visible ? FinalScale : InitScale, "time", time, "easetype", iTween.EaseType.easeInOutBack));
        }
        else
        {
            var initPos = GetInitPosition(animationType);
            var finalPos = centerMiddle.transform.position;
            // Showing starts the child at the anchor for the direction, so SlideRightToLeft enters
            // from centerRight; hiding moves it back out to that same anchor.
            if (visible)
                TargetObject.transform.position = initPos;
            iTween.MoveTo(TargetObject, iTween.Hash("position", visible ? finalPos : initPos, "time", time, "easetype", iTween.EaseType.easeInOutBack));
        }
        gameObject.GetComponent<Image>().DOColor(visible ? DimColor : TransparentColor, time);
        // The wait equals the tween time, so the panel is deactivated only once the exit motion
        // has run its course.
        yield return new WaitForSeconds(time);
        if (!visible)
        {
            // A zoom show never sets the position, so re-centring the child after a hide leaves it
            // where a later zoom expects it.
            TargetObject.transform.position = centerMiddle.transform.position;
            gameObject.SetActive(false);
        }
    }

    public void PunchScaleAnimation(GameObject gameObject, float time = 2f)
    {
        // Punches the first child's scale by one unit in x and y over the given time, leaving z
        // alone.
        iTween.PunchScale(gameObject.transform.GetChild(0).gameObject, new Vector3(1, 1, 0), time);
    }

    Vector3 GetInitPosition(AnimationType animationType)
    {
        switch (animationType)
        {
            case AnimationType.SlideLeftToRight:
                return centerLeft.transform.position;
            case AnimationType.SlideRightToLeft:
                return centerRight.transform.position;
            case AnimationType.SlideTopToBottom:
                return centerTop.transform.position;
            case AnimationType.SlideBottomToTop:
                return centerBottom.transform.position;
            default:
                // Only the zoom types reach this default, and Slide sends them down the scale
                // branch instead.
                return Vector3.zero;
        }
    }

    Vector3 GetScale(AnimationType animationType, bool init)
    {
        switch (animationType)
        {
            case AnimationType.ZoomSmallToBig:
                if (init)
                    return new Vector3(0.2f, 0.2f, 0.2f);
                else
                    return Vector3.one;

            case AnimationType.ZoomBigToSmall:
                if (init)
                    return Vector3.one;
                else
                    return new Vector3(0.2f, 0.2f, 0.2f);
            default:
                return Vector3.zero;
        }
    }
}
