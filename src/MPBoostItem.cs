using System.Collections;
using UnityEngine;

/// <summary>
/// The match starts with the MP generator full.
/// </summary>
public class MPBoostItem : Item {
	public override bool TriggerEffect(GameEventType eventType, Hashtable args) {
		MPGenerator.PlayerMP = GameObject.Find("GameCore").GetComponent<MPGenerator>().Capacity;
		return true;
	}
}
