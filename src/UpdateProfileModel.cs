using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Reply of profile_update; data is the saved user record, as in the login reply, plus the state.
/// </summary>
public class UpdateProfileModel : MonoBehaviour
{
    public class UpdateProfileResponse
    {
        [JsonProperty("status")]
        public long Status { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("data")]
        public Data Data { get; set; }

        public static UpdateProfileResponse FromJson(string json) => JsonConvert.DeserializeObject<UpdateProfileResponse>(json, LoginModel.Converter.Settings);
    }

    public class Data : LoginModel.Data
    {
        /// <summary>
        /// Index of the state in the edit form's list, sent as text.
        /// </summary>
        [JsonProperty("state")]
        public string State { get; set; }
    }
}
