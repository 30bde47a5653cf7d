/*
 * Rolls a projectile along its distance vector and hurts each unit it passes through, then
 * destroys itself when the move ends. The targets list remembers units already hit, so touching
 * the same unit again does nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RollingBullet : Ammo
{
	[SerializeField] private GameObject explosion;

	private List<Unit> targets;
	public float speed = 10.0f;

	/// <summary>
	/// 初始化
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		targets = new List<Unit>();
	}

	protected override void Fire()
	{
		IsFlying = true;
		RefreshFlyingDirection();
		
		// Both axes are tweened, so the roll can be diagonal; iTween calls Explode by name when
		// the move finishes.
		iTween.MoveTo(gameObject, iTween.Hash("x", this.ammoTransform.position.x + distance.x,
		                                      "y", this.ammoTransform.position.y + distance.y,
		                                      "speed", speed,
		                                      "easetype", iTween.EaseType.linear,
		                                      "oncomplete", "Explode"));
	}

	protected override void OnTriggerEnter(Collider other)
	{
		if(IsFlying == true)
		{
			Unit unit = Unit.AttachedTo<Unit>(other);
			if(unit != null)
			{
				if(targets.Contains(unit)) return;

				AddHitEffect(unit);

				// Heroes still take the damage but never get the buffs.
				if(BuffDataList != null && unit.UnitType != UnitType.Hero) {
					foreach(BuffData buffData in BuffDataList)
					{
						BuffManager.AddBuff(buffData, unit);
					}
				}
				unit.DealDamage(AttackPower, CriticalRate, KnockbackDistance);
			}
			targets.Add(unit);
		}
	}

	protected override void Explode()
	{
		IsFlying = false;
		Destroy(this.gameObject);
	}
}
