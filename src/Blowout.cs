/*
 * An orb that moves by distance over one second, then stays in place as a turret. It tracks the
 * units inside its trigger and, every shootingFreq seconds, launches a copy of childBullet at the
 * first tracked unit. Its own trigger deals no damage. A chain of scale tweens sets its lifetime:
 * it shrinks slightly over bulletLifeTime, then down to 0.1 over half a second. It then destroys
 * itself, which also ends the firing loop.
 */
using UnityEngine;
using System.Collections.Generic;

public class Blowout : Ammo
{
    [SerializeField]
    private float bulletLifeTime = 5f;
    [SerializeField]
    private float flyingDistance = 5f;
    [SerializeField]
    private float shootingFreq = 1f;
    [SerializeField]
    private GameObject childBullet;
    [SerializeField]
    private TweenScale scale;
    private List<Unit> targets;

    protected override void Awake()
	{
		base.Awake();
        targets = new List<Unit>();
	}
	
	protected override void Fire()
	{
		IsFlying = true;
        // With a zero x distance the orb stays where it is and splits at once.
        if (distance.x != 0) {
            RefreshFlyingDirection();
            iTween.MoveTo(gameObject,
                                  
                              iTween.Hash(
                    "x", ammoTransform.position.x + distance.x,
                    "y", ammoTransform.position.y + distance.y,
                    "time", 1f,
                    "easetype", iTween.EaseType.linear,
                    "oncomplete", "StartFission"
				    )
                              );

            // Reset restarts the scale tween from whatever settings it currently holds.
            scale.Reset();
            scale.enabled = true;
        } else {
            StartFission();
        }
	}

    protected override  void OnTriggerEnter(Collider other)
    {
        var targetUnit = Unit.AttachedTo<Unit>(other);
        if (targetUnit != null && !targets.Contains(targetUnit))
        {
            targets.Add(targetUnit);
        }
    }

    protected void OnTriggerExit(Collider other)
    {
        var targetUnit = Unit.AttachedTo<Unit>(other);
        if (targets.Contains(targetUnit))
        {
            targets.Remove(targetUnit);
        }
    }

    public void DestroyBullet(UITweener tween)
    {
        Explode();
    }

    public void FinishBulletCountDown(UITweener tween) {
        scale.from = transform.localScale;
        scale.to = new Vector3(0.1f, 0.1f, 1f);
        scale.duration = 0.5f;
        scale.callWhenFinished = "DestroyBullet";
        scale.Reset();
        scale.enabled = true;
    }
	
	protected override void Explode()
	{
		IsFlying = false;

		Destroy(gameObject);
	}

    public void StartFission()
    {
        StartCoroutine(EmitBullet());
        scale.from = transform.localScale;
        // Shrinks by 0.1 in x and y over bulletLifeTime; the finish callback then starts the final
        // shrink to 0.1.
        scale.to = transform.localScale - new Vector3(0.1f, 0.1f);
        scale.duration = bulletLifeTime;
        // The receiver set here stays in place for the later FinishBulletCountDown and
        // DestroyBullet callbacks, which do not set it again.
        scale.eventReceiver = gameObject;
        scale.callWhenFinished = "FinishBulletCountDown";
        scale.Reset();
        scale.enabled = true;
    }

    public System.Collections.IEnumerator EmitBullet() {
        // The loop waits first, so the first shot comes shootingFreq seconds after fission. It
        // stops once Explode clears IsFlying.
        do
        {
            yield return new WaitForSeconds(shootingFreq);
            // A unit destroyed while inside gets no exit call, so it is dropped here.
            targets.RemoveAll(target => target == null);
            if (targets.Count > 0) {
                var childBulletClone = (GameObject)Instantiate(childBullet, transform.position, Quaternion.identity);
                childBulletClone.SetActive(true); 
                var startPosition = transform.position;
                var targetPosition = Vector3.one;
                var targetUnitPosition = Vector3.one;
                targetUnitPosition = targets[0].UnitTransform.position;
                targetUnitPosition.z = 0f;
                startPosition.z = 0f;
                // targetPosition lies flyingDistance away from the target, so the distance set
                // below points at the target. Orb at (0, 0), target at (3, 4), flyingDistance 5:
                // targetPosition is (-3, -4) and distance is (3, 4).
                targetPosition = ((startPosition - targetUnitPosition).normalized * flyingDistance + startPosition);
                var bullet = childBulletClone.GetComponent<RollingBullet>();
                // The child starts at the orb's position with z set to -3.
                startPosition.z = -3f;
                bullet.transform.position = startPosition;
                bullet.distance =  new Vector2(startPosition.x - targetPosition.x, startPosition.y - targetPosition.y);
                bullet.AttackPower = this.AttackPower;
                bullet.CriticalRate = this.CriticalRate;
                bullet.KnockbackDistance = this.KnockbackDistance;
                this.PlayAmmoSfx(0);
            }

        }
        while(IsFlying);
    }
}
