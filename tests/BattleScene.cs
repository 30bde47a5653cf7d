using System.Reflection;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;

/// <summary>
/// What the InGame scene holds, built through the host API: the timer, the stage background, the
/// GameCore with its managers and its FSM (init, battle, result, leave), the HUD with the battle
/// controls, the result, revive, pause and alert popups, and unit prefabs that stand and shoot what
/// enters their range.
/// Layers: bodies 8 (player) and 9 (enemy), range triggers 10 and 11; a range meets only the other
/// side's bodies.
/// </summary>
static class BattleScene {
	public const int PLAYER_BODY = 8, ENEMY_BODY = 9, PLAYER_RANGE = 10, ENEMY_RANGE = 11, PLAYER_AMMO = 12, ENEMY_AMMO = 13;
	public const string LEAVE = "LEAVE";

	public static GameObject Prefabs;

	public static void Enter() {
		Manager.UserProfileManager.isPassedTutorial = true;
		Player.RegisterScene("InGame", Build);
		Application.LoadLevel("InGame");
		Player.Frame();
		Player.Frame();
	}

	/// <summary>
	/// The InGame scene with the tutorial's FSM object, for a player who has not passed it.
	/// </summary>
	public static void EnterTutorial() {
		Player.RegisterScene("InGame", () => { Build(); Tutorial(); });
		Application.LoadLevel("InGame");
		Player.Frame();
		Player.Frame();
	}

	/// <summary>
	/// The tutorial's FSM on an object with a TutorialObjectCollector,
	/// started after the GameCore FSM: set-up, the dialog, a checking state the manager's check brings
	/// back to the dialog, and the end.
	/// </summary>
	static void Tutorial() {
		TutorialManager manager = Player.Prefab(Player.Create<TutorialManager>("TutorialUI", false));
		GameObject tutorial = new GameObject("Tutorial");
		tutorial.SetActive(false);
		tutorial.AddComponent<TutorialObjectCollector>().mpGenerator = GameCore.GetComponent<MPGenerator>();
		PlayMakerFSM fsm = tutorial.AddComponent<PlayMakerFSM>();
		fsm.AddState("Setup", new TutorialSetup { tutorialManObj = manager.gameObject }, new InitGame { sendEvent = FsmEvent.GetFsmEvent("DIALOG") })
			.AddTransition("DIALOG", "Dialog");
		fsm.AddState("Dialog", new TutorialPopupControl { checkEvent = FsmEvent.GetFsmEvent("CHECK"), endTutorial = FsmEvent.GetFsmEvent("END") })
			.AddTransition("CHECK", "Check").AddTransition("END", "End");
		fsm.AddState("Check").AddTransition(TutorialManager.CHECKED_EVENT, "Dialog");
		fsm.AddState("End");
		tutorial.SetActive(true);
	}

	public static GameObject GameCore { get { return GameObject.Find("GameCore"); } }
	public static UnitManager Units { get { return GameCore.GetComponent<UnitManager>(); } }
	public static LevelManager Level { get { return GameCore.GetComponent<LevelManager>(); } }

