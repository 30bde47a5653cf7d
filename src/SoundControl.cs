using UnityEngine;

/// <summary>
/// Sound bank on the Manager: clips by index and by name, played at the stored volumes.
/// </summary>
public class SoundControl : MonoBehaviour {
	public enum CommonSFX {
		Button01,
		Button02,
		PopupClose,
		Warning
	}

	public enum IngameSFX {
		Upgrade
	}

	public AudioClip[] commonSFX = new AudioClip[0];

	/// <summary>
	/// Sounds by index: 0 win, 1 lose, 8 level up, 9.. the heroes' voices.
	/// </summary>
	public AudioClip[] sfx = new AudioClip[0];
	public AudioClip[] ingameSFX = new AudioClip[0];

	private AudioSource bgmSource;

	/// <summary>
	/// The looping music source, made on first use.
	/// </summary>
	public AudioSource BgmSource {
		get {
			if (bgmSource == null) {
				bgmSource = gameObject.AddComponent<AudioSource>();
				bgmSource.loop = true;
				bgmSource.playOnAwake = false;
			}
			return bgmSource;
		}
	}

	/// <summary>
	/// The music clip playing, or last played; null before any.
	/// </summary>
	public AudioClip BgmSound {
		get { return BgmSource.clip; }
	}

	/// <summary>
	/// Plays the music again from its start at that volume, so the player hears the new level.
	/// </summary>
	public void PlayBGMWithVolume(float volume) {
		BgmSource.volume = volume;
		if (BgmSource.clip != null) {
			BgmSource.Play();
		}
	}

	public void PlayCommonSFX(CommonSFX sfx) {
		PlayCommonSFX(sfx, Manager.UserProfileManager.SoundEffectVolume);
	}

	public void PlayCommonSFX(CommonSFX sfx, float volume) {
		if ((int)sfx < commonSFX.Length && commonSFX[(int)sfx] != null) {
			AudioSource source = gameObject.AddComponent<AudioSource>();
			source.clip = commonSFX[(int)sfx];
			source.volume = volume;
			source.Play();
			Destroy(source, source.clip.length);
		}
	}

	public AudioSource PlaySFX(int index) {
		return PlaySFX(index, false);
	}

	/// <summary>
	/// Plays a sound of the bank; null when the bank has no such sound.
	/// </summary>
	public AudioSource PlaySFX(int index, bool loop) {
		return PlayClip(index < sfx.Length ? sfx[index] : null, loop);
	}

	public AudioSource PlaySFX(IngameSFX sound) {
		return PlayClip((int)sound < ingameSFX.Length ? ingameSFX[(int)sound] : null, false);
	}

	/// <summary>
	/// Plays the clip at the sound effect volume on an object of its own, which goes when a clip
	/// played once ends.
	/// </summary>
	public AudioSource PlayClip(AudioClip clip, bool loop) {
		if (clip == null) {
			return null;
		}
		AudioSource source = new GameObject(clip.name).AddComponent<AudioSource>();
		source.clip = clip;
		source.loop = loop;
		source.volume = Manager.UserProfileManager.SoundEffectVolume;
		source.Play();
		if (!loop) {
			Destroy(source.gameObject, clip.length);
		}
		return source;
	}
}
