using System;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Panel for a losing player, with name, amount and profile picture.
/// </summary>
[Serializable]
public class LosserUI : MonoBehaviour
{
    public GameObject Parent;
    public Text txtName;
    public Text txtWinamount;
    public RawImage ProfilePic;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
