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
}
