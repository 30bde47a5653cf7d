/*
 * Drives one row of an upgrade list: it shows an entry's icon, title, level, price and currency,
 * and takes the player through buying it. SetupButton stores the configuration, definition,
 * purchase type and level, renames the parent object, may apply an automatic unlock, and then
 * calls RefreshButton. RefreshButton recomputes the locked, max-level and not-enough-cash flags
 * from the profile's balance and its furthest stage. A click refreshes again and opens the upgrade
 * popup; confirming there either upgrades through the UpgradeManager or, when cash is short, opens
 * a not-enough popup that can lead on to the shop. The flags, buyUnit, notEnoughAmount and
 * upgradePopup are shared state that the popup callbacks read, so RefreshButton must have run
 * before them.
 */
using System;
using System.Collections;
using UnityEngine;

public class UpgradeButton : MonoBehaviour
{
	/// <summary>
	/// Callback type that carries the currency the player lacks; OnNotEnoughCash has this type and
	/// is invoked only from OnWarningPopupClose.
	/// </summary>
	public delegate void PurchaseHandler(BuyUnit uType);

	/// <summary>
	/// Set by RefreshButton when the balance is below the price; ConfirmUpgrade reads it to choose
	/// between upgrading and showing the not-enough popup.
	/// </summary>
	protected bool notEnoughCash;

	/// <summary>
	/// Set when the next unlock level is above the player's stage level; OnClick does nothing while
	/// it is true.
	/// </summary>
	protected bool isLocked;

	/// <summary>
	/// Set when the level is past the definition's levels or its price is "Max"; OnClick does
	/// nothing while it is true.
	/// </summary>
	protected bool isMaxLevel;

	/// <summary>
	/// Assigned by the owning tab controller after SetupButton; it may be null, which
	/// OnWarningPopupClose checks.
	/// </summary>
	public UpgradeButton.PurchaseHandler OnNotEnoughCash;

	private const string KEY_BUY_UNIT = "buyUnit";

	private const string KEY_UPGRADE_PRICE = "upgradePrice";

	private const string KEY_UNLOCK_LEVEL = "unlockLevel";

	private const string KEY_UNLOCK_PRICE = "unlockPrice";

	/// <summary>
	/// The popup opened by the last click; ConfirmUpgrade sets SkipAnimation on it before stacking
	/// the not-enough popup.
	/// </summary>
	private UpgradePopup upgradePopup;

	private UpgradeManager upgradeMgr;

	protected Configuration config;

	protected Definition def;

	private PurchaseType purType;

	/// <summary>
	/// Items always hold 0 here; a value of -1 makes RefreshButton skip level data and show the Buy
	/// label.
	/// </summary>
	protected int currentLevel;

	private BuyUnit buyUnit;

	/// <summary>
	/// Price minus balance from the last refresh, e.g. 300 - 120 = 180, passed to the not-enough
	/// popup.
	/// </summary>
	private int notEnoughAmount;

	/// <summary>
	/// Found in the parents during setup; ClickUpgrade calls it without a null check, so the row
	/// must sit under a UITabHost.
	/// </summary>
	protected UITabHost tabHost;

	protected UIPanel buttonHolder;

	[SerializeField]
	protected UISysFontLabel buttonLabel;

	[SerializeField]
	protected UISysFontLabel levelLabel;

	[SerializeField]
	protected UISprite buyUnitSprite;

	[SerializeField]
	protected UISysFontLabel buyAmountLabel;

	[SerializeField]
	protected UISprite lockedIcon;

	[SerializeField]
	protected UISysFontLabel unlockMsg;

	[SerializeField]
	protected UISprite upgradeIcon;

	[SerializeField]
	protected UISysFontLabel upgradeTitle;

	[SerializeField]
	protected UIImageButton upgradeButton;

	[SerializeField]
	protected UISysFontLabel newLabel;

