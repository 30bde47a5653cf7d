/*
 * A blast that grows by scale and moves by distance over time seconds on a linear path, and can
 * fade its sprite. It destroys itself when the move completes. Hits go through the base trigger
 * handler. With damageTideOut, each hit lowers the remaining attack power by the hp the target
 * lost.
 */
using UnityEngine;

public class Blast : Ammo {

    public bool fadeOut;
	public bool damageTideOut;
	public float scale = 1f;
    public float time = 0.5f;

	private exSprite sprite;
	
	protected override void Awake()
	{
		base.Awake();
		sprite = GetComponent<exSprite>();
	}
	
	protected override void Fire()
	{
		IsFlying = true;
		RefreshFlyingDirection();
		if (fadeOut) {
			iTween.ValueTo(gameObject, 
			               iTween.Hash(
					"from", 1,
					"to", 0,
					"time", time,
					"easetype", iTween.EaseType.linear,
					"onupdate", "UpdateSpriteAlpha"
				)
			               );
		}
		
		iTween.ScaleBy(gameObject,
		               
		               iTween.Hash(
				"amount", new Vector3(scale, scale, 0f),
				"time", time,
				"easetype", iTween.EaseType.linear
				)
		               
		               );
		
		iTween.MoveTo(gameObject,
		              
		              iTween.Hash(
				"x", ammoTransform.position.x + distance.x,
				"y", ammoTransform.position.y + distance.y,
				"time", time,
				"easetype", iTween.EaseType.linear,
				"oncomplete", "Explode"
				)
		              );
		
	}
	
	/// <summary>
	/// The fade tween calls this each frame with alpha going from 1 down to 0.
	/// </summary>
	private void UpdateSpriteAlpha(float value)
	{
		sprite.color = new Color(1f, 1f, 1f, value);
	}
	
	protected override void Explode()
	{
		IsFlying = false;
		iTween.Stop(gameObject);
		Destroy(gameObject);
	}
	
	protected override void OnTriggerEnter(Collider other)
	{
		var unit = other.GetComponent<Unit>();
		if (unit != null)
		{
			float hp = unit.Hp;
			float lostHp = unit.Hp;
			
			base.OnTriggerEnter(other);
			
			if (damageTideOut) {
				// Lost hp is counted only down to zero. A unit at 30 hp that drops to -10 counts
				// as losing 30, so an AttackPower of 100 becomes 70 for the next target.
				lostHp = hp - Mathf.Max(unit.Hp, 0f);
				AttackPower -= lostHp;
			}
		}
	}
}
