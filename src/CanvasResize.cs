/*
 * Makes the CanvasScaler match width on portrait or square screens.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasResize : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        Debug.Log(Screen.height.ToString() + " " + Screen.width.ToString() + " " + (Screen.height / Screen.width).ToString());

        // Integer division: 1920 / 1080 gives 1 and takes this branch, while 1080 / 1920 gives 0
        // and leaves the scaler as set.
        if (Screen.height / Screen.width >= 1)
        {
            GetComponent<CanvasScaler>().matchWidthOrHeight = 0;

        }
    }


    // Update is called once per frame
    void Update()
    {

    }
}
