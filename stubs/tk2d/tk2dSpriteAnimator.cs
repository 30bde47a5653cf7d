// Stand-in for 2D Toolkit 2.x (Unikron): the sprite animator (clip playback with Action callbacks).
using System;
using UnityEngine;

/// <summary>
/// Plays clips of `Library` on the sprite of this object. With playAutomatically, DefaultClip starts in Start.
/// Event frames call AnimationEventTriggered; the end of a Once clip calls AnimationCompleted.
/// </summary>
public class tk2dSpriteAnimator : MonoBehaviour
{
	[SerializeField] tk2dSpriteAnimation library;
	[SerializeField] int defaultClipId;
	public bool playAutomatically = true;
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> AnimationEventTriggered;
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

	readonly tk2dClipPlayer player = new tk2dClipPlayer();

	public tk2dSpriteAnimation Library { get { return library; } set { library = value; } }
	public tk2dSpriteAnimationClip DefaultClip { get { return library != null ? library.GetClipById(defaultClipId) : null; } }
	public tk2dSpriteAnimationClip CurrentClip { get { return player.clip; } }
	public bool Playing { get { return player.playing; } }
	public float ClipTimeSeconds { get { return player.clip != null ? player.clip.Duration : 0f; } }
	public tk2dBaseSprite Sprite { get { return GetComponent<tk2dBaseSprite>(); } }

	public tk2dSpriteAnimationClip GetClipByName(string name) { return library != null ? library.GetClipByName(name) : null; }

	public void Play() { Play(player.clip ?? DefaultClip); }

	public void Play(string name)
	{
		tk2dSpriteAnimationClip c = GetClipByName(name);
		if (c == null) Debug.LogWarning("tk2dSpriteAnimator: no clip named " + name);
		else Play(c);
	}

	public void Play(tk2dSpriteAnimationClip clip)
	{
		if (clip != null) player.Play(clip);
	}

	public void Stop() { player.Stop(); }

	public bool IsPlaying(string name) { return player.playing && player.clip.name == name; }
	public bool IsPlaying(tk2dSpriteAnimationClip clip) { return player.playing && player.clip == clip; }

	void Start()
	{
		if (playAutomatically && !player.playing) Play(DefaultClip);
	}

	void Update()
	{
		player.Advance(Time.deltaTime, delegate(int frame)
		{
			if (AnimationEventTriggered != null) AnimationEventTriggered(this, player.clip, frame);
		}, delegate
		{
			if (AnimationCompleted != null) AnimationCompleted(this, player.clip);
		});
	}
}
