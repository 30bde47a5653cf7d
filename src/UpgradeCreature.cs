/*
 * Builds the creature-upgrade tab. Awake instantiates one row per auto hero and per army unit in
 * the selected profile, sets up each row's button and keeps the buttons in a list. ShowPanel
 * activates and refreshes, or deactivates, those rows. Buttons report a short balance to
 * OnNotEnoughCash, which opens the shop for gems and the transfer popup otherwise, and closing
 * either one refreshes the tab. ShowPanel walks the list without a null check, so Awake must have
 * run first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UpgradeCreature : UITabController
{
	public GameObject upgradeCreatureItem;

	/// <summary>
	/// Prefab for auto-hero rows; rows from upgradeCreatureItem hold army units.
	/// </summary>
	public GameObject upgardeHeroItem;

	[SerializeField]
	private UITable addTarget;

	[SerializeField]
	private UITabHost tabHost;

	private List<UpgradeButton> upgradeButtonList;

	public void Awake()
	{
		// The nearest UIPanel above this tab is passed to every button as its holder.
		UIPanel buttonOwner = NGUITools.FindInParents<UIPanel>(base.gameObject);
		UserProfileManager userProfileManager = Manager.UserProfileManager;
		this.upgradeButtonList = new List<UpgradeButton>();
		// Enumerates a copy, so changes to the profile's map while the buttons are being set up
		// cannot break the enumerator.
		Dictionary<string, ObjectLevelDefinition> autoHeroLevels = new Dictionary<string, ObjectLevelDefinition>(userProfileManager.GetSelectedProfile().AllAutoHeroLevel);
		using (Dictionary<string, ObjectLevelDefinition>.Enumerator enumerator = autoHeroLevels.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<string, ObjectLevelDefinition> autoHero = enumerator.Current;
				Configuration armyUnitConfig = Manager.ArmyUnitConfig;
				Definition heroDef = armyUnitConfig.GetDefinitionByInternalKey(autoHero.Key);
				GameObject row = UnityEngine.Object.Instantiate(this.upgardeHeroItem) as GameObject;
				// Parents the row under the table and resets its scale and position; Reposition
				// lays the rows out afterwards.
				row.transform.parent = this.addTarget.transform;
				row.transform.localScale = Vector3.one;
				row.transform.localPosition = Vector3.zero;
				// A UIPanel on the row root is removed, leaving the row to be drawn by the panels
				// above it.
				if (row.GetComponent<UIPanel>() != null)
				{
					Radical.RemoveComponent(row, typeof(UIPanel));
				}
				UpgradeHeroButton heroButton = row.GetComponentInChildren<UpgradeHeroButton>();
				// LevelNum is parsed as an int, so a non-numeric level throws here.
				heroButton.SetupButton(buttonOwner, PurchaseType.AutoHero, armyUnitConfig, heroDef, int.Parse(autoHero.Value.LevelNum));
				heroButton.OnNotEnoughCash = new UpgradeButton.PurchaseHandler(this.OnNotEnoughCash);
				this.upgradeButtonList.Add(heroButton);
			}
		}
		Dictionary<string, ObjectLevelDefinition> armyLevels = new Dictionary<string, ObjectLevelDefinition>(userProfileManager.GetSelectedProfile().AllArmyLevel);
		using (Dictionary<string, ObjectLevelDefinition>.Enumerator enumerator = armyLevels.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<string, ObjectLevelDefinition> unit = enumerator.Current;
				Configuration armyUnitConfig = Manager.ArmyUnitConfig;
				// Keys that ArmyUnitConfig does not report as unit keys get no row.
				if (!Manager.ArmyUnitConfig.IsUnitKey(unit.Key))
				{
					continue;
				}
				Definition unitDef = armyUnitConfig.GetDefinitionByInternalKey(unit.Key);
				// A unit at level "-1" gets a row only when its first level carries an
				// upgradePrice.
				if (unit.Value.LevelNum == "-1")
				{
					ObjectLevelDefinition firstLevel = unitDef.LevelArray[0] as ObjectLevelDefinition;
					if (!firstLevel.AttributeMap.ContainsKey("upgradePrice"))
					{
						continue;
					}
				}
				GameObject row = UnityEngine.Object.Instantiate(this.upgradeCreatureItem) as GameObject;
				row.transform.parent = this.addTarget.transform;
				row.transform.localScale = Vector3.one;
				row.transform.localPosition = Vector3.zero;
				if (row.GetComponent<UIPanel>() != null)
				{
					Radical.RemoveComponent(row, typeof(UIPanel));
				}
				UpgradeCreatureButton unitButton = row.GetComponentInChildren<UpgradeCreatureButton>();
				unitButton.SetupButton(buttonOwner, PurchaseType.Unit, armyUnitConfig, unitDef, int.Parse(unit.Value.LevelNum));
				unitButton.OnNotEnoughCash = new UpgradeButton.PurchaseHandler(this.OnNotEnoughCash);
				this.upgradeButtonList.Add(unitButton);
			}
		}
		// Lays the table out once all rows have been added.
		this.addTarget.Reposition();
		// The tab starts hidden, without animation.
		this.ShowPanel(false, false);
	}

	public override void ShowPanel(bool show)
	{
		this.ShowPanel(show, true);
	}

	public override void ShowPanel(bool show, bool playAnimation)
	{
		base.ShowPanel(show, playAnimation);
		if (show)
		{
			for (int i = 0; i < this.upgradeButtonList.Count; i++)
			{
				// The row object is each button's parent; it is activated before RefreshButton
				// runs.
				this.upgradeButtonList[i].transform.parent.gameObject.SetActive(true);
				this.upgradeButtonList[i].RefreshButton();
			}
		}
		else
		{
			for (int j = 0; j < this.upgradeButtonList.Count; j++)
			{
				this.upgradeButtonList[j].transform.parent.gameObject.SetActive(false);
			}
		}
		this.addTarget.Reposition();
	}

	public void OnNotEnoughCash(BuyUnit uType)
	{
		// Gems lead to the shop; any other currency leads to the transfer popup.
		if (uType == BuyUnit.Gems)
		{
			Manager.PopupManager.ShowPopup(PopupType.Shop, new PopupController.PopupHandler(this.OnShopPopupClose), null, null);
		}
		else
		{
			Manager.PopupManager.ShowPopup(PopupType.Transfer, new PopupController.PopupHandler(this.OnShopPopupClose), null, null);
		}
	}

	public void OnShopPopupClose(PopupResponse response)
	{
		// Close and Confirm refresh the current tab; Cancel does nothing.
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
}
