using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// On "GameCore": spawns the hero and the home portal of the selected profile when the scene wakes,
/// spawns units from their definitions (each from the prefab named after its key), keeps the count of
/// units and kills, and tells the level manager when the outcome may have changed: a dead hero or
/// portal loses, no enemy left after the last wave wins, a time-up with neither is a draw.
/// </summary>
public class UnitManager : MonoBehaviour {
	/// <summary>
	/// Units hear the outcome as FSM events "Unit/Win", "Unit/Lose" or "Unit/Draw".
	/// </summary>
	public const string WIN_LOSE_EVENT_PREFIX = "Unit/";
	private const float SPAWN_SPACING = 0.5f;
	private const int SPAWN_ROWS = 3;

	public event WinLoseHandler winLoseHandler;

	public GameObject[] unitPrefabs;
	public Transform playerSpawnPoint;
	public Transform enemySpawnPoint;
	[SerializeField]
	private ProgressBar progressBar;
	[SerializeField]
	private InGamePanel inGamePanel;

	private UnitCounter unitCounter;
	private WaveResolver waveResolver;
	private Hero summonedHero;
	private Character homePortal;
	private int spawnCount;
	private bool timeUp;

	public Hero SummonedHero {
		get { return summonedHero; }
	}

	public Character HomePortal {
		get { return homePortal; }
	}

	public UnitCounter UnitCounter {
		get { return unitCounter; }
	}

	public ProgressBar ProgressBar {
		get { return progressBar; }
	}

	void Awake() {
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		unitCounter = new UnitCounter(Manager.ArmyUnitConfig.GetKeys("unitType", "AutoHero").ToArray());
		waveResolver = GetComponent<WaveResolver>();

		Definition heroDef = Manager.ArmyUnitConfig.GetDefinitionByInternalKey(profile.IngameHeroKey);
		summonedHero = (Hero)Spawn(heroDef, playerSpawnPoint.position, UnitOwner.Player);
		summonedHero.SpDef = profile.SelectedSP.ConvertAll(key => Manager.SpConfig.GetDefinitionByInternalKey(key));

		Definition baseDef = Manager.EnvUnitConfig.BaseDef;
		homePortal = Spawn(baseDef, playerSpawnPoint.position + Vector3.forward, UnitOwner.Player);

		foreach (Character mainUnit in new Character[] { summonedHero, homePortal }) {
			mainUnit.isMainUnit = true;
			mainUnit.unitDeadEvent += HandleUnitDead;
			mainUnit.beforeDeadEvent += GetComponent<ReviveManager>().StartReviveProcess;
		}
	}

	/// <summary>
	/// The match's before-game items take effect once every manager is awake.
	/// </summary>
	void Start() {
		GetComponent<ItemManager>().ItemEventListener(GameEventType.GameStart, this, new Hashtable());
	}

	/// <summary>
	/// Where the next unit of a side enters: its spawn point, stepped back by a row each time.
	/// </summary>
	public Vector3 GetNextSpawnPosition(Definition def, UnitOwner owner) {
		bool player = owner == UnitOwner.Player;
		Vector3 position = (player ? playerSpawnPoint : enemySpawnPoint).position;
		position.x += (player ? -SPAWN_SPACING : SPAWN_SPACING) * (spawnCount % SPAWN_ROWS);
		return position;
	}

	public GameObject UnitSpawn(string summonKey, Vector3 position, UnitOwner owner) {
		return UnitSpawn(Manager.ArmyUnitConfig.GetDefinitionByInternalKey(summonKey), position, owner, true);
	}

	/// <summary>
	/// Spawns a unit and counts it; with showEffect the HUD plays the summon effect and sound. Returns
	/// the unit's wrapper.
	/// </summary>
	public GameObject UnitSpawn(Definition def, Vector3 position, UnitOwner owner, bool showEffect) {
		Character character = Spawn(def, position, owner);
		unitCounter.AddSummonCounter(character);
		character.unitDeadEvent += HandleUnitDead;
		if (owner == UnitOwner.Enemy && progressBar != null) {
			character.unitDeadEvent += progressBar.UnitDead;
		}
		if (showEffect && inGamePanel != null) {
			inGamePanel.AddSummonEffect(character);
		}
		return character.transform.parent.gameObject;
	}

	/// <summary>
	/// A copy of the key's prefab, named, facing its side and given the stats of its level: the
	/// profile's level for the player's units, the first for the enemy's.
	/// </summary>
	private Character Spawn(Definition def, Vector3 position, UnitOwner owner) {
		GameObject prefab = System.Array.Find(unitPrefabs, p => p.name == def.Key);
		GameObject wrapper = (GameObject)Instantiate(prefab, position, Quaternion.identity);
		Character character = wrapper.GetComponentInChildren<Character>();
		character.SummonKey = def.Key;
		character.SummonName = def.Key + "_" + (++spawnCount);
		character.UnitOwner = owner;
		character.InverseDirection = owner == UnitOwner.Enemy;
		// Nothing is carried yet; a lethal repulse and mind control clear these.
		character.ItemList = new Dictionary<string, float>();
		character.BasicItemDict = new Dictionary<string, Dictionary<string, string>>();
		int level = 1;
		if (owner == UnitOwner.Player) {
			Configuration config = Manager.EnvUnitConfig.GetDefinitionByInternalKey(def.Key) != null ? (Configuration)Manager.EnvUnitConfig : Manager.ArmyUnitConfig;
			ObjectLevelDefinition row = Manager.UserProfileManager.GetSelectedProfile().GetCurrentLevel(config, def.Key);
			level = row != null ? Mathf.Max(1, int.Parse(row.LevelNum)) : 1;
		}
		return Manager.ArmyUnitConfig.SetupConfig(def, character, level);
	}

	private void HandleUnitDead(object sender) {
		Character character = (Character)sender;
		if (character != summonedHero && character != homePortal) {
			unitCounter.ReduceSummonCounter(character);
		}
		if (winLoseHandler != null) {
			winLoseHandler(this);
		}
	}

	public PlayerWinLose CheckWinLose() {
		if (summonedHero.IsDead || homePortal.IsDead) {
			return PlayerWinLose.Lose;
		}
		if (waveResolver.IsFinished && unitCounter.EnemySpawnList.Count == 0) {
			return PlayerWinLose.Win;
		}
		return timeUp ? PlayerWinLose.Draw : PlayerWinLose.Normal;
	}

	/// <summary>
	/// Sends the outcome to the FSM of every living unit of that side.
	/// </summary>
	public void BroadcastWinLoseEvent(UnitOwner owner, PlayerWinLose result) {
		foreach (Character character in LiveUnits()) {
			if (character.UnitOwner == owner && character.Fsm != null) {
				character.Fsm.SendEvent(WIN_LOSE_EVENT_PREFIX + result);
			}
		}
	}

	public void StopWaveResolver() {
		waveResolver.enabled = false;
	}

	/// <summary>
	/// Stops every unit's FSM, so the field stands still under the result.
	/// </summary>
	public void GameFinish() {
		foreach (Character character in LiveUnits()) {
			if (character.Fsm != null) {
				character.Fsm.enabled = false;
			}
		}
	}

	public void ProcessTimeUp() {
		timeUp = true;
	}

	private List<Character> LiveUnits() {
		List<Character> units = new List<Character>(unitCounter.PlayerSpawnList.Values);
		units.AddRange(unitCounter.EnemySpawnList.Values);
		units.Add(summonedHero);
		units.Add(homePortal);
		return units.FindAll(unit => unit != null && !unit.IsDead);
	}
}
