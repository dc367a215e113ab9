// Stand-in for the servers' database: the records of data.json held in memory (as the app's JSON, Newtonsoft
// JObjects) and changed by the calls, plus the resource locks the mobile service keeps.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Server
{
	public class Store
	{
		public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Decimal };

		public readonly object Gate = new object();
		private readonly JObject mRoot;
		private readonly List<(int Type, string Resource, Guid Id, string User)> mLocks = new List<(int, string, Guid, string)>();

		public Store(string path) { mRoot = (JObject)Parse(File.ReadAllText(path)); }

		public static JToken Parse(string text) => JsonConvert.DeserializeObject<JToken>(text, Settings);

		/// <summary>A top-level list of data.json (customers, cylinders, inventory, trucks …), made when missing.</summary>
		public JArray this[string name] => mRoot[name] as JArray ?? (JArray)(mRoot[name] = new JArray());

		public JObject Configuration(string name) => mRoot["configuration"]?[name] as JObject ?? new JObject();

		public JObject User(string userName) => this["users"].OfType<JObject>().FirstOrDefault(user => user.Is("UserName", userName));

		public string Initials(string userName) => User(userName)?.Str("Initials") ?? userName;

		/// <summary>Whether the card processor approves (set only by starting the server with --payments approve); else it declines.</summary>
		public bool ApprovesPayments { get; set; }

		#region Locks

		/// <summary>Locks a resource for a user: the lock id, the same one again for its holder, or null while another user holds it.</summary>
		public Guid? Lock(int type, string resource, string user)
		{
			var held = mLocks.FirstOrDefault(l => l.Type == type && _Same(l.Resource, resource));
			if (held.Resource != null) return held.User == user ? held.Id : (Guid?)null;
			var id = Guid.NewGuid();
			mLocks.Add((type, resource, id, user));
			return id;
		}

		public string LockedBy(int type, string resource) => mLocks.FirstOrDefault(l => l.Type == type && _Same(l.Resource, resource)).User;

		/// <summary>Removes the lock with that id, or without an id the user's own lock on the resource.</summary>
		public void Unlock(int type, string resource, Guid? id, string user) =>
			mLocks.RemoveAll(l => l.Type == type && (id == null ? _Same(l.Resource, resource) && l.User == user : l.Id == id));

		private static bool _Same(string a, string b) => string.Equals(a?.Trim(), b?.Trim(), StringComparison.OrdinalIgnoreCase);

		#endregion
	}

	/// <summary>Reading and changing records as JSON, with the app's property names.</summary>
	public static class J
	{
		public static string Now => DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");

		/// <summary>The property as trimmed text, or null when missing or blank.</summary>
		public static string Str(this JToken token, string name)
		{
			var value = (token as JObject)?[name];
			var text = value is JValue plain ? Convert.ToString(plain.Value, CultureInfo.InvariantCulture) : value?.ToString(Formatting.None);
			return string.IsNullOrWhiteSpace(text) ? null : text.Trim();
		}

		public static Guid? Id(this JToken token, string name) => Guid.TryParse(token.Str(name), out var id) && id != Guid.Empty ? id : (Guid?)null;

		public static decimal Num(this JToken token, string name) => decimal.TryParse(token.Str(name), NumberStyles.Any, CultureInfo.InvariantCulture, out var number) ? number : 0;

		public static bool Flag(this JToken token, string name) => string.Equals(token.Str(name), "true", StringComparison.OrdinalIgnoreCase);

		public static bool Is(this JToken token, string name, string value) => string.Equals(token.Str(name), value?.Trim(), StringComparison.OrdinalIgnoreCase);

		/// <summary>Whether any of the named properties contains the text.</summary>
		public static bool Has(this JToken token, string text, params string[] names) => names.Any(name => token.Str(name)?.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0);

		/// <summary>The list property's ids (Guid.Empty for one that isn't), empty when missing.</summary>
		public static List<Guid> Ids(this JToken token, string name) =>
			((token as JObject)?[name] as JArray)?.Select(value => Guid.TryParse(value.ToString(), out var id) ? id : Guid.Empty).ToList() ?? new List<Guid>();

		public static IEnumerable<string> Texts(this JToken token, string name) => ((token as JObject)?[name] as JArray)?.Select(value => value.ToString()) ?? Enumerable.Empty<string>();

		public static IEnumerable<JObject> Items(this JToken token, string name) => ((token as JObject)?[name] as JArray)?.OfType<JObject>() ?? Enumerable.Empty<JObject>();

		/// <summary>The list property, made when missing.</summary>
		public static JArray List(this JObject record, string name) => record[name] as JArray ?? (JArray)(record[name] = new JArray());

		public static JObject Clone(this JObject record, params string[] without)
		{
			var copy = (JObject)record.DeepClone();
			foreach (var name in without) copy.Remove(name);
			return copy;
		}

		/// <summary>Copies the posted properties but nulls onto the record; with defaults false, only those set (as a serializer ignoring defaults sends).</summary>
		public static void CopyFrom(this JObject record, JToken posted, bool defaults, params string[] keep)
		{
			foreach (var property in ((JObject)posted).Properties())
				if (!keep.Contains(property.Name) && property.Value.Type != JTokenType.Null && (defaults || !_IsDefault(property.Value)))
					record[property.Name] = property.Value.DeepClone();
		}

		private static bool _IsDefault(JToken value)
		{
			switch (value.Type)
			{
				case JTokenType.Null: return true;
				case JTokenType.Boolean: return !(bool)value;
				case JTokenType.Integer:
				case JTokenType.Float: return (decimal)value == 0;
				case JTokenType.String:
					var text = (string)value;
					return text == "" || text == Guid.Empty.ToString() || text.StartsWith("0001-01-01");
				default: return !value.HasValues;
			}
		}
	}
}
