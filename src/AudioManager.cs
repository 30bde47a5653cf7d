using UnityEngine;

/// <summary>
/// Added to the Manager on first use; holds the sound bank and plays the music at the stored
/// volumes.
/// </summary>
public class AudioManager : MonoBehaviour {
	private SoundControl soundControl;

	public SoundControl SoundControl {
		get {
			if (soundControl == null) {
				soundControl = gameObject.AddComponent<SoundControl>();
			}
			return soundControl;
		}
	}

	/// <summary>
	/// Loops the clip as the music, at the stored music volume.
	/// </summary>
	public void PlayBackgroundMusic(AudioClip clip) {
		AudioSource music = SoundControl.BgmSource;
		music.clip = clip;
		music.volume = Manager.UserProfileManager.BackgroundMusicVolume;
		music.Play();
	}

	/// <summary>
	/// Applies the stored volumes to the music and to the sound effects still playing.
	/// </summary>
	public void ReloadSoundVolume() {
		AudioSource music = SoundControl.BgmSource;
		foreach (AudioSource source in GetComponents<AudioSource>()) {
			source.volume = source == music ? Manager.UserProfileManager.BackgroundMusicVolume : Manager.UserProfileManager.SoundEffectVolume;
		}
	}
}
