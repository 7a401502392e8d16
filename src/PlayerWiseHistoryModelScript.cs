/*
 * Describes a paged match-history reply. CurrentPage and TotalPages let a caller decide whether to
 * ask for more pages. Data holds one entry per game with the player count, fee, finishing rank,
 * winnings and creation time. FromJson applies the nested settings, which skip metadata properties
 * and disable date parsing.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine;

public class PlayerWiseHistoryModelScript : MonoBehaviour {
		public class PlayerWiseHistoryResponse
		{
				[JsonProperty("status")]
				public long Status { get; set; }

				[JsonProperty("message")]
				public string Message { get; set; }

				[JsonProperty("currentPage")]
				public int CurrentPage { get; set; }

				[JsonProperty("totalPages")]
				public int TotalPages { get; set; }

				[JsonProperty("data")]
				public List<Data> Data { get; set; }

				public static PlayerWiseHistoryResponse FromJson(string json) => JsonConvert.DeserializeObject<PlayerWiseHistoryResponse>(json, Converter.Settings);
		}

		public class Data
		{
				[JsonProperty("no_of_players")]
				public int NoOfPlayers { get; set; }

				/// <summary>
				/// The room fee is typed as an int here while the winnings are a float.
				/// </summary>
				[JsonProperty("room_fee")]
				public int RoomFee { get; set; }

				[JsonProperty("rank")]
				public int Rank { get; set; }

				[JsonProperty("win_amount")]
				public float WinAmount { get; set; }

				/// <summary>
				/// Kept as a raw string: date parsing is disabled and no member is DateTime, so
				/// formatting the time is left to the caller.
				/// </summary>
				[JsonProperty("created_at")]
				public string CreatedAt { get; set; }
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
