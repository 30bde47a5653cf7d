/*
 * Spawns units from summonKeys for this unit's owner, and reports whether a marker with markerId
 * has entered markerTracker's trigger, listening only while the component is enabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SummoningSpell : Action {
	[SerializeField]
	PhysicsEventDispatcher markerTracker;
	[SerializeField]
	int markerId;
	[SerializeField]
	List<string> summonKeys;
	public int MarkerId {
		get { return markerId; }
		set { markerId = value; }
	}
	
	UnitManager unitManager = null;
	UnitOwner unitOwner;
	List<Marker> markers;
	public bool ReachedMarker {
		get {
			// Markers are only ever added, so once this is true it stays true.
			return markers.Count > 0;
		}
	}
	
	public void AddSummonKey(string summonKey) {
		summonKeys.Add(summonKey);
	}
	
	// Use this for initialization
	void Awake () {
		GameObject gameCore = GameObject.Find("GameCore");
		if(gameCore != null) {
			unitManager = gameCore.GetComponent<UnitManager>();
		}
		markers = new List<Marker>();
		Unit unit = GetComponent<Unit>();
		unitOwner = unit.UnitOwner;
	}
	
	void OnEnable() {
		markerTracker.TriggerEnterHandler += HandleMarkerTrackerEnter;
	}
	
	void OnDisable() {
		markerTracker.TriggerEnterHandler -= HandleMarkerTrackerEnter;
	}
	
	void HandleMarkerTrackerEnter (Collider other) {
		// The collider must have an attached rigidbody; each matching marker is recorded only
		// once.
		Marker marker = other.attachedRigidbody.GetComponent<Marker>();
		if(marker != null) {
			if(marker.Id == markerId && !markers.Contains(marker)) {
				markers.Add(marker);
			}
		}
	}
	
	IEnumerator Summon() {
		// The position is captured once, so units appear where the parent stood when summoning
		// began. Each key waits 0.3 s before spawning, so 3 keys take about 0.9 s.
		Vector3 summonPosition = transform.parent.position;
		if(unitManager != null) {
			foreach(string summonKey in summonKeys) {
				yield return new WaitForSeconds(0.3f);
				unitManager.UnitSpawn(summonKey, summonPosition, unitOwner);
				unitManager.ProgressBar.AddStageEnemies(1);
			}
		}
	}
	
}
