/*
 * Holds the game's fixed connection settings and a set of player and settings values that are read
 * from and written to PlayerPrefsX on every access. Each property pairs a static field with a key
 * string. The getter fills the field from PlayerPrefsX through an out argument and returns it. The
 * setter assigns the field, writes the same key and then calls PlayerPrefsX.Save. Flags are stored
 * as the ints 0 or 1, money amounts as float text, and the rest as plain ints or strings. Two
 * popup flags live only in memory, and MyLog forwards text to Unity's console.
 */
using OBTATIA;
using UnityEngine;

public static class GameDefaults
{
    /// <summary>
    /// Because VERSION is a const, its value is copied into calling code when that code is
    /// compiled, so changing it only takes effect in callers that are rebuilt.
    /// </summary>
    public const int VERSION = 1;

    /// <summary>
    /// The socket address already carries the Socket.IO query EIO=4 and transport=websocket, so it
    /// is a complete endpoint rather than a base address. APIURL ends with a slash while MediaURL
    /// does not, so code joining paths onto them must allow for the difference.
    /// </summary>
    public const string SOCKETURL = "ws://203.0.113.10:3013/socket.io/?EIO=4&transport=websocket";
    public const string APIURL = "http://203.0.113.10:3012/";

    public const string MediaURL = "http://203.0.113.10:3001";

    public const string SESSION_DATA = "YOUR_SESSION_DATA";
    /// <summary>
    /// These two flags are never written through PlayerPrefsX, so unlike the properties below they
    /// start false each time the class is loaded.
    /// </summary>
    public static bool PromotionalPopupDisplayed = false;
    public static bool EmailVerificationPopupDisplayed = false;
    /// <summary>
    /// The backing field is overwritten on every get and set, so it only mirrors the last value
    /// read or written; no getter returns it without reading PlayerPrefsX first.
    /// </summary>
    static bool email_verified = false;
    public static bool EMAIL_VERIFIED
    {
        get
        {
            int stored;
            PlayerPrefsX.GetInt("email_verified", out stored);

            // Any nonzero stored int counts as verified. A stored 0 reads as false, while 1 or a
            // stray 5 both read as true.
            if (stored == 0)
            {
                email_verified = false;
            }
            else
            {
                email_verified = true;
            }
            return email_verified;
        }
        set
        {
            // The setter stores only 1 or 0, so values written here always round-trip through the
            // getter's zero check unchanged.
            if (value == true) {
                PlayerPrefsX.SetInt("email_verified", 1);
                email_verified = true;
            } else
            {
                PlayerPrefsX.SetInt("email_verified", 0);
                email_verified = false;
            }
            
            PlayerPrefsX.Save();
        }
    }


    static bool mobile_verified = false;
    public static bool MOBILE_VERIFIED
    {
        get
        {
            // The initial 0 has no effect, because an out argument must be assigned by the called
            // method before it returns.
            int stored = 0;
            PlayerPrefsX.GetInt("mobile_verified", out stored);

            if (stored == 0)
            {
                mobile_verified = false;
            }
            else
            {
                mobile_verified = true;
            }

            return mobile_verified;
        }
        set
        {
            if (value == true) {
                PlayerPrefsX.SetInt("mobile_verified", 1);
                mobile_verified = true;
            } else
            {
                PlayerPrefsX.SetInt("mobile_verified", 0);
                mobile_verified = false;
            }
            PlayerPrefsX.Save();
        }
    }

    static int playerid = 0;
    public static int PLAYERID
    {
        get
        {
            // Reading straight into the static field through out means the field is replaced by
            // whatever PlayerPrefsX hands back under the key "playerid".
            PlayerPrefsX.GetInt("playerid", out playerid);
            return playerid;
        }
        set
        {
            // Every assignment calls Save, so setting several properties in a row calls Save once
            // per property.
            playerid = value;
            PlayerPrefsX.SetInt("playerid", value);
            PlayerPrefsX.Save();
        }
    }

    static int lastcolor = 0;
    public static int LASTCOLOR
    {
        get
        {
            PlayerPrefsX.GetInt("lastcolor", out lastcolor);
            return lastcolor;
        }
        set
        {
            lastcolor = value;
            PlayerPrefsX.SetInt("lastcolor", value);
            PlayerPrefsX.Save();
        }
    }


