/*
 * Builds the hero-upgrade tab. Start adds one row for the selected hero at the profile's
 * HeroLevel. It then adds one row for each special skill in the profile's SPLevel map, using
 * SpConfig definitions. ShowPanel activates and refreshes, or deactivates, those rows. Short-cash
 * requests from the buttons open the shop for gems or the transfer popup otherwise, and closing
 * either one refreshes the tab.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UpgradeHero : UITabController
{
	/// <summary>
	/// Prefab for the hero row; special-skill rows come from upgradeSPItem.
	/// </summary>
	public GameObject upgardeHeroItem;

	public GameObject upgradeSPItem;

	[SerializeField]
	private UITable addTarget;

	[SerializeField]
	private UITabHost tabHost;

	private List<UpgradeButton> upgradeButtonList;

	/// <summary>
	/// Built in Start rather than Awake, so ShowPanel can run before the list exists; both paths
	/// check for null.
	/// </summary>
	public void Start()
	{
		// The nearest UIPanel above this tab is passed to each button as its holder.
		UIPanel buttonOwner = NGUITools.FindInParents<UIPanel>(base.gameObject);
		UserProfileManager userProfileManager = Manager.UserProfileManager;
		this.upgradeButtonList = new List<UpgradeButton>();
		GameObject row = UnityEngine.Object.Instantiate(this.upgardeHeroItem) as GameObject;
		row.transform.parent = this.addTarget.transform;
		row.transform.localScale = Vector3.one;
		row.transform.localPosition = Vector3.zero;
		// A UIPanel on the row root is removed, leaving the row to be drawn by the panels above
		// it.
		if (row.GetComponent<UIPanel>() != null)
		{
			Radical.RemoveComponent(row, typeof(UIPanel));
		}
		UpgradeButton button = row.GetComponentInChildren<UpgradeHeroButton>();
		// The hero's definition is looked up by the key returned from GetSelectedHero.
		Definition def = Manager.ArmyUnitConfig.GetDefinitionByInternalKey(userProfileManager.GetSelectedHero());
		button.SetupButton(buttonOwner, PurchaseType.Hero, Manager.ArmyUnitConfig, def, userProfileManager.GetSelectedProfile().HeroLevel);
		button.OnNotEnoughCash = new UpgradeButton.PurchaseHandler(this.OnNotEnoughCash);
		this.upgradeButtonList.Add(button);
		// Enumerates a copy, so changes to the profile's map during setup cannot break the
		// enumerator.
		Dictionary<string, ObjectLevelDefinition> spLevels = new Dictionary<string, ObjectLevelDefinition>(userProfileManager.GetSelectedProfile().SPLevel);
		using (Dictionary<string, ObjectLevelDefinition>.Enumerator enumerator = spLevels.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<string, ObjectLevelDefinition> sp = enumerator.Current;
				Configuration spConfig = Manager.SpConfig;
				def = spConfig.GetDefinitionByInternalKey(sp.Key);
				row = (UnityEngine.Object.Instantiate(this.upgradeSPItem) as GameObject);
				row.transform.parent = this.addTarget.transform;
				row.transform.localScale = Vector3.one;
				row.transform.localPosition = Vector3.zero;
				if (row.GetComponent<UIPanel>() != null)
				{
					Radical.RemoveComponent(row, typeof(UIPanel));
				}
				// The variable is typed as the base class, so it also holds the UpgradeSPButton of
				// each skill row.
				button = row.GetComponentInChildren<UpgradeSPButton>();
				// LevelNum is parsed as an int, so a non-numeric level throws here.
				button.SetupButton(buttonOwner, PurchaseType.SpecialSkill, spConfig, def, int.Parse(sp.Value.LevelNum));
				button.OnNotEnoughCash = new UpgradeButton.PurchaseHandler(this.OnNotEnoughCash);
				this.upgradeButtonList.Add(button);
			}
		}
		// Lays the table out once all rows exist.
		this.addTarget.Reposition();
		base.GetComponent<UIButton>().UpdateColor(false, true);
		// The tab starts hidden, without animation, once the rows are built.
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
			// The list stays null until Start has run.
			if (this.upgradeButtonList != null)
			{
				for (int i = 0; i < this.upgradeButtonList.Count; i++)
				{
					this.upgradeButtonList[i].transform.parent.gameObject.SetActive(true);
					this.upgradeButtonList[i].RefreshButton();
				}
			}
		}
		else if (this.upgradeButtonList != null)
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
