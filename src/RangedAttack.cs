/*
 * Carries out a unit's ranged attacks, either as instant damage on the nearest target or as
 * projectiles. FireShot and FireTargetedShot spawn the current combo step's bullet prefab at an
 * offset mirrored to the owner's facing, then pass it to SetupAmmo, which copies the attack's
 * stats onto its Ammo. Each attack calls ResetCooldown first and AccumulateCombo last, so between
 * those calls currentCombo picks the prefab, the offset and the hit effect.
 */
using UnityEngine;

public class RangedAttack : Action {
	public GameObject[] bulletPrefabs;
	/// <summary>
	/// Offsets for each combo step, measured from this transform. The x value is negated when the
	/// owner faces the inverse direction, and a step without an offset spawns at this transform's x
	/// and y.
	/// </summary>
	public Vector2[] startPositions;
	
	void DoRangedDamage() {
		ResetCooldown();
		Unit minDistTarget = null;
		// Starts above any real distance. The strict comparison below keeps the earlier target
		// when two are equally close, and with no targets only the combo advances.
		float minDist = int.MaxValue;
		//choose one unit from targets
		foreach (Unit target in targets) {
			float dist = Vector3.Distance(target.transform.position, transform.position);
			if (dist < minDist) {
				minDist = dist;
				minDistTarget = target;
			}
		}
		
		if(minDistTarget != null) {
			GameObject hitEffectPrefab = null;
			
			// When there are more effects than combo steps, one is picked at random; otherwise the
			// current step's effect is used, so 3 steps and 3 effects at step 1 gives
			// hitEffects[1].
			if(hitEffects.Length > numberOfCombo) {
				hitEffectPrefab = hitEffects[Random.Range(0, hitEffects.Length)];
			} else if(hitEffects.Length > currentCombo) {
				hitEffectPrefab = hitEffects[currentCombo];
			}
			
			if(hitEffects.Length > currentCombo) {
				BoxCollider hitZone = minDistTarget.BodyCollider;
				Vector2 distFactor = new Vector2(hitZone.size.x / 4f, hitZone.size.y / 4f);
				// Offsets the hit point by up to a quarter of the box size: a 2 by 4 box gives x
				// in [-0.5, 0.5] and y in [-1, 1].
				Vector2 dif = new Vector2(Random.Range(-distFactor.x, distFactor.x), Random.Range(-distFactor.y, distFactor.y));
				
				Transform parentTransform = minDistTarget.transform.parent;
				Vector2 collideOffset = hitZone.transform.localPosition;
				Vector2 center = hitZone.center;
				center = new Vector2(collideOffset.x + center.x, collideOffset.y + center.y);
				// The collider center plus its local offset is turned into world space through the
				// target's parent, so that parent must exist; z is then fixed at -8.
				center = parentTransform.TransformPoint(center);
				Vector3 impactPoint = new Vector3(center.x + dif.x, center.y + dif.y, -8f);
				Instantiate(hitEffectPrefab, impactPoint, Quaternion.identity);
			}
			if(BuffDataList != null && minDistTarget.UnitType != UnitType.Hero) {
				foreach(BuffData bd in BuffDataList) {
					BuffManager.AddBuff(bd, minDistTarget);
				}
			}
			minDistTarget.DealDamage(power, criticalRate, knockbackDistance);
			
		}
		
		AccumulateCombo();
	}
	
	void FireShot() {
		ResetCooldown();
		if(bulletPrefabs.Length > currentCombo) {
			//calculate spawning position
			Vector3 spawnPosition;
			if(startPositions.Length > currentCombo) {
				if(!OwnerCharacter.InverseDirection) {
					// At (10, 0, 0) with offset (1.5, 0.5) and a prefab z of 2, this gives (11.5,
					// 0.5, 2); the inverse branch gives (8.5, 0.5, 2).
					spawnPosition = new Vector3(transform.position.x + startPositions[currentCombo].x,
					                            transform.position.y + startPositions[currentCombo].y,
					                            transform.position.z + bulletPrefabs[currentCombo].transform.position.z);
				} else {
					spawnPosition = new Vector3(transform.position.x - startPositions[currentCombo].x,
					                            transform.position.y + startPositions[currentCombo].y,
					                            transform.position.z + bulletPrefabs[currentCombo].transform.position.z);
				}
			} else {
				spawnPosition = new Vector3(transform.position.x,
				                            transform.position.y,
				                            transform.position.z + bulletPrefabs[currentCombo].transform.position.z);
			}
			
			GameObject bulletObject = (GameObject)Instantiate(bulletPrefabs[currentCombo], spawnPosition, bulletPrefabs[currentCombo].transform.rotation);
			
			// apply attackPower, criticalRate, knockbaceDistance
			SetupAmmo(bulletObject);
		}
		
		AccumulateCombo();
	}

