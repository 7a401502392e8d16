using UnityEngine;

/// <summary>
/// Behaviour with no logic yet; both callbacks are empty.
/// </summary>
public class OfflineMultiPlayer : MonoBehaviour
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
