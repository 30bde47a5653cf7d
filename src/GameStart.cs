using UnityEngine;

/// <summary>
/// The game's start: builds the Manager object as the Manager prefab holds it, each configuration
/// given its file under Resources/Config, and wakes it in the init scene.
/// </summary>
public static class GameStart {
	public const string INIT_SCENE = "InitScene";

	public static readonly string[] CONFIGURATIONS = {
		"GameConfig", "LevelConfig", "EnvUnitConfig", "ArmyUnitConfig", "SpecialAttackConfig", "ItemConfig",
		"DungeonConfig", "PackageConfig", "GiftConfig", "TutorialConfig", "AchievementConfig"
	};

	public static Manager BuildInitScene() {
		GameObject managerObject = new GameObject("Manager");
		managerObject.SetActive(false);

		// The fade plane prefab: PanelManager clones it and keeps the clone across scenes.
		GameObject screenPlane = new GameObject("ScreenPlane");
		screenPlane.transform.parent = managerObject.transform;
		screenPlane.AddComponent<UISprite>();
		screenPlane.AddComponent<TweenAlpha>().enabled = false;

		Manager manager = managerObject.AddComponent<Manager>();
		managerObject.AddComponent<PanelManager>().screenPlane = screenPlane;
		managerObject.AddComponent<PopupManager>();
		managerObject.AddComponent<M3Wrapper>();
		managerObject.AddComponent<UserProfileManager>();
		managerObject.AddComponent<DailyRewardManager>();
		managerObject.AddComponent<AchievementManager>();
		managerObject.AddComponent<VersionControl>();

		GameObject configurations = new GameObject("Configurations");
		configurations.transform.parent = managerObject.transform;
		foreach (string name in CONFIGURATIONS) {
			Configuration config = (Configuration)configurations.AddComponent(System.Type.GetType(name.Replace("Config", "Configuration")));
			config.configFile = (TextAsset)Resources.Load("Config/" + name, typeof(TextAsset));
		}

		managerObject.SetActive(true);
		return manager;
	}
}
