/*
 * Drives a combat unit's attack timing, movement settings, carried items, and how it dies, is
 * knocked down and is knocked back. Attack readiness is a countdown: CoolDownAttack subtracts
 * elapsed time, CanAttack turns true at zero or below, and ResetAttackCooldown restarts it from
 * the interval. Death goes through SendDeathEvent. For a main unit with a listener it raises
 * beforeDeadEvent and stops there, leaving ProcessRevive to send the death event later if revival
 * is declined. DoRepulse and GoToHell raise maxKnockbackDistance and start the knockback
 * coroutine, which clears it when done.
 */
using UnityEngine;
using System.Collections.Generic;

public class Character : Unit
{
    /// <summary>
    /// Raised before death is handled; for a main unit that may still revive, raising it is all
    /// SendDeathEvent does.
    /// </summary>
    public event UnitEventHandler beforeDeadEvent;

    public enum Direction {None = 0, Left, Right};

    float attackInterval = 1f;
    float attackCooldown;
    float moveSpeed = 2f;
    Direction moveDirection;
    bool inverseDirection = false;
    Dictionary<string, float> itemList;
    Dictionary<string, Dictionary<string, string>> basicItemDict;
    public bool isMainUnit = false;
    /// <summary>
    /// Set by ProcessRevive(false) so a later SendDeathEvent skips the revive branch and goes to
    /// the death state.
    /// </summary>
    bool donotRevive;

    protected override void Awake()
    {
        base.Awake();

        // Starts the cooldown at the full interval so a new character cannot attack at once; it
        // uses whatever attackInterval holds at Awake, 1 second by default.
        ResetAttackCooldown();
    }

    public float AttackCooldown
    {
        get { return attackCooldown; }
        set { attackCooldown = value; }
    }

    public float AttackInterval
    {
        get { return attackInterval; }
        set { attackInterval = value; }
    }

    public float MoveSpeed
    {
        get { return moveSpeed; }
        set { moveSpeed = value; }
    }

    public Direction MoveDirection
    {
        get { return moveDirection; }
        set { moveDirection = value; }
    }

    public bool InverseDirection
    {
        get { return inverseDirection; }
        set { inverseDirection = value; }
    }

    public Dictionary<string, float> ItemList
    {
        set { itemList = value; }
        get { return itemList; }
    }
    public Dictionary<string, Dictionary<string, string>> BasicItemDict
    {
        set { basicItemDict = value; }
        get { return basicItemDict; }
    }

    public void ResetAttackCooldown()
    {
        attackCooldown = attackInterval;
    }
    public void CoolDownAttack(float time)
    {
        attackCooldown -= time;
    }

    public bool CanAttack
    {
        // True once the cooldown reaches zero or below; e.g. with interval 1, three
        // CoolDownAttack(0.4) calls leave -0.2, so the unit can attack.
        get { return attackCooldown <= 0; }
    }

    //Event controll
    public override void SendDeathEvent()
    {
        // The donotRevive check lets this branch run only until ProcessRevive(false) has been
        // called.
        if (!donotRevive && isMainUnit && beforeDeadEvent != null)
        {
            beforeDeadEvent.Invoke(this);
            return;
        }
        // The active-state check stops a second death event when the unit is already in the death
        // state, e.g. when the fly-off tween from DoRepulse calls this after death.
        if (fsm != null && fsm.ActiveStateName != DEATH_STATE_NAME)
        {
            if (beforeDeadEvent != null)
            {
                beforeDeadEvent.Invoke(this);
            }
            fsm.SendEvent(DEATH_EVENT_NAME);
        }
    }

    public Direction FlipDirection(Direction direction)
    {
        switch (direction)
        {
            case Direction.Left:
                return Direction.Right;
            case Direction.Right:
                return Direction.Left;
        }
        // None passes through unchanged.
        return direction;
    }

