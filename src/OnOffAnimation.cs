/*
 * Scales the object up from zero to ScaleFactor over half a second on enable, and snaps it back to
 * zero on disable.
 */
using DG.Tweening;
using UnityEngine;

public class OnOffAnimation : MonoBehaviour
{
    public float ScaleFactor = 1f;
    private void OnEnable()
    {
        this.transform.localScale = Vector3.zero;
        this.transform.DOScale(Vector3.one * ScaleFactor, 0.5f);
    }

    private void OnDisable()
    {
        this.transform.localScale = Vector3.zero;
    }
}
