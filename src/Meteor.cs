/*
 * A falling projectile aimed at a spot relative to its start and the floor. Fire mirrors the
 * horizontal offset to the flying direction, moves the meteor there in a straight line over
 * dropDuration, and calls Explode on arrival. With touchExplode set, contacts go to the base
 * trigger handling. Otherwise the units inside are collected and all hit at once in Explode, which
 * then shows the explosion animation. The trigger-tagged frame of that animation destroys the
 * object.
 */
using UnityEngine;
using System.Collections.Generic;

public class Meteor : Ammo
{
    #region const string

    private const string TRIGGER_NEXT = "TriggerNext";

    #endregion

    #region public Vector2

    public Vector2 targetLocation;

    #endregion

    #region private Vector3

    private Vector3 worldTargetLocation;

    #endregion

    #region public SerializeField

    [SerializeField]
    private tk2dSpriteAnimator spriteAnimation;

    [SerializeField]
    private tk2dSpriteAnimator explosion;

	[SerializeField]
	private bool touchExplode = true;
	
    #endregion

    #region private float

    public float dropDuration = 1f;

    #endregion

    #region private List

    private List<Unit> targets;

    #endregion

    #region protected function

    protected override void Fire()
    {
        IsFlying = true;

        RefreshFlyingDirection();

		// The list is created here, not in Awake, so trigger callbacks rely on Fire having run
		// first.
		targets = new List<Unit>();

		if(explosion != null)
		{
			explosion.AnimationEventTriggered += TriggerAnimationEvent;
		}

		// Flying left turns targetLocation (4, 0.2) into (-4, 0.2). A direction that is neither
		// left nor right keeps the sign as set.
		if(FlyingDirection == Character.Direction.Left)
			this.targetLocation.x = Mathf.Abs(targetLocation.x) * -1;
		else if(FlyingDirection == Character.Direction.Right)
			this.targetLocation.x = Mathf.Abs(targetLocation.x) ;
		
		
		Vector3 currentPosition = this.transform.position;
		// Depth is fixed at -3 before the target is built, so the whole move keeps that z.
		currentPosition.z = -3f;
		this.transform.position = currentPosition;

        // At x 5 facing right, with targetLocation (4, 0.2) and FloorHeight 0, the meteor ends at
        // (9, 0.2, -3).
        worldTargetLocation = new Vector3(ammoTransform.position.x + targetLocation.x, FloorHeight + targetLocation.y, ammoTransform.position.z);

		iTween.MoveTo(gameObject, iTween.Hash("position", worldTargetLocation,"time", dropDuration, "easetype", iTween.EaseType.linear, "oncomplete", "Explode"));

        ammoRigidbody.WakeUp();
    }

	public void TriggerAnimationEvent(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip currentClip, int currentFrame)
	{	
		if(currentClip.frames[currentFrame].eventInfo.ToUpper() == TRIGGER_NEXT.ToUpper())
		{
			Destroy(gameObject);
		}
	}

	protected override void OnTriggerEnter(Collider other)
	{
		if(touchExplode)
		{
			base.OnTriggerEnter(other);	
		}
		else
		{
			Unit targetedUnit = Unit.AttachedTo<Unit>(other);

			if(!targets.Contains(targetedUnit))
			{
				targets.Add(targetedUnit);
			}
		}
	}
	
	protected void OnTriggerExit(Collider other)
	{
		if(touchExplode)
		{
			
		}
		else
		{
			Unit targetedUnit = Unit.AttachedTo<Unit>(other);

			if(targets.Contains(targetedUnit))
			{
				targets.Remove(targetedUnit);
			}
		}
	}

    #endregion

    #region override function

    protected override void Explode()
    {
        iTween.Stop(gameObject);


		if(targets.Count > 0)
		{	
			foreach(var target in targets)
			{
				// Units destroyed while inside stay in the list, so each one is checked for null
				// before it is hit.
				if(target != null)
				{
					// create global hit effect
					AddHitEffect(target);
					
					// add buff 
					AddBuff(target);
					
					target.DealDamage(AttackPower, CriticalRate, KnockbackDistance);
				}
			}
		}

        IsFlying = false;
		if(explosion != null)
		{
			// Shakes the parent of the main camera, so the main camera must have a parent.
			iTween.ShakePosition(Camera.mainCamera.transform.parent.gameObject , iTween.Hash("x" , 0.2f , "time" , 0.3));
			// The object is not destroyed here. That waits for the explosion clip's trigger frame.
			explosion.gameObject.SetActive(true);
			spriteAnimation.gameObject.SetActive(false);


            PlayAmmoSfx(0);

		}
    }

    #endregion

}
