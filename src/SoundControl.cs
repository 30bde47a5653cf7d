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

	public AudioClip[] commonSFX = new AudioClip[0];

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
}
