// Stand-in for UnityEngine.PlayerPrefs: a text file (PlayerPrefs.txt) under
// Application.persistentDataPath, written at the end of each frame that changed it and on Save.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_Values;
		static string s_File;
		static bool s_Dirty;

		static Dictionary<string, object> Values
		{
			get
			{
				if (s_Values != null)
					return s_Values;
				s_Values = new Dictionary<string, object>();
				s_File = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
				if (!File.Exists(s_File))
					return s_Values;
				// One entry a line: type letter, tab, key, tab, value (tabs/newlines escaped).
				foreach (string line in File.ReadAllLines(s_File))
				{
					string[] parts = line.Split('\t');
					if (parts.Length != 3)
						continue;
					string key = Unescape(parts[1]), value = Unescape(parts[2]);
					if (parts[0] == "i")
						s_Values[key] = int.Parse(value, CultureInfo.InvariantCulture);
					else if (parts[0] == "f")
						s_Values[key] = float.Parse(value, CultureInfo.InvariantCulture);
					else
						s_Values[key] = value;
				}
				return s_Values;
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

		static string Unescape(string s)
		{
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					char c = s[++i];
					b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
				}
				else
				{
					b.Append(s[i]);
				}
			}
			return b.ToString();
		}

		static T Get<T>(string key, T defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
		}

		static void Set(string key, object value)
		{
			Values[key] = value;
			s_Dirty = true;
		}

		public static int GetInt(string key) { return Get(key, 0); }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static string GetString(string key) { return Get(key, ""); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }

		/// <summary>
		/// Unity keeps preferences in platform storage such as the Windows registry or a macOS
		/// plist; this stub writes a tab-separated text file instead, and only when a Set call has
		/// come since the last Save or Reset.
		/// </summary>
		public static void Save()
		{
			if (!s_Dirty)
				return;
			s_Dirty = false;
			StringBuilder b = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in s_Values)
			{
				string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string value = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture) : System.Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				b.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(value)).Append('\n');
			}
			Directory.CreateDirectory(Path.GetDirectoryName(s_File));
			File.WriteAllText(s_File, b.ToString());
		}

		// Forget the cache; the next read loads from the current persistentDataPath.
		internal static void Reset()
		{
			s_Values = null;
			s_Dirty = false;
		}
	}
}
