// Stand-in for the Unity engine (UnityEngine): assets (TextAsset, Texture, Material, Shader, AudioClip), Resources, WWW.
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] m_bytes = new byte[0];
		public TextAsset() { }
		internal TextAsset(string name, byte[] bytes) { this.name = name; m_bytes = bytes; }
		public byte[] bytes { get { return m_bytes; } }
		/// <summary>UTF-8 text, byte order mark dropped.</summary>
		public string text
		{
			get
			{
				int skip = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(m_bytes, skip, m_bytes.Length - skip);
			}
		}
		public override string ToString() { return text; }
	}

	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	public enum TextureWrapMode { Repeat, Clamp }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public TextureWrapMode wrapMode { get; set; }
	}

	public class Texture2D : Texture
	{
		public TextureFormat format { get; private set; }
		public Texture2D() { }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.width = width; this.height = height; this.format = format; }
		/// <summary>
		/// Does nothing in this stub, where textures hold no pixels; Unity uploads pixel changes to
		/// the graphics card.
		/// </summary>
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
	}

	/// <summary>
	/// Find here never gives null, unlike Unity, which gives null for a shader it cannot find.
	/// </summary>
	public class Shader : Object
	{
		/// <summary>Always answers a shader of that name.</summary>
		public static Shader Find(string name) { Shader s = new Shader(); s.name = name; return s; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public Shader shader;
		public Material(Shader shader) { this.shader = shader; name = shader == null ? "" : shader.name; }
		public Material(Material source)
		{
			shader = source.shader; name = source.name;
			foreach (KeyValuePair<string, object> e in source.props) props[e.Key] = e.Value;
		}
		/// <summary>
		/// The source text is ignored here: the shader stays null and no properties are set, unlike
		/// Unity, which builds a shader from the text.
		/// </summary>
		public Material(string contents) { }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public void SetTexture(string prop, Texture t) { props[prop] = t; }
		public Texture GetTexture(string prop) { object v; return props.TryGetValue(prop, out v) ? (Texture)v : null; }
		public void SetColor(string prop, Color c) { props[prop] = c; }
		public Color GetColor(string prop) { object v; return props.TryGetValue(prop, out v) ? (Color)v : Color.white; }
		public void SetFloat(string prop, float f) { props[prop] = f; }
		public float GetFloat(string prop) { object v; return props.TryGetValue(prop, out v) ? (float)v : 0f; }
	}

	public class AudioClip : Object
	{
		float m_length;
		public float length { get { return m_length; } }
		public int samples { get; private set; }
		public int channels { get; private set; }
		public int frequency { get; private set; }
		/// <summary>A silent clip of lengthSamples / frequency seconds.</summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool threeD, bool stream)
		{
			AudioClip c = new AudioClip();
			c.name = name; c.samples = lengthSamples; c.channels = channels; c.frequency = frequency;
			c.m_length = frequency > 0 ? (float)lengthSamples / frequency : 0f;
			return c;
		}
	}

	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
	}

	/// <summary>
	/// Loads from the folder "Resources" beside the running assembly. A text file loads as TextAsset; any other file
	/// (an empty placeholder for art) as a blank object of the asked type, or of the type its extension names.
	/// </summary>
	public static class Resources
	{
		static readonly HashSet<string> textExt = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { ".txt", ".xml", ".json", ".csv", ".bytes", ".html", ".htm", ".yaml" };
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		internal static void Reset() { cache.Clear(); }
		static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance ?? typeof(Object);
			string key = path + "|" + type.FullName;
			Object o;
			if (cache.TryGetValue(key, out o) && o != null) return o;
			string file = FindFile(path);
			if (file == null) return null;
			o = FromFile(file, type);
			if (o != null) cache[key] = o;
			return o;
		}
		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
		public static T[] LoadAll<T>(string path) where T : Object { return Array.ConvertAll(LoadAll(path, typeof(T)), o => (T)o); }
		public static Object[] LoadAll(string path, Type type)
		{
			List<Object> r = new List<Object>();
			string dir = Path.Combine(Root, path);
			if (Directory.Exists(dir))
				foreach (string f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
				{
					string rel = Path.GetRelativePath(Root, f).Replace('\\', '/');
					Object o = Load(rel.Substring(0, rel.Length - Path.GetExtension(rel).Length), type);
					if (o != null && !r.Contains(o)) r.Add(o);
				}
			return r.ToArray();
		}
		/// <summary>
		/// Frees nothing and gives an already finished operation, so loaded assets stay in the
		/// cache, while Unity unloads assets that are no longer referenced.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(true); }

		static string FindFile(string path)
		{
			string full = Path.Combine(Root, path.Replace('\\', '/'));
			string dir = Path.GetDirectoryName(full), name = Path.GetFileName(full);
			if (!Directory.Exists(dir) || name.Length == 0) return null;
			string loose = null;
			foreach (string f in Directory.GetFiles(dir))
			{
				string n = Path.GetFileNameWithoutExtension(f);
				if (n == name) return f;
				if (loose == null && string.Equals(n, name, StringComparison.OrdinalIgnoreCase)) loose = f;
			}
			return loose;
		}

		static Object FromFile(string file, Type type)
		{
			string name = Path.GetFileNameWithoutExtension(file), ext = Path.GetExtension(file).ToLowerInvariant();
			bool empty = new FileInfo(file).Length == 0;
			if (textExt.Contains(ext) && !empty)
				return type.IsAssignableFrom(typeof(TextAsset)) ? new TextAsset(name, File.ReadAllBytes(file)) : null;
			Type t = type;
			if (t == typeof(Object))
				t = ext == ".png" || ext == ".jpg" || ext == ".psd" || ext == ".tga" ? typeof(Texture2D)
					: ext == ".wav" || ext == ".mp3" || ext == ".ogg" || ext == ".aif" ? typeof(AudioClip)
					: ext == ".mat" ? typeof(Material) : ext == ".shader" ? typeof(Shader)
					: ext == ".anim" ? typeof(AnimationClip) : textExt.Contains(ext) ? typeof(TextAsset) : typeof(GameObject);
			if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
			{
				// a template (prefab asset): out of the scene; Instantiate makes live clones
				GameObject go = new GameObject(name, false, true);
				if (t == typeof(GameObject)) return go;
				if (t == typeof(Transform)) return go.transform;
				if (t.IsAbstract) return null;
				return go.AddComponent(t);
			}
			if (t == typeof(Material)) { Material m = new Material(Shader.Find("Diffuse")); m.name = name; return m; }
			if (t == typeof(Texture)) t = typeof(Texture2D);
			if (t.IsAbstract || !typeof(Object).IsAssignableFrom(t)) return null;
			Object o = (Object)Activator.CreateInstance(t, true);
			o.name = name;
			return o;
		}
	}

	/// <summary>No network here: finishes after a frame with an error, no texture, empty data.</summary>
	public sealed class WWW : YieldInstruction, IDisposable
	{
		readonly int startFrame;
		public WWW(string url) { this.url = url; startFrame = Player.frameCount; }
		public WWW(string url, WWWForm form) : this(url) { }
		public WWW(string url, byte[] postData) : this(url) { }
		public string url { get; private set; }
		public bool isDone { get { return Player.frameCount > startFrame; } }
		public float progress { get { return isDone ? 1f : 0f; } }
		public string error { get { return isDone ? "Could not resolve host: no network on this machine" : null; } }
		public string text { get { return ""; } }
		public byte[] bytes { get { return new byte[0]; } }
		public Texture2D texture { get { return null; } }
		public AudioClip audioClip { get { return null; } }
		public void Dispose() { }
	}

	public sealed class WWWForm
	{
		/// <summary>
		/// Fields are ignored in this stub, unlike Unity, where they make up the posted form data.
		/// </summary>
		public void AddField(string fieldName, string value) { }
		public void AddField(string fieldName, int i) { }
	}
}
