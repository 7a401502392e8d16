using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Reply of scratch_reward; only status and message are read, the wallet is raised locally.
/// </summary>
public class ScratchRewardModel : MonoBehaviour
{
    public class ScratchRewardResponse
    {
        [JsonProperty("status")]
        public long Status { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        public static ScratchRewardResponse FromJson(string json) => JsonConvert.DeserializeObject<ScratchRewardResponse>(json, LoginModel.Converter.Settings);
    }
}
