// Stand-in for the sign-in service's tokens: JWT-shaped (base64url header.payload.signature, HMAC-SHA256 with a key
// made at start), the payload carrying what 005 ParsedJwtPayload reads (authIds, exp, authExp, devId …).
using System;
using System.Buffers.Text;
using System.Security.Cryptography;
using System.Text;
using IxreVio.MobileCore.Models.Authentication;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Server
{
	public class Tokens
	{
		/// <summary>exp: when the app should check back with the server; authExp: when the sign-in ends and the token is refused.</summary>
		public static readonly TimeSpan CheckBack = TimeSpan.FromMinutes(15), SignInLength = TimeSpan.FromHours(8);

		private readonly byte[] mKey = RandomNumberGenerator.GetBytes(32);

		public string Issue(JObject user, LoginRequest login)
		{
			var now = DateTimeOffset.UtcNow;
			var payload = new JObject
			{
				["iss"] = "stub-signin",
				["aud"] = "mobile",
				["sub"] = user.Str("UserName"),
				["name"] = user.Str("Name"),
				["initials"] = user.Str("Initials"),
				["appName"] = login.ApplicationName,
				["clientId"] = "mobile",
				["devId"] = login.DeviceId,
				["iat"] = now.ToUnixTimeSeconds(),
				["nbf"] = now.ToUnixTimeSeconds(),
				["exp"] = (now + CheckBack).ToUnixTimeSeconds(),
				["authExp"] = (now + SignInLength).ToUnixTimeSeconds(),
				["authIds"] = user["Authorizations"]?.DeepClone() ?? new JArray()
			};
			var signed = _Encode("{\"alg\":\"HS256\",\"typ\":\"JWT\"}") + "." + _Encode(payload.ToString(Formatting.None));
			return signed + "." + _Sign(signed);
		}

		/// <summary>The payload of the request's bearer token when it is ours and its sign-in hasn't ended, else null.</summary>
		public JObject Validate(HttpRequest request)
		{
			var header = request.Headers.Authorization.ToString();
			if (!header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase)) return null;
			var parts = header.Substring(7).Trim().Split('.');
			if (parts.Length != 3 || !CryptographicOperations.FixedTimeEquals(Encoding.ASCII.GetBytes(_Sign(parts[0] + "." + parts[1])), Encoding.ASCII.GetBytes(parts[2])))
				return null;
			var payload = JObject.Parse(Encoding.UTF8.GetString(Base64Url.DecodeFromChars(parts[1])));
			return payload.Num("authExp") > DateTimeOffset.UtcNow.ToUnixTimeSeconds() ? payload : null;
		}

		private static string _Encode(string text) => Base64Url.EncodeToString(Encoding.UTF8.GetBytes(text));

		private string _Sign(string signed)
		{
			using (var hmac = new HMACSHA256(mKey)) return Base64Url.EncodeToString(hmac.ComputeHash(Encoding.ASCII.GetBytes(signed)));
		}
	}
}
