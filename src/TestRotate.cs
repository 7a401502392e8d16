/*
 * Turns its object 5 degrees about the z axis every frame, so its speed depends on the frame rate.
 */
using UnityEngine;

public class TestRotate : MonoBehaviour
{
    private void Update()
    {
        transform.Rotate(0, 0, 5);
    }
}
