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

	/// <summary>
	/// Game sounds by index: 0 win, 1 lose, 8 level up.
	/// </summary>
	public AudioClip[] sfx = new AudioClip[0];

	public AudioSource PlaySFX(int index, bool loop) {
		return index < sfx.Length ? PlayClip(sfx[index], loop) : null;
	}

	/// <summary>
	/// Plays the clip at the sound effect volume; a clip played once is removed when it ends.
	/// </summary>
	public AudioSource PlayClip(AudioClip clip, bool loop) {
		if (clip == null) {
			return null;
		}
		AudioSource source = gameObject.AddComponent<AudioSource>();
		source.clip = clip;
		source.loop = loop;
		source.volume = Manager.UserProfileManager.SoundEffectVolume;
		source.Play();
		if (!loop) {
			Destroy(source, clip.length);
		}
		return source;
	}
}
