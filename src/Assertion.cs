using UnityEngine;

public static class Assertion {
	/// <summary>
	/// Logs the message as an error when the condition does not hold.
	/// </summary>
	public static void Assert(bool condition, string message) {
		if (!condition) {
			Debug.LogError("Assertion failed: " + message);
		}
	}
}
