/*
 * Empties the serialized input field whenever OnRemoveClick is called.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CleanPhoneNumber : MonoBehaviour
{
    [SerializeField]
    private InputField input;
    public void OnRemoveClick()
    {
        input.text = "";
    }
}
