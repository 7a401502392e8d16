/*
 * Keeps the signed-in player's session data in static fields shared across the app, so any script
 * reads them without an instance. Device toggles and payout details go through properties backed
 * by PlayerPrefs, so they persist across launches, while the static fields last only for the
 * running process. Balance sums the two wallets on each read. UpdateProfilePicture pushes one
 * sprite to two singleton screens. Reset clears both the in-memory fields and the stored
 * preferences.
 */
using UnityEngine;

public class CurrentUser : MonoBehaviour
{
    public const int VERSION = 1;
    public static string Name;
    public static string DisplayName;
    public static string LastName;
    public static string UserName;
    public static string Email;
    public static string ProfilePic;
    public static int Avatar;
    public static bool OtpVerified;
    public static int NumericId;
    public static bool EmailVerified;
    public static float MainWallet;
    public static float WinWallet;
    public static string Token;
    public static string ReferralCode;
    public static string ReferredBy;
    public static string MobileNo;
    public static int TotalMatch;
    public static int TotalWin;
    public static int OTP;

    public static int State;

    public static bool isGoogleSignIn = false;
    public static string FacebookId;

    public static string KycStatus;
    public static string KycReason;

    /// <summary>
    /// Starts as a fixed string and Reset never touches it, so it survives a Reset within the same
    /// process.
    /// </summary>
    public static string OneSignalID = "ABCDEf";


    /// <summary>
    /// Computed, not stored: MainWallet plus WinWallet on every read, e.g. 50.5 and 20 give 70.5;
    /// float addition can show small rounding error with decimal fractions.
    /// </summary>
    public static float Balance
    {
        get
        {
            return MainWallet + WinWallet;
        }
    }

    /// <summary>
    /// Returns the same fixed string every time, whatever MobileNo holds; there is no setter.
    /// </summary>
    public static string CountryCode
    {
        get
        {
            return "91";
        }
    }

    /// <summary>
    /// Stored in PlayerPrefs as 1 or 0 under the key "Sound", and a missing key reads as 1, so the
    /// toggle starts on for a fresh install; Music, Vibration and GameChat below follow the same
    /// pattern with their own keys.
    /// </summary>
    public static bool Sound
    {
        get
        {
            return PlayerPrefs.GetInt("Sound", 1) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("Sound", value ? 1 : 0);
        }
    }

    public static bool Music
    {
        get
        {
            return PlayerPrefs.GetInt("Music", 1) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("Music", value ? 1 : 0);
        }
    }

    public static bool Vibration
    {
        get
        {
            return PlayerPrefs.GetInt("Vibration", 1) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("Vibration", value ? 1 : 0);
        }
    }


    public static bool GameChat
    {
        get
        {
            return PlayerPrefs.GetInt("GameChat", 1) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("GameChat", value ? 1 : 0);
        }
    }

    /// <summary>
    /// Payout strings are kept in PlayerPrefs under their own property name, and an unset key reads
    /// as an empty string rather than null; the string properties below use the same pattern.
    /// </summary>
    public static string UPI
    {
        get
        {
            return PlayerPrefs.GetString("UPI", "");
        }
        set
        {
            PlayerPrefs.SetString("UPI", value);
        }
    }

    public static string PaytmNumber
    {
        get
        {
            return PlayerPrefs.GetString("PaytmNumber", "");
        }
        set
        {
            PlayerPrefs.SetString("PaytmNumber", value);
        }
    }

    public static string AccountHolderName
    {
        get
        {
            return PlayerPrefs.GetString("AccountHolderName", "");
        }
        set
        {
            PlayerPrefs.SetString("AccountHolderName", value);
        }
    }

    public static string AccountNumber
    {
        get
        {
            return PlayerPrefs.GetString("AccountNumber", "");
        }
        set
        {
            PlayerPrefs.SetString("AccountNumber", value);
        }
    }

    public static string IfscCode
    {
        get
        {
            return PlayerPrefs.GetString("IfscCode", "");
        }
        set
        {
            PlayerPrefs.SetString("IfscCode", value);
        }
    }

    /// <summary>
    /// Reset does not write this key, so a stored notice stays after a Reset.
    /// </summary>
    public static string Notice
    {
        get
        {
            return PlayerPrefs.GetString("Notice", "");
        }
        set
        {
            PlayerPrefs.SetString("Notice", value);
        }
    }

    /// <summary>
    /// Fixed address with no setter.
    /// </summary>
    public static string Website
    {
        get 
        {
            return "https://www.google.com/";
        }
    }

    /// <summary>
    /// Both ProfileScript.Instance and HomeScript.instance must be set before this call, because
    /// the sprite is assigned to each in turn with no check.
    /// </summary>
    public static void UpdateProfilePicture(Sprite sprite)
    {
        ProfileScript.Instance.userProfile.sprite = sprite;
        HomeScript.instance.userProfile.sprite = sprite;
    }

    /// <summary>
    /// Returns every session field to its default and overwrites the PlayerPrefs-backed settings.
    /// PlayerPrefs.Save is not called here, so writing to disk follows Unity's usual flush timing.
    /// </summary>
    public static void Reset()
    {
        Name = null;
        DisplayName = null;
        LastName = null;
        UserName = null;
        Email = null;
        ProfilePic = null;
        Avatar = 0;
        OtpVerified = false;
        NumericId = 0;
        EmailVerified = false;
        MainWallet = 0;
        WinWallet = 0;
        Token = null;
        ReferralCode = null;
        ReferredBy = null;
        MobileNo = null;
        TotalMatch = 0;
        TotalWin = 0;
        OTP = 0;
        State = 0;

        isGoogleSignIn = false;

        FacebookId = null;

        KycStatus = null;
        KycReason = null;

        // Assigning through the properties writes to PlayerPrefs, so these lines change the stored
        // settings and not just memory: toggles go back to on and the payout keys are overwritten.
        Sound = true;
        Music = true;
        Vibration = true;
        GameChat = true;
        UPI = null;
        PaytmNumber = null;
        AccountHolderName = null;
        AccountNumber = null;
        IfscCode = null;
    }
}
