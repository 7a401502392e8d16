/*
 * Rounds only the two corners on one chosen edge of a procedural image, using a single radius.
 * Changing Radius or Side marks the vertices dirty so the shape is rebuilt.
 */
using UnityEngine;
using UnityEngine.UI.ProceduralImage;

[ModifierID("Only One Edge")]
public class OnlyOneEdgeModifier : ProceduralImageModifier
{
    public enum ProceduralImageEdge
    {
        Top,
        Bottom,
        Left,
        Right
    }

    [SerializeField]
    private float radius;
    [SerializeField]
    private ProceduralImageEdge side;
    public float Radius
    {
        get { return radius; }
        set
        {
            radius = value;
            _Graphic.SetVerticesDirty();
        }
    }

    public ProceduralImageEdge Side
    {
        get { return side; }
        set
        {
            side = value;
            _Graphic.SetVerticesDirty();
        }
    }

    /// <summary>
    /// Each edge fills the two radius components at its ends, and neighbouring edges share one
    /// component: Top uses x and y, Right y and z, Bottom z and w, Left w and x. With radius 8 and
    /// Side Left, the result is (8, 0, 0, 8).
    /// </summary>
    public override Vector4 CalculateRadius(Rect imageRect)
    {
        switch (side)
        {
            case ProceduralImageEdge.Top:
                {
                    return new Vector4(radius, radius, 0, 0);
                }
            case ProceduralImageEdge.Right:
                {
                    return new Vector4(0, radius, radius, 0);
                }
            case ProceduralImageEdge.Bottom:
                {
                    return new Vector4(0, 0, radius, radius);
                }
            case ProceduralImageEdge.Left:
                {
                    return new Vector4(radius, 0, 0, radius);
                }
        }

        // Reached only for a side value outside the four enum members, and then no corner is
        // rounded.
        return new Vector4(0, 0, 0, 0);
    }
}
