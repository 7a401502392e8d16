/*
 * Draws a smooth curve through a chain of control-point objects, rebuilding the LineRenderer
 * positions every frame, also in the editor. Each interior point is the control of one quadratic
 * Bézier segment running from the midpoint before it to the midpoint after it, so the curve never
 * reaches the first or last control point.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
[RequireComponent (typeof (LineRenderer))]
public class Bezier_Spline : MonoBehaviour {
    LineRenderer lineRenderer;
    public List<GameObject> controlPoints = new List<GameObject>();
    public Color color = Color.white;
    public float width = 0.2f;
    public int numberOfPoints = 20;

	// Use this for initialization
	void Start () {
        lineRenderer = GetComponent<LineRenderer>();
        lineRenderer.useWorldSpace = true;
        lineRenderer.material = new Material(Shader.Find("Unlit/Color"));
	}
	
	// Update is called once per frame
	void Update () {
        // Fewer than three points cannot form a segment, so nothing is redrawn.
        if (null == lineRenderer || null == controlPoints || controlPoints.Count < 3) return;

        //set line rendere properties
        lineRenderer.startColor = color;
        lineRenderer.endColor = color;
        lineRenderer.startWidth = width;
        lineRenderer.endWidth = width;

        // The last segment divides by numberOfPoints - 1, which would be zero at 1.
        if (numberOfPoints < 2) numberOfPoints = 2;
        lineRenderer.positionCount = numberOfPoints * (controlPoints.Count - 2);

        Vector3 point;
        Vector3 p0;
        Vector3 p1;
        Vector3 p2;
        for(int i = 0; i < controlPoints.Count - 2; i++)
        {
            if (null == controlPoints[i] ||
                null == controlPoints[i + 1] ||
                null == controlPoints[i + 2]) return;

            p0 = 0.5f * (controlPoints[i].transform.position + controlPoints[i + 1].transform.position);
            p1 = controlPoints[i + 1].transform.position;
            p2 = 0.5f * (controlPoints[i + 1].transform.position + controlPoints[i + 2].transform.position);

            float stepSize = (1.0f / numberOfPoints);
            // Only the last segment spaces its samples so the final one lands at step 1; earlier
            // segments stop one step short because the next segment starts at that same midpoint.
            if(i==controlPoints.Count-3)
            {
                stepSize = (1.0f / (numberOfPoints - 1.0f));
            }

            float step;
            for (int j = 0; j < numberOfPoints; j++)
            {
                step = j * stepSize;
                point = (1 - step) * (1 - step) * p0 + 2 * (1 - step) * step * p1 + step * step * p2;
                lineRenderer.SetPosition(j + (i * numberOfPoints), point);
            }               
        }
	}
}
