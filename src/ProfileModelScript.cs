using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Reply of profile: the player's stats, with the keys of the socket "profile" reply.
/// </summary>
public class ProfileModelScript : MonoBehaviour
{
    public class ProfileResponse
    {
        [JsonProperty("status")]
        public long Status { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("data")]
        public Data Data { get; set; }

        public static ProfileResponse FromJson(string json) => JsonConvert.DeserializeObject<ProfileResponse>(json, LoginModel.Converter.Settings);
    }

    public class Data
    {
        /// <summary>
        /// Games won by table size, keyed "2" and "4".
        /// </summary>
        [JsonProperty("player_wise_total")]
        public Dictionary<string, int> PlayerWiseTotal { get; set; }

        /// <summary>
        /// Games won by room type, keyed "PVT" for private tables.
        /// </summary>
        [JsonProperty("room_wise_total")]
        public Dictionary<string, int> RoomWiseTotal { get; set; }

        [JsonProperty("total_win_amount")]
        public float TotalWinAmount { get; set; }

        [JsonProperty("winning_percentage")]
        public float WinningPercentage { get; set; }

        /// <summary>
        /// Index of the state in the edit form's list as text; empty when none is chosen.
        /// </summary>
        [JsonProperty("state")]
        public string State { get; set; }

        [JsonProperty("referred_by")]
        public string ReferredBy { get; set; }
    }
}
