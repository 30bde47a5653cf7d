/*
 * Acts as the game's central service locator: one persistent Manager object whose own and child
 * components hold the configurations and subsystems, reached through static lazy properties. Each
 * property caches its component in a static field and, on first use, calls LoadManager to find or
 * create the Manager object. Awake registers the instance, pre-caches the configuration
 * components, runs first-run setup and the Android signature check, and records the install time.
 * The class also keeps store and version strings, and an immediate-mode GUI panel for switching
 * language, changing currency and jumping to levels.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Muneris;

public class Manager : MonoBehaviour {
	public const string PACKAGE_ID = "com.pelmevel.google.thorextreme";
	public const string FB_APP_ID = "YOUR_FACEBOOK_APP_ID";
	//used for google store: to verify whether the app has been signed with the expected key
	public const string KEY_HASH = "Ul+f7XGjj/jD62j0eTpT0rDxf84=";

	/// <summary>
	/// The member names are compared as text against CurrentStore, so CurrentStore must hold one of
	/// them exactly, such as "Google".
	/// </summary>
	public enum Store {
		ITunes = 0,
		Google,
		Amazon
	}

	/// <summary>
	/// Returned by Version according to which store name CurrentStore holds.
	/// </summary>
	private static string version_google = "v1.0.3 (G)";
	private static string version_amazon = "v1.0.0 (A)";
	private static string version_itunes = "v1.0.0 (I)";

	/// <summary>
	/// Holds a Store name as text; "Google" here selects version_google and turns on the signature
	/// check in Awake.
	/// </summary>
	public static string CurrentStore = Manager.Store.Google.ToString ();

	/// <summary>
	/// The first read stores the current UTC time as a tick-count string under the "InstallTime"
	/// key, and later reads return that stored value, so the first caller fixes it; Awake reads it
	/// on every start.
	/// </summary>
	public static string InstallTime {
		//save the install date, and retrieve it everytime
		get {
			string installTime;
			if (PlayerPrefs.HasKey ("InstallTime")){
				installTime = PlayerPrefs.GetString ("InstallTime");
			}else{
				installTime = DateTime.Now.ToUniversalTime ().Ticks.ToString();	
				PlayerPrefs.SetString("InstallTime", installTime);
			}
			return installTime;
		}
	}

	
	/// <summary>
	/// Subtracts the stored tick count from the current UTC ticks. A tick is 100 ns, so an install
	/// ten days ago gives 8,640,000,000,000 ticks, a TimeSpan of 10 days. On a first run this read
	/// stores the install time and yields about zero.
	/// </summary>
	public static TimeSpan InstalledTimeSpan {
		get {
			long InstalledTime= DateTime.Now.ToUniversalTime ().Ticks;
			long installTime = long.Parse(InstallTime);

			return new TimeSpan (InstalledTime - installTime);
		}
	}

	/// <summary>
	/// Any text other than "ITunes" or "Google", including a misspelling, falls through to the
	/// Amazon string.
	/// </summary>
	public static string Version{
		get {
			if(CurrentStore == Enum.GetName(typeof(Manager.Store), Manager.Store.ITunes)){
				return version_itunes;
			} else if(CurrentStore == Enum.GetName(typeof(Manager.Store), Manager.Store.Google)){
				return version_google;
			}else {
				return version_amazon;
			}
		}
	}

	// manager list

	private static Manager instance;
	/// <summary>
	/// Static caches filled on first property access. Unity's overloaded == makes a destroyed
	/// component compare equal to null, so a cache is refilled after its component is destroyed.
	/// </summary>
	private static AudioManager audioManager;
	private static SceneManager sceneManager;
	private static PanelManager panelManager;
	private static PopupManager popupManager;
	private static M3Wrapper m3Wrapper;
	private static UserProfileManager userProfileMgr;
	private static DailyRewardManager dailyRewardManager;
	private static AchievementManager achManager;
	private static AchievementConfiguration achConfig;
	private static VersionControl versionControl;
	private static GameConfiguration gameConfig;
	private static LevelConfiguration levelConfig;
	private static EnvUnitConfiguration envUnitConfig;
	private static ArmyUnitConfiguration armyUnitConfig;
	private static SpecialAttackConfiguration spConfig;
	private static ItemConfiguration itemConfig;
	private static DungeonConfiguration dungeonConfig;
	private static PackageConfiguration packageConfig;
	private static GiftConfiguration giftConfig;
	private static TutorialConfiguration tutorialConfig;
	private static UpgradeManager upgradeManager;

	private int lastTouchLevel = -1;
	private bool showLevels;

	/// <summary>
	/// Audio, SceneManager and UpgradeManager add a new component to the Manager object on first
	/// use instead of looking one up, so each returns a component it created itself.
	/// </summary>
	public static AudioManager Audio {
		get {
			if(Manager.audioManager == null) {
				LoadManager();
				audioManager = instance.gameObject.AddComponent<AudioManager>();
			}	return audioManager;
		}
	}

	public static SceneManager SceneManager {
		get {
			if(Manager.sceneManager == null) {
				LoadManager();
				sceneManager = instance.gameObject.AddComponent<SceneManager>();
			}	return sceneManager;
		}
	}

	/// <summary>
	/// PanelManager, PopupManager and M3Wrapper look only on the Manager object itself; a missing
	/// component yields null, and the next access looks again.
	/// </summary>
	public static PanelManager PanelManager {
		get {
			if(Manager.panelManager == null) {
				LoadManager();
				panelManager = instance.gameObject.GetComponent<PanelManager>();
			}	return panelManager;
		}
	}

	public static PopupManager PopupManager {
		get {
			if(Manager.popupManager == null) {
				LoadManager();
				popupManager = instance.gameObject.GetComponent<PopupManager>();
			}	return popupManager;
		}
	}

	public static M3Wrapper M3Wrapper {
		get {
			if(Manager.m3Wrapper == null) {
				LoadManager();
				m3Wrapper = instance.gameObject.GetComponent<M3Wrapper>();
			}	return m3Wrapper;
		}
	}

	/// <summary>
	/// The remaining lookups use GetComponentInChildren, which checks the Manager object and then
	/// its children and returns the first match.
	/// </summary>
	public static UserProfileManager UserProfileManager {
		get {
			if(Manager.userProfileMgr == null) {
				LoadManager();
				userProfileMgr = instance.gameObject.GetComponentInChildren<UserProfileManager>();
			}	return userProfileMgr;
		}
	}

	public static DailyRewardManager DailyRewardManager {
		get {
			if(Manager.dailyRewardManager == null) {
				LoadManager();
				dailyRewardManager = instance.gameObject.GetComponentInChildren<DailyRewardManager>();
			}	return dailyRewardManager;
		}
	}
	
	public static AchievementManager AchManager {
		get {
			if(Manager.achManager == null) {
				LoadManager();
				achManager = instance.gameObject.GetComponentInChildren<AchievementManager>();
			}	return achManager;
		}
	}
	
	public static AchievementConfiguration AchConfig {
		get {
			if(Manager.achConfig == null) {
				LoadManager();
				achConfig = instance.gameObject.GetComponentInChildren<AchievementConfiguration>();
			}	return achConfig;
		}
	}

	public static VersionControl VersionControl {
		get {
			if(Manager.versionControl == null) {
				LoadManager();
				versionControl = instance.gameObject.GetComponentInChildren<VersionControl>();
			}	return versionControl;
		}
	}

	public static GameConfiguration GameConfig {
		get {
			if(Manager.gameConfig == null) {
				LoadManager();
				gameConfig = instance.gameObject.GetComponentInChildren<GameConfiguration>();
			}	return gameConfig;
		}
	}

	public static LevelConfiguration LevelConfig {
		get {
			if(Manager.levelConfig == null) {
				LoadManager();
				levelConfig = instance.gameObject.GetComponentInChildren<LevelConfiguration>();
			}	return levelConfig;
		}
	}

	public static EnvUnitConfiguration EnvUnitConfig {
		get {
			if(Manager.envUnitConfig == null) {
				LoadManager();
				envUnitConfig = instance.gameObject.GetComponentInChildren<EnvUnitConfiguration>();
			}	return envUnitConfig;
		}
	}

	public static ArmyUnitConfiguration ArmyUnitConfig {
		get {
			if(Manager.armyUnitConfig == null) {
				LoadManager();
				armyUnitConfig = instance.gameObject.GetComponentInChildren<ArmyUnitConfiguration>();
			}	return armyUnitConfig;
		}
	}
	
	public static SpecialAttackConfiguration SpConfig {
		get {
			if(Manager.spConfig == null) {
				LoadManager();
				spConfig = instance.gameObject.GetComponentInChildren<SpecialAttackConfiguration>();
			}	return spConfig;
		}
	}

	public static ItemConfiguration ItemConfig {
		get {
			if(Manager.itemConfig == null) {
				LoadManager();
				itemConfig = instance.gameObject.GetComponentInChildren<ItemConfiguration>();
			}	return itemConfig;
		}
	}

	public static DungeonConfiguration DungeonConfig {
		get {
			if(Manager.dungeonConfig == null) {
				LoadManager();
				dungeonConfig = instance.gameObject.GetComponentInChildren<DungeonConfiguration>();
			}	return dungeonConfig;
		}
	}

	public static PackageConfiguration PackageConfig {
		get {
			if(Manager.packageConfig == null) {
				LoadManager();
				packageConfig = instance.gameObject.GetComponentInChildren<PackageConfiguration>();
			}	return packageConfig;
		}
	}
	

	
	public static GiftConfiguration GiftConfig {
		get {
			if(Manager.giftConfig == null) {
				LoadManager();
				giftConfig = instance.gameObject.GetComponentInChildren<GiftConfiguration>();
			}	return giftConfig;
		}
	}
	
	public static TutorialConfiguration TutorialConfig{
		get {
			if(Manager.tutorialConfig == null) {
				LoadManager();
				tutorialConfig = instance.gameObject.GetComponentInChildren<TutorialConfiguration>();
			}	return tutorialConfig;
		}
	}
	

	
	public static UpgradeManager UpgradeManager{
		get{
			if(Manager.upgradeManager == null) {
				LoadManager();
				upgradeManager = instance.gameObject.AddComponent<UpgradeManager>();
			}	return upgradeManager;
		}
	}

	/// <summary>
	/// Does nothing once instance is set. Otherwise it looks for a scene object named "Manager"
	/// and, if none exists, instantiates the prefab from Resources; the clone gets a "(Clone)"
	/// suffix, so later access goes through instance rather than the name.
	/// </summary>
	public static void LoadManager(){
		if (Manager.instance == null) {
			GameObject dataObj = GameObject.Find("Manager");
			
			if(dataObj == null){
				dataObj = (GameObject)Instantiate(Resources.Load("Prefabs/Core/Manager", typeof(GameObject)));	
				instance = dataObj.GetComponent<Manager>();
			}else{
				instance = dataObj.GetComponent<Manager>();	
			}
		}
	}

	/// <summary>
	/// Setting instance first matters: the property calls below go through LoadManager, which then
	/// skips the scene search.
	/// </summary>
	void Awake(){
		instance = this;
		// Pre-caches seven configuration components so their properties need no lookup later.
		gameConfig = instance.gameObject.GetComponentInChildren<GameConfiguration>();
		levelConfig = instance.gameObject.GetComponentInChildren<LevelConfiguration>();
		envUnitConfig = instance.gameObject.GetComponentInChildren<EnvUnitConfiguration>();
		armyUnitConfig = instance.gameObject.GetComponentInChildren<ArmyUnitConfiguration>();
		spConfig = instance.gameObject.GetComponentInChildren<SpecialAttackConfiguration>();
		itemConfig = instance.gameObject.GetComponentInChildren<ItemConfiguration>();
		dungeonConfig = instance.gameObject.GetComponentInChildren<DungeonConfiguration>();
		
		// Only the startup scene runs first-run setup and then moves on to the title scene.
		if(Application.loadedLevelName.Equals("InitScene")){
			Application.runInBackground = true;	
			
			// A missing "SelectedHero" key is taken as a first run: three default hero profiles
			// and the default game configuration are written.
			if(!PlayerPrefs.HasKey("SelectedHero")){
				UserProfileManager.RestoreDefaultProfile("Hero1");
				UserProfileManager.RestoreDefaultProfile("Hero2");
				UserProfileManager.RestoreDefaultProfile("Hero3");
				UserProfileManager.RestoreGameConfig();
			}
			
			SceneManager.LoadScene (Scene.Title);
		}


		Debug.Log (DateTime.Now.ToString("MM/dd/yyyy"));


		// For the Google store, a false result calls Application.Quit; the remaining lines of
		// Awake still run after that call.
		if(Manager.CurrentStore == Enum.GetName(typeof(Manager.Store), Manager.Store.Google)){
			bool checkResult = VerifyAPKSignature ();
			Debug.Log ("VerifyAPKSignature checkResult:" + checkResult);

			if(!checkResult){
				Application.Quit();
			}
		}

		// Reading InstallTime here stores it on the first run.
		string installTime = InstallTime;
		Debug.Log ("Manager - string installTime:" + installTime);

		// Turns the stored UTC tick count back into a DateTime only for the log line below.
		DateTime dtInstallTime = new DateTime (long.Parse(installTime));

		Debug.Log ("Manager - DateTime installTime:" + dtInstallTime.ToLocalTime().ToShortDateString()+ ":" + dtInstallTime.ToLocalTime().ToShortTimeString());

		// Keeps the Manager object across scene loads so the static caches keep pointing at live
		// components.
		DontDestroyOnLoad(this);
	}

	/// <summary>
	/// Passes the current Android activity to a Java helper's Init, then asks its
	/// verifyAPKSignature for a verdict on PACKAGE_ID against KEY_HASH and returns that result
	/// unchanged.
	/// </summary>
	private bool VerifyAPKSignature () {
		Debug.Log ("start VerifyAPKSignature");
		AndroidJavaObject curActivityInstance = Muneris.ReferenceManager.INSTANCE.CurrentActivity;
		AndroidJavaClass testLogClass = new AndroidJavaClass ("android.LogMsg.TestLog");
		testLogClass.CallStatic("Init", curActivityInstance);

		bool isVerified = testLogClass.CallStatic<bool>("verifyAPKSignature", PACKAGE_ID, KEY_HASH);

		Debug.Log ("end VerifyAPKSignature");

		return isVerified;
	}

	/// <summary>
	/// Draws with immediate-mode GUI calls, so it must be called from a GUI event each frame; the
	/// GUI.color set here also tints everything drawn after it in the same pass.
	/// </summary>
	public void OnGUI2(){
		string toggleLabel;
		
		if (!showLevels) {
			toggleLabel = "Shows Levels";
			// Alpha 0 hides the toggle button while it still takes clicks.
			GUI.color = new Color (0, 0, 0, 0);
		} else {
			toggleLabel = "Hide Levels";
			GUI.color = new Color (1, 1, 1, 1);
		}
		
		if (GUI.Button (new Rect (Screen.width/2+10, 10, 150, 30), toggleLabel)) {
			showLevels = !showLevels;
		}
		
		if (!showLevels) {
			return;
		}

		{
			String currentLanguage = Localization.instance.currentLanguage;
			GUI.Label(new Rect(10, 10, 90,20), currentLanguage);
			// One button per language, stacked 20 pixels apart from y 30; pressing one switches
			// the current language.
			for(int i=0; i< Localization.instance.languages.Length; i++) {
				if(GUI.Button(new Rect(10, 30+i*20,90,20), Localization.instance.languages[i].name))
				{
					Localization.instance.currentLanguage = Localization.instance.languages[i].name;
				}
			}
		}

		// Each button passes the negative of the amount in its label to Purchase.
		if (GUI.Button (new Rect (120, 30, 90, 40), "+1000 coins")) {
			UpgradeManager.Purchase(BuyUnit.Coins, -1000);
		}
		if (GUI.Button (new Rect (120, 80, 90, 40), "+100 gems")) {
			UpgradeManager.Purchase(BuyUnit.Gems, -100);
		}

		Vector2 startPos = new Vector2 (Screen.width / 2 - 225 , 50);
		
		//display the current dungeon
		GUI.Label (new Rect (110, 10, 200, 20), "Dungeon :" + (UserProfileManager.GetSelectedProfile().CurrentDungeon + 1));
		if(UserProfileManager != null && UserProfileManager.GetSelectedHero() != null){
			// Reads the userProfileMgr field directly; the property call in the condition above
			// has already filled it.
			GUI.Label (new Rect (Screen.width - 150, 10, 200, 20), "Selected Hero:" + userProfileMgr.GetSelectedHero());
		}

		//intercept for confirmation
		if(lastTouchLevel != -1){
			GUI.Label(new Rect(Screen.width/2 - 150, 10, 150, 40), "Confirm to level " + lastTouchLevel + "?\ntap again to confirm");
		}

		int totalworldLevels = LevelConfig.DefParser.GetTotalChildren();
		int worldLevelI = 0;

		// normal dungeons
		int totalDungeons = DungeonConfig.GetTotalDungeons ();
		// Each dungeon gets two rows of up to ten 40-pixel buttons on a 45-pixel grid. For
		// example, the 13th level (worldLevelI 12) of the second dungeon (i 1) sits at x offset
		// 2*45 = 90 and y offset (1 + 2)*45 = 135 from startPos.
		for (int i = 0; i < totalDungeons; i++) {
			Definition def = DungeonConfig.getDungeonSetting(i+1);
			Definition defLevel = (Definition)def.ChildObjectMap["levelConfig"];

			if(defLevel != null){

				worldLevelI = 0;
				// Keys of levelConfig are read as "1" to "n" in order, and each value is parsed as
				// the level number, so a missing or non-numeric entry throws.
				for (int k=1; k<defLevel.AttributeMap.Keys.Count+1; k++){
					int levelNumber;
					levelNumber = int.Parse((String)defLevel.AttributeMap[k.ToString()]);

					if(GUI.Button(new Rect(startPos.x + (worldLevelI%10)*45, startPos.y + (worldLevelI/10+(i*2))*45, 40, 40), "Lv " + levelNumber)){
						// Stores the dungeon as a 1-based number and the stage as the key index k,
						// then saves the profile.
						UserProfileManager.GetSelectedProfile().CurrentDungeon = i+1;
						UserProfileManager.GetSelectedProfile().CurrentStage = k;
						lastTouchLevel = levelNumber;
						UserProfileManager.GetSelectedProfile().SaveUserProfile();
					}
					worldLevelI++;
				}
			}
		}


		//loading test level configs
		startPos.y = startPos.y + totalDungeons * 45 * 2;
		worldLevelI = 0;
		List<KeyValuePair<int, KeyValuePair<Definition, string>>> list = DungeonConfig.ExtraStages;
		foreach(KeyValuePair<int, KeyValuePair<Definition, string>> item in list)
		{
			// The Definition's Key labels the button.
			string index = item.Value.Key.Key;

			if(GUI.Button(new Rect(startPos.x + (worldLevelI%10)*45, startPos.y + (worldLevelI/10)*45, 40, 40), "Lv " + index)){
				// A dungeon of -10 marks a stage from the extra list. The stage number is parsed
				// from the key after its first six characters, so a shorter key or a non-numeric
				// tail throws.
				UserProfileManager.GetSelectedProfile().CurrentDungeon = -10;
				UserProfileManager.GetSelectedProfile().CurrentStage = int.Parse(index.Substring(6));
				UserProfileManager.GetSelectedProfile().LoadPresetUserProfile(UserProfileManager.GetSelectedProfile().CurrentDungeon, UserProfileManager.GetSelectedProfile().CurrentStage);
			}
				
			worldLevelI++;
		}

	}

	/// <summary>
	/// Counts only Wi-Fi or carrier-data reachability as connected, using Unity's legacy
	/// iPhoneSettings API.
	/// </summary>
	public static bool IsConnectedToInternet ()
	{
		bool isConnect = false;
		
		if(iPhoneSettings.internetReachability == iPhoneNetworkReachability.ReachableViaWiFiNetwork
		   || iPhoneSettings.internetReachability == iPhoneNetworkReachability.ReachableViaCarrierDataNetwork)
			isConnect = true;
		return isConnect;
	}

}
