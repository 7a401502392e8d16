/*
 * Holds the types that Newtonsoft.Json fills from a leaderboard response: a status, a message and
 * a list of player entries. FromJson deserializes with the shared Converter settings.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine;

public class LeaderboardModelScript : MonoBehaviour
{
    /// <summary>
    /// JsonProperty attributes map the server's field names, so renaming a C# property does not
    /// change the JSON it reads.
    /// </summary>
    public class LeaderboardResponse
    {
        [JsonProperty("status")]
        public long Status { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("data")]
        public List<Data> Data { get; set; }


        public static LeaderboardResponse FromJson(string json) => JsonConvert.DeserializeObject<LeaderboardResponse>(json, Converter.Settings);


    }

    

    public class Data
    {
        [JsonProperty("_id")]
        public string Id { get; set; }

        [JsonProperty("win_wallet")]
        public float WinWallet { get; set; }

        [JsonProperty("avatar")]
        public string Avatar { get; set; }

        [JsonProperty("profilepic")]
        public string Profilepic { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("total_match")]
        public int TotalMatch { get; set; }

        [JsonProperty("totalWin")]
        public float TotalWin { get; set; }

        [JsonProperty("totalWinningAmount")]
        public float TotalWinningAmount { get; set; }

        [JsonProperty("numeric_id")]
        public int NumericId { get; set; }

        [JsonProperty("rank")]
        public int Rank { get; set; }
    }
     

   

    internal static class Converter
    {
        /// <summary>
        /// Metadata properties such as $type are ignored, and date-like strings stay strings
        /// because DateParseHandling is None; the ISO converter assumes UTC only for properties
        /// typed as DateTime.
        /// </summary>
        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
            DateParseHandling = DateParseHandling.None,
            Converters =
            {
                new IsoDateTimeConverter { DateTimeStyles = System.Globalization.DateTimeStyles.AssumeUniversal }
            },
        };
    }
}
