using UnityEngine;

/// <summary>
/// Base of every battle unit. The unit's object carries this, its Rigidbody, its body BoxCollider and
/// its PlayMakerFSM; its parent is the wrapper that knockback moves, and its child "Colliders" holds the
/// range triggers. A unit at 0 Hp sends DEATH_EVENT_NAME to its FSM and dies once the FSM is in "Death".
/// </summary>
public class Unit : MonoBehaviour {
	public const string DEATH_EVENT_NAME = "Unit/DEATH";
	public const string KNOCKDOWN_EVENT_NAME = "Unit/KNOCKDOWN";
	public const string DEATH_STATE_NAME = "Death";
	protected const float CRITICAL_KNOCKBACK_DISTANCE = 2f;
	/// <summary>
	/// Seconds a dead unit stays on the field before its wrapper is removed.
	/// </summary>
	private const float REMOVE_DELAY = 2f;

	public event UnitEventHandler unitDeadEvent;

	/// <summary>
	/// The unit on the rigidbody a collider belongs to, so every collider of one unit gives the same
	/// unit; a collider without a rigidbody, such as scenery, gives none.
	/// </summary>
	public static T AttachedTo<T>(Collider other) where T : Unit {
		return other.attachedRigidbody != null ? other.attachedRigidbody.GetComponent<T>() : null;
	}

	[SerializeField]
	protected UnitType unitType;
	[SerializeField]
	private GameObject bleedEffect;

	/// <summary>
	/// Prefab data, so it is known in Awake (SummoningSpell reads it there).
	/// </summary>
	[SerializeField]
	protected UnitOwner unitOwner;
	protected PlayMakerFSM fsm;
	protected Transform unitTransform;
	protected float maxKnockbackDistance;
	private BoxCollider bodyCollider;
	private float hp;
	private bool isDead;

	public float Hp {
		get { return hp; }
		set {
			hp = value;
			HpChanged();
		}
	}

	public float MaxHp { get; set; }

	public bool IsDead {
		get { return isDead; }
	}

	public bool IsVisible { get; set; }

	public string LastAnimationName { get; set; }

	/// <summary>
	/// The definition key the unit was spawned from.
	/// </summary>
	public string SummonKey { get; set; }

	/// <summary>
	/// Unique across the battle.
	/// </summary>
	public string SummonName { get; set; }

	public UnitType UnitType {
		get { return unitType; }
	}

	public UnitOwner UnitOwner {
		get { return unitOwner; }
		set { unitOwner = value; }
	}

	public Transform UnitTransform {
		get { return unitTransform; }
	}

	public BoxCollider BodyCollider {
		get { return bodyCollider; }
	}

	public PlayMakerFSM Fsm {
		get { return fsm; }
	}

	protected virtual void Awake() {
		fsm = GetComponent<PlayMakerFSM>();
		unitTransform = transform;
		bodyCollider = GetComponent<BoxCollider>();
		IsVisible = true;
	}

	void LateUpdate() {
		if (!isDead && fsm != null && fsm.ActiveStateName == DEATH_STATE_NAME) {
			GoToHell();
		}
	}

	public void DealDamage(float damage) {
		DealDamage(damage, 0f, 0f);
	}

	/// <summary>
	/// Takes the power, less any Armor buff, off Hp (never below 0, never a negative amount). A critical
	/// roll knocks the unit down; at 0 Hp it is sent to death once.
	/// </summary>
	public void DealDamage(float power, float criticalRate, float knockbackDistance) {
		if (isDead || hp <= 0f) {
			return;
		}
		BuffManager buffs = GetComponent<BuffManager>();
		float damage = Mathf.Max(0f, power - (buffs != null ? buffs.GetValue(BuffManager.ARMOR) : 0f));
		Hp = Mathf.Max(0f, hp - damage);
		Bleed();
		if (hp <= 0f) {
			SendDeathEvent();
		} else if (criticalRate > 0f && Random.Range(0f, 1f) < criticalRate && fsm != null) {
			maxKnockbackDistance = Mathf.Max(knockbackDistance, Mathf.Max(CRITICAL_KNOCKBACK_DISTANCE, maxKnockbackDistance));
			fsm.SendEvent(KNOCKDOWN_EVENT_NAME);
		}
	}

	protected virtual void HpChanged() {
	}

	protected void Bleed() {
		if (bleedEffect != null) {
			Instantiate(bleedEffect, new Vector3(unitTransform.position.x, unitTransform.position.y, -8f), Quaternion.identity);
		}
	}

	public virtual void SendDeathEvent() {
		if (fsm != null) {
			fsm.SendEvent(DEATH_EVENT_NAME);
		}
	}

	/// <summary>
	/// Death: the body stops being hit, unitDeadEvent is raised once and the wrapper is removed later.
	/// </summary>
	public virtual void GoToHell() {
		isDead = true;
		if (bodyCollider != null) {
			bodyCollider.enabled = false;
		}
		if (unitDeadEvent != null) {
			unitDeadEvent(this);
		}
		Destroy(transform.parent != null ? transform.parent.gameObject : gameObject, REMOVE_DELAY);
	}
}
