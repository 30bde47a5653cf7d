using UnityEngine;

/// <summary>
/// Sits on a trigger collider and passes what enters or leaves it to the subscribers.
/// </summary>
public class PhysicsEventDispatcher : MonoBehaviour {
	public delegate void TriggerEventHandler(Collider other);

	public event TriggerEventHandler TriggerEnterHandler;
	public event TriggerEventHandler TriggerExitHandler;

	void OnTriggerEnter(Collider other) {
		if (TriggerEnterHandler != null) {
			TriggerEnterHandler(other);
		}
	}

	void OnTriggerExit(Collider other) {
		if (TriggerExitHandler != null) {
			TriggerExitHandler(other);
		}
	}
}
