/*
 * A damage zone whose tk2d animation runs in three stages: a start clip, the loop clip repeated
 * loopTime times, then an end clip whose completion destroys the object. Trigger enter and exit
 * keep the list of units inside. Each frame tagged with the damage event shows hit effects and
 * rolls for each listed unit against a chance read from SpecialKeyConfig. Character targets are
 * pushed back when repulseEnemy is set. Fire can slide the zone by distance over the length of the
 * clip playing at that moment.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class LoopCombustion : Ammo
{
    public enum AmmoState { START, LOOP, END };
    #region const STRING

    private const string DO_DAMAGE = "DoDamage";

    #endregion

    #region private List

    private List<Unit> targets;

    #endregion

    #region private List

    private tk2dAnimatedSprite defaultAnimation;
    /// <summary>
    /// Set to START in Awake. CompleteAnimation only moves it forward, from START to LOOP to END.
    /// </summary>
    private AmmoState state;
    public string startAnimationClipName;
    public string loopAnimationClipName;
    public string endAnimationClipName;
    /// <summary>
    /// Loop plays still allowed. With loopTime 3, the loop clip plays three times before the end
    /// clip, and a value of 0 or less still plays it once.
    /// </summary>
    public int loopTime = 1;
    public bool repulseEnemy;
    private readonly string[] KEY_SPECIAL_ATTACK_KEY = new string[] { "chance" };
    /// <summary>
    /// Fallback probability, replaced by the config value at every damage event.
    /// </summary>
    private float chance = 0.5f;

    #endregion

    #region override MonoBehaviour function

    protected override void Awake()
    {
        Debug.Log("LoopCombustion Awake");
        base.Awake();

        state = AmmoState.START;

        defaultAnimation = GetComponent<tk2dAnimatedSprite>();
        defaultAnimation.animationEventDelegate = AnimationEventDelegate;
        defaultAnimation.animationCompleteDelegate = CompleteAnimation;

        targets = new List<Unit>();
    }

    #endregion

    public void AnimationEventDelegate(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNum)
    {
        if (frame.eventInfo.ToUpper() == DO_DAMAGE.ToUpper())
        {
            DoCombustionDamage();
        }
    }

    public void CompleteAnimation(tk2dAnimatedSprite sprite, int clipId)
    {
        Debug.Log("LoopCombustion CompleteAnimation - " + clipId);
        // The clipId is not used to choose a branch. Only the stored stage decides which clip
        // comes next.
        switch(state)
        {
            case AmmoState.START:
                state = AmmoState.LOOP;
                defaultAnimation.Play(loopAnimationClipName);
                break;
            case AmmoState.LOOP:
                --loopTime;

                if (loopTime < 1)
                {
                    defaultAnimation.Play(endAnimationClipName);
                    state = AmmoState.END;
                }
                else
                    defaultAnimation.Play(loopAnimationClipName);
                break;
            case AmmoState.END:
                Explode();
                break;
        }

    }

    #region override avatar function

    protected override void Fire()
    {
        IsFlying = true;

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
        // Parsing with the invariant culture makes "0.3" read as 0.3 on any system locale.
        chance = float.Parse(SpecialKeyConfig[KEY_SPECIAL_ATTACK_KEY[0]], CultureInfo.InvariantCulture);
        // A unit destroyed while inside gets no exit call, so it is dropped here.
        targets.RemoveAll(target => target == null);
        foreach (Unit target in targets)
        {
            if (hitEffects != null && hitEffects.Length > 0)
            {
                GameObject hitEffect = hitEffects[Random.Range(0, hitEffects.Length)];
                BoxCollider targetCollider = target.BodyCollider;
                Vector2 colliderSize = new Vector2(targetCollider.size.x / 4, targetCollider.size.y / 4);
                Vector2 offsetPosition = new Vector2(Random.Range(-colliderSize.x, colliderSize.x), Random.Range(-colliderSize.y, colliderSize.y));

                Transform targetTransform = target.transform.parent;
                Vector2 localPosition = targetCollider.transform.localPosition;

                Vector2 pos = targetCollider.center;
                pos = new Vector2(localPosition.x + pos.x, localPosition.y + pos.y);


                pos = targetTransform.TransformPoint(pos);

                Vector3 worldPosition = new Vector3(pos.x + offsetPosition.x, pos.y + offsetPosition.y, -8f);
                Instantiate(hitEffect, worldPosition, Quaternion.identity);
            }
            // The float Random.Range includes both ends, so a chance of 1 always passes. With
            // chance 0.5, about half the units in the zone are repulsed at each event.
            float roll = Random.Range(0f, 1f);
            if (repulseEnemy && target is Character && roll <= chance)
                ((Character)target).DoRepulse(AttackPower, KnockbackDistance);
        }
    }

    #endregion
    public void PlayAmmoSfx(int index)
    {
        if (sfxClips.Length > index)
        {
            Manager.Audio.Play(sfxClips[index]);
        }
    }
}
