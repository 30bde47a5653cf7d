/*
 * Shows one purchasable item: its price and currency come from the definition, the owned quantity
 * from the profile, and the price turns red when the player can't afford it. Clicking buys one
 * item through the upgrade manager and closes the top panel.
 */
using UnityEngine;

public class UpgradeItemButton : UpgradeButton
{
	private const string KEY_BUY_UNIT = "buyUnit";
	private const string KEY_UPGRADE_PRICE = "upgradePrice";
    private const string KEY_UNLOCK_LEVEL = "unlockLevel";
    private const string KEY_UNLOCK_PRICE = "unlockPrice";

	private int qty;

    public UISysFontLabel qtyText;

	/// <summary>
	/// The quantity is passed to the base class in the level slot.
	/// </summary>
	public override void SetupButton (UIPanel buttonOwner, PurchaseType type, Configuration config, Definition def, int qty)
	{
		this.qty = qty;
		base.SetupButton (buttonOwner, type, config, def, qty);
	}

    public override void RefreshButton()
	{
		base.RefreshButton ();

        // Items never show as maxed and never show a level; the action label is always the
        // localized buy text.
        isMaxLevel = false;
        buttonLabel.Text = Localization.instance.Get("txt_Buy");

        levelLabel.enabled = false;
	
		// A missing buy unit becomes "0", which Enum.Parse reads as the BuyUnit member with
		// numeric value 0; a missing price becomes 0.
		string unitStr = def.AttributeMap[KEY_BUY_UNIT] == null ? "0" : def.AttributeMap[KEY_BUY_UNIT].ToString();
		int upgradePrice = def.AttributeMap[KEY_UPGRADE_PRICE] == null ? 0 : int.Parse(def.AttributeMap[KEY_UPGRADE_PRICE].ToString());
		BuyUnit unit = (BuyUnit)System.Enum.Parse(typeof(BuyUnit), unitStr);

		buyUnitSprite.enabled = true;
		// Any unit other than Coins shows the gem icon.
		buyUnitSprite.spriteName = unit == BuyUnit.Coins ? "icon_gold" : "icon_gem";
		buyAmountLabel.Text = upgradePrice.ToString();

		// In-game quantities take precedence; before-game items fall back to BeforeGameItemQty,
		// where a missing key yields 0.
		if(Manager.UserProfileManager.GetSelectedProfile().InGameItemQty.ContainsKey(def.Key))
		{
			qty = Manager.UserProfileManager.GetSelectedProfile().InGameItemQty[def.Key];
		}
		else
		{
			Manager.UserProfileManager.GetSelectedProfile().BeforeGameItemQty.TryGetValue(def.Key, out qty);
		}
		this.qtyText.Text = "x " + qty;
		

		UserProfile user = Manager.UserProfileManager.GetSelectedProfile();
		int userCash = unit == BuyUnit.Coins ? user.Coins : user.Gems;

		// This only ever sets the flag and turns the price red; nothing here clears them.
		if(userCash < upgradePrice)
		{
			this.notEnoughCash = true;
			buyAmountLabel.color = Color.red;
		}
	}

    public override void ClickUpgrade()
	{
		Debug.Log ("upgrade called");
		
		if(Manager.UpgradeManager.PurchaseItem(def.Key))
		{
			tabHost.CurrentTab.RefreshTab(false);
		}

        // The top panel closes whether or not the purchase succeeded.
        Manager.PanelManager.CloseLastPanel();
	}

}
