/*
 * Validates the registration form in order: phone number, then password, then one-time code, each
 * step only if the previous one passed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RegisterButton : MonoBehaviour
{
    public PasswordController passwordController;
    public PhoneController phoneontroller;
    public OtpController otpController;

    public void StartGame()
    {
        if (phoneontroller.Validate())
        {
            if (passwordController.Validate())
            {
                otpController.Validate();
            }
        }
        else
        {
            print("Validation Failed!!!");
        }
    }
}
