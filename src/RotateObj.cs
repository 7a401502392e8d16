/*
 * Spins the object about its local z axis at _Speed degrees per second, independent of frame rate.
 */
using UnityEngine;

public class RotateObj : MonoBehaviour
{
    public float _Speed = 1f;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        transform.Rotate(Vector3.forward * Time.deltaTime * _Speed);
    }
}
