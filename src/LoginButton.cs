/*
 * Validates the login form in order: the phone number first, then the password, but only if the
 * phone number passed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoginButton : MonoBehaviour
{
    public PasswordController passwordController;
    public PhoneController phoneontroller;

    public void StartGame()
    {
        if (phoneontroller.Validate())
        {
            passwordController.Validate();
        }
        else
        {
            print("Validation Failed!!!");
        }
    }
}
