/*
 * Stores ints, floats and strings in PlayerPrefs as masked text: each value is XORed with a mask
 * built from Key and the entry's own key name, prefixed with a ten-letter check string, and
 * Base64-encoded. The Get methods reverse these steps and accept a value only when the check
 * string recomputed from the unmasked text matches the stored one. Init runs lazily from
 * CustomMD5, Encrypt and Decrypt, so Key is replaced by the device identifier before any masking,
 * and values written on one device fail the check on another.
 */
using System;
using System.Text;
using UnityEngine;

namespace OBTATIA
{
    public class PlayerPrefsX
    {
        /// <summary>
        /// Mixing string for CustomMD5; its characters are cycled through, wrapping to the start,
        /// as the data is folded in.
        /// </summary>
        static string MD5_KEY = "HASH_KEY_PLACEHOLDER";

        /// <summary>
        /// Encrypt prepends exactly this many check characters and Decrypt strips the same count,
        /// so both depend on this one value.
        /// </summary>
        static int lengthOfFinalMD5 = 10;
        /// <summary>
        /// Overwritten with SystemInfo.deviceUniqueIdentifier on the first Init, so every mask
        /// after that is tied to the device.
        /// </summary>
        private static string Key = "DEFAULT_KEY_PLACEHOLDER";

        public static string CustomMD5(string data)
        {
            Init();
            char[] finalMD5 = new char[lengthOfFinalMD5];
            for (int i = 0; i < lengthOfFinalMD5; i++)
            {
                finalMD5[i] = (char) 0;
            }

            int index = 0;
            // Each output character re-reads all of data, and index keeps running across
            // characters, so each position meets different MD5_KEY characters even for the same
            // input.
            for (int li = 0; li < lengthOfFinalMD5; li++)
            {
                for (int i = 0; i < data.Length; i++)
                {
                    finalMD5[li] = (char) ((finalMD5[li] + data[i] + MD5_KEY[index] + li) * 0.25f);
                    index++;
                    if (index == MD5_KEY.Length)
                    {
                        index = 0;
                    }
                }

                for (int j = 0; j < data.Length; j++)
                {
                    finalMD5[li] = (char) (finalMD5[li] ^ data[j] ^ MD5_KEY[index]);
                    index++;
                    if (index == MD5_KEY.Length)
                        index = 0;
                }

                // Adding 128 and then taking the remainder by 26 plus 65 folds every value into
                // 'A' to 'Z'; for example 72 becomes 200, 200 % 26 = 18, and 18 + 65 = 83, which
                // is 'S'.
                finalMD5[li] = (char) ((int) finalMD5[li] + 128);
                finalMD5[li] = (char) ((int) finalMD5[li] % 26 + 65);
            }

            return (new string(finalMD5));
        }


        public static string DecodeFrom64(string encodedData)
        {
            byte[] encodedDataAsBytes = System.Convert.FromBase64String(encodedData);
            string returnValue = System.Text.Encoding.UTF8.GetString(encodedDataAsBytes);
            return returnValue;
        }

        /// <summary>
        /// Decryption from string data, if decryption has been succefull return true, if not then the function returns false.
        /// </summary>
        public static bool Decrypt(string _e, out string data, string additionalKey)
        {
            try
            {
                Init();
                string A = DecodeFrom64(_e);
                // Text shorter than ten characters, or input that is not valid Base64, throws here
                // or above and ends in the catch, which returns false with an empty string.
                string md5_final = A.Substring(0, lengthOfFinalMD5);
                char[] eChar = new char[A.Length - lengthOfFinalMD5];


                for (int i = lengthOfFinalMD5; i < A.Length; i++)
                {
                    eChar[i - lengthOfFinalMD5] = A[i];
                }

                char[] dec = new char[eChar.Length];

                // XOR undoes itself, so applying the same mask that Encrypt used, from the same
                // start index, restores the original characters.
                char[] d = DiffuseStrings(Key, additionalKey);

                int index = 0;
                for (int i = 0; i < eChar.Length; i++)
                {
                    if (index == d.Length)
                        index = 0;
                    dec[i] = (char) ((char) (eChar[i] ^ (char) d[index]));
                    index++;
                }

                string returnData = new string(dec);
                // The check covers the text plus additionalKey, and the Get methods pass the
                // PlayerPrefs key name, so a value copied under a different key name fails here.
                string md5str = CustomMD5(returnData + additionalKey);
                if (md5str != md5_final)
                {
                    // A failed check returns "<<0>>" while an exception returns ""; the Get
                    // methods in this class use data only when the result is true.
                    data = ("<<0>>");
                    return (false);
                }
                else
                {
                    data = returnData;
                    return (true);
                }
            }
            catch
            {
                data = "";
                return false;
            }
        }

