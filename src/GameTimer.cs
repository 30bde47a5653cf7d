using UnityEngine;

/// <summary>
/// The battle clock on the "Timer" object; it runs from the start until StopTimer. A TimeLimit of 0
/// means no limit.
/// </summary>
public class GameTimer : MonoBehaviour {
	private float ellapsedTime;
	private bool stopped;

	public float TimeLimit { get; set; }

	public float EllapsedTime {
		get { return ellapsedTime; }
		set { ellapsedTime = value; }
	}

	void Update() {
		if (!stopped) {
			ellapsedTime += Time.deltaTime;
		}
	}

	/// <summary>
	/// Seconds since the battle began.
	/// </summary>
	public float GetTimeBaseOnSecond() {
		return ellapsedTime;
	}

	public bool IsTimeUp() {
		return TimeLimit > 0f && ellapsedTime >= TimeLimit;
	}

	public void StopTimer() {
		stopped = true;
	}
}
