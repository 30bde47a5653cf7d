/*
 * Builds the support tab of the upgrade screen in a fixed row order: the base row, the MP
 * generator row, one creature row per environment unit, then one support row for every other
 * support level in the profile. Each row is instantiated from a prefab, parented under the table,
 * stripped of its own UIPanel and given the profile's current level parsed from LevelNum.
 * ShowPanel activates and refreshes the rows when shown and deactivates them when hidden. The
 * not-enough-cash callback opens a shop or transfer popup, and closing it refreshes the current
 * tab. Start must run before ShowPanel(true), because only the hide path checks the list for null.
 */
using UnityEngine;
using System.Collections.Generic;

public class UpgradeSupport : UITabController
{
	public GameObject upgradeCreatureItem;
	public GameObject upgradeSupportItem;

    [SerializeField]
    private UITable addTarget;

    [SerializeField]
    private UITabHost tabHost;

    private List<UpgradeButton> upgradeButtonList;

    public void Start()
    {
        UIPanel parentPanel = NGUITools.FindInParents<UIPanel>(this.gameObject); //Parent panel for slider

        UserProfileManager upm = Manager.UserProfileManager;
        
        upgradeButtonList = new List<UpgradeButton>();

        //Setup Base button
        GameObject row;

        row = (GameObject)Instantiate(upgradeCreatureItem);
        row.transform.parent = addTarget.transform;
        // Scale and local position are reset after parenting, so each row lands at unit scale at
        // the table origin before Reposition lays it out.
        row.transform.localScale = Vector3.one;
        row.transform.localPosition = Vector3.zero;

        if(row.GetComponent<UIPanel>() != null)
        {
            // Removing the row's own UIPanel leaves its widgets to the enclosing panel.
            Radical.RemoveComponent(row, typeof(UIPanel));
        }
        
        Definition def;
        UpgradeButton button = row.GetComponentInChildren<UpgradeCreatureButton>();
        def = Manager.EnvUnitConfig.BaseDef;
        ObjectLevelDefinition baseLevel = upm.GetSelectedProfile().GetCurrentLevel(Manager.EnvUnitConfig, def.Key);
        
        // The base uses the same creature button as army units, but with PurchaseType.Base and its
        // level taken from the profile.
        button.SetupButton(parentPanel, PurchaseType.Base, Manager.EnvUnitConfig, def, int.Parse(baseLevel.LevelNum));
        button.OnNotEnoughCash = new UpgradeButton.PurchaseHandler(OnNotEnoughCash);
        upgradeButtonList.Add(button);

        //Setup Summon SP Slot
        ObjectLevelDefinition mpGeneratorLevel = upm.GetSelectedProfile().AllSupportLevel["mpGeneratorLevel"];
		// The MP generator is added second, right after the base, and is skipped in the support
		// loop below so it appears only once.
		def = Manager.GameConfig.GetDefinitionByInternalKey("mpGeneratorLevel");
        
        row = (GameObject)Instantiate(upgradeSupportItem);
        row.transform.parent = addTarget.transform;
        row.transform.localScale = Vector3.one;
        row.transform.localPosition = Vector3.zero;
        
        if(row.GetComponent<UIPanel>() != null)
        {
            Radical.RemoveComponent(row, typeof(UIPanel));
        }
        
        button = row.GetComponentInChildren<UpgradeSupportButton>();
		// int.Parse throws if LevelNum isn't a whole number.
		button.SetupButton(parentPanel, PurchaseType.Support, Manager.GameConfig, def, int.Parse(mpGeneratorLevel.LevelNum));
        button.OnNotEnoughCash = new UpgradeButton.PurchaseHandler(OnNotEnoughCash);
        upgradeButtonList.Add(button);

        //Setup Army buttons
        Dictionary<string, ObjectLevelDefinition> allUnitLevel = new Dictionary<string, ObjectLevelDefinition>(upm.GetSelectedProfile().AllArmyLevel);
        // Unit rows follow the order of EnvUnitList.
        List<Definition> unitDefList = Manager.EnvUnitConfig.EnvUnitList.ArrayToList();
        
        for(int i = 0; i < unitDefList.Count; i++)
        {
            // The indexer throws KeyNotFoundException if the profile has no level for a unit in
            // the config.
            int currentLevel = int.Parse(allUnitLevel[unitDefList[i].Key].LevelNum);
            
            row = (GameObject)Instantiate(upgradeCreatureItem);

            row.transform.parent = addTarget.transform;
            row.transform.localScale = Vector3.one;
            row.transform.localPosition = Vector3.zero;
            
            if(row.GetComponent<UIPanel>() != null)
            {
                Radical.RemoveComponent(row, typeof(UIPanel));
            }
            
            button = row.GetComponentInChildren<UpgradeCreatureButton>();
            button.SetupButton(parentPanel,PurchaseType.Unit, Manager.EnvUnitConfig, unitDefList[i], currentLevel);
            button.OnNotEnoughCash = new UpgradeButton.PurchaseHandler(OnNotEnoughCash);
            upgradeButtonList.Add(button);
        }


        //Setup Support buttons

        Dictionary<string, ObjectLevelDefinition> allSupportLevel = new Dictionary<string, ObjectLevelDefinition>(upm.GetSelectedProfile().AllSupportLevel);

        // Support rows follow the dictionary's enumeration order, which Dictionary does not
        // guarantee to match insertion order.
        foreach(KeyValuePair<string, ObjectLevelDefinition> pair in allSupportLevel)
        {
			// Already added as the second row above.
			if(pair.Key == "mpGeneratorLevel")
			{
				continue;
			}

			Configuration config = Manager.GameConfig;
			// Support definitions are looked up by internal key, the same key the profile uses for
			// levels.
			def = config.GetDefinitionByInternalKey(pair.Key);

            row = (GameObject)Instantiate(upgradeSupportItem);

            row.transform.parent = addTarget.transform;
            row.transform.localScale = Vector3.one;
            row.transform.localPosition = Vector3.zero;
            
            if(row.GetComponent<UIPanel>() != null)
            {
                Radical.RemoveComponent(row, typeof(UIPanel));
            }
            
            button = row.GetComponentInChildren<UpgradeSupportButton>();
			button.SetupButton(parentPanel, PurchaseType.Support, config, def, int.Parse(pair.Value.LevelNum));
            button.OnNotEnoughCash = new UpgradeButton.PurchaseHandler(OnNotEnoughCash);
            upgradeButtonList.Add(button);
        }

        //Reposition table
        addTarget.Reposition();

        //Initially hide all buttons
        ShowPanel(false, false);
    }

    public override void ShowPanel(bool show)
    {
        ShowPanel(show, true);
    }

    public override void ShowPanel(bool show, bool playAnimation)
    {
        base.ShowPanel(show, playAnimation);

        if(show) //Need to iterate and update button level and state info
        {
            for(int i = 0; i < upgradeButtonList.Count; i++)
            {
                upgradeButtonList[i].transform.parent.gameObject.SetActive(true);
                // Each show refreshes every button, so levels and costs reflect upgrades bought
                // since the last show.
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

        // Runs after every show or hide, so the table is laid out again once the rows' active
        // state has changed.
        addTarget.Reposition();
    }

    public void OnNotEnoughCash(BuyUnit uType)
    {
        // A gem shortfall opens the shop popup; every other currency opens the transfer popup.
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
        // Confirm and Close refresh the current tab; Cancel does nothing, and a null tabHost skips
        // the refresh.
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
