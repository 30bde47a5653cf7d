/*
 * Flies a projectile sideways by its distance and, when it arrives, spawns an explosion object
 * that copies its attack power, critical rate, knockback and direction, then destroys itself.
 */
using UnityEngine;

public class Missle : Ammo
{
	public GameObject explosion;
	public float speed = 10.0f;


	protected override void Fire()
	{
		IsFlying = true;
		RefreshFlyingDirection();
		
		// Only x is tweened, so the missile keeps its height; iTween calls Explode by name when
		// the linear move ends.
		iTween.MoveTo(gameObject, iTween.Hash("x", this.ammoTransform.position.x + distance.x,
		                                      "speed", speed,
		                                      "easetype", iTween.EaseType.linear,
		                                      "oncomplete", "Explode"));
	}
	
	protected override void Explode()
	{
		IsFlying = false;

		if(explosion != null)
		{
			GameObject explosionClone = Instantiate(explosion, this.transform.position, Quaternion.identity) as GameObject;
			Ammo ammo = explosionClone.GetComponent<Ammo>();
			ammo.AttackPower = this.AttackPower;
			ammo.CriticalRate = this.CriticalRate;
			ammo.KnockbackDistance = this.KnockbackDistance;

			ammo.FlyingDirection = this.FlyingDirection;
		}
		Destroy(this.gameObject);
	}
}
