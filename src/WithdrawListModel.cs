/*
 * Describes and parses the withdrawal history reply. FromJson turns the whole body into
 * WithdrawListResponse, whose Data list holds one entry per withdrawal, using the shared settings
 * from Converter. The outer MonoBehaviour only groups these nested types.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class WithdrawListModel : MonoBehaviour
{
    public partial class WithdrawListResponse
    {
        [JsonProperty("status")]
        public long Status { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("data")]
        public List<Data> Data { get; set; }
    }

    public partial class Data
    {
        [JsonProperty("mode")]
        public string Mode { get; set; }

        [JsonProperty("amount")]
        public long Amount { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("utr_id")]
        public string UtrId { get; set; }

        /// <summary>
        /// Kept as raw text with date parsing turned off, so the value arrives unchanged and is
        /// converted only when it is displayed.
        /// </summary>
        [JsonProperty("created_at")]
        public string CreatedAt { get; set; }
    }

    public partial class WithdrawListResponse
    {
        public static WithdrawListResponse FromJson(string json) => JsonConvert.DeserializeObject<WithdrawListResponse>(json, Converter.Settings);
    }
    internal static class Converter
    {
        /// <summary>
        /// Ignoring metadata handling means keys such as $type in the body are read as ordinary
        /// properties, not as serializer instructions.
        /// </summary>
        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
            DateParseHandling = DateParseHandling.None,
            Converters =
        {
            new IsoDateTimeConverter { DateTimeStyles = DateTimeStyles.AssumeUniversal }
        },
        };
    }
}
