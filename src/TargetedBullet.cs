/*
 * Flies straight to targetPosition while facing it. On arrival it spawns an explosion mirrored to
 * the flight direction, then destroys its whole root object.
 */
using UnityEngine;

public class TargetedBullet : TargetedAmmo
{
	[SerializeField] private GameObject explosion;

	public float speed = 10.0f;
	/// <summary>
	/// 初始化
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
	}
	
	protected override void Fire()
	{
		IsFlying = true;
		RefreshFlyingDirection();

		// Atan2 of the offset to the target gives the heading in degrees. For example, a target 1
		// up and 1 right gives 45, so the sprite points along its path.
		this.ammoTransform.eulerAngles = new Vector3(this.ammoTransform.eulerAngles.x, this.ammoTransform.eulerAngles.y, Mathf.Rad2Deg * Mathf.Atan2(targetPosition.y - ammoTransform.position.y, targetPosition.x - ammoTransform.position.x));
		iTween.MoveTo(gameObject, iTween.Hash("x", targetPosition.x,
		                                      "y", targetPosition.y,
		                                      "speed", speed,
		                                      "easetype", iTween.EaseType.linear,
		                                      "oncomplete", "Explode"));
	}
	
	protected override void Explode()
	{
		IsFlying = false;
		if(explosion != null)
		{
			GameObject explosionClone = (GameObject)Instantiate(explosion, this.ammoTransform.position, this.ammoTransform.rotation);
			// The clone's x scale comes from the prefab's own scale: it is made negative for left
			// flights and positive for right, so the blast faces the way the bullet went.
			if( explosionClone != null && FlyingDirection == Character.Direction.Left)
			{
				explosionClone.transform.localScale = new Vector3(-Mathf.Abs(explosion.transform.localScale.x), explosion.transform.localScale.y, explosion.transform.localScale.z);
			}
			else if (FlyingDirection == Character.Direction.Right)
			{
				explosionClone.transform.localScale = new Vector3(Mathf.Abs(explosion.transform.localScale.x), explosion.transform.localScale.y, explosion.transform.localScale.z);
			}
		}
		Destroy(this.transform.root.gameObject);
	}
}
