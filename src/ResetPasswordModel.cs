using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Reply of the password reset; only status and message are read.
/// </summary>
public class ResetPasswordModel : MonoBehaviour
{
    public class ResetPasswordResponse
    {
        [JsonProperty("status")]
        public long Status { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        public static ResetPasswordResponse FromJson(string json) => JsonConvert.DeserializeObject<ResetPasswordResponse>(json, LoginModel.Converter.Settings);
    }
}
