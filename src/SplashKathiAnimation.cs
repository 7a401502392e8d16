/*
 * Spins four images about the y axis one at a time in a repeating blue, green, red, yellow cycle,
 * holding the other three at zero rotation while one turns.
 */
using UnityEngine;
using UnityEngine.UI;

public class SplashKathiAnimation : MonoBehaviour
{
    [SerializeField] private Image Blue;
    [SerializeField] private Image Green;
    [SerializeField] private Image Red;
    [SerializeField] private Image Yellow;
    /// <summary>
    /// turn picks the image now spinning: 1 is blue, 2 green, 3 red and 4 yellow, after which it
    /// returns to 1.
    /// </summary>
    private int turn = 1;

    void Update()
    {
        //animation 
        Vector3 B = Blue.transform.eulerAngles;
        Vector3 G = Green.transform.eulerAngles;
        Vector3 R = Red.transform.eulerAngles;
        Vector3 Y = Yellow.transform.eulerAngles;

        // Scaling by frame time gives 150 degrees a second. At 60 frames a second that is 2.5
        // degrees a frame, so an image reaches 355 in about 142 frames, a little over 2.3 seconds.
        float val = 150f * Time.deltaTime;
        int max = 355;
        if (turn == 1)
        {
            // On the frame the angle reaches 355, nothing is written and only turn advances. The
            // next frame's branch zeroes this image and starts the next one from its already
            // zeroed angle.
            if (B.y < max)
            {
                Blue.transform.eulerAngles = new Vector3(B.x, B.y + val, B.z);
                Green.transform.eulerAngles = Vector3.zero;
                Red.transform.eulerAngles = Vector3.zero;
                Yellow.transform.eulerAngles = Vector3.zero;
            }
            else turn++;
        }
        else if (turn == 2)
        {
            if (G.y < max)
            {
                Blue.transform.eulerAngles = Vector3.zero;
                Green.transform.eulerAngles = new Vector3(G.x, G.y + val, G.z);
                Red.transform.eulerAngles = Vector3.zero;
                Yellow.transform.eulerAngles = Vector3.zero;
            }
            else turn++;
        }
        else if (turn == 3)
        {
            if (R.y < max)
            {
                Blue.transform.eulerAngles = Vector3.zero;
                Green.transform.eulerAngles = Vector3.zero;
                Red.transform.eulerAngles = new Vector3(R.x, R.y + val, R.z);
                Yellow.transform.eulerAngles = Vector3.zero;
            }
            else turn++;
        }
        else if (turn == 4)
        {
            if (Y.y < max)
            {
                Blue.transform.eulerAngles = Vector3.zero;
                Green.transform.eulerAngles = Vector3.zero;
                Red.transform.eulerAngles = Vector3.zero;
                Yellow.transform.eulerAngles = new Vector3(Y.x, Y.y + val, Y.z);
            }
            else turn = 1;
        }
    }
}