	public void Awake()
	{
		// Cached here for ClickUpgrade, so Awake has to run before any upgrade is confirmed.
		this.upgradeMgr = Manager.UpgradeManager;
	}

	public virtual void SetupButton(UIPanel buttonHolder, PurchaseType type, Configuration config, Definition def, int currentLevel)
	{
		this.tabHost = NGUITools.FindInParents<UITabHost>(base.gameObject);
		this.buttonHolder = buttonHolder;
		this.purType = type;
		this.config = config;
		this.def = def;
		// Items ignore the level argument and are always treated as level 0.
		if (this.purType == PurchaseType.Item)
		{
			this.currentLevel = 0;
		}
		else
		{
			this.currentLevel = currentLevel;
		}
		// Concatenation gives "<type>_<key>", e.g. type Hero and key "k" give "Hero_k".
		base.transform.parent.name = string.Concat(new object[]
		{
			type,
			"_",
			def.Key
		});
		// When AutoUnlock returns true, the caller's level is replaced by the level now stored in
		// the profile, so the row shows the unlocked level.
		if (Manager.UpgradeManager.AutoUnlock(this.purType, config, def))
		{
			this.currentLevel = int.Parse(Manager.UserProfileManager.GetSelectedProfile().GetCurrentLevel(config, def.Key).LevelNum);
		}
		this.RefreshButton();
	}

