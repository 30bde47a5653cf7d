using UnityEngine;

/// <summary>
/// Added to the Manager on first use; holds the sound bank.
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

	private AudioSource backgroundMusic;

	/// <summary>
	/// Plays a clip once at the sound effect volume.
	/// </summary>
	public void Play(AudioClip clip) {
		SoundControl.PlayClip(clip, false);
	}

	/// <summary>
	/// Loops the clip as the music, at the music volume.
	/// </summary>
	public void PlayBackgroundMusic(AudioClip clip) {
		if (backgroundMusic == null) {
			backgroundMusic = gameObject.AddComponent<AudioSource>();
			backgroundMusic.loop = true;
		}
		backgroundMusic.clip = clip;
		ReloadSoundVolume();
		backgroundMusic.Play();
	}

	public void StopBackgroundMusic() {
		if (backgroundMusic != null) {
			backgroundMusic.Stop();
		}
	}

	/// <summary>
	/// Applies the stored music volume to the playing music.
	/// </summary>
	public void ReloadSoundVolume() {
		if (backgroundMusic != null) {
			backgroundMusic.volume = Manager.UserProfileManager.BackgroundMusicVolume;
		}
	}
}
