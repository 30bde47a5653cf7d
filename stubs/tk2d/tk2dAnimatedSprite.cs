// Stand-in for 2D Toolkit 1.x (Unikron): the animated sprite (clip playback with delegate callbacks).
using UnityEngine;

/// <summary>
/// Plays clips of `anim`. With playAutomatically, clip `clipId` starts in Start. Event frames call
/// animationEventDelegate; the end of a Once clip calls animationCompleteDelegate.
/// </summary>
public class tk2dAnimatedSprite : tk2dSprite
{
	public delegate void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId);
	public delegate void AnimationEventDelegate(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNum);

	public tk2dSpriteAnimation anim;
	public int clipId;
	public bool playAutomatically = true;
	public AnimationCompleteDelegate animationCompleteDelegate;
	public AnimationEventDelegate animationEventDelegate;

	readonly tk2dClipPlayer player = new tk2dClipPlayer();

	public tk2dSpriteAnimationClip CurrentClip { get { return player.clip; } }
	public bool Playing { get { return player.playing; } }
	/// <summary>Length in seconds of the current clip (or of clip `clipId` when none has played yet).</summary>
	public float ClipTimeSeconds
	{
		get
		{
			tk2dSpriteAnimationClip c = player.clip ?? (anim != null ? anim.GetClipById(clipId) : null);
			return c != null ? c.Duration : 0f;
		}
	}

	public void Play() { Play(clipId); }

	public void Play(string name)
	{
		int id = anim != null ? anim.GetClipIdByName(name) : -1;
		if (id < 0) Debug.LogWarning("tk2dAnimatedSprite: no clip named " + name);
		else Play(id);
	}

	public void Play(int id)
	{
		tk2dSpriteAnimationClip c = anim != null ? anim.GetClipById(id) : null;
		if (c == null) return;
		clipId = id;
		player.Play(c);
	}

	public void Stop() { player.Stop(); }

	public bool IsPlaying(string name) { return player.playing && player.clip.name == name; }

	void Start()
	{
		if (playAutomatically && !player.playing) Play(clipId);
	}

	void Update()
	{
		int id = clipId;
		player.Advance(Time.deltaTime, delegate(int frame)
		{
			if (animationEventDelegate != null) animationEventDelegate(this, player.clip, player.clip.frames[frame], frame);
		}, delegate
		{
			if (animationCompleteDelegate != null) animationCompleteDelegate(this, id);
		});
	}
}
