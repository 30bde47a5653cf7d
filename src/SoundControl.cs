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
}