	public virtual void RefreshButton()
	{
		// Every flag and the badge are cleared first, so nothing from an earlier refresh survives.
		this.newLabel.enabled = false;
		this.notEnoughCash = false;
		this.isLocked = false;
		this.isMaxLevel = false;
		// Restores the normal price colour, because a short balance further down turns it red.
		this.buyAmountLabel.color = new Color(0.2578125f, 0.16015625f, 0.1015625f, 1f);
		Localization localization = Localization.instance;
		this.buttonLabel.Text = localization.Get("txt_LevelUp");
		// Fallbacks when no level data applies: the definition's buyUnit or "0", and its
		// unlockPrice or 0; Enum.Parse accepts "0" as the numeric member value.
		string buyUnitName = (this.def.AttributeMap["buyUnit"] != null) ? this.def.AttributeMap["buyUnit"].ToString() : "0";
		int price = (this.def.AttributeMap["unlockPrice"] != null) ? int.Parse(this.def.AttributeMap["unlockPrice"].ToString()) : 0;
		ObjectLevelDefinition specificLevel = this.config.GetSpecificLevel(this.def.Key, this.currentLevel);
		// Level data is used only when that level exists, the level is not -1 and the entry is not
		// an Item.
		if (specificLevel != null && this.currentLevel != -1 && this.purType != PurchaseType.Item)
		{
			this.levelLabel.Text = localization.Get("txt_Level") + " " + this.currentLevel;
			buyUnitName = specificLevel.GetAttributeValue("buyUnit");
			// A level whose price is "Max" leaves the fallback price in place; the max-level
			// branch below then replaces the text.
			if (!specificLevel.GetAttributeValue("upgradePrice").Equals("Max"))
			{
				price = int.Parse(specificLevel.GetAttributeValue("upgradePrice"));
			}
		}
		else
		{
			this.levelLabel.Text = " ";
			this.buttonLabel.Text = localization.Get("txt_Buy");
		}
		// Enum.Parse throws if the name matches no BuyUnit member.
		this.buyUnit = (BuyUnit)Enum.Parse(typeof(BuyUnit), buyUnitName);
		this.buyUnitSprite.enabled = true;
		// Every unit other than Gems shows the gold icon.
		this.buyUnitSprite.spriteName = ((this.buyUnit != BuyUnit.Gems) ? "icon_gold" : "icon_gem");
		this.buyUnitSprite.MakePixelPerfect();
		this.buyAmountLabel.Text = price.ToString();
		UserProfile selectedProfile = Manager.UserProfileManager.GetSelectedProfile();
		// Progress is the stage level of the last stage in the last dungeon recorded in the
		// profile.
		int lastDungeon = selectedProfile.GetLastDungeon();
		int lastStage = selectedProfile.GetLastStage(lastDungeon);
		int stageLevel = Manager.DungeonConfig.GetStageLevel(lastDungeon, lastStage);
		// Example: next unlock level 5 and stage level 3 lock the row, and the message is
		// formatted with 5.
		if (Manager.UpgradeManager.NextUnlockLevel(this.purType, this.def) > stageLevel)
		{
			this.isLocked = true;
			this.buyAmountLabel.Text = localization.Get("txt_Lock");
			this.unlockMsg.enabled = true;
			int unlockLevel = Manager.UpgradeManager.NextUnlockLevel(this.purType, this.def);
			this.unlockMsg.Text = string.Format(localization.Get("txt_LockMsg"), unlockLevel);
			this.levelLabel.enabled = false;
			this.buttonLabel.enabled = false;
			this.buyUnitSprite.enabled = false;
		}
		else
		{
			this.unlockMsg.enabled = false;
			this.levelLabel.enabled = true;
			this.buttonLabel.enabled = true;
			// The "new" badge shows when the entry's unlockLevel equals the current stage level,
			// e.g. both 4, but never at stage level 1.
			if (stageLevel != 1 && this.def.AttributeMap["unlockLevel"] != null && int.Parse(this.def.GetAttributeValue("unlockLevel")) == stageLevel)
			{
				Debug.Log("KEY_UNLOCK_LEVEL - " + int.Parse(this.def.GetAttributeValue("unlockLevel")) + " lastLevel - " + stageLevel);
				this.newLabel.enabled = true;
			}
		}
		this.lockedIcon.enabled = this.isLocked;
		// Runs after the lock branch, so a maxed entry shows the Max texts even when it is also
		// locked.
		if (this.def.LevelArray.Count < this.currentLevel || (specificLevel != null && specificLevel.LevelNum != "-1" && specificLevel.GetAttributeValue("upgradePrice").Equals("Max")))
		{
			this.isMaxLevel = true;
			this.buyAmountLabel.Text = localization.Get("txt_Max");
			this.buttonLabel.Text = localization.Get("txt_MaxLevel");
			this.buyUnitSprite.enabled = false;
		}
		this.upgradeIcon.spriteName = (string)this.def.AttributeMap["icon"];
		this.upgradeTitle.Text = localization.Get(this.def.GetAttributeValue("name"));
		// Coins pay for every unit except Gems.
		int balance = (this.buyUnit != BuyUnit.Gems) ? selectedProfile.Coins : selectedProfile.Gems;
		// Example: price 300 and 120 coins set notEnoughCash; the price turns red only when it is
		// actually shown, not when it reads Lock or Max.
		if (balance < price)
		{
			this.notEnoughCash = true;
			this.notEnoughAmount = price - balance;
			if (!this.isMaxLevel && !this.isLocked)
			{
				this.buyAmountLabel.color = Color.red;
			}
		}
	}

	private void OnClick()
	{
		// Refreshes first so that the flags match the balance and progress at the moment of the
		// click.
		this.RefreshButton();
		if (this.isLocked || this.isMaxLevel)
		{
			return;
		}
		// The upgrade popup opens either way; ConfirmUpgrade reads notEnoughCash later to decide
		// what Confirm does.
		if (this.notEnoughCash && !this.isMaxLevel)
		{
			Manager.Audio.SoundControl.PlayCommonSFX(SoundControl.CommonSFX.Button02);
			this.upgradePopup = (Manager.PopupManager.ShowPopup(PopupType.Upgrade, new PopupController.PopupHandler(this.ConfirmUpgrade), this.config, this.def) as UpgradePopup);
		}
		else
		{
			Manager.Audio.SoundControl.PlayCommonSFX(SoundControl.CommonSFX.Button02);
			this.upgradePopup = (Manager.PopupManager.ShowPopup(PopupType.Upgrade, new PopupController.PopupHandler(this.ConfirmUpgrade), this.config, this.def) as UpgradePopup);
		}
	}

