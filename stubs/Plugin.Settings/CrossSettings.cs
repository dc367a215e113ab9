// Stands in for Plugin.Settings (CrossSettings, ISettings): key/value settings kept in settings.json in the
// device's data folder, loaded at first use and written on every change.
using System;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
	public interface ISettings
	{
		string GetValueOrDefault(string key, string defaultValue);
		int GetValueOrDefault(string key, int defaultValue);
		long GetValueOrDefault(string key, long defaultValue);
		DateTime GetValueOrDefault(string key, DateTime defaultValue);
		/// <summary>
		/// AddOrUpdateValue returns nothing here, whereas the plug-in returns a bool telling
		/// whether the value was added or changed; none of these members takes the plug-in's
		/// optional file name.
		/// </summary>
		void AddOrUpdateValue(string key, string value);
		void AddOrUpdateValue(string key, int value);
		void AddOrUpdateValue(string key, long value);
		void AddOrUpdateValue(string key, DateTime value);
		void Remove(string key);
	}
}

namespace Plugin.Settings
{
	public static class CrossSettings
	{
		public static ISettings Current { get; } = new SettingsImplementation();
	}

	public class SettingsImplementation : ISettings
	{
		private static readonly JsonSerializerOptions mOptions = new JsonSerializerOptions { NumberHandling = JsonNumberHandling.AllowReadingFromString };
		private readonly object mLock = new object();
		private string mPath;
		private JsonObject mValues;

		public string GetValueOrDefault(string key, string defaultValue) => _Get(key, defaultValue);
		public int GetValueOrDefault(string key, int defaultValue) => _Get(key, defaultValue);
		public long GetValueOrDefault(string key, long defaultValue) => _Get(key, defaultValue);
		public DateTime GetValueOrDefault(string key, DateTime defaultValue) => _Get(key, defaultValue);
		public void AddOrUpdateValue(string key, string value) => _Set(key, value);
		public void AddOrUpdateValue(string key, int value) => _Set(key, value);
		public void AddOrUpdateValue(string key, long value) => _Set(key, value);
		public void AddOrUpdateValue(string key, DateTime value) => _Set(key, value);
		public void Remove(string key) => _Set<object>(key, null, true);

		private T _Get<T>(string key, T defaultValue)
		{
			lock (mLock)
			{
				var node = _Values()[key];
				return node == null ? defaultValue : node.Deserialize<T>(mOptions);
			}
		}

		private void _Set<T>(string key, T value, bool remove = false)
		{
			lock (mLock)
			{
				if (remove) _Values().Remove(key);
				else _Values()[key] = JsonSerializer.SerializeToNode(value);
				Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(mPath)));
				File.WriteAllText(mPath, mValues.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
			}
		}

		private JsonObject _Values()
		{
			if (mValues == null)
			{
				mPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "settings.json");
				mValues = File.Exists(mPath) ? JsonNode.Parse(File.ReadAllText(mPath)).AsObject() : new JsonObject();
			}
			return mValues;
		}
	}
}
