using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the player picked up during the battle: coins, gems and item keys.
/// </summary>
public class DropItemsManager : MonoBehaviour {
	private List<string> pickedList = new List<string>();

	public int CollectedCoins { get; set; }

	public int CollectedGems { get; set; }

	public List<string> PickedList {
		get { return pickedList; }
	}

	/// <summary>
	/// The picked items' icons, comma separated; each icon once when distinct.
	/// </summary>
	public string GetPickedItemIcons(bool distinct) {
		List<string> icons = new List<string>();
		foreach (string key in pickedList) {
			string icon = Manager.ItemConfig.GetDefinitionByInternalKey(key).GetAttributeValue("icon");
			if (!distinct || !icons.Contains(icon)) {
				icons.Add(icon);
			}
		}
		return string.Join(",", icons.ToArray());
	}

	/// <summary>
	/// Adds the picked items to the profile's stock and the picked gems to its wallet.
	/// </summary>
	public void SavePickedItem() {
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		foreach (string key in pickedList) {
			Dictionary<string, int> stock = profile.BeforeGameItemQty.ContainsKey(key) ? profile.BeforeGameItemQty : profile.InGameItemQty;
			stock[key] = stock.ContainsKey(key) ? stock[key] + 1 : 1;
		}
		profile.Gems += CollectedGems;
	}

	public void SavePickedCoins() {
		Manager.UserProfileManager.GetSelectedProfile().Coins += CollectedCoins;
	}
}
