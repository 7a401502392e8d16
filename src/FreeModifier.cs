/*
 * Corner-radius modifier that returns four radii set one by one, unchanged whatever the image
 * size. Setting Radius marks the graphic's vertices dirty so the shape is rebuilt.
 */
using UnityEngine;
using UnityEngine.UI.ProceduralImage;

[ModifierID("Free")]
public class FreeModifier : ProceduralImageModifier
{
    [SerializeField]
    private Vector4 radius;
    public Vector4 Radius
    {
        get { return radius; }
        set
        {
            radius = value;
            _Graphic.SetVerticesDirty();
        }
    }

    public override Vector4 CalculateRadius(Rect imageRect)
    {
        return radius;
    }

    /// <summary>
    /// Editor validation clamps each radius component to zero or more, so a negative inspector
    /// value becomes 0.
    /// </summary>
    protected void OnValidate()
    {
        radius.x = Mathf.Max(0f, radius.x);
        radius.y = Mathf.Max(0f, radius.y);
        radius.z = Mathf.Max(0f, radius.z);
        radius.w = Mathf.Max(0f, radius.w);
    }
}
