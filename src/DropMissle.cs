/*
 * A projectile that falls to a spot given by targetLocation and then swaps itself for an explosion
 * prefab. The spot's x is measured from the spawn point and its y from the floor height. Two
 * separate value tweens move x and y with different easings, so the path curves: x slows near the
 * end while y speeds up. Only the y tween calls Explode when it finishes.
 */
using UnityEngine;

public class DropMissle : Ammo
{

    #region public Vector2

    public Vector2 targetLocation;

    #endregion

    #region private Vector2

    private Vector2 worldTargetLocation;

    #endregion

    #region public GameObject

    public GameObject explosion;

    #endregion

    #region public float

    public float dropDuration = 1f;

    #endregion

    #region protected function

    protected override void Fire()
    {
        IsFlying = true;

        RefreshFlyingDirection();

        // With the missile at x 10, FloorHeight 0 and targetLocation (4, 0.5), the landing spot is
        // (14, 0.5).
        worldTargetLocation = new Vector2(ammoTransform.position.x + targetLocation.x, FloorHeight + targetLocation.y);

        // Both tweens share dropDuration, so x and y arrive together and Explode fires on landing.
        iTween.ValueTo(gameObject, iTween.Hash("from", ammoTransform.position.x, "to", worldTargetLocation.x, "time", dropDuration, "easetype", iTween.EaseType.easeOutSine, "onupdate", "UpdatePositionX"));


        iTween.ValueTo(gameObject, iTween.Hash("from", ammoTransform.position.y, "to", worldTargetLocation.y, "time", dropDuration, "easetype", iTween.EaseType.easeInQuad, "onupdate", "UpdatePositionY", "oncomplete", "Explode"));

        ammoRigidbody.WakeUp();
    }

    #endregion

    #region private function

    private void UpdatePositionX(float value)
    {
        ammoTransform.position = new Vector3(value, ammoTransform.position.y, ammoTransform.position.z);

        // Tilt grows toward the target: with targetLocation.x 4 and 2 units still to go the angle
        // is 45 degrees. A zero targetLocation.x drops straight down with no tilt.
        ammoTransform.eulerAngles = new Vector3(0, 0, targetLocation.x != 0 ? Mathf.Abs(worldTargetLocation.x - ammoTransform.position.x) / targetLocation.x * 90 : 0);
    }

    private void UpdatePositionY(float value)
    {
        ammoTransform.position = new Vector3(ammoTransform.position.x, value, ammoTransform.position.z);

    }

    #endregion

    #region override function

    protected override void Explode()
    {
        iTween.Stop(gameObject);

        if (explosion != null)
        {
            GameObject explosionClone = Instantiate(explosion, transform.position, Quaternion.identity) as GameObject;

            // The explosion prefab must carry an Ammo component. It inherits this missile's damage
            // values and flying direction.
            Ammo ammo = explosionClone.GetComponent<Ammo>();
            ammo.AttackPower = AttackPower;
            ammo.CriticalRate = CriticalRate;
            ammo.KnockbackDistance = KnockbackDistance;
            ammo.FlyingDirection = FlyingDirection;
        }
        Destroy(gameObject);
    }

    #endregion

}
