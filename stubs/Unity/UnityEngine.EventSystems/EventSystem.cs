// Stand-in for UnityEngine.EventSystems: the base of UI components and the current selection.
namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current => FindObjectOfType<EventSystem>();
        /// <summary>The object the last pressed button is on; the host sets it when it presses one.</summary>
        public GameObject currentSelectedGameObject { get; internal set; }
        public static void Select(GameObject go) { if (current != null) current.currentSelectedGameObject = go; }
    }
}
