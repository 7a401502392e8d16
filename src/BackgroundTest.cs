/*
 * Logs each application focus change with its flag: "Exit" when focus is gained, "Back" when it is
 * lost.
 */
using UnityEngine;

public class BackgroundTest : MonoBehaviour
{
   
    void Start()
    {
        
    }

    void Update()
    {
        
    }

    private void OnApplicationFocus(bool focus)
    {
        if(focus==true)
        {
            Debug.Log("Exit " + focus);
        }
        else
        {
            Debug.Log("Back " + focus);
        }
    }
}
