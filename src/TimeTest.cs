/*
 * Logs the current Unix time in whole seconds at Start. The int cast drops the fractional part of
 * TotalSeconds.
 */
using UnityEngine;

public class TimeTest : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        Debug.Log((int)System.DateTime.UtcNow.Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
