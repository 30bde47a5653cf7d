/*
 * A stationary ice wall that plays its animations in stages and damages the units standing in it.
 * Fire starts each ice sprite's appear clip at a random frame, so the sprites do not move in step.
 * Charge switches them to the charge clip and attaches one electric arc per prefab that has a
 * matching anchor. Explode plays the arcs' decay clip and the ice's explode clip. DoIceDamage hits
 * each unit tracked by the trigger callbacks and then destroys the arcs, and SelfDestroy removes
 * the object.
 */
using UnityEngine;
using System.Collections.Generic;

public class IceFence : Ammo
{
    #region const string
    private const string APPEAR_ANIMATION_NAME = "Appear";
    private const string CHARGE_ANIMATION_NAME = "Charge";
    private const string EXPLODE_ANIMATION_NAME = "Explode";
    private const string DECAY_ANIMATION_NAME = "Decay";
    private const string FLASH_ANIMATION_NAME = "Flash";
    #endregion

    #region private List
    /// <summary>
    /// Units now inside the trigger, added once on enter and removed on exit.
    /// </summary>
    private List<Unit> targets;

    /// <summary>
    /// Arcs made by Charge, kept so Explode can play their decay clip and DoIceDamage can destroy
    /// them.
    /// </summary>
    private List<GameObject> electricArcs;

    #endregion

    #region public exSpriteAnimation
    public exSpriteAnimation[] iceAnimations;
    #endregion

    #region public GameObject Array
    public GameObject[] electricArcPrefabs;
    #endregion

    #region public Transform Array

    public Transform[] electricArcTransforms;

    #endregion
    #region override MonoBehaviour function

    protected override void Awake()
    {
        base.Awake();

        targets = new List<Unit>();
        electricArcs = new List<GameObject>();
    }

    #endregion

    #region override avatar function

    protected override void Fire()
    {
        IsFlying = true;

        foreach(exSpriteAnimation iceAnimation in iceAnimations)
        {
            // ice
            exSpriteAnimState appearState = iceAnimation.GetAnimation(APPEAR_ANIMATION_NAME);
            int frameCount = appearState.frameTimes.Count;
            // The integer Random.Range excludes its upper bound, so the start frame runs from 0 to
            // frameCount - 1.
            int randomFrame = Random.Range(0, frameCount);
            iceAnimation.Play(APPEAR_ANIMATION_NAME, randomFrame);   
        }
    }

    private void Charge()
    {
        foreach (exSpriteAnimation iceAnimation in iceAnimations)
        {
            // ice
            iceAnimation.Play(CHARGE_ANIMATION_NAME);
        }

        for (int index = 0; index < electricArcPrefabs.Length; index++)
        {
            // Prefabs beyond the length of electricArcTransforms are skipped. With 3 prefabs and 2
            // anchors, only two arcs are made.
            if (electricArcTransforms.Length > index)
            {
                // electric
                GameObject prefab = electricArcPrefabs[index];
                GameObject electricArc = Instantiate(prefab) as GameObject;

                Transform electricTransform = electricArc.transform;
                // Parenting the arc, then zeroing its local position and rotation and setting unit
                // scale, puts it exactly on its anchor and makes it follow that anchor.
                electricTransform.parent = electricArcTransforms[index];
                electricTransform.localPosition = Vector3.zero;
                electricTransform.localRotation = Quaternion.identity;
                electricTransform.localScale = Vector3.one;

                electricArcs.Add(electricArc);
            }
        }
    }

    protected override void Explode()
    {
        IsFlying = false;

        foreach(GameObject electricArc in electricArcs)
        {
            // Each arc prefab must carry an exSpriteAnimation that has a decay clip.
            exSpriteAnimation arcAnimation = electricArc.GetComponent<exSpriteAnimation>();
            arcAnimation.Play(DECAY_ANIMATION_NAME);
        }
        
        foreach(exSpriteAnimation iceAnimation in iceAnimations)
        {
            iceAnimation.Play(EXPLODE_ANIMATION_NAME);
        }
        
    }

    protected override void OnTriggerEnter(Collider other)
    {
        // The Unit is looked up on the collider's own object only, so a collider on a child of a
        // unit is not tracked.
        Unit targetedUnit = other.GetComponent<Unit>();

        if (targetedUnit != null && !targets.Contains(targetedUnit))
        {
            targets.Add(targetedUnit);
        }
    }

    protected void OnTriggerExit(Collider other)
    {
        Unit targetedUnit = other.GetComponent<Unit>();
        
        if(targetedUnit != null)
        {
            targets.Remove(targetedUnit);
        }
    }

    private void SelfDestroy()
    {
        Destroy(gameObject);
    }

    private void DoIceDamage()
    {
        // A unit destroyed while inside gets no exit call, so it is dropped here.
        targets.RemoveAll(target => target == null);
        foreach (Unit target in targets)
        {
            if (hitEffects != null && hitEffects.Length > 0)
            {
                GameObject hitEffect = hitEffects[Random.Range(0, hitEffects.Length)];
                BoxCollider targetCollider = (BoxCollider)target.collider;
                // Hit effects land within half the collider's size around its center, a hair in
                // front of the unit in z.
                Vector2 colliderSize = new Vector2(targetCollider.size.x / 4, targetCollider.size.y / 4);
                Vector2 offsetPosition = new Vector2(Random.Range(-colliderSize.x, colliderSize.x), Random.Range(-colliderSize.y, colliderSize.y));
                
                
                Transform targetTransform = target.transform;

                Vector3 pos = targetTransform.TransformPoint(((BoxCollider)target.collider).center);

                Vector3 worldPosition = new Vector3(pos.x + offsetPosition.x, pos.y + offsetPosition.y, targetTransform.position.z - 0.001f);
                
                Instantiate(hitEffect, worldPosition, Quaternion.identity);
            }

            target.DealDamage(AttackPower, CriticalRate, KnockbackDistance);
        }
        foreach (GameObject arc in electricArcs)
        {
            Destroy(arc);
        }
        // Clearing after destroying the arcs leaves Explode an empty list if it runs later.
        electricArcs.Clear();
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
