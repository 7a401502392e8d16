/*
 * Parses store replies with Newtonsoft.Json into a status, a message and an untyped data payload.
 * The shared settings give metadata-style properties such as $type no special handling, keep
 * date-like strings as strings in loose values, and read DateTime values as ISO dates assumed to
 * be UTC.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using System.Globalization;
using Newtonsoft.Json.Converters;

public class StoreModel : MonoBehaviour
{
	public class StoreResponse
	{
		[JsonProperty("status")]
		public long Status { get; set; }

		[JsonProperty("message")]
		public string Message { get; set; }

		[JsonProperty("data")]
		public object Data { get; set; }

		public static StoreResponse FromJson(string json)
		{
			return JsonConvert.DeserializeObject<StoreResponse>(json, Converter.Settings);
		}
	}

	internal static class Converter
	{
		public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
		{
			MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
			DateParseHandling = DateParseHandling.None,
			Converters = 
			{
				new IsoDateTimeConverter
				{
					DateTimeStyles = DateTimeStyles.AssumeUniversal
				}
			}
		};
	}
}
