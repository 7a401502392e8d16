/*
 * Reads a one-time-code reply: a status, a message and a Data block holding a single integer code.
 * FromJson uses the nested settings, which skip metadata properties and leave date-like strings
 * unparsed.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine;

public class OtpModel : MonoBehaviour {
		public class OtpResponse
		{
				[JsonProperty("status")]
				public int Status { get; set; }

				[JsonProperty("message")]
				public string Message { get; set; }

				[JsonProperty("data")]
				public Data Data { get; set; }

				public static OtpResponse FromJson(string json) => JsonConvert.DeserializeObject<OtpResponse>(json, Converter.Settings);
		}

		public class Data
		{
				/// <summary>
				/// Held as an int, the same type as CurrentUser.OTP.
				/// </summary>
				[JsonProperty("otp")]
				public int Otp { get; set; }
		}

		internal static class Converter
		{	
				public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
				{
						MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
						DateParseHandling = DateParseHandling.None,
						Converters =
						{
								new IsoDateTimeConverter { DateTimeStyles = System.Globalization.DateTimeStyles.AssumeUniversal }
						},
				};
		}
}
