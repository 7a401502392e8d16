// Stand-in for TextMesh Pro (TMPro): TextMeshProUGUI holds its text like a UI Text; nothing is drawn.
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : MaskableGraphic
    {
        public string text { get; set; } = "";
    }
}
