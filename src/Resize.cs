/*
 * Stretches the object to exactly cover an orthographic main camera's view, in Awake and again
 * from the context menu.
 */
using UnityEngine;

public class Resize : MonoBehaviour
{
	void Awake ()
	{
        float height = Camera.main.orthographicSize * 2;

		// The float height is multiplied by Screen.width before the division, so integer division
		// never happens. Orthographic size 5 on 1920x1080 gives height 10 and width 17.78.
		float width = height * Screen.width / Screen.height;
		
		transform.localScale = new Vector3 (width, height, 1);
	}
    //Update Values
    [ContextMenu("Menu Resize")]
    public void  Doresize()
    {
        float height = Camera.main.orthographicSize * 2;

        float width = height * Screen.width / Screen.height;

        transform.localScale = new Vector3(width, height, 1);
    }
    void Update()
    {
    }
}
