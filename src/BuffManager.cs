using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The buffs running on a unit, each for its length. An "Armor" buff takes its value off every hit.
/// </summary>
public class BuffManager : MonoBehaviour {
	public const string ARMOR = "Armor";

	private List<BuffData> buffs = new List<BuffData>();
	private List<float> endTimes = new List<float>();

	public static void AddBuff(BuffData data, Unit target) {
		BuffManager manager = target.GetComponent<BuffManager>();
		if (manager == null) {
			manager = target.gameObject.AddComponent<BuffManager>();
		}
		manager.buffs.Add(data);
		manager.endTimes.Add(Time.time + data.length);
	}

	/// <summary>
	/// The summed value of the running buffs of that kind; ended buffs are dropped here.
	/// </summary>
	public float GetValue(string id) {
		float value = 0f;
		for (int i = buffs.Count - 1; i >= 0; i--) {
			if (endTimes[i] <= Time.time) {
				buffs.RemoveAt(i);
				endTimes.RemoveAt(i);
			} else if (buffs[i].id == id) {
				value += buffs[i].value;
			}
		}
		return value;
	}
}
