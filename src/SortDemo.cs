/*
 * Reorders the transforms list at Start by the integer value of each object's name, so "10" comes
 * after "9". A name that is not an integer makes int.Parse throw.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class SortDemo : MonoBehaviour
{
    public List<Transform> transforms;
    // Start is called before the first frame update
    void Start()
    {
        transforms = transforms.OrderBy(t => int.Parse(t.name)).ToList();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
