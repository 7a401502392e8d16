/*
 * Validates a password field and writes the outcome to an error label; each finished edit is also
 * logged to the console.
 */
using UnityEngine;
using UnityEngine.UI;

public class PasswordController : MonoBehaviour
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
        // Empty input gets its own message. Otherwise 6 or more characters pass and clear the
        // label, so 5 fails and 40 passes.
        if (string.IsNullOrEmpty(input.text))
        {
            error.text = "Password Cant Be Empty";
            return false;
        }
        else if (input.text.Length >= 6)
        {
            error.text = "";
            return true;
        }
        else
        {
            error.text = "Password Minimu Length is 6";
            return false;
        }
    }
}
