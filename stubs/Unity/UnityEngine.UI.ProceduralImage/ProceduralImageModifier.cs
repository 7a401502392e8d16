// Stand-in for the Procedural UI Image plug-in (UnityEngine.UI.ProceduralImage): the ProceduralImage
// graphic, the base class of the corner-radius modifiers in src/ and the ModifierID attribute that
// names them. Nothing is drawn: when its mesh would be built, the image asks its modifier for the
// radii of its rect and holds them.
using System;

namespace UnityEngine.UI.ProceduralImage
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ModifierID : Attribute
    {
        public ModifierID(string name) { }
    }

    [RequireComponent(typeof(ProceduralImage))]
    public abstract class ProceduralImageModifier : MonoBehaviour
    {
        /// <summary>The image on this object whose corners the modifier shapes.</summary>
        protected Graphic _Graphic => GetComponent<Graphic>();

        /// <summary>The corner radii (top left, top right, bottom right, bottom left) for a rect.</summary>
        public abstract Vector4 CalculateRadius(Rect imageRect);
    }

    public class ProceduralImage : Image
    {
        /// <summary>The corner radii its modifier gave for its rect when the mesh was last built.</summary>
        public Vector4 radius;

        void OnEnable() => SetVerticesDirty();

        /// <summary>Builds the mesh at once: the radii of the RectTransform's rect, from the modifier on this object.</summary>
        public override void SetVerticesDirty()
        {
            var modifier = GetComponent<ProceduralImageModifier>();
            radius = modifier != null ? modifier.CalculateRadius(GetComponent<RectTransform>().rect) : Vector4.zero;
        }
    }
}