        //Key and additionalKey are diffused with ^ operator (XOR operator) because if (a ^ b = c) then (c ^ a = b) so I can decrypt it as well.
        static char[] DiffuseStrings(string d1, string d2)
        {
            char[] s1 = d1.ToCharArray();
            char[] s2 = d2.ToCharArray();
            char[] s3 = new char[s1.Length];
            // Every character of d2 is XORed into each position, so each output is d1[i] XORed
            // with one combined value; for d2 "ab" that value is 0x61 ^ 0x62 = 0x03, and the
            // result is as long as d1.
            for (int i = 0; i < s1.Length; i++)
            {
                s3[i] = s1[i];
                for (int j = 0; j < s2.Length; j++)
                {
                    s3[i] = (char) (s3[i] ^ s2[j]);
                }
            }

            return (s3);
        }

        public static string EncodeTo64(string toEncode)
        {
            byte[] toEncodeAsBytes = System.Text.Encoding.UTF8.GetBytes(toEncode);
            string returnValue = System.Convert.ToBase64String(toEncodeAsBytes);
            return returnValue;
        }

        public static string Encrypt(string data, string additionalKey)
        {
            Init();
            int index = 0;

            char[] e = data.ToCharArray();
            char[] d = DiffuseStrings(Key, additionalKey);

            for (int i = 0; i < data.Length; i++)
            {
                if (index == d.Length)
                    index = 0;
                e[i] = (char) ((char) (data[i] ^ (char) d[index]));
                index++;
            }

            // The check string is computed from the unmasked data, so the stored layout is ten
            // check letters followed by the masked characters, all Base64-encoded from UTF-8.
            return (EncodeTo64(CustomMD5(data + additionalKey) + (new string(e))));
        }

        public static bool GetFloat(string key, out float data)
        {
            // A missing key counts as success with 0, while a value that fails decryption returns
            // false with -1, so callers can tell an absent entry from an unreadable one.
            if (!PlayerPrefs.HasKey(key))
            {
                data = 0;
                return true;
            }

            if (Decrypt(PlayerPrefs.GetString(key), out string _data, key))
            {
                data = float.Parse(_data);
                return true;
            }
            else
            {
                data = -1;
                return false;
            }
        }

        public static bool GetInt(string key, out int data)
        {
            if (!PlayerPrefs.HasKey(key))
            {
                data = 0;
                return true;
            }

            if (Decrypt(PlayerPrefs.GetString(key), out string _data, key))
            {
                data = int.Parse(_data);
                return true;
            }
            else
            {
                data = -1;
                return false;
            }
        }

        public static bool GetString(string key, out string data)
        {
            if (!PlayerPrefs.HasKey(key))
            {
                data = "";
                return true;
            }

            if (Decrypt(PlayerPrefs.GetString(key), out string _data, key))
            {
                data = _data;
                return true;
            }
            else
            {
                data = "";
                return false;
            }
        }

        static bool initiated = false;

        public static void Init()
        {
            if (!initiated)
            {
                initiated = true;
                SetKey(SystemInfo.deviceUniqueIdentifier);
            }
        }

        public static void Save()
        {
            PlayerPrefs.Save();
        }

        public static void SetFloat(string key, float data)
        {
            PlayerPrefs.SetString(key, Encrypt(data.ToString(), key));
        }

        public static void SetInt(string key, int data)
        {
            PlayerPrefs.SetString(key, Encrypt(data.ToString(), key));
        }

        static void SetKey(string _key)
        {
            Key = _key;
        }

        public static void SetString(string key, string data)
        {
            // Null or empty data is saved as an encrypted empty string, so a later GetString finds
            // the key and returns "" with true.
            if (! string.IsNullOrEmpty(data))
            {
                PlayerPrefs.SetString(key, Encrypt(data, key));
            }
            else
            {
                PlayerPrefs.SetString(key, Encrypt("", key));
            }
        }
    }
}
