using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Reply of referral_records: the referrers of the chosen month, best first.
/// </summary>
public class ReferListModel : MonoBehaviour
{
    public class ReferListResponse
    {
        [JsonProperty("status")]
        public long Status { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("data")]
        public List<Data> Data { get; set; }

        public static ReferListResponse FromJson(string json) => JsonConvert.DeserializeObject<ReferListResponse>(json, LoginModel.Converter.Settings);
    }

    public class Data
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Referral earnings in the period.
        /// </summary>
        [JsonProperty("amount")]
        public float Amount { get; set; }

        /// <summary>
        /// Uploaded picture path; empty when the player uses an avatar.
        /// </summary>
        [JsonProperty("profile")]
        public string Profile { get; set; }

        /// <summary>
        /// Avatar index as text, parsed by the caller.
        /// </summary>
        [JsonProperty("avatar")]
        public string Avatar { get; set; }
    }
}
