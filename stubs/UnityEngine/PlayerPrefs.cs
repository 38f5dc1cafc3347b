// Stand-in for Unity's engine (UnityEngine): PlayerPrefs, kept in Application.persistentDataPath/PlayerPrefs.json (loaded at first use, written by Save).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private const string FILE_NAME = "PlayerPrefs.json";

		private static Dictionary<string, object> s_values;

		internal static void Unload()
		{
			s_values = null;
		}

		private static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, FILE_NAME); }
		}

		private static Dictionary<string, object> Values
		{
			get
			{
				if (s_values == null)
					Load();
				return s_values;
			}
		}

		private static void Load()
		{
			s_values = new Dictionary<string, object>();
			string path = FilePath;
			if (!File.Exists(path))
				return;
			// Unity keeps prefs in platform storage. Here, a missing file means no keys. A file
			// that fails to parse, or an "ints" entry that is not a whole 32-bit number, gives a
			// warning, and the keys read before the failure are kept.
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
				{
					JsonElement root = doc.RootElement;
					JsonElement section;
					if (root.TryGetProperty("ints", out section))
					{
						foreach (JsonProperty p in section.EnumerateObject())
							s_values[p.Name] = p.Value.GetInt32();
					}
					// A key listed in more than one section takes the type of the last one read:
					// strings win over floats, and floats over ints.
					if (root.TryGetProperty("floats", out section))
					{
						foreach (JsonProperty p in section.EnumerateObject())
							s_values[p.Name] = p.Value.GetSingle();
					}
					if (root.TryGetProperty("strings", out section))
					{
						foreach (JsonProperty p in section.EnumerateObject())
							s_values[p.Name] = p.Value.GetString() ?? string.Empty;
					}
				}
			}
			catch (Exception e)
			{
				Debug.LogWarning("PlayerPrefs: could not read " + path + ": " + e.Message);
			}
		}

		public static void Save()
		{
			Dictionary<string, object> values = Values;
			string path = FilePath;
			try
			{
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				using (MemoryStream stream = new MemoryStream())
				{
					using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
					{
						writer.WriteStartObject();
						writer.WriteStartObject("ints");
						foreach (KeyValuePair<string, object> kv in values)
						{
							if (kv.Value is int)
								writer.WriteNumber(kv.Key, (int)kv.Value);
						}
						writer.WriteEndObject();
						writer.WriteStartObject("floats");
						foreach (KeyValuePair<string, object> kv in values)
						{
							if (kv.Value is float)
								writer.WriteNumber(kv.Key, (float)kv.Value);
						}
						writer.WriteEndObject();
						writer.WriteStartObject("strings");
						foreach (KeyValuePair<string, object> kv in values)
						{
							if (kv.Value is string)
								writer.WriteString(kv.Key, (string)kv.Value);
						}
						writer.WriteEndObject();
						writer.WriteEndObject();
					}
					File.WriteAllText(path, Encoding.UTF8.GetString(stream.ToArray()));
				}
			}
			catch (Exception e)
			{
				Debug.LogWarning("PlayerPrefs: could not write " + path + ": " + e.Message);
			}
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			Values.Remove(key);
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			object value;
			return Values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value ?? string.Empty;
		}
	}
}
