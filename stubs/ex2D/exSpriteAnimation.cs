// Stand-in for ex2D v1 (ex-dev): sprite animation clips (shared clip assets, per-object exSpriteAnimState) with frame events sent by SendMessage.
using System.Collections.Generic;
using UnityEngine;

/// <summary>A clip asset (shared by every object that plays it, as Instantiate copies the reference).</summary>
public class exSpriteAnimClip : Object
{
	public class EventInfo
	{
		public float time;
		public string methodName;
		public object param;
		public SendMessageOptions msgOptions;
	}

	public float length;
	public float speed = 1f;
	public WrapMode wrapMode;
	/// <summary>End time of each frame; Count is the number of frames.</summary>
	public List<float> frameTimes = new List<float>();
	public List<EventInfo> eventInfos = new List<EventInfo>();
}

/// <summary>An object's play state of one clip: time is seconds since the start, not wrapped.</summary>
public class exSpriteAnimState
{
	public exSpriteAnimClip clip;
	public string name;
	public float length;
	public float time;
	public float speed;
	public WrapMode wrapMode;
	public List<float> frameTimes;

	public exSpriteAnimState(exSpriteAnimClip clip)
	{
		this.clip = clip;
		name = clip.name;
		length = clip.length;
		speed = clip.speed;
		wrapMode = clip.wrapMode;
		frameTimes = clip.frameTimes;
	}

	/// <summary>Code-side builder: at `time` (s into the clip) SendMessage(methodName, param) to the object (on the clip, so for every object playing it).</summary>
	public exSpriteAnimState AddEvent(float time, string methodName, object param = null,
		SendMessageOptions msgOptions = SendMessageOptions.DontRequireReceiver)
	{
		clip.eventInfos.Add(new exSpriteAnimClip.EventInfo { time = time, methodName = methodName, param = param, msgOptions = msgOptions });
		return this;
	}
}

/// <summary>
/// Plays one clip at a time; time advances by Time.deltaTime * speed in Update and is not wrapped (so it passes
/// `length` for looping clips). Events fire when their time is reached (each cycle for Loop and PingPong), in
/// time order. Once/Default clips stop at `length` (time = length, IsPlaying false). ClampForever clips hold their
/// last frame and stay playing, time growing past length, until Stop or another Play.
/// </summary>
public class exSpriteAnimation : MonoBehaviour
{
	public List<exSpriteAnimClip> animations = new List<exSpriteAnimClip>();

	readonly Dictionary<exSpriteAnimClip, exSpriteAnimState> states = new Dictionary<exSpriteAnimClip, exSpriteAnimState>();
	exSpriteAnimState current;
	bool fresh;
	int generation;

	/// <summary>Code-side builder: adds a clip of frameCount equal frames and returns this object's state of it.</summary>
	public exSpriteAnimState AddAnimation(string name, float length, WrapMode wrapMode, int frameCount = 1)
	{
		exSpriteAnimClip clip = new exSpriteAnimClip { name = name, length = length, wrapMode = wrapMode };
		for (int i = 1; i <= frameCount; i++) clip.frameTimes.Add(length * i / frameCount);
		animations.Add(clip);
		return GetAnimation(name);
	}

	public exSpriteAnimState GetAnimation(string name)
	{
		foreach (exSpriteAnimClip clip in animations)
		{
			if (clip == null || clip.name != name) continue;
			exSpriteAnimState s;
			if (!states.TryGetValue(clip, out s)) states[clip] = s = new exSpriteAnimState(clip);
			return s;
		}
		return null;
	}

	public void Play(string name) { Play(name, 0); }

	/// <summary>Starts the clip at the start of frame `frame`; events before that point are not sent.</summary>
	public void Play(string name, int frame)
	{
		exSpriteAnimState s = GetAnimation(name);
		if (s == null)
		{
			Debug.LogWarning("exSpriteAnimation: no animation named " + name);
			return;
		}
		generation++;
		current = s;
		s.time = frame > 0 && frame <= s.frameTimes.Count ? s.frameTimes[frame - 1] : 0f;
		fresh = true;
	}

	public void Stop()
	{
		generation++;
		if (current != null) current.time = 0f;
		current = null;
	}

	public bool IsPlaying(string name = null) { return current != null && (name == null || current.name == name); }

	void Update()
	{
		exSpriteAnimState s = current;
		if (s == null) return;
		float from = s.time, to = from + Time.deltaTime * s.speed;
		bool once = s.wrapMode == WrapMode.Once || s.wrapMode == WrapMode.Default;
		if (once && to >= s.length) to = s.length;
		s.time = to;
		bool inclusive = fresh;
		fresh = false;

		List<KeyValuePair<float, exSpriteAnimClip.EventInfo>> due = new List<KeyValuePair<float, exSpriteAnimClip.EventInfo>>();
		bool pingPong = s.wrapMode == WrapMode.PingPong;
		foreach (exSpriteAnimClip.EventInfo e in s.clip.eventInfos)
		{
			float period = s.wrapMode == WrapMode.Loop ? s.length : (pingPong ? 2f * s.length : 0f);
			if (period <= 0f)
			{
				Collect(due, e, e.time, from, to, inclusive);
				continue;
			}
			for (float t = e.time + period * Mathf.Floor((from - e.time) / period); t <= to; t += period)
			{
				Collect(due, e, t, from, to, inclusive);
				if (pingPong && e.time < s.length) Collect(due, e, t + 2f * (s.length - e.time), from, to, inclusive);
			}
		}
		due.Sort((a, b) => a.Key.CompareTo(b.Key));

		int gen = generation;
		foreach (KeyValuePair<float, exSpriteAnimClip.EventInfo> d in due)
		{
			SendMessage(d.Value.methodName, d.Value.param, d.Value.msgOptions);
			if (gen != generation) return;
		}
		if (once && to >= s.length) current = null;
	}

	static void Collect(List<KeyValuePair<float, exSpriteAnimClip.EventInfo>> due, exSpriteAnimClip.EventInfo e, float t, float from, float to, bool inclusive)
	{
		if ((t > from || (inclusive && t >= from)) && t <= to) due.Add(new KeyValuePair<float, exSpriteAnimClip.EventInfo>(t, e));
	}
}
