/// <summary>
/// Spends and grants currency and buys upgrades for the selected profile.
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
		profile.SaveUserProfile();
	}
}
