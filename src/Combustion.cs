/*
 * A damage zone that is driven by its tk2d animation. Awake hooks the sprite's frame-event and
 * clip-complete callbacks. Trigger enter and exit keep the list of units inside, and each frame
 * tagged with the damage event hits every unit in that list. Fire can slide the zone by distance
 * over one clip length, and the end of the clip destroys the object, so the zone lasts as long as
 * its animation.
 */
using UnityEngine;
using System.Collections.Generic;

public class Combustion : Ammo
{

    #region const STRING

    private const string DO_DAMAGE = "DoDamage";

    #endregion

    #region private List

    /// <summary>
    /// Units now overlapping the trigger. Enter refuses duplicates, so each damage event hits a
    /// unit at most once.
    /// </summary>
    private List<Unit> targets;

    #endregion

    #region private List

    private tk2dAnimatedSprite defaultAnimation;

    #endregion

    #region override MonoBehaviour function

    protected override void Awake()
    {
        base.Awake();

        defaultAnimation = GetComponent<tk2dAnimatedSprite>();
        // Both delegates are assigned, not added to, so this object is the only listener for frame
        // events and completion on that sprite.
        defaultAnimation.animationEventDelegate = AnimationEventDelegate;
        defaultAnimation.animationCompleteDelegate = CompleteAnimation;

        targets = new List<Unit>();
    }

    #endregion

    public void AnimationEventDelegate(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNum)
    {
        // Both sides are upper-cased, so an event tagged "dodamage" or "DODAMAGE" also deals
        // damage.
        if (frame.eventInfo.ToUpper() == DO_DAMAGE.ToUpper())
        {
            DoCombustionDamage();
        }
    }

    public void CompleteAnimation(tk2dAnimatedSprite sprite, int clipId)
    {
        Explode();
    }

    #region override avatar function

    protected override void Fire()
    {
        IsFlying = true;

        // A zero horizontal distance leaves the zone where it spawned. The move lasts exactly one
        // clip length, so it stops as the clip ends.
        if (distance.x != 0f)
        {
            RefreshFlyingDirection();
            iTween.MoveTo(gameObject, iTween.Hash("x", ammoTransform.position.x + distance.x, "y", ammoTransform.position.y + distance.y, "time", defaultAnimation.ClipTimeSeconds, "easetype", iTween.EaseType.linear));
        }
    }

    private void Update()
    {

    }

    protected override void Explode()
    {
        IsFlying = false;
        iTween.Stop(gameObject);

        Destroy(gameObject);
    }

    protected override void OnTriggerEnter(Collider other)
    {
        Unit targetedUnit = Unit.AttachedTo<Unit>(other);

        if (targetedUnit != null && !targets.Contains(targetedUnit))
        {
            targets.Add(targetedUnit);
        }
    }

    protected void OnTriggerExit(Collider other)
    {
        Unit targetedUnit = Unit.AttachedTo<Unit>(other);
        if (targetedUnit != null)
        {
            targets.Remove(targetedUnit);
        }
    }

    private void DoCombustionDamage()
    {
        // Every unit inside the zone when the event frame plays is damaged once per event, so a
        // clip with several "DoDamage" frames hits that many times. A unit destroyed while inside
        // gets no exit call, so it is dropped here.
        targets.RemoveAll(target => target == null);
        foreach (Unit target in targets)
        {
            if (hitEffects != null && hitEffects.Length > 0)
            {
                GameObject hitEffect = hitEffects[Random.Range(0, hitEffects.Length)];
                BoxCollider targetCollider = target.BodyCollider;
                // The random offset spans half the collider each way. A collider 2 by 4 gives
                // offsets within plus or minus 0.5 in x and 1 in y.
                Vector2 colliderSize = new Vector2(targetCollider.size.x / 4, targetCollider.size.y / 4);
                Vector2 offsetPosition = new Vector2(Random.Range(-colliderSize.x, colliderSize.x), Random.Range(-colliderSize.y, colliderSize.y));

                // The collider center is shifted by the collider transform's local position and
                // then mapped through the unit's parent.
                Transform targetTransform = target.transform.parent;
                Vector2 localPosition = targetCollider.transform.localPosition;

                Vector2 pos = targetCollider.center;
                pos = new Vector2(localPosition.x + pos.x, localPosition.y + pos.y);


                pos = targetTransform.TransformPoint(pos);

                Vector3 worldPosition = new Vector3(pos.x + offsetPosition.x, pos.y + offsetPosition.y, -8f);
                Instantiate(hitEffect, worldPosition, Quaternion.identity);
            }

            target.DealDamage(AttackPower, CriticalRate, KnockbackDistance);
        }
    }

    #endregion

    /// <summary>
    /// An index at or past the end of sfxClips plays nothing.
    /// </summary>
    public void PlayAmmoSfx(int index)
    {
        if (sfxClips.Length > index)
        {
            Manager.Audio.Play(sfxClips[index]);
        }
    }
}