	public static void Build() {
		for (int a = 0; a < 32; a++)
			for (int b = 0; b < 32; b++)
				Physics.IgnoreLayerCollision(a, b, a >= PLAYER_BODY || b >= PLAYER_BODY);
		Physics.IgnoreLayerCollision(PLAYER_RANGE, ENEMY_BODY, false);
		Physics.IgnoreLayerCollision(ENEMY_RANGE, PLAYER_BODY, false);
		Physics.IgnoreLayerCollision(PLAYER_AMMO, ENEMY_BODY, false);
		Physics.IgnoreLayerCollision(ENEMY_AMMO, PLAYER_BODY, false);

		GameObject timer = new GameObject("Timer");
		timer.AddComponent<GameTimer>();
		BoxCollider bg = new GameObject("StageBG").AddComponent<BoxCollider>();
		bg.size = new Vector3(23.5f, 10f, 1f);
		bg.center = new Vector3(14.75f, 0f, 0f);
		Prefabs = new GameObject("Prefabs");
		Prefabs.SetActive(false);
		ResultPopupTemplate();
		MPButton mpButton = Controls();

		GameObject core = new GameObject("GameCore");
		core.SetActive(false);
		core.AddComponent<MPGenerator>();
		core.AddComponent<DropItemsManager>();
		core.AddComponent<ItemManager>();
		core.AddComponent<ReviveManager>();
		WaveResolver waves = core.AddComponent<WaveResolver>();
		UnitManager units = core.AddComponent<UnitManager>();
		units.unitPrefabs = new GameObject[] {
			UnitPrefab<Hero>("Hero1", UnitType.Hero, 4f), UnitPrefab<Hero>("Hero2", UnitType.Hero, 4f), UnitPrefab<Character>("Base01", UnitType.Tower, 0f),
			UnitPrefab<Character>("E01", UnitType.EnemyUnit, 4f), UnitPrefab<Character>("E02", UnitType.EnemyUnit, 4f),
			UnitPrefab<Character>("E03", UnitType.EnemyUnit, 4f), UnitPrefab<Character>("G01", UnitType.PlayerUnit, 4f),
			UnitPrefab<Character>("G02", UnitType.PlayerUnit, 4f), UnitPrefab<Character>("A01", UnitType.PlayerUnit, 4f)
		};
		units.playerSpawnPoint = new GameObject("PlayerSpawn").transform;
		units.playerSpawnPoint.position = new Vector3(5f, 0f, 0f);
		units.enemySpawnPoint = new GameObject("EnemySpawn").transform;
		units.enemySpawnPoint.position = new Vector3(8f, 0f, 0f);
		ProgressBar progress = Player.Create<ProgressBar>("ProgressBar");
		Set(units, "progressBar", progress);
		LevelManager level = core.AddComponent<LevelManager>();
		core.AddComponent<EnvManager>();
		PlayMakerFSM fsm = core.AddComponent<PlayMakerFSM>();
		fsm.AddState("Init", new InitGame { sendEvent = FsmEvent.GetFsmEvent("START") }, new ItemSetup()).AddTransition("START", "Battle");
		fsm.AddState("Battle", new SummonControl { gameObject = core }, new HeroControl { gameObject = core, mpButtonObject = mpButton.gameObject },
			new ItemControl { itemMgrObject = core }).AddTransition("GameCore/GAME_END", "Result");
		fsm.AddState("Result", new EndGameResult { spawnTimerObject = timer, mpGeneratorObject = core, sendEvent = FsmEvent.GetFsmEvent(LEAVE) })
			.AddTransition(LEAVE, "Leave");
		fsm.AddState("Leave");

		GameObject hud = new GameObject("InGamePanel");
		hud.SetActive(false);
		InGamePanel panel = hud.AddComponent<InGamePanel>();
		Set(panel, "gameTimer", timer.GetComponent<GameTimer>());
		Set(panel, "levelManager", level);
		Set(panel, "waveResolver", waves);
		Set(panel, "summonEffect", new GameObject("SummonEffect"));
		Set(panel, "buffItemBg", Child<UISprite>(hud, "BuffBg"));
		Set(panel, "timeLeftLabel", Child<UISysFontLabel>(Child<UIWidget>(hud, "TimeGroup").gameObject, "TimeLeft"));
		Set(panel, "messageLabel", Child<UISysFontLabel>(hud, "Message"));
		Set(units, "inGamePanel", panel);

		HeroLife life = Player.Create<HeroLife>("HeroLife");
		Set(life, "lifeAlertSprite", new UISprite[] { Child<UISprite>(life.gameObject, "Alert") });
		foreach (string tweened in new string[] { "lifeSprite", "lifeEffect" })
			((UISprite)Get(life, tweened)).gameObject.AddComponent<TweenScale>().enabled = false;

		core.SetActive(true);
		hud.SetActive(true);
	}

