// Stand-in for PreviewLabs.PlayerPrefs (a file-backed replacement for Unity's PlayerPrefs).
// Kept in the file named by the environment variable PLAYERPREFS_FILE (default "playerprefs.txt" in the
// working directory), loaded at first use, written by Flush. One entry a line: key TAB type TAB value, with
// backslash, tab, CR and LF escaped; floats in the invariant culture.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace PreviewLabs
{
	public static class PlayerPrefs
	{
		static readonly object sync = new object();
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		static bool loaded;
		static string path;

		/// <summary>
		/// The library keeps its file in Unity's persistent data path; here the path is taken from
		/// the environment on first load and again on DeleteAll.
		/// </summary>
		static string ResolvePath()
		{
			string p = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
			return Path.GetFullPath(string.IsNullOrEmpty(p) ? "playerprefs.txt" : p);
		}

		static void EnsureLoaded()
		{
			if (loaded) return;
			loaded = true;
			path = ResolvePath();
			values.Clear();
			if (!File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
			{
				string[] f = line.Split('\t');
				if (f.Length != 3) continue;
				string key = Unescape(f[0]), v = Unescape(f[2]);
				switch (f[1])
				{
					case "int": int i; if (int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) values[key] = i; break;
					case "float": float x; if (float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out x)) values[key] = x; break;
					case "bool": values[key] = v == "1"; break;
					case "string": values[key] = v; break;
				}
			}
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			if (s.IndexOf('\\') < 0) return s;
			StringBuilder b = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					char n = s[++i];
					b.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
				}
				else b.Append(c);
			}
			return b.ToString();
		}

		static T Get<T>(string key, T defaultValue)
		{
			lock (sync)
			{
				EnsureLoaded();
				object o;
				return values.TryGetValue(key, out o) && o is T ? (T)o : defaultValue;
			}
		}

		static void Set(string key, object value)
		{
			lock (sync) { EnsureLoaded(); values[key] = value; }
		}

		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
		public static bool GetBool(string key, bool defaultValue = false) { return Get(key, defaultValue); }

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetBool(string key, bool value) { Set(key, value); }

		// Clears memory and the file (the file path is read again from PLAYERPREFS_FILE).
		public static void DeleteAll()
		{
			lock (sync)
			{
				values.Clear();
				loaded = true;
				path = ResolvePath();
				if (File.Exists(path)) File.Delete(path);
			}
		}

		/// <summary>
		/// The library rewrites its file only when a value has changed since it was loaded; this
		/// stub writes the whole file on every call, even when nothing changed.
		/// </summary>
		public static void Flush()
		{
			lock (sync)
			{
				EnsureLoaded();
				StringBuilder b = new StringBuilder();
				foreach (KeyValuePair<string, object> e in values)
				{
					string type, v;
					object o = e.Value;
					if (o is int) { type = "int"; v = ((int)o).ToString(CultureInfo.InvariantCulture); }
					else if (o is float) { type = "float"; v = ((float)o).ToString("R", CultureInfo.InvariantCulture); }
					else if (o is bool) { type = "bool"; v = (bool)o ? "1" : "0"; }
					else { type = "string"; v = (string)o; }
					b.Append(Escape(e.Key)).Append('\t').Append(type).Append('\t').Append(Escape(v)).Append('\n');
				}
				string dir = Path.GetDirectoryName(path);
				if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
				string tmp = path + ".tmp";
				File.WriteAllText(tmp, b.ToString(), new UTF8Encoding(false));
				File.Move(tmp, path, true);
			}
		}
	}
}
