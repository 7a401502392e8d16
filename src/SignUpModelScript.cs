using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Sign-up reply; data is the new user's record, as in the login reply, with the fields only
/// sign-up copies.
/// </summary>
public class SignUpModelScript : MonoBehaviour
{
    public class SignUpResponse
    {
        [JsonProperty("status")]
        public long Status { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("data")]
        public Data Data { get; set; }

        public static SignUpResponse FromJson(string json) => JsonConvert.DeserializeObject<SignUpResponse>(json, LoginModel.Converter.Settings);
    }

    public class Data : LoginModel.Data
    {
        [JsonProperty("last_name")]
        public string LastName { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("facebook_id")]
        public string FacebookId { get; set; }
    }
}
