/*
 * When Reposition is set, scales the object's local x position by the ratio of the current screen
 * aspect to Reference_Aspect. The result is applied 0.05 s after Start, and y and z are unchanged.
 */
using UnityEngine;

public class RepositionX : MonoBehaviour
{
	// Reference aspect ratio that we have used for building this game
	public float Reference_Aspect = 1.33333f;

	float screen_width;
	float screen_height;
	
	Vector3 pos;
	
	private Transform _transform;

    public bool Reposition = false;

	void DelayRepos()
	{
		_transform.localPosition = pos;
	}
	// Use this for initialization
	void Start ()
	{
		_transform = transform;
		screen_width = Screen.width;
		screen_height = Screen.height;

		
		pos = _transform.localPosition;

        if (Reposition)
        {

            float rt_aspect = screen_width / screen_height;


            // Example: a reference of 1.33333 on a 1920x1080 screen (aspect 1.7778) turns x = 3
            // into 3 / 1.33333 * 1.7778 = 4.
            pos.x = rt_aspect * (pos.x / Reference_Aspect); ;

            Invoke("DelayRepos", 0.05f);
        }
    }
    
}
