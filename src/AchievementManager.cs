using UnityEngine;

public class AchievementManager : MonoBehaviour {
	/// <summary>
	/// Called after a won stage: each map achievement whose "stageLevel" (the global stage level
	/// that DungeonConfiguration.GetStageLevel gives) the won stage has reached grants its
	/// "quantity" of "unitType" once per profile; the record is the key pair "HeroKey.achievement".
	/// </summary>
	public void ProcessMapAchievement() {
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		int wonStageLevel = Manager.DungeonConfig.GetStageLevel(profile.CurrentDungeon, profile.CurrentStage);
		foreach (string key in Manager.AchConfig.GetKeys(null, null)) {
			Definition def = Manager.AchConfig.GetDefinitionByInternalKey(key);
			string earnedKey = profile.HeroKey + "." + key;
			if (wonStageLevel >= int.Parse(def.GetAttributeValue("stageLevel")) && Manager.UserProfileManager.GetKeyPairConfig(earnedKey) == null) {
				Manager.UserProfileManager.AddKeyPairConfig(earnedKey, "1");
				Manager.UpgradeManager.Purchase((BuyUnit)System.Enum.Parse(typeof(BuyUnit), def.GetAttributeValue("unitType")), -int.Parse(def.GetAttributeValue("quantity")));
			}
		}
	}
}
