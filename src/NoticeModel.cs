/*
 * Deserializes a notice reply with default Newtonsoft settings into a list of entries. Each entry
 * holds notice text and rules, and the "_id" and "__v" keys are mapped to ID and Version.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class NoticeModel : MonoBehaviour
{
    [JsonProperty("status")]
    public int Status;

    [JsonProperty("message")]
    public string Message;

    [JsonProperty("data")]
    public List<NoticeData> Data;

    public class NoticeData
    {
        [JsonProperty("_id")]
        public string ID;

        [JsonProperty("notice")]
        public string Notice;

        [JsonProperty("rules")]
        public string Rules;

        [JsonProperty("__v")]
        public int Version;  
    }

    public static NoticeModel FromJson(string json) => JsonConvert.DeserializeObject<NoticeModel>(json);
}
