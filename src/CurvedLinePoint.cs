/*
 * Marks a curve point in the Scene view by drawing a translucent sphere gizmo of gizmoSize at its
 * position whenever showGizmo is set.
 */
using UnityEngine;

public class CurvedLinePoint : MonoBehaviour {
    [HideInInspector]
    public bool showGizmo = true;
    [HideInInspector]
    public float gizmoSize = 0.1f;
    [HideInInspector]
    public Color gizmoColor = new Color(1, 0, 0, 0.5f);

    void OnDrawGizmos()
    {
        if (showGizmo) {
            Gizmos.color = gizmoColor;
            Gizmos.DrawSphere (transform.position, gizmoSize);
        }
    }

    void OnDrawGizmosSelected()
    {
        if (null == transform.parent.GetComponent<CurvedLineRenderer>())
        {
        }
    }
}