	/// <summary>
	/// A unit prefab: wrapper, unit (body, kinematic rigidbody, FSM, ranged attack whose "Attack" clip
	/// fires DoRangedDamage), and "Colliders/Range" as its range trigger. Its FSM checks for a target,
	/// attacks it, and goes to "Death" on the death event. A hero with no target to hit waits in
	/// "Forward" until its looping "Idle" clip loops, then checks again.
	/// </summary>
	public static GameObject UnitPrefab<T>(string key, UnitType type, float range) where T : Character {
		bool player = type != UnitType.EnemyUnit && type != UnitType.Boss;
		GameObject wrapper = new GameObject(key);
		wrapper.transform.parent = Prefabs.transform;
		GameObject unit = Child<Rigidbody>(wrapper, "unit").gameObject;
		unit.layer = player ? PLAYER_BODY : ENEMY_BODY;
		unit.rigidbody.isKinematic = true;
		BoxCollider body = unit.AddComponent<BoxCollider>();
		body.size = new Vector3(1f, 2f, 1f);
		body.center = new Vector3(0f, 1f, 0f);
		T character = unit.AddComponent<T>();
		Set(character, "unitType", type);
		Set(character, "unitOwner", player ? UnitOwner.Player : UnitOwner.Enemy);
		PlayMakerFSM fsm = unit.AddComponent<PlayMakerFSM>();
		fsm.Fsm.AddGlobalTransition(Unit.DEATH_EVENT_NAME, "Death");
		if (range > 0f) {
			GameObject colliders = new GameObject("Colliders");
			colliders.transform.parent = unit.transform;
			BoxCollider trigger = Child<BoxCollider>(colliders, "Range");
			trigger.gameObject.layer = player ? PLAYER_RANGE : ENEMY_RANGE;
			trigger.isTrigger = true;
			trigger.size = new Vector3(2f * range, 2f, 1f);
			RangedAttack attack = unit.AddComponent<RangedAttack>();
			PhysicsEventDispatcher tracker = trigger.gameObject.AddComponent<PhysicsEventDispatcher>();
			Set(attack, "rangeTracker", tracker);
			unit.AddComponent<exSpriteAnimation>().AddAnimation("Attack", 0.4f, WrapMode.ClampForever, 2).AddEvent(0.2f, "DoRangedDamage");
			fsm.AddState("Check", new CheckFakeHeroTarget {
				rangedAttackEvent = FsmEvent.GetFsmEvent("ATTACK"), stepBackwardEvent = FsmEvent.GetFsmEvent("WAIT"),
				goForwardEvent = FsmEvent.GetFsmEvent("WAIT")
			}).AddTransition("ATTACK", "Attack").AddTransition("WAIT", type == UnitType.Hero ? "Forward" : "Check");
			fsm.AddState("Attack", new PlaySpriteAnimation { animName = "Attack", finishEvent = FsmEvent.GetFsmEvent("DONE") })
				.AddTransition("DONE", "Check");
			if (type == UnitType.Hero) {
				unit.GetComponent<exSpriteAnimation>().AddAnimation("Idle", 0.3f, WrapMode.Loop);
				fsm.AddState("Forward", new PlaySpriteAnimation { animName = "Idle", loopEvent = FsmEvent.GetFsmEvent("LOOP") })
					.AddTransition("LOOP", "Check");
				Skills(unit, fsm, tracker);
			}
		} else {
			fsm.AddState("Idle");
		}
		fsm.AddState("Death");
		return wrapper;
	}

	/// <summary>
	/// A hero's skills: a SpecialAttackPool of two SpecialAttacks that see what the range sees; the
	/// special attack event sends the FSM to "Special Attack", which plays the "Special" clip (its events
	/// are the skill's) and goes back to "Check".
	/// </summary>
	static void Skills(GameObject unit, PlayMakerFSM fsm, PhysicsEventDispatcher tracker) {
		SpecialAttack[] specials = { unit.AddComponent<SpecialAttack>(), unit.AddComponent<SpecialAttack>() };
		foreach (SpecialAttack special in specials) {
			Set(special, "rangeTracker", tracker);
			Set(special, "bulletPrefabs", new GameObject[0]);
			Set(special, "startPositions", new Vector3[0]);
		}
		SpecialAttackPool pool = unit.AddComponent<SpecialAttackPool>();
		pool.SpecialAttacks = specials;
		Set(pool, "effectPrefabs", new GameObject[0]);
		unit.GetComponent<exSpriteAnimation>().AddAnimation("Special", 1f, WrapMode.ClampForever, 2);
		fsm.Fsm.AddGlobalTransition(Hero.SPECIAL_ATTACK_EVENT_NAME, "Special Attack");
		fsm.AddState("Special Attack", new PlaySpriteAnimation { animName = "Special", finishEvent = FsmEvent.GetFsmEvent("DONE") })
			.AddTransition("DONE", "Check");
	}

