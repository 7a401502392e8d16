/*
 * Sits beside a LineRenderer, whose CurvedLinePoint children mark the curve in the Scene view.
 * SetHint turns the straight path HintManager has just written into the renderer into a smooth
 * curve through the same points.
 */
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class CurvedLineRenderer : MonoBehaviour
{
    /// <summary>
    /// Largest gap between samples of the curve, between 0.05 and 0.5 as LineSmoother asks.
    /// </summary>
    public float lineSegmentSize = 0.15f;

    public void SetHint()
    {
        LineRenderer line = GetComponent<LineRenderer>();
        Vector3[] points = new Vector3[line.positionCount];
        line.GetPositions(points);

        Vector3[] smoothed = LineSmoother.SmoothLine(points, lineSegmentSize);
        line.positionCount = smoothed.Length;
        line.SetPositions(smoothed);
    }
}
