/*
 * Nested classes mirror a JSON reply whose "data" object holds app-wide settings: the maintenance
 * note, contact and social links, payment button flags, deposit and withdrawal limits, the winning
 * bonus and player counts per fee. AppVersionResponse.FromJson reads the whole reply with the
 * shared Converter.Settings and fills Data and its TotalPlayer and OnlinePlayers arrays by
 * JsonProperty name. ParseStringConverter separately maps long values to and from JSON strings.
 */
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The MonoBehaviour has no members of its own and only groups the nested model types.
/// </summary>
public class AppVersionModel : MonoBehaviour
{
    /// <summary>
    /// Top-level envelope: Status and Message describe the reply, and Data carries the settings.
    /// </summary>
    public class AppVersionResponse
    {
        [JsonProperty("status")]
        public long Status { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("data")]
        public Data Data { get; set; }

        /// <summary>
        /// Keys missing from the JSON keep their defaults: null for strings and arrays, 0 for
        /// numbers, false for bools.
        /// </summary>
        public static AppVersionResponse FromJson(string json) => JsonConvert.DeserializeObject<AppVersionResponse>(json, Converter.Settings);
    }

    public class Data
    {
        /// <summary>
        /// Kept as a string, not a bool, so any reader compares text.
        /// </summary>
        [JsonProperty("undermaintenance")]
        public string Undermaintenance { get; set; }

        [JsonProperty("value")]
        public int Value { get; set; }

        [JsonProperty("_id")]
        public string Id { get; set; }

        [JsonProperty("key")]
        public string Key { get; set; }

        [JsonProperty("whatsapp_no")]
        public string WhatsappNo { get; set; }

        [JsonProperty("apk_link")]
        public string ApkLink { get; set; }

        [JsonProperty("web_url")]
        public string WebUrl { get; set; }

        [JsonProperty("contact_email")]
        public string ContactEmail { get; set; }

        [JsonProperty("note")]
        public string Note { get; set; }

        [JsonProperty("isTournament")]
        public bool IsTournament { get; set; }

        [JsonProperty("json_config")]
        public string JsonConfig { get; set; }

        /// <summary>
        /// These payment button flags are ints, not bools, unlike IsTournament.
        /// </summary>
        [JsonProperty("isPayTMButton")]
        public int IsPayTmButton { get; set; }

        [JsonProperty("isNetBankingButton")]
        public int IsNetBankingButton { get; set; }

        [JsonProperty("isUPIButton")]
        public int IsUpiButton { get; set; }

        [JsonProperty("messages")]
        public string[] Messages { get; set; }

        [JsonProperty("entryFees")]
        public string EntryFees { get; set; }

        [JsonProperty("__v")]
        public int V { get; set; }

        [JsonProperty("banner_url")]
        public string BannerUrl { get; set; }

        [JsonProperty("banner_status")]
        public string BannerStatus { get; set; }

        [JsonProperty("facebook_link")]
        public string FacebookLink { get; set; }

        [JsonProperty("telegram_link")]
        public string TelegramLink { get; set; }

        [JsonProperty("instragram_link")]
        public string InstragramLink { get; set; }

        [JsonProperty("youtube_link")]
        public string YoutubeLink { get; set; }

        [JsonProperty("contact_number")]
        public string ContactNumber { get; set; }

        [JsonProperty("support_link")]
        public string SupportLink { get; set; }

        /// <summary>
        /// Each entry pairs a fee, kept as text, with its player count.
        /// </summary>
        [JsonProperty("totalPlayers")]
        public TotalPlayer[] TotalPlayers { get; set; }
        /// <summary>
        /// Read elsewhere as a percentage. The win amount is fee × players × WinningBonus / 100, so
        /// fee 50, 2 players and bonus 90 give 90.
        /// </summary>
        [JsonProperty("winning_bonus")]
        public int WinningBonus { get; set; }

        [JsonProperty("showOnlinePlayer")]
        public bool ShowOnlinePlayers { get; set; }

        [JsonProperty("players_wise")]
        public OnlinePlayers[] PlayersOnline { get; set; }

        [JsonProperty("withdrawCommission")]
        public string WithdrawCommission { get; set; }

        [JsonProperty("minimum_withdraw_amount")]
        public int MinWithdraw { get; set; }

        [JsonProperty("maximum_withdraw_amount")]
        public int MaxWithdraw { get; set; }

        /// <summary>
        /// The store screen checks deposits against MinDeposit and MaxDeposit with inclusive
        /// bounds.
        /// </summary>
        [JsonProperty("minimum_deposite_balance")]
        public int MinDeposit { get; set; }

        [JsonProperty("maximum_deposite_balance")]
        public int MaxDeposit { get; set; }

        /// <summary>
        /// Bound to the "upiSetting" key. The property name differs from the key.
        /// </summary>
        [JsonProperty("upiSetting")]
        public string UpiAddress { get; set; }
        [JsonProperty("twoPlayer")]
        public bool ShowOnlineTwoPlayers { get; set; }
        [JsonProperty("fourPlayer")]
        public bool ShowOnlineFourPlayers { get; set; }
        [JsonProperty("privatePlayer")]
        public bool ShowOnlinePrivatePlayers { get; set; }
    }

    public class TotalPlayer
    {
        [JsonProperty("fee")]
        public string Fee { get; set; }
        [JsonProperty("totalPlayers")]
        public int TotalPlayers { get; set; }
    }


    /// <summary>
    /// Players holds the "no_of_players" value as text, and PlayersCount holds the count for it.
    /// </summary>
    public class OnlinePlayers
    {
        [JsonProperty("no_of_players")]
        public string Players { get; set; }
        [JsonProperty("totalPlayers")]
        public int PlayersCount { get; set; }
    }

    /// <summary>
    /// Ignore treats metadata keys such as "$type" as ordinary properties, and
    /// DateParseHandling.None keeps date-like strings as plain strings while reading. The
    /// UTC-assuming ISO converter only acts on DateTime targets, and none of the shown properties
    /// is a DateTime.
    /// </summary>
    internal static class Converter
    {
        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
            DateParseHandling = DateParseHandling.None,
            Converters =
            {
                new Newtonsoft.Json.Converters.IsoDateTimeConverter { DateTimeStyles = System.Globalization.DateTimeStyles.AssumeUniversal }
            },
        };
    }

    /// <summary>
    /// Converts long and long? values carried as JSON strings.
    /// </summary>
    internal class ParseStringConverter : JsonConverter
    {
        public override bool CanConvert(System.Type t) => t == typeof(long) || t == typeof(long?);

        public override object ReadJson(JsonReader reader, System.Type t, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null) return null;
            // The token is read as a string and then parsed. "42" gives 42; "4.2" or "abc" fails
            // TryParse.
            var value = serializer.Deserialize<string>(reader);
            long l;
            if (long.TryParse(value, out l))
            {
                return l;
            }
            // A value that doesn't parse ends here as a plain Exception.
            throw new System.Exception("Cannot unmarshal type long");
        }

        /// <summary>
        /// Writing reverses ReadJson: 42 is written as the string "42", and null is written as JSON
        /// null.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object untypedValue, JsonSerializer serializer)
        {
            if (untypedValue == null)
            {
                serializer.Serialize(writer, null);
                return;
            }
            var value = (long)untypedValue;
            serializer.Serialize(writer, value.ToString());
            return;
        }

        /// <summary>
        /// The class keeps no instance state, so one shared instance serves every use.
        /// </summary>
        public static readonly ParseStringConverter Singleton = new ParseStringConverter();
    }
}