	/// <summary>
	/// The result popup prefab (popup "7") under a PopupRoot with a camera.
	/// </summary>
	static void ResultPopupTemplate() {
		GameObject root = new GameObject("PopupRoot");
		new GameObject("Camera").AddComponent<Camera>().transform.parent = root.transform;
		ResultPopup popup = Player.Create<ResultPopup>("ResultPopup");
		popup.transform.parent = Prefabs.transform;
		GameObject go = popup.gameObject;
		((GameObject)Get(popup, "okButton")).AddComponent<UIButtonEventDispatcher>();
		((UISprite)Get(popup, "hintsChar")).gameObject.AddComponent<TweenPosition>().enabled = false;
		Animation hurray = Child<Animation>(go, "DummyHero");
		hurray.AddClip(new AnimationClip { length = 1f }, "Hurray");
		Set(popup, "dummyHero", new Transform[] { hurray.transform });
		Set(popup, "bgGroup", new tk2dSprite[] { Child<tk2dSprite>(go, "Bg") });
		Set(popup, "bgData", new tk2dSpriteCollectionData[] { Child<tk2dSpriteCollectionData>(go, "Win"), Child<tk2dSpriteCollectionData>(go, "Lost") });
		RevivePopup revive = MenuScene.Popup<RevivePopup>(PopupType.Revive);
		((UIImageButton)Get(revive, "okButton")).gameObject.AddComponent<PopupConfirm>().popController = revive;
		((UIImageButton)Get(revive, "cancelButton")).gameObject.AddComponent<PopupCancel>().popController = revive;
		DialogPopup dialog = MenuScene.Popup<DialogPopup>((PopupType)4);
		Boot.Set(dialog, "popupType", (PopupType)4);
		root.AddComponent<PopupRoot>().preloadPopupList = new PopupController[] {
			popup, revive, MenuScene.Popup<PausePopup>(PopupType.Pause), MenuScene.Popup<MessagePopup>(PopupType.Message), dialog
		};
	}

	/// <summary>
	/// The HUD's controls, started before the GameCore FSM sets them up: five summon cards, two
	/// assist-hero cards, three skill and three item buttons, the two move buttons, the MP bar and the
	/// pause button. Each row's buttons wake together, so they share the row's cooldown group.
	/// </summary>
	static MPButton Controls() {
		GameObject row = Row("SummonControl");
		for (int i = 0; i < 5; i++) FilledButton<SummonButton>(row, "Summon" + i);
		row.SetActive(true);
		row = Row("AutoHeroControl");
		for (int i = 0; i < 2; i++) Set(FilledButton<AutoHeroSummonButton>(row, "Assist" + i), "stickImage", new UISprite[0]);
		row.SetActive(true);
		row = Row("SkillControl");
		for (int i = 0; i < 3; i++) FilledButton<SkillButton>(row, "Skill" + i).buttonIndex = i;
		row.SetActive(true);
		row = Row("ItemControl");
		for (int i = 0; i < 3; i++) FilledButton<SlotItemButton>(row, "Item" + i).buttonIndex = i;
		row.SetActive(true);
		row = Row("MovementControl");
		Child<HeroControlButton>(row, "Left").direction = Character.Direction.Left;
		Child<HeroControlButton>(row, "Right").direction = Character.Direction.Right;
		row.SetActive(true);
		Player.Create<PauseButton>("PauseButton");
		MPButton mp = Player.Create<MPButton>("MPButton", false);
		((UISprite)Get(mp, "readyGlow")).gameObject.AddComponent<TweenAlpha>().enabled = false;
		mp.gameObject.SetActive(true);
		return mp;
	}

	static GameObject Row(string name) {
		GameObject row = new GameObject(name);
		row.SetActive(false);
		return row;
	}

	static T FilledButton<T>(GameObject row, string name) where T : Component {
		T button = Player.Create<T>(name, false);
		button.transform.parent = row.transform;
		UIFilledButton filled = button.gameObject.AddComponent<UIFilledButton>();
		filled.target = Child<UISprite>(button.gameObject, "Icon");
		filled.fillTarget = Child<UIFilledSprite>(button.gameObject, "Fill");
		button.gameObject.AddComponent<BoxCollider>();
		button.gameObject.SetActive(true);
		return button;
	}

	public static T Child<T>(GameObject parent, string name) where T : Component {
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child.AddComponent<T>();
	}

	public static void Set(object target, string field, object value) {
		Boot.Set(target, field, value);
	}

	public static object Get(object target, string field) {
		return Boot.Get<object>(target, field);
	}
}
