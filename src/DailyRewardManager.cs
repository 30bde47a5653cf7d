using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Daily login gift: one a calendar day, going through the seven gifts "1".."7" of the gift
/// configuration and round again. The last claimed day and the date of the claim are kept in
/// PlayerPrefs.
/// </summary>
public class DailyRewardManager : MonoBehaviour {
	public const string KEY_LAST_DAY = "DailyRewardDay";
	public const string KEY_LAST_DATE = "DailyRewardDate";

	/// <summary>
	/// Today's gift, 1..7: the one after the last claimed, or the one claimed today.
	/// </summary>
	public int AwardGift {
		get {
			int lastDay = PlayerPrefs.GetInt(KEY_LAST_DAY, 0);
			return HasDailyReward() ? lastDay % 7 + 1 : lastDay;
		}
	}

	/// <summary>
	/// True until today's gift is claimed.
	/// </summary>
	public bool HasDailyReward() {
		return PlayerPrefs.GetString(KEY_LAST_DATE, string.Empty) != Today;
	}

	/// <summary>
	/// Shows the week of gifts with today's highlighted and grants today's gift if it is still due;
	/// a refused popup grants nothing.
	/// </summary>
	public void ShowDailyRewardPopup() {
		Localization loc = Localization.instance;
		Definition def = new Definition(((int)PopupType.DailyReward).ToString());
		def.AttributeMap = new Hashtable();
		def.AttributeMap.Add("Title", loc.Get("txt_DailyRewardTitle"));
		def.AttributeMap.Add("Message", loc.Get("txt_DailyRewardMsg"));
		def.AttributeMap.Add("CloseButtonVisible", "true");
		if (Manager.PopupManager.ShowPopup(null, def) != null && HasDailyReward()) {
			ClaimGift(AwardGift);
		}
	}

	/// <summary>
	/// Cookies are coins.
	/// </summary>
	private void ClaimGift(int day) {
		Definition gift = Manager.GiftConfig.GetDefinitionByInternalKey(day.ToString());
		Manager.UpgradeManager.Purchase(BuyUnit.Coins, -int.Parse(gift.GetAttributeValue("Cookies")));
		Manager.UpgradeManager.Purchase(BuyUnit.Gems, -int.Parse(gift.GetAttributeValue("Gems")));
		PlayerPrefs.SetInt(KEY_LAST_DAY, day);
		PlayerPrefs.SetString(KEY_LAST_DATE, Today);
	}

	private static string Today {
		get { return DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture); }
	}
}
