/*
 * Builds the item tab of the upgrade screen. Start gathers shared and PVE in-game items, plus
 * before-game items enabled for the player's current game mode, and creates one UpgradeItemButton
 * row per item that has a quantity entry. ShowPanel activates and refreshes every row when the tab
 * is shown and deactivates them when it is hidden. A button's not-enough-cash callback opens a
 * shop or transfer popup, and closing that popup refreshes the current tab. Start must run before
 * ShowPanel(true), since only the hide path tolerates a null button list.
 */
using UnityEngine;
using System.Collections.Generic;

public class UpgradeItem : UITabController
{
	public GameObject upgradeItem;

	[SerializeField]
    private UITable addTarget;
    
    [SerializeField]
    private UITabHost tabHost;
    
    private List<UpgradeButton> upgradeButtonList;

    public void Start()
    {
        UIPanel parentPanel = NGUITools.FindInParents<UIPanel>(this.gameObject); //Parent panel for slider

        UserProfileManager upm = Manager.UserProfileManager;
        UserProfile user = upm.GetSelectedProfile();
        
        upgradeButtonList = new List<UpgradeButton>();

        //Setup inGameItem buttons

        GameObject newButton;
        Definition def;
        UpgradeButton button;

		// A copy, so adding before-game quantities below never modifies the profile's own
		// dictionary.
		Dictionary<string, int> itemMap = new Dictionary<string, int>(user.InGameItemQty);

		List<Definition> itemDefs = Manager.ItemConfig.GetSharedInGameItemList().ArrayToList();
		itemDefs.AddRange(Manager.ItemConfig.GetPVEInGameItemList().ArrayToList());

		for(int i = 0; i < Manager.ItemConfig.BeforeItemList.Count; i++)
		{
			def = (Definition)Manager.ItemConfig.BeforeItemList[i];
			
			// The definition carries one attribute per GamePlayMode name; the item is offered only
			// when the attribute for the current mode equals "1".
			if((string)def.AttributeMap[System.Enum.GetName(typeof(GamePlayMode), user.GameMode)] == "1")
			{
				itemDefs.Add(def);

				int qty = 0;
				// TryGetValue leaves qty at 0 when the profile has no entry for this item.
				Manager.UserProfileManager.GetSelectedProfile().BeforeGameItemQty.TryGetValue(def.Key, out qty);

				// Dictionary.Add throws if the key is already present, e.g. when the same key is
				// also an in-game item.
				itemMap.Add(def.Key, qty);
			}
		}

		for(int i = 0; i <  itemDefs.Count; i++)
		{
			// Items with no quantity entry in itemMap get no row.
			if(itemMap.ContainsKey(itemDefs[i].Key))
			{
				Configuration config = Manager.ItemConfig;
				
				newButton = (GameObject)Instantiate(upgradeItem);
				newButton.transform.parent = addTarget.transform;
				newButton.transform.localScale = Vector3.one;
				newButton.transform.localPosition = Vector3.zero;
				
				// Any UIPanel on the instantiated row is removed, so its widgets are left to the
				// enclosing panel.
				if(newButton.GetComponent<UIPanel>() != null)
				{
					Radical.RemoveComponent(newButton, typeof(UIPanel));
				}
				
				// The button sits on a child of the row; ShowPanel later toggles the button's
				// parent object to show or hide it.
				button = newButton.GetComponentInChildren<UpgradeItemButton>();
				button.SetupButton(parentPanel, PurchaseType.Item, config, itemDefs[i], itemMap[itemDefs[i].Key]);
				// Lets a purchase the player can't afford ask this tab to open a shop or transfer
				// popup.
				button.OnNotEnoughCash = new UpgradeButton.PurchaseHandler(OnNotEnoughCash);
                upgradeButtonList.Add(button);
			}
		}

        //Reposition table
        addTarget.Reposition();

        //Initially hide all buttons
        ShowPanel(false, false);
    }
   

    /// <summary>
    /// The one-argument form always animates the transition.
    /// </summary>
    public override void ShowPanel(bool show)
    {
        ShowPanel(show, true);
    }

    public override void ShowPanel(bool show, bool playAnimation)
    {
        base.ShowPanel(show, playAnimation);

        if(show)  //Need to iterate and update button level and state info
        {
            for(int i = 0; i < upgradeButtonList.Count; i++)
            {
                upgradeButtonList[i].transform.parent.gameObject.SetActive(true);
                // Each show refreshes every button, so quantities and prices changed while the tab
                // was hidden are picked up.
                upgradeButtonList[i].RefreshButton();
            }
        }
        else if(upgradeButtonList != null) //Hide Unit upgrade buttons
        {
            for(int i = 0; i < upgradeButtonList.Count; i++)
            {
                upgradeButtonList[i].transform.parent.gameObject.SetActive(false);
            }
        }

        addTarget.Reposition();
    }

    public void OnNotEnoughCash(BuyUnit uType)
    {
        // A gem shortfall opens the shop popup; any other currency opens the transfer popup. Both
        // report back to OnShopPopupClose.
        if(uType == BuyUnit.Gems)
        {
            Manager.PopupManager.ShowPopup(
                PopupType.Shop, 
                new PopupController.PopupHandler(OnShopPopupClose), 
                null, 
                null);
        }
        else
        {
            Manager.PopupManager.ShowPopup(
                PopupType.Transfer,
                new PopupController.PopupHandler(OnShopPopupClose),
                null,
                null);
        }
    }

    public void OnShopPopupClose(PopupResponse response)
    {
        // Confirm and Close both refresh the current tab; Cancel leaves it unchanged, and a null
        // tabHost skips the refresh.
        switch(response)
        {
        case PopupResponse.Confirm:
            if(tabHost != null)
            {
                tabHost.RefreshCurrentTab();
            }
            break;
        case PopupResponse.Cancel:break;
        case PopupResponse.Close:
            if(tabHost != null)
            {
                tabHost.RefreshCurrentTab();
            }
            break;
        }
    }
}
