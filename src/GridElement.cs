using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Board cell; Players lists the pieces currently standing on this cell.
/// </summary>
[Serializable]
public class GridElement : MonoBehaviour
{
    public bool CheckPoint;
    public List<Player> Players;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
