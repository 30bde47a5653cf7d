/*
 * Sweeps a wave across the field from the leftmost of the hero and all spawned enemies, shifted by
 * offset. AttackPower works as a shared damage pool: each unit hit takes at most its remaining hp,
 * the pool shrinks by that much, and collision shuts off once it is spent. The wave fades in
 * before it can hit, and its alpha then follows what is left of the pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Tide : Ammo
{
	[SerializeField] private float offset;
	[SerializeField] private float fadeInDuration;
	[SerializeField] private float fadeOutDuration;
	[SerializeField] private tk2dBaseSprite sprite;

	private List<Unit> targets;
	[SerializeField] private float speed = 10.0f;

	/// <summary>
	/// AttackPower as it was at launch; hits use AttackPower up, so this keeps the full pool for
	/// working out alpha.
	/// </summary>
	private float maxAttackPower;


	/// <summary>
	/// 初始化
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		targets = new List<Unit>();
		// The wave starts invisible and unable to hit; Fire turns collision on, either after the
		// fade-in or straight away.
		ActivateCollision(false);
		UpdateAlpha(0f);
	}
	
	protected override void Fire()
	{
		IsFlying = true;
		maxAttackPower = AttackPower;

		UnitManager unitManager = GameObject.Find("GameCore").GetComponent<UnitManager>();
		Dictionary<string, Character> enemyUnitList = unitManager.UnitCounter.EnemySpawnList;
		// Starts from the hero's x and lowers it for any enemy further left; with no enemies the
		// wave starts at the hero's x plus offset.
		float x = unitManager.SummonedHero.UnitTransform.position.x;
		foreach(string unitKey in enemyUnitList.Keys)
		{
			Character enemy = enemyUnitList[unitKey];
			x = Mathf.Min(enemy.UnitTransform.position.x, x);
		}
		ammoTransform.position = new Vector3(x + offset, ammoTransform.position.y, ammoTransform.position.z);

		RefreshFlyingDirection();

		if(fadeInDuration > 0 && sprite != null)
		{
			// Collision is turned on only in this tween's oncomplete, so units touched during the
			// fade-in take no damage.
			iTween.ValueTo(gameObject, iTween.Hash("from", 0,
			                                       "to", 1,
			                                       "time", fadeInDuration,
			                                       "easetype", iTween.EaseType.linear,
			                                       "onupdate", "UpdateAlpha",
			                                       "oncomplete", "ActivateCollision",
			                                       "oncompleteparams", true));
		}
		else
		{
			ActivateCollision(true);
			UpdateAlpha(1);
		}
		
		iTween.MoveTo(gameObject, iTween.Hash("x", ammoTransform.position.x + distance.x,
		                                      "y", ammoTransform.position.y + distance.y,
		                                      "speed", speed,
		                                      "easetype", iTween.EaseType.linear,
		                                      "oncomplete", "Explode"));
	}

	protected override void OnTriggerEnter(Collider other)
	{
		if(IsFlying == true)
		{
			Unit unit = Unit.AttachedTo<Unit>(other);
			if(unit != null && targets.Contains(unit) == false)
			{
				targets.Add(unit);

				// Add HitEffect
				if(hitEffects != null && hitEffects.Length > 0)
				{
					GameObject hitEffect = hitEffects[UnityEngine.Random.Range(0,hitEffects.Length)];
					BoxCollider collider = unit.BodyCollider;
					Vector2 colliderSize = new Vector2(collider.size.x / 4, collider.size.y / 4);
					// Each hit effect lands at a random point up to a quarter of the body's size
					// either way from the collider centre.
					Vector2 sizeRange = new Vector2(UnityEngine.Random.Range(-colliderSize.x,colliderSize.x), UnityEngine.Random.Range(-colliderSize.y, colliderSize.y));

					Transform parent = unit.transform.parent;
					//碰撞盒相對 root 而言的座標
					Vector2 colliderPos = collider.transform.localPosition;
					//碰撞盒相對 Parent 而言的座標
					Vector2 colliderCenter = collider.center;
					colliderCenter = new Vector2(colliderPos.x + colliderCenter.x, colliderPos.y + colliderCenter.y);
					colliderCenter = parent.TransformPoint(colliderCenter);
					
					//振動幅度
					Vector3 hitPosition = new Vector3(colliderCenter.x + sizeRange.x, colliderCenter.y + sizeRange.y, -8);

					Instantiate(hitEffect, hitPosition, Quaternion.identity);
				}

				if(BuffDataList != null) {
					foreach(BuffData buffData in BuffDataList)
					{
						BuffManager.AddBuff(buffData, unit);
					}
				}

				// Damage is capped at the unit's hp, so the pool pays only for what is used. For
				// example, a pool of 100 hitting a unit with 30 hp deals 30 and leaves 70.
				float damage = Mathf.Min(AttackPower, unit.Hp);
				unit.DealDamage(damage, CriticalRate, KnockbackDistance);

				AttackPower -= damage;
				if(AttackPower <= 0) {
					ActivateCollision(false);
				}

				//Change Color
				if(fadeOutDuration > 0 && sprite != null)
				{
					// Any running alpha tween is stopped first, so two fades don't fight over the
					// sprite.
					if(iTween.Count(gameObject, "value") > 0)
					{
						iTween.Stop(gameObject, "value");
					}

					// Alpha maps the remaining pool onto 0.2 to 1. With 70 of 100 left it is 0.7 ×
					// 0.8 + 0.2 = 0.76, and an empty pool leaves it at 0.2.
					iTween.ValueTo(gameObject, iTween.Hash("from", sprite.color.a,
					                                       "to", (AttackPower / maxAttackPower) * 0.8f + 0.2f,
					                                       "time", fadeOutDuration,
					                                       "easetype", iTween.EaseType.linear,
					                                       "onupdate", "UpdateAlpha"));
					Debug.Log(AttackPower + ", " + maxAttackPower );
				}
				else
				{
					UpdateAlpha((AttackPower / maxAttackPower) * 0.8f + 0.2f);
				}
			}
		}
	}
	
	protected override void Explode()
	{
		IsFlying = false;
		Destroy(this.transform.root.gameObject);
	}

	/// <summary>
	/// Activate Collider
	/// </summary>
	/// <param name="activate"></param>
	private void ActivateCollision(bool activate)
	{
		collider.enabled = activate;
	}

	/// <summary>
	/// Virtual so subclasses can fade other sprites; iTween calls it by name on every update.
	/// </summary>
	protected virtual void UpdateAlpha(float value)
	{
		if(sprite != null)
			sprite.color = new Color(1, 1, 1, value);
	}
}