	/// <summary>
	/// Shows an information popup with the entry's icon, description and name, and hides both OK
	/// and Cancel.
	/// </summary>
	public virtual void OnClickIcon()
	{
		Localization localization = Localization.instance;
		Hashtable hashtable = new Hashtable();
		hashtable.Add("Image", this.def.AttributeMap["icon"]);
		// Layout values are passed to the popup as "x,y" strings.
		hashtable.Add("ImagePosition", "4,65");
		hashtable.Add("ImageBGPosition", "0,65");
		hashtable.Add("ImageScale", "112,112");
		hashtable.Add("Message", localization.Get((string)this.def.AttributeMap["Description"]));
		hashtable.Add("MessagePosition", "0,-120");
		hashtable.Add("MessageLineWidth", "460");
		// The language at index 6 of the language list gets a smaller message scale.
		if (Localization.instance.currentLanguage == Localization.instance.languages[6].name)
		{
			hashtable.Add("MessageScale", "18,18");
		}
		else
		{
			hashtable.Add("MessageScale", "20,20");
		}
		hashtable.Add("Title", localization.Get((string)this.def.AttributeMap["name"]));
		hashtable.Add("TitlePosition", "0,0");
		hashtable.Add("OKButtonVisible", "False");
		hashtable.Add("CancelButtonVisible", "False");
		// The popup definition is identified by the key "1".
		string key = 1.ToString();
		Definition definition = new Definition(key);
		definition.AttributeMap = hashtable;
		Manager.PopupManager.ShowPopup(null, definition);
		Manager.Audio.SoundControl.PlayCommonSFX(SoundControl.CommonSFX.Button02);
	}

	/// <summary>
	/// Upgrades through the UpgradeManager and, only on success, refreshes the tab, plays the sound
	/// and logs the change.
	/// </summary>
	public virtual void ClickUpgrade()
	{
		// The level is read before the upgrade so the log can record the transition.
		int fromLevel = int.Parse(Manager.UserProfileManager.GetSelectedProfile().GetCurrentLevel(this.config, this.def.Key).LevelNum);
		if (this.upgradeMgr.Upgrade(this.purType, this.config, this.def.Key))
		{
			if (this.purType == PurchaseType.Hero)
			{
				Manager.M3Wrapper.CompleteAction("1stUpgradeHero");
			}
			// Example: levels 2 then 3 log "2>3" under the key and "key:3" as ToLevel.
			this.currentLevel = int.Parse(Manager.UserProfileManager.GetSelectedProfile().GetCurrentLevel(this.config, this.def.Key).LevelNum);
			this.tabHost.CurrentTab.RefreshTab(false);
			Manager.Audio.SoundControl.PlaySFX(SoundControl.IngameSFX.Upgrade);
			Hashtable hashtable = new Hashtable();
			hashtable.Add("ID", this.def.Key);
			hashtable.Add("ToLevel", this.def.Key + ":" + this.currentLevel);
			hashtable.Add(this.def.Key, fromLevel.ToString() + ">" + this.currentLevel);
			M3Wrapper.LogEventParams("[PVE] Upgrade " + Enum.GetName(typeof(PurchaseType), this.purType), hashtable);
		}
	}

