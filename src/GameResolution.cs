using UnityEngine;

public class GameResolution : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        float height = Screen.height / 100f;
        Camera.main.orthographicSize = height / 2;
        Debug.Log(height / 2);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
