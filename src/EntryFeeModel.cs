/*
 * Maps a JSON reply listing entry fees and their player counts onto plain classes through
 * Newtonsoft key attributes. FromJson is the only entry point and uses default serializer
 * settings.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class EntryFeeModel
{
    [JsonProperty("status")]
    public int Status;

    [JsonProperty("message")]
    public string Message;

    [JsonProperty("data")]
    public EntryFeeData Data;

    public class EntryFeeData
    {
        [JsonProperty("entryFees")]
        public List<EntryFee> FeeList;
    }

    public class EntryFee
    {
        [JsonProperty("fee")]
        public string Fee;

        [JsonProperty("totalPlayers")]
        public int TotalPlayers;
    }

    public static EntryFeeModel FromJson(string json) => JsonConvert.DeserializeObject<EntryFeeModel>(json);
}
