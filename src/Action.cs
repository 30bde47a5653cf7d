using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of a unit's attacks: the units inside its range trigger, the attack's stats, its cooldown and
/// its combo step. Set up in Start, since subclasses may declare their own Awake and OnEnable.
/// </summary>
public class Action : MonoBehaviour {
	/// <summary>
	/// The range trigger; the units whose body enters it are the targets.
	/// </summary>
	[SerializeField]
	protected PhysicsEventDispatcher rangeTracker;
	[SerializeField]
	private List<BuffData> buffDataList;

	public float power;
	public float criticalRate;
	public float knockbackDistance;
	public float coolDownTime = 1f;
	public int numberOfCombo = 1;
	public GameObject[] hitEffects = new GameObject[0];
	public GameObject[] effectPrefabs = new GameObject[0];
	public AudioClip[] sfxClips = new AudioClip[0];

	protected List<Unit> targets = new List<Unit>();
	protected float cooldown;
	protected int currentCombo;
	private Character ownerCharacter;

	public float Power {
		get { return power; }
		set { power = value; }
	}

	public List<BuffData> BuffDataList {
		get { return buffDataList; }
		set { buffDataList = value; }
	}

	public Character OwnerCharacter {
		get {
			if (ownerCharacter == null) {
				ownerCharacter = GetComponent<Character>();
			}
			return ownerCharacter;
		}
		set { ownerCharacter = value; }
	}

	public bool HasTarget {
		get { return targets.Count > 0; }
	}

	public bool CanAttack {
		get { return cooldown <= 0f; }
	}

	void Start() {
		if (rangeTracker != null) {
			rangeTracker.TriggerEnterHandler += HandleRangeEnter;
			rangeTracker.TriggerExitHandler += HandleRangeExit;
		}
	}

	void Update() {
		cooldown -= Time.deltaTime;
		// A unit that died inside the range is no target any more.
		targets.RemoveAll(target => target == null || target.IsDead);
	}

	void HandleRangeEnter(Collider other) {
		Unit unit = Unit.AttachedTo<Unit>(other);
		if (unit != null && !unit.IsDead && !targets.Contains(unit)) {
			targets.Add(unit);
		}
	}

	void HandleRangeExit(Collider other) {
		targets.Remove(Unit.AttachedTo<Unit>(other));
	}

	protected void ResetCooldown() {
		cooldown = coolDownTime;
	}

	/// <summary>
	/// Moves to the next combo step, back to the first after the last.
	/// </summary>
	public void AccumulateCombo() {
		currentCombo = (currentCombo + 1) % Mathf.Max(1, numberOfCombo);
	}

	public void ResetCombo() {
		currentCombo = 0;
	}

	/// <summary>
	/// Ammo flies the way its owner faces.
	/// </summary>
	protected void FlipAmmo(Ammo ammo) {
		ammo.FlyingDirection = OwnerCharacter.InverseDirection ? Character.Direction.Left : Character.Direction.Right;
	}

	/// <summary>
	/// Spawns the effect with its prefab position as the offset from the owner, mirrored when the owner
	/// faces the inverse direction.
	/// </summary>
	protected void AddEffect(Character owner, int index) {
		if (index < effectPrefabs.Length) {
			Vector3 offset = effectPrefabs[index].transform.position;
			float side = owner.InverseDirection ? -1f : 1f;
			Vector3 position = owner.transform.position + new Vector3(side * offset.x, offset.y, offset.z);
			GameObject effect = (GameObject)Instantiate(effectPrefabs[index], position, Quaternion.identity);
			effect.transform.localScale = Vector3.Scale(effect.transform.localScale, new Vector3(side, 1, 1));
		}
	}

	protected void PlaySfx(int index) {
		if (index < sfxClips.Length) {
			Manager.Audio.Play(sfxClips[index]);
		}
	}
}
