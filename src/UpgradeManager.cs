using System;

/// <summary>
/// Spends and grants currency and buys upgrades and items for the selected profile.
/// </summary>
public class UpgradeManager : UnityEngine.MonoBehaviour {
	/// <summary>
	/// Takes the amount from the profile's coins or gems and saves; a negative amount grants.
	/// </summary>
	public void Purchase(BuyUnit unit, int amount) {
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		if (unit == BuyUnit.Coins) {
			profile.Coins -= amount;
		} else if (unit == BuyUnit.Gems) {
			profile.Gems -= amount;
		}
		profile.SaveCoinsGem();
	}

	/// <summary>
	/// Raises an entry one level, or buys it at level -1, for the price its upgrade row shows:
	/// the current level row's "upgradePrice" in "buyUnit", else the definition's "unlockPrice".
	/// Refused when locked, at the top level or short of cash.
	/// </summary>
	public bool Upgrade(PurchaseType type, Configuration config, string key) {
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		Definition def = config.GetDefinitionByInternalKey(key);
		int level = int.Parse(profile.GetCurrentLevel(config, key).LevelNum);
		string unit = def.GetAttributeValue("buyUnit") ?? "0";
		int price = def.HasAttribute("unlockPrice") ? int.Parse(def.GetAttributeValue("unlockPrice")) : 0;
		ObjectLevelDefinition row = config.GetSpecificLevel(key, level);
		if (row != null && level != -1 && type != PurchaseType.Item) {
			if (row.GetAttributeValue("upgradePrice").Equals("Max")) {
				return false;
			}
			unit = row.GetAttributeValue("buyUnit");
			price = int.Parse(row.GetAttributeValue("upgradePrice"));
		}
		if (def.LevelArray.Count < level || IsLocked(type, def)) {
			return false;
		}
		if (!Spend((BuyUnit)Enum.Parse(typeof(BuyUnit), unit), price)) {
			return false;
		}
		profile.SetLevel(config, key, level == -1 ? 1 : level + 1);
		profile.SaveUserProfile();
		return true;
	}

	/// <summary>
	/// Gives a free entry not owned yet its first level once its unlock level is reached; true when
	/// the profile's level changed.
	/// </summary>
	public bool AutoUnlock(PurchaseType type, Configuration config, Definition def) {
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		ObjectLevelDefinition current = profile.GetCurrentLevel(config, def.Key);
		if (type == PurchaseType.Item || current == null || current.LevelNum != "-1" || IsLocked(type, def)
			|| (def.HasAttribute("unlockPrice") && int.Parse(def.GetAttributeValue("unlockPrice")) > 0)) {
			return false;
		}
		profile.SetLevel(config, def.Key, 1);
		profile.SaveUserProfile();
		return true;
	}

	/// <summary>
	/// The stage level that unlocks the entry ("unlockLevel"), 0 when it has none.
	/// </summary>
	public int NextUnlockLevel(PurchaseType type, Definition def) {
		return def.HasAttribute("unlockLevel") ? int.Parse(def.GetAttributeValue("unlockLevel")) : 0;
	}

	/// <summary>
	/// Buys one item for its "upgradePrice" in its "buyUnit" and adds it to the stock.
	/// </summary>
	public bool PurchaseItem(string itemKey) {
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		Definition def = Manager.ItemConfig.GetDefinitionByInternalKey(itemKey);
		if (!Spend((BuyUnit)Enum.Parse(typeof(BuyUnit), def.GetAttributeValue("buyUnit")), int.Parse(def.GetAttributeValue("upgradePrice")))) {
			return false;
		}
		if (profile.InGameItemQty.ContainsKey(itemKey)) {
			profile.InGameItemQty[itemKey]++;
			profile.SaveInGameQty();
		} else {
			profile.BeforeGameItemQty[itemKey]++;
			profile.SaveBeforeGameItemQty();
		}
		return true;
	}

	private bool IsLocked(PurchaseType type, Definition def) {
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		int lastDungeon = profile.GetLastDungeon();
		return NextUnlockLevel(type, def) > Manager.DungeonConfig.GetStageLevel(lastDungeon, profile.GetLastStage(lastDungeon));
	}

	/// <summary>
	/// Takes the price when the profile can afford it; false and nothing taken otherwise.
	/// </summary>
	public bool Spend(BuyUnit unit, int price) {
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		if ((unit == BuyUnit.Gems ? profile.Gems : profile.Coins) < price) {
			return false;
		}
		Purchase(unit, price);
		return true;
	}
}
