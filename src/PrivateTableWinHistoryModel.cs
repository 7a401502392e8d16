/*
 * Describes the private-table win history reply: a status, a message and a list of games with the
 * player count, fee, rank, winnings and creation time. Unlike the player-wise history reply it
 * carries no paging fields, and WinAmount is an int rather than a float. FromJson applies the
 * nested settings, which skip metadata properties and keep date-like strings as text.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine;

public class PrivateTableWinHistoryModel : MonoBehaviour {
    public class PrivateTableWinHistoryResponse
    {
        [JsonProperty("status")]
        public long Status { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("data")]
        public List<Data> Data { get; set; }

        public static PrivateTableWinHistoryResponse FromJson(string json) => JsonConvert.DeserializeObject<PrivateTableWinHistoryResponse>(json, Converter.Settings);
    }

    public class Data
    {
        [JsonProperty("no_of_players")]
        public int NoOfPlayers { get; set; }

        [JsonProperty("room_fee")]
        public int RoomFee { get; set; }

        [JsonProperty("rank")]
        public int Rank { get; set; }

        [JsonProperty("win_amount")]
        public int WinAmount { get; set; }

        /// <summary>
        /// Left as text, because DateParseHandling.None keeps it from being read as a date and no
        /// member here is DateTime.
        /// </summary>
        [JsonProperty("created_at")]
        public string CreatedAt { get; set; }
    }

    internal static class Converter
    {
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
