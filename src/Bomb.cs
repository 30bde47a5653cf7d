/*
 * A bomb launched with initialVelocity under physics. While it flies, it explodes as soon as its y
 * drops below FloorHeight and spawns explosionPrefab there if one is set.
 */
using UnityEngine;

public class Bomb : Ammo
{
	private const string EXPLODE_ANIMATION_NAME = "Explode";
	
	public Vector2 initialVelocity = new Vector2(10, 5);
	public GameObject explosionPrefab;
	
	protected override void Fire()
	{
		IsFlying = true;
		
		ammoRigidbody.velocity = initialVelocity;
		// Awake put the body to sleep, so it must be woken for the velocity to apply.
		ammoRigidbody.WakeUp();
	}
	
	protected override void Explode()
	{
		IsFlying = false;
		
		ammoRigidbody.Sleep();
		
		if (explosionPrefab != null){
			Instantiate(explosionPrefab, ammoTransform.position, Quaternion.identity);
		}
		
		Destroy(gameObject);
	}
	
	protected void Update()
	{
		if (IsFlying)
		{
			if (ammoTransform.position.y < FloorHeight)
			{
				Explode();
			}
		}
	}
}
