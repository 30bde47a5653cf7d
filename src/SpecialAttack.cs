/*
 * Holds one special move's three behaviours: buffing heroes, splitting melee damage across targets
 * and firing a projectile. SpecialAttackPool calls these methods by index and sets OwnerCharacter
 * before FireShot, because FireShot reads the owner's facing for its offset and mirroring;
 * SpecialKeyConfig is handed on to each spawned Ammo.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpecialAttack : Action {
	// special buttons
	[SerializeField]
	GameObject[] bulletPrefabs;
	
	[SerializeField]
	Vector3[] startPositions;


	Dictionary<string, string> specialKeyConfig;
	public Dictionary<string, string> SpecialKeyConfig {
		get { return specialKeyConfig; }
		set { specialKeyConfig = value; }
	}

	/// <summary>
	/// Unlike the attack methods below, this does not advance the combo.
	/// </summary>
	public void AddBuffToHero() {
		ResetCooldown();
		if(targets.Count > 0) {
			foreach (Unit target in targets) {
				// Buffs go only to hero targets here, the reverse of DoMeleeDamage.
				if(BuffDataList != null && target.UnitType == UnitType.Hero) {
					foreach(BuffData bd in BuffDataList) {
						BuffManager.AddBuff(bd, target);
					}
				}
			}
		}
	}

	public void DoMeleeDamage() {
		ResetCooldown();
		if(targets.Count > 0) {
			// Power is split evenly, so 90 over 3 targets is 30 each. With no targets nothing is
			// hit, but the combo still advances.
			float targetPower = power / targets.Count;
			Vector3? specialAttackHitEffectPosition = null;
			foreach (Unit target in targets) {
				if(hitEffects.Length > currentCombo) {
					BoxCollider hitZone = target.BodyCollider;
					Vector2 distFactor = new Vector2(hitZone.size.x / 4f, hitZone.size.y / 4f);
					Vector2 dif = new Vector2(Random.Range(-distFactor.x, distFactor.x), Random.Range(-distFactor.y, distFactor.y));
					
					Transform parentTransform = target.transform.parent;
					Vector2 collideOffset = hitZone.transform.localPosition;
					Vector2 center = hitZone.center;
					center = new Vector2(collideOffset.x + center.x, collideOffset.y + center.y);
					center = parentTransform.TransformPoint(center);
					Vector3 impactPoint = new Vector3(center.x + dif.x, center.y + dif.y, -8f);
					if(specialAttackHitEffectPosition.HasValue) {
						// Keeps a running midpoint: for impact points A, B and C the effect lands
						// at A/4 + B/4 + C/2, so later targets weigh more.
						specialAttackHitEffectPosition = Vector3.Lerp(specialAttackHitEffectPosition.Value, impactPoint, 0.5f);
					} else {
						specialAttackHitEffectPosition = impactPoint;
					}
				}
				if(BuffDataList != null && target.UnitType != UnitType.Hero) {
					foreach(BuffData bd in BuffDataList) {
						BuffManager.AddBuff(bd, target);
					}
				}
				target.DealDamage(targetPower, 0, knockbackDistance); // special damage doesn't have critical rate anymore. (even if it's set in level editor)
			}
			// Whenever this holds, every pass of the loop set the position and the loop ran at
			// least once, so Value is present; a single effect is spawned for all targets.
			if(hitEffects.Length > currentCombo) {
				Instantiate(hitEffects[currentCombo], specialAttackHitEffectPosition.Value, Quaternion.identity);
			}
		}
		AccumulateCombo();
	}
	
	public void FireShot() {
		ResetCooldown();
		if(bulletPrefabs.Length > currentCombo) {
			//calculate spawning position
			Vector3 spawnPosition;
			// These offsets are full Vector3s, z included. Without an offset the shot spawns at
			// this transform, and it always uses no rotation.
			if(startPositions.Length > currentCombo) {
				if(!OwnerCharacter.InverseDirection) {
					spawnPosition = new Vector3(transform.position.x + startPositions[currentCombo].x,
					                            transform.position.y + startPositions[currentCombo].y,
					                            transform.position.z + startPositions[currentCombo].z);
				} else {
					spawnPosition = new Vector3(transform.position.x - startPositions[currentCombo].x,
					                            transform.position.y + startPositions[currentCombo].y,
					                            transform.position.z + startPositions[currentCombo].z);
				}
			} else {
				spawnPosition = transform.position;
			}
			
			GameObject bulletObject = (GameObject)Instantiate(bulletPrefabs[currentCombo], spawnPosition, Quaternion.identity);
			
			// apply attackPower, criticalRate, knockbaceDistance
			Ammo ammo = bulletObject.GetComponent<Ammo>();
			// Unlike RangedAttack, no FloorHeight is set here, and the buff list is copied only
			// when it is non-null.
			ammo.AttackPower = power;
			ammo.CriticalRate = criticalRate;
			ammo.KnockbackDistance = knockbackDistance;
			ammo.SpecialKeyConfig = this.SpecialKeyConfig;
			FlipAmmo(ammo);
			if(OwnerCharacter.InverseDirection) {
				ammo.transform.localScale = Vector3.Scale(ammo.transform.localScale, new Vector3(-1, 1, 1));
			}
			if(hitEffects.Length > numberOfCombo) {
				ammo.hitEffects = hitEffects;
			} else if(hitEffects.Length > currentCombo) {
				ammo.hitEffects = new GameObject[] {hitEffects[currentCombo]};
			}
			if(BuffDataList != null) {
				ammo.BuffDataList = this.BuffDataList;
			}
		}
		
		AccumulateCombo();
	}


}
