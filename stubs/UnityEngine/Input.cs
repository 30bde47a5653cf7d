// Stand-in for the Unity engine (UnityEngine): Input (host-driven keys only), KeyCode, GUI and GUILayout (draw nothing).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity input with keys queued by the host; GUI and GUILayout calls draw nothing and
	/// report no clicks.
	/// </summary>
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Home = 278, End = 279,
		LeftShift = 304, LeftControl = 306, Menu = 319,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> pending = new HashSet<KeyCode>();
		static HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		internal static void Reset() { pending.Clear(); down.Clear(); up.Clear(); }
		/// <summary>Keys pressed by the host are down for one frame, then up the next.</summary>
		internal static void BeginFrame()
		{
			up = down;
			down = new HashSet<KeyCode>(pending);
			pending.Clear();
		}
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		/// <summary>
		/// True only in the frame of the press, unlike Unity, where a held key stays true.
		/// </summary>
		public static bool GetKey(KeyCode key) { return down.Contains(key); }
		/// <summary>
		/// An unknown key name gives false here, while Unity throws ArgumentException.
		/// </summary>
		public static bool GetKeyDown(string name) { KeyCode k; return Enum.TryParse(name, true, out k) && GetKeyDown(k); }
		public static bool GetKeyUp(string name) { KeyCode k; return Enum.TryParse(name, true, out k) && GetKeyUp(k); }
		public static bool GetKey(string name) { KeyCode k; return Enum.TryParse(name, true, out k) && GetKey(k); }
	}

	/// <summary>Immediate-mode GUI: records nothing, draws nothing, buttons are never pressed.</summary>
	public static class GUI
	{
		public static Color color, backgroundColor, contentColor;
		public static int depth;
		public static bool enabled;
		internal static void Reset() { color = backgroundColor = contentColor = Color.white; depth = 0; enabled = true; }
		static GUI() { Reset(); }
		public static bool Button(Rect position, string text) { return false; }
		public static bool Button(Rect position, Texture image) { return false; }
		public static bool Button(Rect position, string text, GUIStyle style) { return false; }
		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static void Label(Rect position, Texture image) { }
		public static void Box(Rect position, string text) { }
		public static void Box(Rect position, string text, GUIStyle style) { }
		public static bool Toggle(Rect position, bool value, string text) { return value; }
	}
	public class GUIStyle
	{
		public int fontSize;
		public GUIStyle() { }
		public GUIStyle(GUIStyle other) { if (other != null) fontSize = other.fontSize; }
	}
	public sealed class GUILayoutOption { }
	public static class GUILayout
	{
		public static bool Button(string text, params GUILayoutOption[] options) { return false; }
		public static void Label(string text, params GUILayoutOption[] options) { }
		public static void Box(string text, params GUILayoutOption[] options) { }
		public static void Space(float pixels) { }
		public static GUILayoutOption Width(float w) { return new GUILayoutOption(); }
	}
}
