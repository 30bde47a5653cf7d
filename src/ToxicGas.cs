/*
 * A gas cloud that may drift for 0.3 seconds, grows from scale 0.1 to gasMaxSize over one second,
 * then turns its collider on for bulletLifeTime seconds. After that it fades out over half a
 * second and destroys itself. iTween chains StartGas, FinishScaleGas, DestroyBullet and Explode by
 * method name. Units inside the trigger are kept in targets, and all of them take damage whenever
 * the animation reaches a frame tagged TriggerNext.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ToxicGas : Ammo
{
	private const string TRIGGER_NEXT = "TriggerNext";
	[SerializeField] private tk2dSpriteAnimator gas;

	private List<Unit> targets;
	[SerializeField] private float bulletLifeTime = 5f;
	[SerializeField] private float gasMaxSize = 1.5f;
	
	/// <summary>
	/// 初始化
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		targets = new List<Unit>();

		Vector3 position = this.transform.position;
		position.z = -9;
		this.transform.position = position;

		gas.AnimationEventTriggered += TriggerAnimationEvent;
	}

	public void TriggerAnimationEvent(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip currentClip, int currentFrame)
	{
		// Event names are compared without regard to case, so TriggerNext in any casing starts the
		// damage.
		if(currentClip.frames[currentFrame].eventInfo.ToUpper() == TRIGGER_NEXT.ToUpper())
		{
			DealDamage();
		}
	}
	
	protected override void Fire()
	{
		IsFlying = true;
		// With zero horizontal distance the cloud stays where it is and starts growing at once.
		if(distance.x != 0)
		{
			RefreshFlyingDirection();
			
			//x 軸移動
			iTween.MoveTo(gameObject, iTween.Hash("x", this.ammoTransform.position.x + distance.x,
			                                      "y", this.ammoTransform.position.y + distance.y,
			                                      "time", 0.3f,
			                                      "easetype", iTween.EaseType.linear,
			                                      "oncomplete", "StartGas"));
		}
		else
		{
			StartGas();
		}
	}

	protected override void OnTriggerEnter(Collider other)
	{
		Unit unit = Unit.AttachedTo<Unit>(other);
		// Entering and leaving keep targets to the units inside right now, so each damage event
		// hits only those present; unlike the other ammo, this does not check IsFlying.
		if(targets.Contains(unit) == false)
		{
			targets.Add(unit);
		}
	}

	protected void OnTriggerExit(Collider other)
	{
		Unit unit = Unit.AttachedTo<Unit>(other);
		if(targets.Contains(unit) == true)
		{
			targets.Remove(unit);
		}
	}

	protected override void Explode()
	{
		Destroy(gameObject);
	}

	/// <summary>
	/// 淡出並銷毀毒氣粒子(子彈)
	/// </summary>
	public void DestroyBullet()
	{
		IsFlying = false;
		//透明度減少, 移動完銷毀
		iTween.ValueTo(gameObject, iTween.Hash("from", gas.Sprite.color.a,
		                                      "to", 0,
		                                      "time", 0.5,
		                                      "easetype", iTween.EaseType.linear,
		                                      "onupdate", "UpdateAlpha",
		                                      "oncomplete", "Explode"));
	}

	public void FinishScaleGas()
	{
		// Turns the collider on and starts a bulletLifeTime countdown; when it ends, the fade-out
		// begins.
		collider.enabled = true;
		iTween.ValueTo(gameObject, iTween.Hash("from", 0,
		                                       "to", 1,
		                                       "time", bulletLifeTime,
		                                       "easetype", iTween.EaseType.linear,
		                                       "onupdate", "CountDownBulletLife",
		                                       "oncomplete", "DestroyBullet"));
	}

	public void StartGas()
	{
		iTween.ValueTo(gameObject, iTween.Hash("from", 0.1,
		                                      "to", gasMaxSize,
		                                      "time", 1f,
		                                      "easetype", iTween.EaseType.linear,
		                                      "onupdate", "ScaleGas",
		                                      "oncomplete", "FinishScaleGas"));

	}

	/// <summary>
	/// 施放技能後整個 CharacterEffect 統一發攻擊事件
	/// </summary>
	public void DealDamage()
	{
		// Null entries, such as units destroyed while inside, are skipped.
		foreach (Unit unit in targets)
		{
			if(unit != null)
			{
				unit.DealDamage(AttackPower, CriticalRate, KnockbackDistance);
			}
		}
	}

	public void ScaleGas(float value)
	{
		gas.transform.localScale = new Vector3(value, value, 1);
	}

	public void UpdateAlpha(float value)
	{
		// Only the alpha of the sprite's current colour changes, so its tint stays as it was.
		Color color = gas.Sprite.color;
		color.a = value;
		gas.Sprite.color = color;
	}

	public void CountDownBulletLife(float value)
	{}
}