	/// <summary>
	/// Callback of the upgrade popup; Cancel and Close do nothing.
	/// </summary>
	private void ConfirmUpgrade(PopupResponse response)
	{
		switch (response)
		{
		case PopupResponse.Cancel:
		case PopupResponse.Close:
			break;
		case PopupResponse.Confirm:
			if (this.notEnoughCash)
			{
				// Skips the upgrade popup's animation so the not-enough popup can open straight
				// over it.
				this.upgradePopup.SkipAnimation = true;
				Hashtable hashtable = new Hashtable();
				if (this.buyUnit == BuyUnit.Gems)
				{
					hashtable.Add("Title", Localization.instance.Get("txt_NotEnoughGemsTitle"));
					hashtable.Add("Message", " ");
				}
				else
				{
					hashtable.Add("Title", Localization.instance.Get("txt_NotEnoughCoinTitle"));
					hashtable.Add("Message", " ");
				}
				hashtable.Add("NotEnoughAmount", this.notEnoughAmount.ToString());
				hashtable.Add("BuyUnit", this.buyUnit.ToString());
				hashtable.Add("CloseButtonVisible", "true");
				hashtable.Add("OKButtonVisible", "false");
				hashtable.Add("CancelButtonVisible", "false");
				hashtable.Add("PopupIcon", "icon_gold");
				// The not-enough popup uses the definition key "18", and its result goes to
				// OnNotEnoughPopupClose.
				string key = 18.ToString();
				Definition definition = new Definition(key);
				definition.AttributeMap = hashtable;
				Manager.PopupManager.ShowPopup(new PopupController.PopupHandler(this.OnNotEnoughPopupClose), definition);
			}
			else
			{
				this.ClickUpgrade();
			}
			break;
		}
	}

	/// <summary>
	/// On Confirm, opens the shop showing packages for the currency that was short; the shop's
	/// close comes back to OnShopPopupClose.
	/// </summary>
	public void OnNotEnoughPopupClose(PopupResponse response)
	{
		switch (response)
		{
		case PopupResponse.Cancel:
		case PopupResponse.Close:
			break;
		case PopupResponse.Confirm:
		{
			ShopPopup shopPopup = Manager.PopupManager.ShowPopup(PopupType.Shop, new PopupController.PopupHandler(this.OnShopPopupClose), null, null) as ShopPopup;
			shopPopup.SetupPackage(this.buyUnit);
			break;
		}
		}
	}

	/// <summary>
	/// Close and Confirm redraw the current tab so new balances show; Cancel leaves it as it is.
	/// </summary>
	public void OnShopPopupClose(PopupResponse response)
	{
		switch (response)
		{
		case PopupResponse.Cancel:
			break;
		case PopupResponse.Close:
			if (this.tabHost != null)
			{
				this.tabHost.RefreshCurrentTab();
			}
			break;
		case PopupResponse.Confirm:
			if (this.tabHost != null)
			{
				this.tabHost.RefreshCurrentTab();
			}
			break;
		}
	}

	/// <summary>
	/// The text is chosen from the currency sprite name that RefreshButton set, not from buyUnit.
	/// </summary>
	private void ShowWarningPopup()
	{
		Localization localization = Localization.instance;
		Hashtable hashtable = new Hashtable();
		if (this.buyUnitSprite.spriteName == "icon_gold")
		{
			hashtable.Add("Title", localization.Get("txt_NotEnoughCoinTitle"));
			hashtable.Add("Message", localization.Get("txt_NotEnoughCoinMsg"));
		}
		else
		{
			hashtable.Add("Title", localization.Get("txt_NotEnoughGemsTitle"));
			hashtable.Add("Message", localization.Get("txt_NotEnoughGemsMsg"));
		}
		hashtable.Add("PopupIcon", "icon_caution");
		hashtable.Add("OKButtonLabel", " ");
		hashtable.Add("CancelButtonVisible", "False");
		string key = 1.ToString();
		Definition definition = new Definition(key);
		definition.AttributeMap = hashtable;
		Manager.PopupManager.ShowPopup(new PopupController.PopupHandler(this.OnWarningPopupClose), definition);
	}

	public void OnWarningPopupClose(PopupResponse response)
	{
		// Forwards the currency only on Confirm, and only when an owner has subscribed.
		if (response == PopupResponse.Confirm && this.OnNotEnoughCash != null)
		{
			this.OnNotEnoughCash(this.buyUnit);
		}
	}
}
