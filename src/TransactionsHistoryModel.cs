using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Reply of transaction_history; one Data entry per transaction of the chosen type and period.
/// </summary>
public class TransactionsHistoryModel : MonoBehaviour
{
    public class TransactionsHistoryResponse
    {
        [JsonProperty("status")]
        public long Status { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("data")]
        public List<Data> Data { get; set; }

        public static TransactionsHistoryResponse FromJson(string json) => JsonConvert.DeserializeObject<TransactionsHistoryResponse>(json, LoginModel.Converter.Settings);
    }

    public class Data
    {
        /// <summary>
        /// "S" success, "P" pending or "F" failed.
        /// </summary>
        [JsonProperty("is_status")]
        public string IsStatus { get; set; }

        /// <summary>
        /// What the transaction was, such as deposit, withdraw, bonus or game.
        /// </summary>
        [JsonProperty("txn_mode")]
        public string TxnMode { get; set; }

        [JsonProperty("txn_amount")]
        public float TxnAmount { get; set; }

        /// <summary>
        /// Raw date string, since DateParseHandling is None.
        /// </summary>
        [JsonProperty("created_at")]
        public string CreatedAt { get; set; }
    }
}
