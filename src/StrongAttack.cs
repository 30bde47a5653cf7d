/*
 * Performs a unit's strong attack, either as split damage on every current target or as one
 * projectile per combo step. NeedToUse tells whether the attack is off cooldown and has a target.
 * Both attack methods reset the cooldown first and advance the combo last.
 */
using UnityEngine;

public class StrongAttack : Action {
	public GameObject[] bulletPrefabs;
	public Vector2[] startPositions;
	public bool CheckAirUnit;
	
	public bool NeedToUse {
		get {
			// The attack is not usable while cooldown is positive; otherwise it is usable once
			// targets yields at least one entry.
			if(cooldown > 0) {
				return false;
			}
			int targetCount = 0;
			foreach (Unit target in targets) {
				targetCount++;
			}
			return targetCount >  0;
		}
	}
	
	protected void DoStrongDamage() {
		ResetCooldown();
		// Each target takes an equal share, so power 100 over 4 targets gives 25 each. Each target
		// also gets its own hit effect, unlike the single merged effect in SpecialAttack.
		float targetPower = power / targets.Count;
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
				Instantiate(hitEffects[currentCombo], impactPoint, Quaternion.identity);
			}
			// Buffs go only to non-hero targets.
			if(BuffDataList != null && target.UnitType != UnitType.Hero) {
				foreach(BuffData bd in BuffDataList) {
					BuffManager.AddBuff(bd, target);
				}
			}
			// The critical rate is kept here, unlike in SpecialAttack's melee damage.
			target.DealDamage(targetPower, criticalRate, knockbackDistance);
		}
		
		AccumulateCombo();
	}
	
	protected void FireStrongShot () {
		ResetCooldown();
		if(bulletPrefabs.Length > currentCombo) {
			//calculate spawning position
			Vector3 spawnPosition;
			if(startPositions.Length > currentCombo) {
				if(!OwnerCharacter.InverseDirection) {
					// Only x and y come from the offset; z is always one unit above this
					// transform's z. Without an offset the shot spawns at this transform.
					spawnPosition = new Vector3(transform.position.x + startPositions[currentCombo].x,
					                            transform.position.y + startPositions[currentCombo].y,
					                            transform.position.z + 1);
				} else {
					spawnPosition = new Vector3(transform.position.x - startPositions[currentCombo].x,
					                            transform.position.y + startPositions[currentCombo].y,
					                            transform.position.z + 1);
				}
			} else {
				spawnPosition = transform.position;
			}
			
			GameObject bulletObject = (GameObject)Instantiate(bulletPrefabs[currentCombo], spawnPosition, bulletPrefabs[currentCombo].transform.rotation);
			
			// apply attackPower, criticalRate, knockbaceDistance
			Ammo ammo = bulletObject.GetComponent<Ammo>();
			ammo.AttackPower = power;
			ammo.CriticalRate = criticalRate;
			ammo.KnockbackDistance = knockbackDistance;
			ammo.BuffDataList = this.BuffDataList;
			if(OwnerCharacter.InverseDirection) {
				ammo.transform.localScale = Vector3.Scale(ammo.transform.localScale, new Vector3(-1, 1, 1));
			}
			if(hitEffects.Length > numberOfCombo) {
				ammo.hitEffects = hitEffects;
			} else if (hitEffects.Length > currentCombo) {
				ammo.hitEffects = new GameObject[] {hitEffects[currentCombo]};
			}
		}
		
		AccumulateCombo();
	}
	
	protected void TriggerStrongEffect(int index) {
		AddEffect(OwnerCharacter, index);
	}
	
	protected void PlayStrongSfx(int index) {
		PlaySfx(index);
	}
}
