/*
 * Describes the reply that lists the friends a player has invited: a status, a message, one entry
 * per friend with profile fields and referral earnings, and a total. FromJson passes the nested
 * Converter settings. These ignore $-prefixed metadata properties and keep date-like strings as
 * plain strings.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine;

public class InvitedFriendsModel : MonoBehaviour {
		public class InvitedFriendsResponse
		{
				[JsonProperty("status")]
				public long Status { get; set; }

				[JsonProperty("message")]
				public string Message { get; set; }

				[JsonProperty("data")]
				public List<Data> Data { get; set; }

        [JsonProperty("total")]
        public float Total { get; set; }

				public static InvitedFriendsResponse FromJson(string json) => JsonConvert.DeserializeObject<InvitedFriendsResponse>(json, Converter.Settings);
    }

		public class Data
		{
				[JsonProperty("id")]
				public string Id { get; set; }

				[JsonProperty("name")]
				public string Name { get; set; }

				[JsonProperty("username")]
				public string Username { get; set; }

				[JsonProperty("profile")]
				public string Profile { get; set; }

				[JsonProperty("avatar")]
				public int Avatar { get; set; }

				[JsonProperty("refer_amount")]
				public float ReferAmount { get; set; }
    }

		internal static class Converter
		{	
				/// <summary>
				/// DateParseHandling.None stops date parsing while tokens are read. The ISO
				/// converter only acts on members typed as DateTime, and neither
				/// InvitedFriendsResponse nor Data declares one.
				/// </summary>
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
