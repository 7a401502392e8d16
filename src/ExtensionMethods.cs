/*
 * Extension helpers for list swapping and shuffling, circular texture cropping, string splitting,
 * short (K, L, Cr) and Indian comma amount formats, and millisecond epoch conversion. Each method
 * keeps no state, and the overloads repeat the same steps.
 */
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;

public static class ExtensionMethods
{
    /// <summary>
    /// Swaps in place; an index out of range throws from the list indexer.
    /// </summary>
    public static void Swap<T>(this List<T> list, int index1, int index2)
    {
        T temp = list[index1];
        list[index1] = list[index2];
        list[index2] = temp;
    }
    /// <summary>
    /// Keeps pixels inside a circle centred on the texture with radius half the shorter side,
    /// clears the rest, and returns a new texture; e.g. 100x60 keeps radius 30 around (50, 30). The
    /// source must be readable.
    /// </summary>
    public static Texture2D RoundCrop(this Texture2D sourceTexture)
    {
        int width = sourceTexture.width;
        int height = sourceTexture.height;
        float radius = width < height ? width / 2f : height / 2f;
        var oval = new Vector2(width / 2f, height / 2f);

        var sourcePixels = sourceTexture.GetPixels(0, 0, width, height);

        Color[] pixels = new Color[width * height];

        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                int index = y * width + x;

                if (Vector2.Distance(new Vector2(x, y), oval) < radius)
                {
                    pixels[index] = sourcePixels[index];
                }
                else
                {
                    pixels[index] = Color.clear;
                }
            }
        }

        Texture2D output = new Texture2D(width, height);
        output.SetPixels(pixels);
        output.Apply();

        return output;
    }

    /// <summary>
    /// Returns the piece after the first match of pattern, up to the next match; with no match
    /// Split gives one piece and [1] throws.
    /// </summary>
    public static string JsonToString(this string target, string pattern)
    {
        return System.Text.RegularExpressions.Regex.Split(target, pattern)[1];
    }

    /// <summary>
    /// Fisher–Yates shuffle in place: the int Random.Range excludes count, so r runs from i to the
    /// last index; lists under two items stay unchanged.
    /// </summary>
    public static void Shuffle<T>(this IList<T> ts)
    {
        var count = ts.Count;
        var last = count - 1;
        for (var i = 0; i < last; ++i)
        {
            var r = UnityEngine.Random.Range(i, count);
            var tmp = ts[i];
            ts[i] = ts[r];
            ts[r] = tmp;
        }
    }

    /// <summary>
    /// 12,345,678 gives 1.23Cr, 250,000 gives 2.5L, 1,500 gives 1.5K; below 1,000, negatives
    /// included, N0 prints e.g. -5000 as -5,000. Decimal text follows the current culture.
    /// </summary>
    public static string ConvertToCurrency(this int amount)
    {
        double convertedAmount = 0;

        if (amount >= 10000000)
        {
            convertedAmount = (System.Math.Round((amount / 10000000.0f), 2));
            return convertedAmount.ToString() + "Cr";
        }
        if (amount >= 100000)
        {
            convertedAmount = (System.Math.Round((amount / 100000.0f), 2));
            return convertedAmount.ToString() + "L";
        }
        else if (amount >= 1000)
        {
            convertedAmount = (System.Math.Round((amount / 1000.0f), 1));
            return convertedAmount.ToString() + "K";
        }
        else
        {
            return amount.ToString("N0");
        }
    }

    /// <summary>
    /// Same thresholds as the int overload; below 1,000 the value is truncated toward zero, so
    /// 999.9 gives 999.
    /// </summary>
    public static string ConvertToCurrency(this float amount)
    {
        double convertedAmount = 0;

        if (amount >= 10000000)
        {
            convertedAmount = (System.Math.Round((amount / 10000000.0f), 2));
            return convertedAmount.ToString() + "Cr";
        }
        if (amount >= 100000)
        {
            convertedAmount = (System.Math.Round((amount / 100000.0f), 2));
            return convertedAmount.ToString() + "L";
        }
        else if (amount >= 1000)
        {
            convertedAmount = (System.Math.Round((amount / 1000.0f), 1));
            return convertedAmount.ToString() + "K";
        }
        else
        {
            return ((int)amount).ToString("N0");
        }
    }

    /// <summary>
    /// Inserts Indian-style commas: the last three digits form one group and the digits before them
    /// go in pairs, e.g. 1234567 becomes 12,34,567 and 123456 becomes 1,23,456; four digits or
    /// fewer are returned unchanged. The minus sign is removed first and restored at the end.
    /// </summary>
    public static string ConvertToIndian(this int amount)
    {
        string money = amount.ToString();
        if (amount < 0)
        {
            money = money.Substring(1);
        }
        int len = money.Length;
        string convertedAmount = "";
        if (money.Length > 4)
        {
            int i = 0;
            for (i = 0; i < len - 3; i++)
            {
                // Length parity picks the pair boundaries: with 7 digits a comma goes before index
                // 2, with 8 digits before indexes 1 and 3.
                if (len % 2 == 1)
                {
                    if (i % 2 == 0 && i != 0)
                    {
                        convertedAmount = convertedAmount + ",";
                    }
                }
                else
                {
                    if (i % 2 != 0 && i != 0)
                    {
                        convertedAmount = convertedAmount + ",";
                    }
                }
                convertedAmount = convertedAmount + money[i];
            }

            // The loop leaves i at len - 3, so these three characters are the final group.
            convertedAmount = convertedAmount + "," + money[i] + money[i + 1] + money[i + 2];

            if (amount < 0)
            {
                return "-" + convertedAmount;
            }
            else
            {
                return convertedAmount;
            }
        }
        else
        {
            if (amount < 0)
            {
                return "-" + money;
            }
            else
            {
                return money;
            }
        }
    }

    /// <summary>
    /// Truncates toward zero to an int, then formats like the int overload.
    /// </summary>
    public static string ConvertToIndian(this float amount)
    {
        int wholeAmount = (int)amount;
        string money = wholeAmount.ToString();
        if (wholeAmount < 0)
        {
            money = money.Substring(1);
        }
        int len = money.Length;
        string convertedAmount = "";
        if (money.Length > 4)
        {
            int i = 0;
            for (i = 0; i < len - 3; i++)
            {
                if (len % 2 == 1)
                {
                    if (i % 2 == 0 && i != 0)
                    {
                        convertedAmount = convertedAmount + ",";
                    }
                }
                else
                {
                    if (i % 2 != 0 && i != 0)
                    {
                        convertedAmount = convertedAmount + ",";
                    }
                }
                convertedAmount = convertedAmount + money[i];
            }

            convertedAmount = convertedAmount + "," + money[i] + money[i + 1] + money[i + 2];

            if (wholeAmount < 0)
            {
                return "-" + convertedAmount;
            }
            else
            {
                return convertedAmount;
            }
        }
        else
        {
            if (wholeAmount < 0)
            {
                return "-" + money;
            }
            else
            {
                return money;
            }
        }
    }

    /// <summary>
    /// Treats the value as milliseconds since the Unix epoch in UTC, then converts to local time;
    /// e.g. 1000 is one second after the epoch.
    /// </summary>
    public static System.DateTime FromUnixTime(this long unixTime)
    {
        System.DateTime epoch = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
        return epoch.AddMilliseconds(unixTime).ToLocalTime();
    }

    /// <summary>
    /// Same conversion after Int64.Parse, which throws on text that is not a whole number.
    /// </summary>
    public static System.DateTime FromUnixTime(this string unixTime)
    {
        System.DateTime epoch = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
        return epoch.AddMilliseconds(System.Int64.Parse(unixTime)).ToLocalTime();
    }

    /// <summary>
    /// Returns the text between the first two double quotes, e.g. {"name"} gives name; with no
    /// quote it throws.
    /// </summary>
    public static string JsonToString(this string target)
    {
        return System.Text.RegularExpressions.Regex.Split(target, "\"")[1];
    }
}
