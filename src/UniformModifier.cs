/*
 * Applies one inspector-set radius to all four corners, whatever the image size. Setting Radius
 * marks the vertices dirty so the shape is redrawn.
 */
using UnityEngine;
using UnityEngine.UI.ProceduralImage;

[ModifierID("Uniform")]
public class UniformModifier : ProceduralImageModifier
{
    [SerializeField]
    private float radius;
    public float Radius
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
        float c = radius;
        return new Vector4(c, c, c, c);
    }
}
