using UnityEngine;

/// <summary>
/// The MP the player summons with. It grows by the level's "mpRate" per second up to its "capacity"
/// while triggered; "requireMP" is the price of the next level. The battle starts at the profile's
/// generator level.
/// </summary>
public class MPGenerator : MonoBehaviour {
	private static float playerMP;

	private float mpRate;
	private bool triggerTimer = true;

	public static float PlayerMP {
		get { return playerMP; }
		set { playerMP = value; }
	}

	public float Capacity { get; private set; }

	public float RequireMP { get; set; }

	/// <summary>
	/// Zero-based.
	/// </summary>
	public int CurrentMPLevel { get; set; }

	public bool TriggerTimer {
		set { triggerTimer = value; }
	}

	void Awake() {
		PlayerMP = 0f;
		CurrentMPLevel = Manager.UserProfileManager.GetSelectedProfile().MPLevel - 1;
		ApplyLevel();
	}

	void Update() {
		if (triggerTimer) {
			PlayerMP = Mathf.Min(Capacity, PlayerMP + mpRate * Time.deltaTime);
		}
	}

	public bool IsMaxMPLevel() {
		return Manager.GameConfig.GetSpecificLevel(UserProfile.KEY_MP_GENERATOR, CurrentMPLevel + 2) == null;
	}

	/// <summary>
	/// Pays RequireMP for the next level; false at the top level or short of MP.
	/// </summary>
	public bool UpgradeMPGenerator() {
		if (IsMaxMPLevel() || PlayerMP < RequireMP) {
			return false;
		}
		PlayerMP -= RequireMP;
		CurrentMPLevel++;
		ApplyLevel();
		return true;
	}

	private void ApplyLevel() {
		ObjectLevelDefinition level = Manager.GameConfig.GetSpecificLevel(UserProfile.KEY_MP_GENERATOR, CurrentMPLevel + 1);
		Capacity = float.Parse(level.GetAttributeValue("capacity"));
		mpRate = float.Parse(level.GetAttributeValue("mpRate"));
		RequireMP = float.Parse(level.GetAttributeValue("requireMP"));
	}
}
