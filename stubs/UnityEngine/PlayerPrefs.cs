// Stand-in for the Unity engine's PlayerPrefs: typed key/value pairs (int, float or string, as in
// Unity) kept in PlayerPrefs.json in Application.persistentDataPath and written on every change.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public class PlayerPrefsException : Exception
	{
		public PlayerPrefsException(string error) : base(error) { }
	}

	public static class PlayerPrefs
	{
		static readonly object gate = new object();
		static Dictionary<string, object> values;
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		// Loads on first use and again whenever the persistent data folder has changed.
		static Dictionary<string, object> Values()
		{
			string path = FilePath;
			if (values != null && path == loadedFrom) return values;
			values = new Dictionary<string, object>();
			loadedFrom = path;
			if (!File.Exists(path)) return values;
			try
			{
				foreach (JProperty p in JObject.Parse(File.ReadAllText(path)).Properties())
				{
					switch (p.Value.Type)
					{
						case JTokenType.Integer: values[p.Name] = (int)(long)p.Value; break;
						case JTokenType.Float: values[p.Name] = (float)(double)p.Value; break;
						case JTokenType.String: values[p.Name] = (string)p.Value; break;
					}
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
				else if (kv.Value is float f) o[kv.Key] = new JValue(f);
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
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static int GetInt(string key) { return Get(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
		public static string GetString(string key) { return Get(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }

		public static bool HasKey(string key) { lock (gate) return key != null && Values().ContainsKey(key); }
		public static void DeleteKey(string key) { lock (gate) { if (key != null && Values().Remove(key)) Write(); } }
		public static void DeleteAll() { lock (gate) { Values().Clear(); Write(); } }
		public static void Save() { lock (gate) { Values(); Write(); } }
	}
}
