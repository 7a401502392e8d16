/*
 * Gives fully rounded ends: each corner radius is half the shorter side, so a 200×80 rect gets 40.
 */
using UnityEngine;
using UnityEngine.UI.ProceduralImage;

[ModifierID("Round")]
public class RoundModifier : ProceduralImageModifier
{
    public override Vector4 CalculateRadius(Rect imageRect)
    {
        float c = Mathf.Min(imageRect.width, imageRect.height) * 0.5f;
        return new Vector4(c, c, c, c);
    }
}
