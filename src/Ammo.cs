/*
 * Base for projectiles. Awake caches the rigidbody and transform, and Start calls the subclass's
 * Fire. Launch values such as FlyingDirection, AttackPower, CriticalRate and BuffDataList must
 * therefore be set right after Instantiate, before Start runs. While IsFlying is true, a trigger
 * contact with a unit may spawn a hit effect, applies buffs and deals damage. Explode, written by
 * each subclass, ends the flight.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class Ammo : MonoBehaviour {

	public Character.Direction FlyingDirection { get; set; }
	
	private Dictionary<string, string> specialKeyConfig;
	protected Rigidbody ammoRigidbody;
	protected Transform ammoTransform;
	protected IAmmoAnalyzer analyzer;
	
	public bool singleTarget = true;
    public GameObject[] hitEffects;
	public AudioClip[] sfxClips;
    public Vector2 distance = new Vector2(5f, 0f);

	public float AttackPower { get; set; }
	
	public float CriticalRate { get; set; }
	
	public float KnockbackDistance { get; set; }
	
	public bool IsFlying { get; protected set; }

	public float FloorHeight { get; set; }
	
	public List<BuffData> BuffDataList { get; set; }
	
	public Dictionary<string, string> SpecialKeyConfig {
		get { return specialKeyConfig; }
		set { specialKeyConfig = value; }
	}
	
	protected virtual void Awake()
	{
		ammoRigidbody = rigidbody;
		ammoTransform = transform;
		
		// Sleeping keeps physics from moving the body until a subclass, such as Bomb in Fire,
		// wakes it.
		ammoRigidbody.Sleep();
	}
	
	protected virtual void Start()
	{		
		Fire();
	}
	
	#region FlyAndCollide
	
	protected abstract void Fire();
	
	protected abstract void Explode();

	/// <summary>
	/// Only the sign of distance.x follows the direction: (5, 0) becomes (-5, 0) for Left and (5,
	/// 0) for Right, while None leaves it as it is.
	/// </summary>
	protected virtual void RefreshFlyingDirection(){
		if (FlyingDirection == Character.Direction.Left) {
			distance = new Vector2(- Mathf.Abs(distance.x), distance.y);
		} else if (FlyingDirection == Character.Direction.Right) {
			distance = new Vector2(Mathf.Abs(distance.x), distance.y);
		}
	}
	
	protected virtual void OnTriggerEnter(Collider other)
	{
		if (IsFlying)
		{
			// A collider without an attached rigidbody, such as scenery, is no unit.
			var targetUnit = Unit.AttachedTo<Unit>(other);
			if (targetUnit != null)
			{
				AddHitEffect(targetUnit);
				
				AddBuff(targetUnit);
				
				targetUnit.DealDamage(AttackPower, CriticalRate, KnockbackDistance);
				
				// A single-target ammo ends on its first unit hit; otherwise it keeps flying and
				// can hit every unit it enters.
				if (singleTarget) {
					Explode();
				}
			}
		}
	}
	
	protected void AddBuff(Unit unit)
	{
		if (BuffDataList != null)
		{
			// Buffs are never applied to units whose type is PlayerUnit.
			if (unit.UnitType != UnitType.PlayerUnit)
			{
				foreach (BuffData data in BuffDataList)
				{
					BuffManager.AddBuff(data, unit);
				}
			}
		}
	}
	
	protected void AddHitEffect(Unit unit)
	{
		if (hitEffects != null && hitEffects.Length > 0) {
			var hitEffect = hitEffects[Random.Range(0,hitEffects.Length)];
			var collider = unit.BodyCollider;
			// The effect lands at a random spot within a quarter of the collider's size either way
			// from its center. For example, a 2 by 4 collider gives offsets of up to ±0.5 in x and
			// ±1 in y.
			var colliderSize = new Vector2(collider.size.x / 4f, collider.size.y / 4f);
			var offsetInUnit = new Vector2(Random.Range(-colliderSize.x, colliderSize.x), Random.Range(-colliderSize.y, colliderSize.y));
			var unitParent = unit.transform.parent;
			var unitColliderLocalPosition = (Vector2)(collider.transform.localPosition);
			var unitColliderCenter = (Vector2)collider.center;
            // The collider center is first put in the unit's parent space (the collider's local
            // position plus its center), then turned into world space through that parent.
            unitColliderCenter = new Vector2(unitColliderLocalPosition.x + unitColliderCenter.x, unitColliderLocalPosition.y + unitColliderCenter.y);
            unitColliderCenter = unitParent.TransformPoint(unitColliderCenter);
			var newPos = new Vector3(unitColliderCenter.x + offsetInUnit.x , unitColliderCenter.y + offsetInUnit.y , -8f);
			Object.Instantiate(hitEffect,newPos, Quaternion.identity);
		}
	}

	#endregion
	
	#region AnimationEvent
	
	protected virtual void SelfDestroy()
	{
		Destroy(gameObject);
	}

	public void PlayAmmoSfx(int index) {
		// An index at or past the end of sfxClips plays nothing.
		if (sfxClips.Length > index) {
			Manager.Audio.Play(sfxClips[index]);
		}
	}
	
	#endregion

}
