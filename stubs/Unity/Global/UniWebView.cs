// Stand-in for UniWebView (global namespace): the in-app browser. src/ only declares a field of
// this type and never opens a page, so it is an empty component.
using UnityEngine;

public class UniWebView : MonoBehaviour { }
