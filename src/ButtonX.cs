/*
 * Invokes events when a mouse press and release both land on this object's collider.
 */
using UnityEngine;
using UnityEngine.Events;

public class ButtonX : MonoBehaviour
{
    public UnityEvent events;

    private void OnMouseUpAsButton()
    {
        if(events!=null)
        {
            events.Invoke();
        }
    }
}
