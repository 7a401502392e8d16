using System;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Leaderboard row with rank, name, games played, amount and a view button.
/// </summary>
[Serializable]
public class LRecords : MonoBehaviour
{
    public GameObject Parent;
    public Text rank;
    public Text name;
    public Text played;
    public Text amount;
    public Button btnview;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
