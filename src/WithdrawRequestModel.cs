/*
 * Newtonsoft.Json reads the withdrawal_request reply through LoginModel's converter settings into
 * status, message and the two balances left after the withdrawal.
 */
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Reply of withdrawal_request; data holds both wallets after the withdrawal.
/// </summary>
public class WithdrawRequestModel : MonoBehaviour
{
    public class WithdrawRequestResponse
    {
        [JsonProperty("status")]
        public long Status { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("data")]
        public Data Data { get; set; }

        public static WithdrawRequestResponse FromJson(string json) => JsonConvert.DeserializeObject<WithdrawRequestResponse>(json, LoginModel.Converter.Settings);
    }

    public class Data
    {
        /// <summary>
        /// Both wallets are floats, so fractional balances keep their cents when parsed.
        /// </summary>
        [JsonProperty("main_wallet")]
        public float MainWallet { get; set; }

        [JsonProperty("win_wallet")]
        public float WinWallet { get; set; }
    }
}
