using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the item effects, added by class name from the item's "itemClass".
/// </summary>
public abstract class Item : MonoBehaviour {
	public Definition ItemDef { get; set; }

	/// <summary>
	/// Applies the effect for the event; true when it took effect.
	/// </summary>
	public abstract bool TriggerEffect(GameEventType eventType, Hashtable args);

	/// <summary>
	/// Removes this item once its effect is done with.
	/// </summary>
	public void DestroyItem() {
		Destroy(this);
	}

	/// <summary>
	/// The battle's unit manager, on "GameCore".
	/// </summary>
	protected UnitManager Units {
		get { return GameObject.Find("GameCore").GetComponent<UnitManager>(); }
	}
}
