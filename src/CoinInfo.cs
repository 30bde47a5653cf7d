using UnityEngine;

/// <summary>
/// HUD wallet: the selected profile's gems and coins, counted up or down to new totals.
/// </summary>
public class CoinInfo : MonoBehaviour {
	[SerializeField] private UISysFontLabel gemsLabel;
	[SerializeField] private UISysFontLabel coinsLabel;
	[SerializeField] private float countDuration = 0.5f;

	private float gems;
	private float coins;
	private int targetGems;
	private int targetCoins;
	private float gemsStep;
	private float coinsStep;

	void Start() {
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		gems = targetGems = profile.Gems;
		coins = targetCoins = profile.Coins;
		ShowAmounts();
	}

	/// <summary>
	/// Counts the labels from what they show to the new totals within countDuration seconds.
	/// </summary>
	public void SetupCoinAnimation(int newGems, int newCoins) {
		targetGems = newGems;
		targetCoins = newCoins;
		gemsStep = Mathf.Abs(targetGems - gems) / countDuration;
		coinsStep = Mathf.Abs(targetCoins - coins) / countDuration;
	}

	void Update() {
		if (gems != targetGems || coins != targetCoins) {
			gems = Mathf.MoveTowards(gems, targetGems, gemsStep * Time.deltaTime);
			coins = Mathf.MoveTowards(coins, targetCoins, coinsStep * Time.deltaTime);
			ShowAmounts();
		}
	}

	private void ShowAmounts() {
		gemsLabel.Text = Mathf.RoundToInt(gems).ToString();
		coinsLabel.Text = Mathf.RoundToInt(coins).ToString();
	}
}
