/*
 * Validates a phone number field and reports every outcome through a toast instead of a label,
 * with an empty message on success.
 */
using UnityEngine;
using UnityEngine.UI;

public class PhoneController : MonoBehaviour
{
    [SerializeField]
    private InputField WithdrawPaytmInputField;

    public bool Validate()
    {
        // Only the length is checked: exactly 10 characters passes, and any other non-empty text
        // fails.
        if (string.IsNullOrEmpty(WithdrawPaytmInputField.text))
        {
            Toast.Show("Phone Number Can't Be Empty");
            return false;
        }
        else if (WithdrawPaytmInputField.text.Length == 10)
        {
            Toast.Show("");
            return true;
        }
        else
        {
            Toast.Show("Must be 10 digits");
            return false;
        }

    }
}
