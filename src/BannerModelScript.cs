/*
 * Maps the banner list reply through Newtonsoft.Json attributes: a status, a message and
 * BannerData entries carrying id, link, active flag and image address. FromJson turns a whole
 * reply string into this shape.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

public class BannerModelScript : MonoBehaviour
{
    [JsonProperty("status")]
    public int Status;
    [JsonProperty("message")]
    public string Message;
    [JsonProperty("data")]
    public List<BannerData> Data;
    public static BannerModelScript FromJson(string json) => JsonConvert.DeserializeObject<BannerModelScript>(json);

    public class BannerData
    {
        [JsonProperty("_id")]
        public string ID;
        [JsonProperty("url")]
        public string URL;
        [JsonProperty("is_active")]
        public bool IsActive;
        [JsonProperty("image")]
        public string Image;
    }
}
