/*
 * Smooths a polyline by fitting one AnimationCurve per axis through the points, keyed by point
 * index, then inserting extra samples from those curves between neighbouring points; the original
 * points are kept, so the result still passes through every input point.
 */
using System.Collections.Generic;
using UnityEngine;

public class LineSmoother : MonoBehaviour
{
    /// <summary>
    /// Returns a smoothed array of Vector3 points that represent a curve goig through the given array of points.
    /// </summary>
    /// <param name="inputPoints">Original polygon.</param>
    /// <param name="segmentSize">Size of the segment to consider for the smoothing algorithm, should be between 0.05f and 0.5f</param>
    public static Vector3[] SmoothLine(Vector3[] inputPoints, float segmentSize)
    {
        //create animation curves
        AnimationCurve xCurve = new AnimationCurve();
        AnimationCurve yCurve = new AnimationCurve();
        AnimationCurve zCurve = new AnimationCurve();


        //define the key frames
        Keyframe[] xKeyFrames = new Keyframe[inputPoints.Length];
        Keyframe[] yKeyFrames = new Keyframe[inputPoints.Length];
        Keyframe[] zKeyFrames = new Keyframe[inputPoints.Length];

        //create a keyframe for each point, on each axes
        for (int i = 0; i < inputPoints.Length; i++)
        {
            // Time i puts point i at curve time i, so any time between i and i + 1 lies on the
            // stretch from point i to the next.
            xKeyFrames[i] = new Keyframe(i, inputPoints[i].x);
            yKeyFrames[i] = new Keyframe(i, inputPoints[i].y);
            zKeyFrames[i] = new Keyframe(i, inputPoints[i].z);
        }

        xCurve.keys = xKeyFrames;
        yCurve.keys = yKeyFrames;
        zCurve.keys = zKeyFrames;

        //set the tangents for each point
        for (int i = 0; i < inputPoints.Length; i++)
        {
            // Weight 0 evens out the in and out tangents at each key, so the curve has no corner
            // there.
            xCurve.SmoothTangents(i, 0);
            yCurve.SmoothTangents(i, 0);
            zCurve.SmoothTangents(i, 0);
        }

        //create our new smoothed line
        List<Vector3> newLine = new List<Vector3>();

        for (int i = 0; i < inputPoints.Length; i++)
        {
            //keep the original point
            newLine.Add(inputPoints[i]);
            //check if there is a point after this one
            if (i + 1 < inputPoints.Length)
            {
                //get the distance to the second point, we use this to check the segments that must be created
                //any distance larger than the specified SegmentSize will have additional segments
                int pointsToAdd = (int)(Vector3.Distance(inputPoints[i], inputPoints[i + 1]) / segmentSize);

                //add our additional segments
                for (int j = 1; j < pointsToAdd; j++)
                {
                    //calculate the position of this point, based on the distance from the original point to the next one
                    float clampedPos = ((float)j / pointsToAdd) + i;

                    //get a smoothed point using the point we calculated
                    Vector3 smoothedPoint = new Vector3(xCurve.Evaluate(clampedPos), yCurve.Evaluate(clampedPos), zCurve.Evaluate(clampedPos));

                    //add this smoothed point to the new line
                    newLine.Add(smoothedPoint);
                }
            }
        }

        // Empty input gives an empty array, and a single point returns just that point.
        return newLine.ToArray();
    }

}
