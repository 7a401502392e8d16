using System;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Panel for a joining player, showing their picture and name.
/// </summary>
[Serializable]
public class JoinProfile : MonoBehaviour
{
    public GameObject Parent;
    public RawImage profilepic;
    public Text txtname;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
