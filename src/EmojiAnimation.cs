/*
 * Plays a short emoji burst: the object rises 225 units over half a second while the image steps
 * through the sprites every 0.07 seconds. It then fades out over 0.5 seconds and destroys itself.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EmojiAnimation : MonoBehaviour
{
    public List<Sprite> sprites;
    public Image image;
    void Start()
    {
        image.sprite = sprites[0];
        StartCoroutine(MakeEmojiAnimation());
    }

    IEnumerator MakeEmojiAnimation()
    {
        // Not awaited, so the rise runs alongside the sprite frames.
        transform.DOLocalMoveY(transform.localPosition.y + 225f, 0.5f);
        for (int i = 0; i < sprites.Count; i++)
        {
            image.sprite = sprites[i];
            yield return new WaitForSeconds(0.07f);

        }
        yield return new WaitForSeconds(0.1f);
        image.DOFade(0, 0.5f);
        yield return new WaitForSeconds(0.5f);
        Destroy(gameObject);
    }
}
