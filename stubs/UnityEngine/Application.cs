// Stand-in for the Unity engine (UnityEngine): Application, Time, Debug, Screen, PlayerPrefs, iPhoneSettings, attributes, enums.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
		WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
	}
	public enum iPhoneNetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaWiFiNetwork = 2 }
	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

	public static class iPhoneSettings
	{
		public static iPhoneNetworkReachability internetReachability { get { return Player.InternetReachability; } }
	}

	public static class Application
	{
		static string m_dataPath;
		internal static void Reset() { runInBackground = false; targetFrameRate = -1; }

		public static string loadedLevelName { get { return Player.loadedLevelName; } }
		public static int loadedLevel { get { return Player.loadedLevel; } }
		/// <summary>Takes effect at the end of the frame.</summary>
		public static void LoadLevel(string name) { Player.RequestLevel(name, null); }
		public static void LoadLevel(int index)
		{
			string n = Player.SceneName(index);
			if (n == null) Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
			else LoadLevel(n);
		}
		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation(false);
			op.m_progress = 0.9f;
			Player.RequestLevel(name, op);
			return op;
		}
		public static AsyncOperation LoadLevelAsync(int index) { return LoadLevelAsync(Player.SceneName(index) ?? index.ToString()); }

		/// <summary>Ends the player after the current frame (Player.HasQuit).</summary>
		public static void Quit() { Player.quitRequested = true; }
		/// <summary>
		/// Always true in this stub, unlike Unity, where it is false in the editor outside play
		/// mode.
		/// </summary>
		public static bool isPlaying { get { return true; } }
		public static RuntimePlatform platform { get { return Player.Platform; } }
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; }
		public static NetworkReachability internetReachability { get { return (NetworkReachability)(int)Player.InternetReachability; } }
		public static void OpenURL(string url)
		{
			// No browser opens here, unlike Unity: the URL is only recorded in Player.OpenedUrls
			// and logged.
			Player.OpenedUrls.Add(url);
			Debug.Log("OpenURL: " + url);
		}
		public static string persistentDataPath
		{
			get
			{
				// This is a fresh folder under the system temp path, named by process ID, so saved
				// data does not carry over to another run, unlike Unity's fixed per-application
				// folder.
				if (m_dataPath == null) { m_dataPath = Path.Combine(Path.GetTempPath(), "unity-standin-" + Environment.ProcessId); Directory.CreateDirectory(m_dataPath); }
				return m_dataPath;
			}
		}
	}

	public static class Time
	{
		public static float time { get { return (float)(Player.inFixed ? Player.fixedTime : Player.time); } }
		public static float deltaTime { get { return Player.inFixed ? Player.fixedDelta : Player.deltaTime; } }
		public static float unscaledDeltaTime { get { return Player.unscaledDelta; } }
		public static float fixedTime { get { return (float)Player.fixedTime; } }
		public static float fixedDeltaTime { get { return Player.fixedDelta; } set { Player.fixedDelta = value; } }
		public static float timeScale { get { return Player.timeScale; } set { Player.timeScale = Math.Max(0f, value); } }
		/// <summary>Simulated unscaled seconds since Player.Reset.</summary>
		public static float realtimeSinceStartup { get { return (float)Player.realtime; } }
		public static int frameCount { get { return Player.frameCount; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Player.Write(Text(message)); }
		/// <summary>
		/// The context object is dropped in this stub; Unity uses it to select that object in the
		/// editor when the message is clicked.
		/// </summary>
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Player.Write("Warning: " + Text(message)); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Player.Write("Error: " + Text(message)); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception e)
		{
			Player.Exceptions.Add(e);
			string at = e.StackTrace == null ? "" : e.StackTrace.Split('\n')[0].Trim();
			Player.Write("Error: " + e.GetType().Name + ": " + e.Message + (at.Length > 0 ? " (" + at + ")" : ""));
		}
		public static void LogException(Exception e, Object context) { LogException(e); }
		/// <summary>
		/// Draws nothing in this stub; Unity draws the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 a, Vector3 b) { }
		public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
		static string Text(object m)
		{
			string s = m == null ? "Null" : m is IFormattable ? ((IFormattable)m).ToString(null, CultureInfo.InvariantCulture) : m.ToString();
			// Line breaks become spaces so each message stays on one output line, unlike Unity,
			// which keeps multi-line messages as they are.
			return s.Replace("\r\n", " ").Replace('\n', ' ').Replace('\r', ' ');
		}
	}

	public static class Screen
	{
		public static int width { get { return Player.ScreenWidth; } }
		public static int height { get { return Player.ScreenHeight; } }
	}

	/// <summary>Kept in one file (Player.PrefsPath; one "type key value" line per entry, escaped), written on every change.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> data;
		internal static void Reload() { data = null; }
		static Dictionary<string, object> D
		{
			get
			{
				if (data != null) return data;
				data = new Dictionary<string, object>();
				string p = Player.PrefsPath;
				if (p == null || !File.Exists(p)) return data;
				foreach (string line in File.ReadAllLines(p, Encoding.UTF8))
				{
					string[] f = line.Split('\t');
					if (f.Length != 3) continue;
					string k = Unescape(f[1]), v = Unescape(f[2]);
					if (f[0] == "i") { int i; if (int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) data[k] = i; }
					else if (f[0] == "f") { float x; if (float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out x)) data[k] = x; }
					else data[k] = v;
				}
				return data;
			}
		}
		public static void Save()
		{
			string p = Player.PrefsPath;
			if (p == null) return;
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> e in D)
			{
				string t = e.Value is int ? "i" : e.Value is float ? "f" : "s";
				string v = e.Value is float ? ((float)e.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(e.Value, CultureInfo.InvariantCulture);
				sb.Append(t).Append('\t').Append(Escape(e.Key)).Append('\t').Append(Escape(v)).Append('\n');
			}
			string dir = Path.GetDirectoryName(Path.GetFullPath(p));
			if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
			string tmp = p + ".tmp";
			File.WriteAllText(tmp, sb.ToString(), new UTF8Encoding(false));
			File.Move(tmp, p, true);
		}
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 >= s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}
		/// <summary>
		/// Every set rewrites the whole prefs file at once, unlike Unity, which writes prefs to
		/// disk on Save or when the application quits.
		/// </summary>
		static void Set(string key, object v) { D[key] = v; Save(); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return D.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { object v; return D.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { object v; return D.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static bool HasKey(string key) { return D.ContainsKey(key); }
		public static void DeleteKey(string key) { if (D.Remove(key)) Save(); }
	}

	// ---- attributes
	[AttributeUsage(AttributeTargets.Field, Inherited = true)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field, Inherited = true)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class, Inherited = true)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class, Inherited = true)] public sealed class DisallowMultipleComponent : Attribute { }
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } public AddComponentMenu(string menuName, int order) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type t) { m_Type0 = t; }
		public RequireComponent(Type t, Type t2) { m_Type0 = t; m_Type1 = t2; }
		public RequireComponent(Type t, Type t2, Type t3) { m_Type0 = t; m_Type1 = t2; m_Type2 = t3; }
	}
	[AttributeUsage(AttributeTargets.Field, Inherited = true)]
	public sealed class RangeAttribute : Attribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
	[AttributeUsage(AttributeTargets.Field, Inherited = true)]
	public sealed class MultilineAttribute : Attribute { public MultilineAttribute() { } public MultilineAttribute(int lines) { } }
	[AttributeUsage(AttributeTargets.Field, Inherited = true)]
	public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field, Inherited = true)]
	public sealed class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class ContextMenu : Attribute { public ContextMenu(string name) { } }
}
