using System.Collections;
using UnityEngine;

/// <summary>
/// Sends the stage's enemy waves by the battle clock: each wave's "delay" counts from the wave before.
/// A wave marked "critical" raises criticalWaveHandler with its number among the critical waves.
/// </summary>
public class WaveResolver : MonoBehaviour {
	public delegate void CriticalWaveHandler(int criticalWave);

	public event CriticalWaveHandler criticalWaveHandler;

	private UnitManager unitManager;
	private GameTimer gameTimer;
	private ArrayList waves;
	private int nextWave;
	private float nextWaveTime;
	private int criticalWaves;

	/// <summary>
	/// True once every wave was sent.
	/// </summary>
	public bool IsFinished {
		get { return waves != null && nextWave >= waves.Count; }
	}

	void Start() {
		unitManager = GetComponent<UnitManager>();
		gameTimer = GameObject.Find("Timer").GetComponent<GameTimer>();
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		waves = Manager.LevelConfig.GetLevel(profile.CurrentDungeon, profile.CurrentStage).WaveList;
		nextWaveTime = Delay(0);
	}

	void Update() {
		while (nextWave < waves.Count && gameTimer.GetTimeBaseOnSecond() >= nextWaveTime) {
			SendWave((WaveDefinition)waves[nextWave]);
			nextWave++;
			if (nextWave < waves.Count) {
				nextWaveTime += Delay(nextWave);
			}
		}
	}

	private float Delay(int wave) {
		return float.Parse(((WaveDefinition)waves[wave]).Definition.GetAttributeValue("delay"));
	}

	private void SendWave(WaveDefinition wave) {
		if (wave.Definition.GetAttributeValue("critical") == "1") {
			criticalWaves++;
			if (criticalWaveHandler != null) {
				criticalWaveHandler(criticalWaves);
			}
		}
		foreach (string key in wave.ArmyList) {
			Definition def = Manager.ArmyUnitConfig.GetDefinitionByInternalKey(key);
			unitManager.UnitSpawn(def, unitManager.GetNextSpawnPosition(def, UnitOwner.Enemy), UnitOwner.Enemy, false);
		}
	}
}
