using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What a unit sees through its vision trigger.
/// </summary>
public class Vision : MonoBehaviour {
	[SerializeField]
	private PhysicsEventDispatcher visionTracker;

	private List<Unit> seen = new List<Unit>();

	/// <summary>
	/// A living unit is seen to the right of this one.
	/// </summary>
	public bool HasRightTarget {
		get { return seen.Exists(unit => unit != null && !unit.IsDead && unit.transform.position.x > transform.position.x); }
	}

	void Start() {
		visionTracker.TriggerEnterHandler += HandleEnter;
		visionTracker.TriggerExitHandler += HandleExit;
	}

	void HandleEnter(Collider other) {
		Unit unit = Unit.AttachedTo<Unit>(other);
		if (unit != null && !seen.Contains(unit)) {
			seen.Add(unit);
		}
	}

	void HandleExit(Collider other) {
		seen.Remove(Unit.AttachedTo<Unit>(other));
	}
}
