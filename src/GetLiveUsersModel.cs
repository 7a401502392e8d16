/*
 * Deserializes a live-user count reply with Newtonsoft, with one class split across two partial
 * declarations. Counts groups player numbers under the keys "2", "4" and "PVT". Each of these
 * holds a list of room fee and count pairs, so a caller can look up how many players sit at each
 * fee.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

public partial class GetLiveUsersModel : MonoBehaviour
{
    [JsonProperty("status")]
    public int Status { get; set; }

    [JsonProperty("message")]
    public string Message { get; set; }

    [JsonProperty("count")]
    public Count Counts { get; set; }
}

public partial class GetLiveUsersModel
{
    public static GetLiveUsersModel FromJson(string json) => JsonConvert.DeserializeObject<GetLiveUsersModel>(json);

    public class Count
    {
        [JsonProperty("2")]
        public List<Data> Two { get; set; }

        [JsonProperty("4")]
        public List<Data> Four { get; set; }

        [JsonProperty("PVT")]
        public List<Data> Private { get; set; }
    }

    public class Data
    {
        [JsonProperty("room_fee")]
        public float RoomFee { get; set; }

        [JsonProperty("count")]
        public int Count { get; set; }
    }
}
