// Stand-in for Unity's PlayerPrefs: kept in PlayerPrefs.json under persistentDataPath, written on each change (UnityEngine)
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		const string FileName = "PlayerPrefs.json";

		static Dictionary<string, object> _values;
		static string _loadedFrom;

		static Dictionary<string, object> Values
		{
			get
			{
				string path = Path.Combine(Application.persistentDataPath, FileName);
				if (_values == null || _loadedFrom != path)
				{
					_loadedFrom = path;
					_values = new Dictionary<string, object>();
					if (File.Exists(path))
					{
						try
						{
							JObject saved = JObject.Parse(File.ReadAllText(path));
							foreach (KeyValuePair<string, JToken> pair in saved)
							{
								if (pair.Value.Type == JTokenType.Integer)
								{
									_values[pair.Key] = pair.Value.Value<int>();
								}
								else if (pair.Value.Type == JTokenType.Float)
								{
									_values[pair.Key] = pair.Value.Value<float>();
								}
								else
								{
									_values[pair.Key] = pair.Value.Value<string>();
								}
							}
						}
						catch (JsonException e)
						{
							Debug.LogError("PlayerPrefs: unreadable " + path + ": " + e.Message);
						}
					}
				}
				return _values;
			}
		}

		static void Set(string key, object value)
		{
			Values[key] = value;
			// Every Set rewrites the whole file at once, whereas Unity keeps changes in memory
			// until Save is called or the application quits.
			Save();
		}

		static T Get<T>(string key, T defaultValue)
		{
			object value;
			if (Values.TryGetValue(key, out value) && value is T)
			{
				return (T)value;
			}
			return defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Set(key, value);
		}

		public static int GetInt(string key)
		{
			return Get(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			return Get(key, defaultValue);
		}

		public static void SetFloat(string key, float value)
		{
			Set(key, value);
		}

		public static float GetFloat(string key)
		{
			return Get(key, 0f);
		}

		public static float GetFloat(string key, float defaultValue)
		{
			return Get(key, defaultValue);
		}

		public static void SetString(string key, string value)
		{
			Set(key, value ?? "");
		}

		public static string GetString(string key)
		{
			return Get(key, "");
		}

		public static string GetString(string key, string defaultValue)
		{
			return Get(key, defaultValue);
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		// written whole to a temporary file, then moved over the old one
		public static void Save()
		{
			Dictionary<string, object> values = Values;
			string temp = _loadedFrom + ".tmp";
			File.WriteAllText(temp, JsonConvert.SerializeObject(values, Formatting.Indented));
			File.Move(temp, _loadedFrom, true);
		}

		internal static void ResetCache()
		{
			_values = null;
			_loadedFrom = null;
		}
	}
}
