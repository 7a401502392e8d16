/*
 * Serializable shapes for server responses. LoginObject and SignUpObject carry a status, a
 * message, a message code and a token. UserDetails wraps a Data profile with its balances, group
 * fields and best-hand fields. WebServiceBack and ScoketCallback carry only a status and a
 * message.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Data
{
    /// <summary>
    /// A serializer that maps fields by name depends on these exact spellings, including the
    /// underscores.
    /// </summary>
    public string _id;
    public string name;
    public string email;
    public int numeric_id;
    public string gender;
    public bool is_active;
    public int chips;
    public int diamond;
    public int silver;
    public string key;
    public int emojis;
    public int dealers;
    public int decks;
    public int tips;
    public string country;
    public string language;
    public string profile_pic;
    public int profile_icon;
    public int groupicon;
    public int groupid;
    public int grouplevel;
    public string groupname;
    public List<int> best_hand;
    public string best_hand_type;
}

[Serializable]
public class LoginObject
{
    public int status;
    public string message;
    public string message_code;
    public string token;
}

[Serializable]
public class SignUpObject
{
    public int status;
    public string message;
    public string message_code;
    public string token;
}

[Serializable]
public class UserDetails
{
    public int status;
    public string message;
    public string message_code;
    public Data data;
}

[Serializable]
public class UserWalletObject
{
    /// <summary>
    /// Unlike the other responses, status here is a string, and the wallet value is kept as text
    /// too.
    /// </summary>
    public string method;
    public string status;
    public string message;
    public string wallet;
}

[Serializable]
public class WebServiceBack
{
    public int status;
    public string message;
    public string message_code;
}

[System.Serializable]
public class ScoketCallback
{
    public int status;
    public string message;

}
