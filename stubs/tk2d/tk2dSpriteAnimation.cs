// Stand-in for 2D Toolkit (Unikron): animation libraries, clips and frames, and the clip player both animators share.
using UnityEngine;

[System.Serializable]
public class tk2dSpriteAnimationFrame
{
	public int spriteId;
	/// <summary>The frame fires its event (animationEventDelegate / AnimationEventTriggered) when this is true.</summary>
	public bool triggerEvent;
	public string eventInfo = "";
	public int eventInt;
	public float eventFloat;
}

[System.Serializable]
public class tk2dSpriteAnimationClip
{
	public enum WrapMode { Loop, LoopSection, Once, PingPong, Single }

	public string name = "";
	public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
	public float fps = 30f;
	public int loopStart;
	public WrapMode wrapMode = WrapMode.Loop;

	public tk2dSpriteAnimationClip() { }

	/// <summary>Code-side builder: a clip of frameCount plain frames.</summary>
	public tk2dSpriteAnimationClip(string name, float fps, WrapMode wrapMode, int frameCount)
	{
		this.name = name;
		this.fps = fps;
		this.wrapMode = wrapMode;
		frames = new tk2dSpriteAnimationFrame[frameCount];
		for (int i = 0; i < frameCount; i++) frames[i] = new tk2dSpriteAnimationFrame { spriteId = i };
	}

	/// <summary>Code-side builder: makes frame `frame` fire an event carrying eventInfo.</summary>
	public tk2dSpriteAnimationClip SetEvent(int frame, string eventInfo, int eventInt = 0, float eventFloat = 0f)
	{
		tk2dSpriteAnimationFrame f = frames[frame];
		f.triggerEvent = true;
		f.eventInfo = eventInfo;
		f.eventInt = eventInt;
		f.eventFloat = eventFloat;
		return this;
	}

	/// <summary>Length of one play of the clip in seconds.</summary>
	public float Duration { get { return fps > 0f ? frames.Length / fps : 0f; } }
}

/// <summary>A library of clips; a clip's id is its index.</summary>
public class tk2dSpriteAnimation : MonoBehaviour
{
	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

	public int GetClipIdByName(string name)
	{
		for (int i = 0; i < clips.Length; i++)
			if (clips[i] != null && clips[i].name == name) return i;
		return -1;
	}

	public tk2dSpriteAnimationClip GetClipByName(string name)
	{
		int id = GetClipIdByName(name);
		return id < 0 ? null : clips[id];
	}

	public tk2dSpriteAnimationClip GetClipById(int id) { return id >= 0 && id < clips.Length ? clips[id] : null; }

	/// <summary>Code-side builder: appends a clip and returns it.</summary>
	public tk2dSpriteAnimationClip AddClip(tk2dSpriteAnimationClip clip)
	{
		tk2dSpriteAnimationClip[] a = new tk2dSpriteAnimationClip[clips.Length + 1];
		clips.CopyTo(a, 0);
		a[clips.Length] = clip;
		clips = a;
		return clip;
	}
}

/// <summary>
/// Plays one clip over time (shared by tk2dAnimatedSprite and tk2dSpriteAnimator). Frame k is reached at k / fps
/// seconds; each frame reached with triggerEvent fires the event callback (frames skipped by a long step too). Loop
/// and PingPong wrap (LoopSection loops from loopStart); Once completes after its last frame: it stops, then the
/// completion callback runs (which may Play another clip). Single shows frame 0 and never completes.
/// </summary>
internal class tk2dClipPlayer
{
	public tk2dSpriteAnimationClip clip;
	public bool playing;
	public int frame;
	float time;
	int lastStep;
	int generation;

	public void Play(tk2dSpriteAnimationClip c)
	{
		generation++;
		clip = c;
		time = 0f;
		frame = 0;
		lastStep = -1;
		playing = c != null && c.frames.Length > 0;
	}

	public void Stop()
	{
		generation++;
		playing = false;
	}

	/// <summary>Advances by dt seconds; onEvent(frameIndex) for event frames, onComplete() at the end of a Once clip.</summary>
	public void Advance(float dt, System.Action<int> onEvent, System.Action onComplete)
	{
		if (!playing || clip == null) return;
		tk2dSpriteAnimationClip c = clip;
		int n = c.frames.Length, gen = generation;
		time += dt * c.fps;
		bool once = c.wrapMode == tk2dSpriteAnimationClip.WrapMode.Once;
		bool single = c.wrapMode == tk2dSpriteAnimationClip.WrapMode.Single;
		int step = single ? 0 : (once ? Mathf.Min((int)time, n - 1) : (int)time);
		for (int k = lastStep + 1; k <= step; k++)
		{
			lastStep = k;
			frame = FrameAt(c, k, n);
			tk2dSpriteAnimationFrame f = c.frames[frame];
			if (f != null && f.triggerEvent && onEvent != null)
			{
				onEvent(frame);
				if (gen != generation) return;
			}
		}
		if (once && time >= n)
		{
			playing = false;
			generation++;
			if (onComplete != null) onComplete();
		}
	}

	static int FrameAt(tk2dSpriteAnimationClip c, int k, int n)
	{
		switch (c.wrapMode)
		{
			case tk2dSpriteAnimationClip.WrapMode.Loop: return k % n;
			case tk2dSpriteAnimationClip.WrapMode.LoopSection:
				int start = Mathf.Clamp(c.loopStart, 0, n - 1);
				return k < n ? k : start + (k - start) % (n - start);
			case tk2dSpriteAnimationClip.WrapMode.PingPong:
				if (n < 2) return 0;
				int p = k % (2 * n - 2);
				return p < n ? p : 2 * n - 2 - p;
			default: return Mathf.Min(k, n - 1);
		}
	}
}
