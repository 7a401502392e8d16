/*
 * Mirrors the login reply: a status, a message and a Data block with the player's profile,
 * wallets, token, referral codes and match counts. Most Data properties have a counterpart of
 * matching name among CurrentUser's static fields. FromJson uses the same settings as the other
 * reply models, which ignore metadata properties and leave dates unparsed.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine;

public class LoginModel : MonoBehaviour {
		public class LoginResponse
		{
				[JsonProperty("status")]
				public long Status { get; set; }

				[JsonProperty("message")]
				public string Message { get; set; }

				[JsonProperty("data")]
				public Data Data { get; set; }

				public static LoginResponse FromJson(string json) => JsonConvert.DeserializeObject<LoginResponse>(json, Converter.Settings);
		}

		public class Data
		{
				[JsonProperty("name")]
				public string Name { get; set; }

				[JsonProperty("display_name")]
				public string DisplayName { get; set; }

				[JsonProperty("username")]
				public string Username { get; set; }

				[JsonProperty("profilepic")]
				public string Profilepic { get; set; }

				[JsonProperty("avatar")]
				public int Avatar { get; set; }

				[JsonProperty("otp_verified")]
				public bool OtpVerified { get; set; }

				[JsonProperty("numeric_id")]
				public int NumericId { get; set; }

				[JsonProperty("email_verified")]
				public bool EmailVerified { get; set; }

				/// <summary>
				/// The wallet amounts are floats, matching CurrentUser.MainWallet and WinWallet,
				/// which Balance adds together.
				/// </summary>
				[JsonProperty("main_wallet")]
				public float MainWallet { get; set; }

				[JsonProperty("win_wallet")]
				public float WinWallet { get; set; }

				[JsonProperty("token")]
				public string Token { get; set; }

				[JsonProperty("referral_code")]
				public string ReferralCode { get; set; }

				[JsonProperty("referred_by")]
				public string ReferredBy { get; set; }

				[JsonProperty("mobileno")]
				public string Mobileno { get; set; }

				[JsonProperty("total_match")]
				public int TotalMatch { get; set; }

				[JsonProperty("total_win")]
				public int TotalWin { get; set; }

				/// <summary>
				/// The value comes from the google_id key despite the property's name, and
				/// CurrentUser has no field of the same name.
				/// </summary>
				[JsonProperty("google_id")]
				public string GoogleEmail { get; set; }

				[JsonProperty("is_google_sign_in")]
				public bool isGoogleSignIn { get; set; }
		}

		internal static class Converter
		{	
				/// <summary>
				/// Neither LoginResponse nor Data has a DateTime member, so the ISO converter has
				/// nothing to act on, and DateParseHandling.None keeps date-like strings as text.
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
