using UnityEngine;

/// <summary>
/// The battle clock on the "Timer" object; it runs from the start until StopTimer. A TimeLimit of 0
/// means no limit.
/// </summary>
public class GameTimer : MonoBehaviour {
	private float elapsedTime;
	private bool stopped;

	public float TimeLimit { get; set; }

	public float ElapsedTime {
		get { return elapsedTime; }
		set { elapsedTime = value; }
	}

	void Update() {
		if (!stopped) {
			elapsedTime += Time.deltaTime;
		}
	}

	/// <summary>
	/// Seconds since the battle began.
	/// </summary>
	public float GetTimeBaseOnSecond() {
		return elapsedTime;
	}

	public bool IsTimeUp() {
		return TimeLimit > 0f && elapsedTime >= TimeLimit;
	}

	public void StopTimer() {
		stopped = true;
	}
}
