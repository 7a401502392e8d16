// Stand-in for the Procedural UI Image plug-in (UnityEngine.UI.ProceduralImage): the base class of
// the corner-radius modifiers in src/ and the ModifierID attribute that names them. Nothing is
// drawn, so the radius they calculate is only there for whoever asks.
using System;

namespace UnityEngine.UI.ProceduralImage
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ModifierID : Attribute
    {
        public ModifierID(string name) { }
    }

    public abstract class ProceduralImageModifier : MonoBehaviour
    {
        /// <summary>The image on this object whose corners the modifier shapes.</summary>
        protected Graphic _Graphic => GetComponent<Graphic>();

        /// <summary>The corner radii (top left, top right, bottom right, bottom left) for a rect.</summary>
        public abstract Vector4 CalculateRadius(Rect imageRect);
    }
}
