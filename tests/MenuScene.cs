using System.Collections.Generic;
using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// What the menu scenes hold, built through the host API: popup prefabs and the upgrade tabs.
/// </summary>
static class MenuScene {
	/// <summary>
	/// Sets a field that Player.Create filled with a blank child, and removes that child.
	/// </summary>
	public static void Replace(Component target, string field, object value) {
		UnityEngine.Object blank = Boot.Get<UnityEngine.Object>(target, field);
		Boot.Set(target, field, value);
		UnityEngine.Object.DestroyImmediate(blank is Component ? ((Component)blank).gameObject : blank);
	}

	/// <summary>
	/// A popup prefab whose OK and Close buttons answer through PopupConfirm/PopupClose.
	/// </summary>
	public static T Popup<T>(PopupType type) where T : PopupController {
		T popup = Player.Create<T>(typeof(T).Name, false);
		popup.gameObject.AddComponent<UIPanel>();
		popup.gameObject.AddComponent<BoxCollider>();
		foreach (string button in new string[] { "okButton", "closeButton" }) {
			Transform child = popup.transform.Find(button);
			if (child != null && button == "okButton") child.gameObject.AddComponent<PopupConfirm>().popController = popup;
			if (child != null && button == "closeButton") child.gameObject.AddComponent<PopupClose>().popController = popup;
		}
		if (popup.GetType().GetField("popupType", BindingFlags.Instance | BindingFlags.NonPublic) != null) Boot.Set(popup, "popupType", type);
		return Player.Prefab(popup);
	}

	/// <summary>
	/// A scene's PopupRoot with the given popup prefabs and a camera.
	/// </summary>
	public static void PopupRoot(params PopupController[] popups) {
		GameObject root = new GameObject("PopupRoot");
		new GameObject("Camera").transform.parent = root.transform;
		root.transform.Find("Camera").gameObject.AddComponent<Camera>();
		root.AddComponent<PopupRoot>().preloadPopupList = popups;
	}

	public static void MenuPopups() {
		PopupRoot(Popup<MessagePopup>(PopupType.Message), Popup<UpgradePopup>(PopupType.Upgrade),
			Popup<PackageHintsPopup>((PopupType)18), Popup<ShopPopup>(PopupType.Shop));
	}

	/// <summary>
	/// A prefab row whose child "button" holds the row's upgrade button.
	/// </summary>
	public static GameObject Row<B>() where B : UpgradeButton {
		GameObject row = new GameObject(typeof(B).Name);
		row.SetActive(false);
		B button = Player.Create<B>("button", false);
		button.transform.parent = row.transform;
		button.gameObject.SetActive(true);
		return Player.Prefab(row.transform).gameObject;
	}

	/// <summary>
	/// The upgrade screen's tab host with its four tabs, their row prefabs set.
	/// </summary>
	public static UITabHost UpgradeTabs() {
		UITabHost host = new GameObject("Tabs").AddComponent<UITabHost>();
		host.tabs = new UITabController[] {
			Tab<UpgradeHero>(host, "upgardeHeroItem", Row<UpgradeHeroButton>(), "upgradeSPItem", Row<UpgradeSPButton>()),
			Tab<UpgradeCreature>(host, "upgardeHeroItem", Row<UpgradeHeroButton>(), "upgradeCreatureItem", Row<UpgradeCreatureButton>()),
			Tab<UpgradeSupport>(host, "upgradeCreatureItem", Row<UpgradeCreatureButton>(), "upgradeSupportItem", Row<UpgradeSupportButton>()),
			Tab<UpgradeItem>(host, "upgradeItem", Row<UpgradeItemButton>())
		};
		return host;
	}

	static T Tab<T>(UITabHost host, params object[] prefabs) where T : UITabController {
		T tab = Player.Create<T>(typeof(T).Name, false);
		tab.gameObject.AddComponent<UIButton>();
		tab.transform.parent = host.transform;
		Boot.Set(tab, "tabHost", host);
		for (int i = 0; i < prefabs.Length; i += 2) {
			Boot.Set(tab, (string)prefabs[i], prefabs[i + 1]);
		}
		tab.gameObject.SetActive(true);
		return tab;
	}

	/// <summary>
	/// The row button of an entry, by the row name "type_key".
	/// </summary>
	public static UpgradeButton RowOf(UITabHost host, PurchaseType type, string key) {
		foreach (UpgradeButton button in host.GetComponentsInChildren<UpgradeButton>(true)) {
			if (button.transform.parent.name == type + "_" + key) {
				return button;
			}
		}
		return null;
	}
}

static class SelectScene {
	static T Prefab<T>(string name) where T : Component {
		T c = Player.Create<T>(name, false);
		return Player.Prefab(c);
	}

	/// <summary>
	/// The loadout screen: slots, the scroll and slide tables of choices, the info panel and the
	/// hero presentation, its controller last so the slots start first.
	/// </summary>
	public static SelectionController Build() {
		Slot slot = Player.Create<Slot>("Slot", false);
		Boot.Get<GameObject>(slot, "slotButton").AddComponent<UIButtonEventDispatcher>();
		SlotController slots = Player.Create<SlotController>("Slots", false);
		MenuScene.Replace(slots, "slotPrefab", Player.Prefab(slot));
		slots.gameObject.SetActive(true);
		SelectionController controller = Player.Create<SelectionController>("Selection", false);
		MenuScene.Replace(controller, "slotController", slots);
		foreach (string table in new string[] { "scrollTableController", "slideTableController" }) {
			SelectTableController tables = Boot.Get<SelectTableController>(controller, table);
			tables.gameObject.AddComponent<UIPanel>();
			MenuScene.Replace(tables, "cellPrefab", Prefab<SelectTableCell>("Cell"));
		}
		SelectionMenu menu = Player.Create<SelectionMenu>("Menu", false);
		Transform random = new GameObject("Random").transform;
		random.parent = menu.transform;
		Boot.Get<UISprite>(menu, "randonIcon").transform.parent = random;
		menu.gameObject.SetActive(true);
		controller.gameObject.SetActive(true);
		return controller;
	}

	public static List<SelectTableCell> Cells(SelectionController controller) {
		return new List<SelectTableCell>(Boot.Get<SelectTableController>(controller, "tableController").GetComponentsInChildren<SelectTableCell>());
	}
}

static class MapScene {
	/// <summary>
	/// The map screen: the draggable map with its point and line prefabs, the reward, back and
	/// continue buttons.
	/// </summary>
	public static MapPanel Build() {
		MapPoint point = Player.Create<MapPoint>("MapPoint", false);
		point.gameObject.AddComponent<BoxCollider>();
		point.gameObject.AddComponent<UIButtonEventDispatcher>();
		point.Icon.gameObject.AddComponent<TweenPosition>().enabled = false;
		MapPanel map = Player.Create<MapPanel>("Map", false);
		MenuScene.Replace(map, "pointPrefabs", Player.Prefab(point).gameObject);
		MenuScene.Replace(map, "linePrefabs", Player.Prefab(Player.Create<UISprite>("MapLine", false)).gameObject);
		Boot.Get<UIDraggablePanel>(map, "mapDraggablePanel").gameObject.AddComponent<UIPanel>();
		map.gameObject.SetActive(true);
		return map;
	}

	/// <summary>
	/// Wins stages until the profile has reached this one.
	/// </summary>
	public static void Reach(UserProfile profile, int stage) {
		while (profile.GetLastStage(1) < stage) {
			profile.CurrentDungeon = 1;
			profile.CurrentStage = profile.GetLastStage(1);
			profile.Advance();
		}
		profile.SaveUserProfile();
	}
}