    public void ProcessRevive(bool isRevived)
    {
        // A revived unit needs nothing here; only a refusal marks the unit and forces the death
        // transition.
        if (!isRevived)
        {
            donotRevive = true;
            if (fsm != null)
            {
                Debug.Log(this.SummonName + " SendEvent:DEATH_EVENT_NAME");
				fsm.SendEvent(DEATH_EVENT_NAME);
            }
        }
    }
    public virtual void DoRepulse(float damage, float knockbackDistance)
    {
        if (fsm != null && unitType != UnitType.Tower)
        {
            // The stored distance never drops below CRITICAL_KNOCKBACK_DISTANCE and only grows
            // across repeated hits until DoKnockback resets it.
            if (knockbackDistance > CRITICAL_KNOCKBACK_DISTANCE)
            {
                maxKnockbackDistance = Mathf.Max(knockbackDistance, maxKnockbackDistance);
            }
            else
            {
                maxKnockbackDistance = Mathf.Max(CRITICAL_KNOCKBACK_DISTANCE, maxKnockbackDistance);
            }
            fsm.SendEvent(KNOCKDOWN_EVENT_NAME);
            Bleed();

            // A non-boss hit that exceeds remaining HP drops all items and launches the parent 10
            // units out at a random 10 to 70 degree angle; e.g. 30 degrees gives x +8.66 and y +5,
            // and SendDeathEvent runs when the one-second tween ends.
            if (this.Hp < damage && unitType != UnitType.Boss)
            {
                basicItemDict.Clear();
                itemList.Clear();

                Vector3 parentPosition = unitTransform.parent.localPosition;
                float radians = (((float)UnityEngine.Random.Range(10, 70)) * Mathf.PI) / 180f;
                float flyingY = 10 * Mathf.Sin(radians);
                float flyingX = 10 * Mathf.Cos(radians);

                iTween.MoveTo(
                    unitTransform.parent.gameObject, iTween.Hash(
                    "x", parentPosition.x + flyingX,
                    "y", parentPosition.y + flyingY,
                    "time", 1f,
                    "easetype", iTween.EaseType.linear, "oncompletetarget", this.gameObject, "oncomplete", "SendDeathEvent"
                ));
            }
        }
    }
    public override void GoToHell()
    {
        base.GoToHell();
        // Ensures a dying unit is pushed back at least the critical distance.
        maxKnockbackDistance = Mathf.Max(CRITICAL_KNOCKBACK_DISTANCE, maxKnockbackDistance);
        Knockback();
    }
    public void Knockback()
    {
        if(unitType == global::UnitType.Tower)
            return;
        // Players are pushed toward negative x and enemies toward positive x; StopAllCoroutines
        // cancels a knockback already running so only one moves the parent.
        switch (unitOwner)
        {
            case global::UnitOwner.Player:
                StopAllCoroutines();
                StartCoroutine(DoKnockback(-maxKnockbackDistance));
                break;
            case global::UnitOwner.Enemy:
                StopAllCoroutines();
                StartCoroutine(DoKnockback(maxKnockbackDistance));
                break;
        }
    }
    protected virtual System.Collections.IEnumerator DoKnockback(float distance)
    {
        float duration = 1;
        // Runs for 0.5 s at distance/duration per second, so the parent moves about half of
        // distance; e.g. distance 4 moves roughly 2 units.
        float time = 0.5f;
        while (time > 0)
        {
            yield return new WaitForFixedUpdate();
            time -= Time.deltaTime;
            unitTransform.parent.position += new Vector3(distance * Time.deltaTime / duration, 0, 0);
            // Each step is clamped back into the map with owner-specific margins.
            if (unitOwner == global::UnitOwner.Player) unitTransform.parent.position = EnvManager.BoundVectorInMap(unitTransform.parent.position, -1f, 0f);
            else unitTransform.parent.position = EnvManager.BoundVectorInMap(unitTransform.parent.position, 0f, -0.3f);
        }
		
        // Clearing lets the next hit start again from the critical minimum.
        maxKnockbackDistance = 0;
    }
}
