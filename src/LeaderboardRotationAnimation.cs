using UnityEngine;

public class LeaderboardRotationAnimation : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        // Turns 0.8 degrees clockwise per frame, so speed depends on frame rate.
        this.transform.Rotate(new Vector3(0, 0, -0.8f));
    }
}
