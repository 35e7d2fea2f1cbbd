// Stand-in for the Unity engine's PlayerPrefs: typed key/value pairs (int or string, as in Unity)
// kept in PlayerPrefs.json in Application.persistentDataPath and written on every change.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static readonly object gate = new object();
		static Dictionary<string, object> values;
		static string loadedFrom;

		// Loads on first use and again whenever the persistent data folder has changed.
		static Dictionary<string, object> Values()
		{
			string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
			if (values != null && path == loadedFrom) return values;
			values = new Dictionary<string, object>();
			loadedFrom = path;
			if (!File.Exists(path)) return values;
			try
			{
				foreach (JProperty p in JObject.Parse(File.ReadAllText(path)).Properties())
				{
					if (p.Value.Type == JTokenType.Integer) values[p.Name] = (int)(long)p.Value;
					else if (p.Value.Type == JTokenType.String) values[p.Name] = (string)p.Value;
				}
			}
			catch (Exception e) { Debug.LogError("PlayerPrefs: cannot read " + path + ": " + e.Message); }
			return values;
		}

		static void Write()
		{
			var o = new JObject();
			foreach (KeyValuePair<string, object> kv in values)
			{
				if (kv.Value is int i) o[kv.Key] = i;
				else o[kv.Key] = (string)kv.Value;
			}
			string tmp = loadedFrom + ".tmp";
			File.WriteAllText(tmp, o.ToString(Formatting.Indented));
			File.Move(tmp, loadedFrom, true);
		}

		static void Set(string key, object value)
		{
			if (key == null) throw new ArgumentNullException(nameof(key));
			lock (gate) { Values()[key] = value; Write(); }
		}
		static T Get<T>(string key, T defaultValue)
		{
			lock (gate) return key != null && Values().TryGetValue(key, out object v) && v is T t ? t : defaultValue;
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
		public static void DeleteKey(string key) { lock (gate) { if (key != null && Values().Remove(key)) Write(); } }
		public static void Save() { lock (gate) { Values(); Write(); } }
	}
}
