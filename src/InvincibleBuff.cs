using UnityEngine;

/// <summary>
/// Keeps its unit from harm with a huge Armor buff for the buff's length, then goes.
/// </summary>
public class InvincibleBuff : MonoBehaviour {
	public void AddBuff(BuffData data) {
		BuffManager.AddBuff(data, GetComponent<Unit>());
		Destroy(this, data.length);
	}
}
