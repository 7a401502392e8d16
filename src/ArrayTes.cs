/*
 * Logs the data string and parses it with MiniJSON into a list of objects, then logs the item
 * count. It casts the first item to a string-keyed dictionary and logs its Code entry.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using JsonObject = System.Collections.Generic.Dictionary<string, object>;
using JsonArray = System.Collections.Generic.List<object>;

public class ArrayTes : MonoBehaviour {
    public List<int> Wins;
    public string data;
    public RTOBJ root;
	void Start ()
    {
        Debug.Log(  data);
        var items = (JsonArray)MiniJSON.Json.Deserialize(data);
        Debug.Log(items.Count);
        var firstItem = (JsonObject)items[0];
        Debug.Log("Code     " + firstItem["Code"]?.ToString());
	}
}

/// <summary>
/// Flat record of string properties describing one item.
/// </summary>
[Serializable]
public class RTOBJ
{

    public string Code { get; set;}
    public string Name { get; set; }
    public string size { get; set; }
    public string Company { get; set; }
    public string Description1 { get; set; }
    public string Description2 { get; set; }
    public string Price { get; set; }
    public string Type { get; set; }
}
