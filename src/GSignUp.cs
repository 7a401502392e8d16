/*
 * Component with no behaviour; its Start and Update are empty.
 */
using UnityEngine;

public class GSignUp : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
