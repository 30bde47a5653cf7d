using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Army tab: one row per auto-hero, then one per army unit that can be upgraded or bought.
/// </summary>
public class UpgradeCreature : UITabController
{
	public GameObject upgradeCreatureItem;

	public GameObject upgardeHeroItem;

	[SerializeField]
	private UITable addTarget;

	[SerializeField]
	private UITabHost tabHost;

	private List<UpgradeButton> upgradeButtonList;

	public void Awake()
	{
		UIPanel buttonOwner = NGUITools.FindInParents<UIPanel>(base.gameObject);
		UserProfileManager userProfileManager = Manager.UserProfileManager;
		this.upgradeButtonList = new List<UpgradeButton>();
		// The profile maps are copied before iterating, so a change to them while rows are set up
		// cannot break the enumeration.
		Dictionary<string, ObjectLevelDefinition> dictionary = new Dictionary<string, ObjectLevelDefinition>(userProfileManager.GetSelectedProfile().AllAutoHeroLevel);
		using (Dictionary<string, ObjectLevelDefinition>.Enumerator enumerator = dictionary.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<string, ObjectLevelDefinition> current = enumerator.Current;
				Configuration armyUnitConfig = Manager.ArmyUnitConfig;
				Definition definitionByInternalKey = armyUnitConfig.GetDefinitionByInternalKey(current.Key);
				GameObject gameObject = UnityEngine.Object.Instantiate(this.upgardeHeroItem) as GameObject;
				gameObject.transform.parent = this.addTarget.transform;
				gameObject.transform.localScale = Vector3.one;
				gameObject.transform.localPosition = Vector3.zero;
				// The item prefab's own UIPanel is removed so the row is drawn by the enclosing
				// panel.
				if (gameObject.GetComponent<UIPanel>() != null)
				{
					Radical.RemoveComponent(gameObject, typeof(UIPanel));
				}
				UpgradeHeroButton componentInChildren = gameObject.GetComponentInChildren<UpgradeHeroButton>();
				componentInChildren.SetupButton(buttonOwner, PurchaseType.AutoHero, armyUnitConfig, definitionByInternalKey, int.Parse(current.Value.LevelNum));
				componentInChildren.OnNotEnoughCash = new UpgradeButton.PurchaseHandler(this.OnNotEnoughCash);
				this.upgradeButtonList.Add(componentInChildren);
			}
		}
		Dictionary<string, ObjectLevelDefinition> dictionary2 = new Dictionary<string, ObjectLevelDefinition>(userProfileManager.GetSelectedProfile().AllArmyLevel);
		using (Dictionary<string, ObjectLevelDefinition>.Enumerator enumerator2 = dictionary2.GetEnumerator())
		{
			while (enumerator2.MoveNext())
			{
				KeyValuePair<string, ObjectLevelDefinition> current2 = enumerator2.Current;
				Configuration configuration = Manager.ArmyUnitConfig;
				// Skips army entries that are not unit keys.
				if (!Manager.ArmyUnitConfig.IsUnitKey(current2.Key))
				{
					continue;
				}
				Definition definitionByInternalKey2 = configuration.GetDefinitionByInternalKey(current2.Key);
				// A unit at level -1 is listed only if its first level row has an upgradePrice,
				// meaning it can be bought; otherwise it is hidden.
				if (current2.Value.LevelNum == "-1")
				{
					ObjectLevelDefinition objectLevelDefinition = definitionByInternalKey2.LevelArray[0] as ObjectLevelDefinition;
					if (!objectLevelDefinition.AttributeMap.ContainsKey("upgradePrice"))
					{
						continue;
					}
				}
				GameObject gameObject2 = UnityEngine.Object.Instantiate(this.upgradeCreatureItem) as GameObject;
				gameObject2.transform.parent = this.addTarget.transform;
				gameObject2.transform.localScale = Vector3.one;
				gameObject2.transform.localPosition = Vector3.zero;
				if (gameObject2.GetComponent<UIPanel>() != null)
				{
					Radical.RemoveComponent(gameObject2, typeof(UIPanel));
				}
				UpgradeCreatureButton componentInChildren2 = gameObject2.GetComponentInChildren<UpgradeCreatureButton>();
				componentInChildren2.SetupButton(buttonOwner, PurchaseType.Unit, configuration, definitionByInternalKey2, int.Parse(current2.Value.LevelNum));
				componentInChildren2.OnNotEnoughCash = new UpgradeButton.PurchaseHandler(this.OnNotEnoughCash);
				this.upgradeButtonList.Add(componentInChildren2);
			}
		}
		this.addTarget.Reposition();
		// The tab starts hidden with no animation; rows are activated and refreshed when it is
		// shown.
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
				// Rows are activated before refreshing.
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
		// Layout is recomputed after any visibility change so the table has no gaps.
		this.addTarget.Reposition();
	}

	/// <summary>
	/// Gems open the shop; any other currency opens the transfer popup.
	/// </summary>
	public void OnNotEnoughCash(BuyUnit uType)
	{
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
