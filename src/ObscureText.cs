/*
 * Toggles an input field between masked and plain display and swaps an eye icon to match. The
 * field starts masked, so the first click reveals the text and shows Eyes[1].
 */
using UnityEngine;
using UnityEngine.UI;

public class ObscureText : MonoBehaviour
{
    [SerializeField]
    private InputField input;
    bool isPasswordHidden = true;
    public GameObject Eye;
    public Sprite[] Eyes;

    public void OnToggleClick()
    {
        isPasswordHidden = !isPasswordHidden;

        if (isPasswordHidden == true)
        {
            input.contentType = InputField.ContentType.Password;
            Eye.GetComponent<Image>().sprite = Eyes[0];
        }
        else
        {
            input.contentType = InputField.ContentType.Standard;
            Eye.GetComponent<Image>().sprite = Eyes[1];
        }

        // Redraws the text already typed so that the new content type shows at once.
        input.ForceLabelUpdate();
    }
}
