/*
 * Validates a one-time code field and writes the outcome to an error label; each finished edit is
 * also logged to the console.
 */
using UnityEngine;
using UnityEngine.UI;

public class OtpController : MonoBehaviour
{
    [SerializeField]
    private InputField input;
    [SerializeField]
    private Text error;

    private void Awake()
    {
        input.onEndEdit.AddListener(GetInput);
    }

    private void GetInput(string guess = "")
    {
        Debug.Log("You Entered : " + guess);
    }

    public bool Validate()
    {
        // Empty input gets its own message. Otherwise only the length matters: exactly 4
        // characters passes, so 3 or 5 fail.
        if (string.IsNullOrEmpty(input.text))
        {
            error.text = "OTP Cant Be Empty";
            return false;
        }
        else if (input.text.Length == 4)
        {
            error.text = "";
            return true;
        }
        else
        {
            error.text = "Must be 4 digits";
            return false;
        }
    }
}
