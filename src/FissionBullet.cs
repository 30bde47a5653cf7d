/*
 * A projectile that runs on its rigidbody: Fire wakes it, and Explode puts it to sleep and
 * destroys it. Fission spawns each bullets entry at the matching bulletPositions entry offset from
 * this object and copies its damage values.
 */
using UnityEngine;

public class FissionBullet : Ammo 
{
	#region public game object

	public GameObject[] bullets;

	#endregion

	#region public Vector2

	public Vector2[] bulletPositions;

	#endregion


	#region override function
	
	protected override void Fire()
	{
		IsFlying = true;

		ammoRigidbody.WakeUp();
	}
	
	protected override void Explode()
	{
		IsFlying = false;

		ammoRigidbody.Sleep();

		Destroy(gameObject);
	}
	
	private void Fission()
	{

		for(int i = 0; i < bullets.Length; i++)
		{
			GameObject bullet = Instantiate(bullets[i], new Vector3(transform.position.x + bulletPositions[i].x, transform.position.y + bulletPositions[i].y, bulletPositions[i].y), Quaternion.identity) as GameObject;
			
			Ammo targetAmmo = bullet.GetComponent<Ammo>();
			targetAmmo.AttackPower = AttackPower;
			targetAmmo.CriticalRate = CriticalRate;
			targetAmmo.KnockbackDistance = KnockbackDistance;
		}
	}
	#endregion
}
