// Stand-in for Doozy UI (Doozy.Engine.UI). src/ only imports the namespace and uses none of its
// members, so UIView is here, empty, for the namespace to exist.
using UnityEngine;

namespace Doozy.Engine.UI
{
    public class UIView : MonoBehaviour { }
}