	void FireTargetedShot() {
		ResetCooldown();
		// Aims at targets[0], not at the nearest target, and fires nothing when there is no
		// target.
		if(bulletPrefabs.Length > currentCombo && targets.Count > 0) {
			
			//calculate spawning position
			Vector3 spawnPosition;
			if(startPositions.Length > currentCombo) {
				if(!OwnerCharacter.InverseDirection) {
					spawnPosition = new Vector3(transform.position.x + startPositions[currentCombo].x,
					                            transform.position.y + startPositions[currentCombo].y,
					                            transform.position.z + bulletPrefabs[currentCombo].transform.position.z);
				} else {
					spawnPosition = new Vector3(transform.position.x - startPositions[currentCombo].x,
					                            transform.position.y + startPositions[currentCombo].y,
					                            transform.position.z + bulletPrefabs[currentCombo].transform.position.z);
				}
			} else {
				spawnPosition = new Vector3(transform.position.x,
				                            transform.position.y,
				                            transform.position.z + bulletPrefabs[currentCombo].transform.position.z);
			}
			
			GameObject bulletObject = (GameObject)Instantiate(bulletPrefabs[currentCombo], spawnPosition, bulletPrefabs[currentCombo].transform.rotation);
			
			// The prefab's Ammo component must be a TargetedAmmo for the cast below to succeed.
			Ammo ammo = SetupAmmo(bulletObject);
			
			// calculate target point
			Transform targetTransform = targets[0].transform;
			Unit targetUnit = targetTransform.GetComponent<Unit>();
			if(targetUnit != null) {
				BoxCollider hitZone = targetUnit.BodyCollider;
				Vector2 collideOffset = hitZone.transform.localPosition;
				Vector2 center = hitZone.center;
				center = new Vector2(collideOffset.x + center.x, collideOffset.y + center.y);
				// Unlike DoRangedDamage, this converts through the target's own transform, and it
				// keeps the collider's world z.
				center = targetUnit.transform.TransformPoint(center);
				
				((TargetedAmmo)ammo).targetPosition = new Vector3(center.x, center.y, hitZone.transform.position.z);
			}
			
		}
		
		AccumulateCombo();
	}

	/// <summary>
	/// Needs an Ammo component on the bullet. Hit effects become the whole array when it has more
	/// entries than combo steps, only the current step's effect otherwise, and stay as the ammo's
	/// own when neither holds.
	/// </summary>
	Ammo SetupAmmo(GameObject bulletObject) {
		Ammo ammo = bulletObject.GetComponent<Ammo>();
		ammo.AttackPower = Power;
		ammo.CriticalRate = criticalRate;
		ammo.KnockbackDistance = knockbackDistance;
		ammo.FloorHeight = transform.position.y;
		ammo.BuffDataList = BuffDataList;
		FlipAmmo(ammo);
		if(OwnerCharacter.InverseDirection) {
			ammo.transform.localScale = Vector3.Scale(ammo.transform.localScale, new Vector3(-1, 1, 1));
		}
		if(hitEffects.Length > numberOfCombo) {
			ammo.hitEffects = hitEffects;
		} else if(hitEffects.Length > currentCombo) {
			ammo.hitEffects = new GameObject[] {hitEffects[currentCombo]};
		}
		return ammo;
	}
	
	void TriggerRangedEffect(int index) {
		AddEffect(OwnerCharacter, index);
	}
	
	public void PlayRangedSfx(int index) {
		PlaySfx(index);
	}
}
