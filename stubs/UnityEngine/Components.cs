// Stand-in for the Unity engine (UnityEngine): Camera, Renderer, Animation, AudioSource (no rendering, no sound).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's Camera, Renderer, legacy Animation and AudioSource, timing playback against
	/// Player clocks and mapping points with an orthographic projection only; nothing is rendered
	/// or heard.
	/// </summary>
	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class Camera : Behaviour
	{
		/// <summary>
		/// Defaults to orthographic, but a new Unity camera is perspective; the point mappings
		/// below always use orthographicSize and ignore fieldOfView.
		/// </summary>
		public bool orthographic = true;
		public float orthographicSize = 1f, fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, depth;
		public Color backgroundColor = Color.black;
		public Rect rect = new Rect(0, 0, 1, 1);
		public float aspect { get { return (float)Screen.width / Math.Max(1, Screen.height); } }
		public float pixelWidth { get { return Screen.width * rect.width; } }
		public float pixelHeight { get { return Screen.height * rect.height; } }
		public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, pixelWidth, pixelHeight); } }

		/// <summary>First enabled camera of an active object tagged MainCamera, else the first enabled one.</summary>
		public static Camera main
		{
			get
			{
				// When no camera is tagged MainCamera, this falls back to the first enabled
				// camera; Unity returns null then.
				Camera any = null;
				foreach (Camera c in Player.cameras)
				{
					if (!c.isActiveAndEnabled) continue;
					if (c.gameObject.tag == "MainCamera") return c;
					if (any == null) any = c;
				}
				return any;
			}
		}
		public static Camera mainCamera { get { return main; } }
		public static Camera current { get { return main; } }

		// orthographic mapping: the view spans 2*orthographicSize vertically around the camera position
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = transform.InverseTransformPoint(p);
			Vector3 s = transform.lossyScale; l = Vector3.Scale(l, s);
			float h = orthographicSize, w = h * aspect;
			return new Vector3(0.5f + l.x / (2 * w), 0.5f + l.y / (2 * h), l.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float h = orthographicSize, w = h * aspect;
			Vector3 s = transform.lossyScale;
			Vector3 l = new Vector3((v.x - 0.5f) * 2 * w, (v.y - 0.5f) * 2 * h, v.z);
			return transform.TransformPoint(new Vector3(s.x == 0 ? 0 : l.x / s.x, s.y == 0 ? 0 : l.y / s.y, s.z == 0 ? 0 : l.z / s.z));
		}
		public Vector3 ViewportToScreenPoint(Vector3 v) { Rect r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
		public Vector3 ScreenToViewportPoint(Vector3 p) { Rect r = pixelRect; return new Vector3((p.x - r.x) / r.width, (p.y - r.y) / r.height, p.z); }
	}

	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] Material[] m_Materials = new Material[0];
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isVisible { get { return m_Enabled && m_gameObject.Live; } }
		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
		}
		/// <summary>The object's own material instance (made from the shared one on first use).</summary>
		public Material material
		{
			get
			{
				// Returns the shared material itself, so a change reaches every renderer that
				// shares it; Unity's material gives this renderer its own copy.
				Material m = sharedMaterial;
				if (m == null) sharedMaterial = m = new Material(Shader.Find("Diffuse"));
				return m;
			}
			set { sharedMaterial = value; }
		}
		public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = value ?? new Material[0]; } }
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}

	public class AnimationClip : Object
	{
		public float length;
		public WrapMode wrapMode;
	}

	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float speed = 1f, weight = 1f, time;
		public bool enabled;
		public WrapMode wrapMode;
		public int layer;
		public float length { get { return clip == null ? 0f : clip.length; } }
	}

	/// <summary>Legacy animation: records what is played; a state plays for its clip's length (scaled time).</summary>
	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public bool playAutomatically = true, animatePhysics;
		public WrapMode wrapMode;
		readonly List<AnimationState> states = new List<AnimationState>();
		AnimationState playing;
		double startedAt;
		/// <summary>Names passed to Play/CrossFade, in order.</summary>
		public readonly List<string> played = new List<string>();

		public AnimationState this[string name] { get { return states.Find(s => s.name == name); } }
		public void AddClip(AnimationClip c, string name)
		{
			RemoveClip(name);
			AnimationState s = new AnimationState();
			s.name = name; s.clip = c; s.wrapMode = c == null ? wrapMode : c.wrapMode;
			states.Add(s);
		}
		public void RemoveClip(string name) { states.RemoveAll(s => s.name == name); }
		public bool Play() { return Play(clip == null ? (states.Count > 0 ? states[0].name : "") : clip.name); }
		public bool Play(PlayMode mode) { return Play(); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		public bool Play(string animation, PlayMode mode)
		{
			played.Add(animation);
			playing = this[animation];
			// An unknown name gets a state with no clip, and Play still returns true; Unity
			// returns false when there is no clip to play.
			if (playing == null) { AddClip(clip != null && clip.name == animation ? clip : null, animation); playing = this[animation]; }
			playing.enabled = true; playing.time = 0;
			startedAt = Player.time;
			return true;
		}
		public void CrossFade(string animation) { Play(animation); }
		/// <summary>
		/// fadeLength is ignored, so the new state starts at once with no blend.
		/// </summary>
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public void Stop() { if (playing != null) playing.enabled = false; playing = null; }
		public void Stop(string name) { if (playing != null && playing.name == name) Stop(); }
		public void Rewind() { startedAt = Player.time; }
		public void Rewind(string name) { Rewind(); }
		public void Sample() { }
		public bool IsPlaying(string name) { return isPlaying && playing.name == name; }
		public bool isPlaying
		{
			get
			{
				if (playing == null || !playing.enabled) return false;
				WrapMode w = playing.wrapMode == WrapMode.Default ? wrapMode : playing.wrapMode;
				if (w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever) return true;
				return (Player.time - startedAt) * Math.Abs(playing.speed) < playing.length;
			}
		}
		public IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }
	}

	/// <summary>No sound: playing lasts the clip's length (unscaled time).</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f, panLevel, minDistance = 1f, maxDistance = 500f;
		public bool loop, mute, playOnAwake = true, ignoreListenerVolume, ignoreListenerPause, bypassEffects;
		public int priority = 128;
		double startedAt = -1;
		bool paused;
		/// <summary>
		/// Keeps counting while paused and ignores pitch, unlike Unity, where the playback position
		/// stops during a pause.
		/// </summary>
		public float time { get { return startedAt < 0 ? 0f : (float)(Player.realtime - startedAt); } set { startedAt = Player.realtime - value; } }
		public bool isPlaying { get { return startedAt >= 0 && !paused && clip != null && (loop || Player.realtime - startedAt < clip.length); } }
		public void Play() { startedAt = Player.realtime; paused = false; }
		public void Play(ulong delay) { Play(); }
		public void Stop() { startedAt = -1; paused = false; }
		public void Pause() { paused = true; }
		public void PlayOneShot(AudioClip c) { }
		public void PlayOneShot(AudioClip c, float volumeScale) { }
		public static void PlayClipAtPoint(AudioClip c, Vector3 position) { }
		public static void PlayClipAtPoint(AudioClip c, Vector3 position, float volume) { }
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause;
	}
}
