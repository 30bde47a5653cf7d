/*
 * Fires like its base bullet, but moves the end point up or down by a random amount between
 * -offsetValue and +offsetValue, so shots spread vertically.
 */
using System;
using UnityEngine;

public class OffsetBullet : Bullet
{
	[SerializeField] private float offsetValue;
	
	protected override void Fire()
	{
		float addition = UnityEngine.Random.Range(-offsetValue, offsetValue);
		IsFlying = true;
		RefreshFlyingDirection();
		
		iTween.MoveTo(gameObject, iTween.Hash("x", this.ammoTransform.position.x + distance.x,
		                                      "y", this.ammoTransform.position.y + distance.y + addition,
		                                      "speed", speed,
		                                      "easetype", iTween.EaseType.linear,
		                                      "oncomplete", "Explode"));
	}
}
