using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hero tab: the selected hero row first, then one row per special skill.
/// </summary>
public class UpgradeHero : UITabController
{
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
		UIPanel buttonOwner = NGUITools.FindInParents<UIPanel>(base.gameObject);
		UserProfileManager userProfileManager = Manager.UserProfileManager;
		this.upgradeButtonList = new List<UpgradeButton>();
		GameObject gameObject = UnityEngine.Object.Instantiate(this.upgardeHeroItem) as GameObject;
		gameObject.transform.parent = this.addTarget.transform;
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localPosition = Vector3.zero;
		if (gameObject.GetComponent<UIPanel>() != null)
		{
			Radical.RemoveComponent(gameObject, typeof(UIPanel));
		}
		UpgradeButton component = gameObject.GetComponentInChildren<UpgradeHeroButton>();
		Definition definition = Manager.ArmyUnitConfig.GetDefinitionByInternalKey(userProfileManager.GetSelectedHero());
		// The hero level comes from the profile's HeroLevel, not from a level map.
		component.SetupButton(buttonOwner, PurchaseType.Hero, Manager.ArmyUnitConfig, definition, userProfileManager.GetSelectedProfile().HeroLevel);
		component.OnNotEnoughCash = new UpgradeButton.PurchaseHandler(this.OnNotEnoughCash);
		this.upgradeButtonList.Add(component);
		Dictionary<string, ObjectLevelDefinition> dictionary = new Dictionary<string, ObjectLevelDefinition>(userProfileManager.GetSelectedProfile().SPLevel);
		using (Dictionary<string, ObjectLevelDefinition>.Enumerator enumerator = dictionary.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<string, ObjectLevelDefinition> current = enumerator.Current;
				Configuration spConfig = Manager.SpConfig;
				definition = spConfig.GetDefinitionByInternalKey(current.Key);
				gameObject = (UnityEngine.Object.Instantiate(this.upgradeSPItem) as GameObject);
				gameObject.transform.parent = this.addTarget.transform;
				gameObject.transform.localScale = Vector3.one;
				gameObject.transform.localPosition = Vector3.zero;
				if (gameObject.GetComponent<UIPanel>() != null)
				{
					Radical.RemoveComponent(gameObject, typeof(UIPanel));
				}
				component = gameObject.GetComponentInChildren<UpgradeSPButton>();
				component.SetupButton(buttonOwner, PurchaseType.SpecialSkill, spConfig, definition, int.Parse(current.Value.LevelNum));
				component.OnNotEnoughCash = new UpgradeButton.PurchaseHandler(this.OnNotEnoughCash);
				this.upgradeButtonList.Add(component);
			}
		}
		this.addTarget.Reposition();
		// Refreshes the tab button's colour after setup, before the panel is hidden.
		base.GetComponent<UIButton>().UpdateColor(false, true);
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
