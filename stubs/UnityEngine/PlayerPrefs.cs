// Stand-in for Unity: PlayerPrefs, kept in a plain text file (key<TAB>type<TAB>value lines) between runs.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		/// <summary>Where the values are kept; they are reloaded when this changes.</summary>
		public static string FilePath = "PlayerPrefs.txt";

		static readonly Dictionary<string, (string type, string value)> values = new Dictionary<string, (string, string)>();
		static string loadedPath;
		static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

		static Dictionary<string, (string type, string value)> Values
		{
			get
			{
				if (loadedPath != FilePath)
				{
					loadedPath = FilePath;
					values.Clear();
					if (File.Exists(FilePath))
						foreach (var line in File.ReadAllLines(FilePath))
						{
							var parts = line.Split('\t');
							if (parts.Length == 3) values[Unescape(parts[0])] = (parts[1], Unescape(parts[2]));
						}
				}
				return values;
			}
		}

		public static bool HasKey(string key) => Values.ContainsKey(key);

		public static int GetInt(string key, int defaultValue = 0) =>
			Values.TryGetValue(key, out var v) && v.type == "int" ? int.Parse(v.value, Inv) : defaultValue;

		public static float GetFloat(string key, float defaultValue = 0f) =>
			Values.TryGetValue(key, out var v) && v.type == "float" ? float.Parse(v.value, Inv) : defaultValue;

		public static string GetString(string key, string defaultValue = "") =>
			Values.TryGetValue(key, out var v) && v.type == "string" ? v.value : defaultValue;

		/// <summary>
		/// Unlike Unity, which keeps new values in memory until Save is called or the application
		/// quits, each setter here and DeleteAll rewrite the whole file at once.
		/// </summary>
		public static void SetInt(string key, int value) { Values[key] = ("int", value.ToString(Inv)); Save(); }
		public static void SetFloat(string key, float value) { Values[key] = ("float", value.ToString(Inv)); Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }

		public static void Save()
		{
			var sb = new StringBuilder();
			foreach (var kv in Values)
				sb.Append(Escape(kv.Key)).Append('\t').Append(kv.Value.type).Append('\t').Append(Escape(kv.Value.value)).Append('\n');
			File.WriteAllText(FilePath, sb.ToString());
		}

		static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

		static string Unescape(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}
	}
}
