/*
 * Newtonsoft.Json turns the scratch_card_list reply into a response object, with one Data entry
 * for each card in the data array. FromJson passes LoginModel.Converter.Settings, the same
 * settings the other reply models here use.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Reply of scratch_card_list: the player's cards and the total won from them.
/// </summary>
public class ScratchCardListModel : MonoBehaviour
{
    public class ScratchCardListResponse
    {
        [JsonProperty("status")]
        public long Status { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("data")]
        public List<Data> Data { get; set; }

        [JsonProperty("total")]
        public float Total { get; set; }

        /// <summary>
        /// Reads the whole reply in one call, so a caller gets the card list and the total from the
        /// same object.
        /// </summary>
        public static ScratchCardListResponse FromJson(string json) => JsonConvert.DeserializeObject<ScratchCardListResponse>(json, LoginModel.Converter.Settings);
    }

    public class Data
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// Amount is a float, so a fractional prize keeps its cents for the scratched face to show.
        /// </summary>
        [JsonProperty("amount")]
        public float Amount { get; set; }

        /// <summary>
        /// 1 once scratched, 0 before.
        /// </summary>
        [JsonProperty("status")]
        public int Status { get; set; }
    }
}