    static string profilepic = "";
    public static string PROFILEPIC
    {
        get
        {
            // String properties follow the same pattern as the int ones, with GetString filling
            // the field by out and the setter writing the same key back.
            PlayerPrefsX.GetString("profilepic", out profilepic);
            return profilepic;
        }
        set
        {
            profilepic = value;
            PlayerPrefsX.SetString("profilepic", value);
            PlayerPrefsX.Save();
        }
    }

    static string userid = "";
    public static string USERID
    {
        get
        {
            PlayerPrefsX.GetString("userid", out userid);
            return userid;
        }
        set
        {
            userid = value;
            PlayerPrefsX.SetString("userid", value);
            PlayerPrefsX.Save();

        }
    }



    static string pushid = "";
    public static string PUSHID
    {
        get
        {
            PlayerPrefsX.GetString("pushid", out pushid);
            return pushid;

        }
        set
        {
            pushid = value;
            PlayerPrefsX.SetString("pushid", value);
            PlayerPrefsX.Save();

        }
    }




    static string username = "";
    public static string USERNAME
    {

        get
        {
            PlayerPrefsX.GetString("username", out username);
            return username;
        }

        set
        {
            username = value;
            PlayerPrefsX.SetString("username", value);
            PlayerPrefsX.Save();


        }
    }

    static string fullname = "";
    public static string FULLNAME
    {
        get
        {
            PlayerPrefsX.GetString("fullname", out fullname);
            return fullname;
        }

        set
        {
            fullname = value;
            PlayerPrefsX.SetString("fullname", value);
            PlayerPrefsX.Save();


        }
    }

    static string email = "";
    public static string EMAIL
    {
        get
        {
            PlayerPrefsX.GetString("email", out email);
            return email;
        }

        set
        {
            email = value;
            PlayerPrefsX.SetString("email", value);
            PlayerPrefsX.Save();


        }
    }


    static string phone = "";
    public static string PHONE
    {
        get
        {    
            PlayerPrefsX.GetString("phone", out phone);
            return phone;
        }

        set
        {
            phone = value;
            PlayerPrefsX.SetString("phone", value);
            PlayerPrefsX.Save();


        }
    }


    static string refcode = "";
    public static string REFCODE
    {
        get
        {
            PlayerPrefsX.GetString("refcode", out refcode);
            return refcode;
        }

        set
        {
            refcode = value;
            PlayerPrefsX.SetString("refcode", value);
            PlayerPrefsX.Save();


        }
    }

    static string auth_key = "";
    public static string AUTH_KEY
    {
        get
        {
            PlayerPrefsX.GetString("auth_key", out auth_key);
            return auth_key;
        }

        set
        {
            auth_key = value;
            PlayerPrefsX.SetString("auth_key", value);
            PlayerPrefsX.Save();


        }
    }

    static float wallet = 0;
    /// <summary>
    /// WALLET is kept as text, not as an int or float entry, so the getter has to parse it back on
    /// every read.
    /// </summary>
    public static float WALLET
    {
        get
        {
            string stored;
            PlayerPrefsX.GetString("wallet", out stored);
            // float.Parse uses the current culture, matching the culture-dependent ToString in the
            // setter. For example, setting 12.5 writes "12.5" under an English culture, and
            // reading it back parses it to 12.5.
            wallet = float.Parse(stored);
            return wallet;
        }
        set
        {

            wallet = value;
            // value.ToString() formats with the current culture, so text written under one decimal
            // separator is read correctly only while that same culture is active.
            PlayerPrefsX.SetString("wallet", value.ToString());
            PlayerPrefsX.Save();
        }
    }


    static float _winamount = 0;
    public static float WINAMOUNT
    {
        get
        {
            string stored;
            // The key is "_winamount" with a leading underscore, not the property name, so any
            // code reading the entry directly must use this exact spelling.
            PlayerPrefsX.GetString("_winamount", out stored);
            _winamount = float.Parse(stored);
            return _winamount;
        }
        set
        {

            _winamount = value;
            PlayerPrefsX.SetString("_winamount", value.ToString());
            PlayerPrefsX.Save();
        }
    }

    static bool _vibration = false;
    public static bool VIBRATION
    {
        get
        {
            int temp = 0;
            // VIBRATION, NOTIFICATION and ANIMATION use the same 0-or-nonzero mapping as
            // EMAIL_VERIFIED, under keys prefixed with an underscore.
            PlayerPrefsX.GetInt("_vibration", out  temp);
            if (temp == 0)
            {
                _vibration = false;
            }
            else
            {
                _vibration = true;
            }
            return _vibration;
        }
        set
        {
            if (value == true)
            {
                PlayerPrefsX.SetInt("_vibration", 1);
                _vibration = true;
            }
            else
            {
                PlayerPrefsX.SetInt("_vibration", 0);
                _vibration = false;
            }

            PlayerPrefsX.Save();
        }
    }


