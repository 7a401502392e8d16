using System;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Row for one game record, holding the UI text fields shown for a single match entry.
/// </summary>
[Serializable]
public class GRecords : MonoBehaviour
{
    public GameObject Parent;
    public Text txtgamecode;
    public Text txtmatchamount;
    public Text txtwinlossamount;
    public Text txtdatetime;


    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