    static bool _notification = false;
    public static bool NOTIFICATION
    {
        get
        {
            int temp = 0;
            PlayerPrefsX.GetInt("_notification", out  temp);
            if (temp == 0)
            {
                _notification = false;
            }
            else
            {
                _notification = true;
            }
            return _notification;
        }
        set
        {
            if (value == true)
            {
                PlayerPrefsX.SetInt("_notification", 1);
                _notification = true;
            }
            else
            {
                PlayerPrefsX.SetInt("_notification", 0);
                _notification = false;
            }

            PlayerPrefsX.Save();
        }
    }

    static bool _animation = false;
    public static bool ANIMATION
    {
        get
        {
            int temp = 0;
            PlayerPrefsX.GetInt("_animation", out  temp);
            if (temp == 0)
            {
                _animation = false;
            }
            else
            {
                _animation = true;
            }
            return _animation;
        }
        set
        {
            if (value == true)
            {
                PlayerPrefsX.SetInt("_animation", 1);
                _animation = true;
            }
            else
            {
                PlayerPrefsX.SetInt("_animation", 0);
                _animation = false;
            }

            PlayerPrefsX.Save();
        }
    }



    /// <summary>
    /// The match counters have no range checks or increment logic. An expression such as
    /// TOTALMATCH++ runs the getter, adds one and then runs the setter, which saves once.
    /// </summary>
    static int total_match = 0;
    public static int TOTALMATCH
    {
        get
        {
            PlayerPrefsX.GetInt("total_match", out total_match);
            return total_match;
        }
        set
        {
            total_match = value;
            PlayerPrefsX.SetInt("total_match", value);
            PlayerPrefsX.Save();
        }
    }


    /// <summary>
    /// The key is "total_win" rather than the property name TOTALWINMATCH, so renaming either the
    /// key or the property does not keep the two in step.
    /// </summary>
    static int total_win = 0;
    public static int TOTALWINMATCH
    {
        get
        {
            PlayerPrefsX.GetInt("total_win", out total_win);
            return total_win;
        }
        set
        {
            total_win = value;
            PlayerPrefsX.SetInt("total_win", value);
            PlayerPrefsX.Save();
        }
    }


    static string whatsupno = "";
    public static string WHATSUPNO
    {
        get
        {
            PlayerPrefsX.GetString("whatsupno", out whatsupno);
            return whatsupno;
        }

        set
        {
            whatsupno = value;
            PlayerPrefsX.SetString("whatsupno", value);
            PlayerPrefsX.Save();
        }
    }

    /// <summary>
    /// Unlike EMAIL_VERIFIED and MOBILE_VERIFIED, this value is stored and returned as raw text
    /// with no mapping to a bool, so callers compare the string themselves.
    /// </summary>
    static string kycVerified = "";
    public static string KYCVERIFIED
    {
        get
        {
            PlayerPrefsX.GetString("kycVerified", out kycVerified);
            return kycVerified;
        }

        set
        {
            kycVerified = value;
            PlayerPrefsX.SetString("kycVerified", value);
            PlayerPrefsX.Save();


        }
    }



    static string contactemail = "";
    public static string CONTACTEMAIL
    {
        get
        {
            PlayerPrefsX.GetString("contactemail", out contactemail);
            return contactemail;
        }

        set
        {
            contactemail = value;
            PlayerPrefsX.SetString("contactemail", value);
            PlayerPrefsX.Save();


        }
    }

    /// <summary>
    /// AVATAR is stored as a plain int with no bounds check, so any value the caller sets is
    /// written and later returned unchanged.
    /// </summary>
    static int avatar = 0;
    public static int AVATAR
    {
        get
        {
            PlayerPrefsX.GetInt("avatar", out avatar);
            return avatar;
        }

        set
        {
            avatar = value;
            PlayerPrefsX.SetInt("avatar", value);
            PlayerPrefsX.Save();
        }
    }


    /// <summary>
    /// Passes the text to Unity's Debug.Log, giving callers a single place through which string
    /// logging flows.
    /// </summary>
    public static void MyLog(string s)
    {
        Debug.Log(s);
    }
    public static void MyLog(int s)
    {

    }
}
