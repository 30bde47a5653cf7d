/*
 * A bullet that moves straight by distance at a fixed speed. It explodes on arrival, or on its
 * first hit when singleTarget is set. It leaves an explosion mirrored to its flying direction.
 */
using UnityEngine;

public class Bullet : Ammo {

    [SerializeField]
    private GameObject explosion;
	
	public float speed = 10f;

	protected override void Awake()
	{
		base.Awake();
	}
	
	protected override void Fire()
	{
		IsFlying = true;
		RefreshFlyingDirection();
		// Because "speed" is given instead of "time", travel time follows path length: 5 units at
		// speed 10 take 0.5 seconds.
		iTween.MoveTo(gameObject, iTween.Hash(
                "x", ammoTransform.position.x + distance.x,
                "y", ammoTransform.position.y + distance.y,
                "speed", speed,
			    "easetype", iTween.EaseType.linear,
			    "oncomplete", "Explode"
			    ));
        
	}
	
	protected override void Explode()
	{
		IsFlying = false;

        if (explosion != null) {
            GameObject expInstance = (GameObject)Instantiate(explosion, ammoTransform.position, ammoTransform.rotation);
            if (expInstance != null && FlyingDirection == Character.Direction.Left) {
                // The explosion's x scale takes its sign from FlyingDirection; with None it keeps
                // the prefab's scale.
                expInstance.transform.localScale = new Vector3(- Mathf.Abs(explosion.transform.localScale.x), 
                                                                             explosion.transform.localScale.y, 
                                                                             explosion.transform.localScale.z);
            }
            else if(FlyingDirection == Character.Direction.Right){
                expInstance.transform.localScale = new Vector3(Mathf.Abs(explosion.transform.localScale.x), 
                                                               explosion.transform.localScale.y, 
                                                               explosion.transform.localScale.z);
            }
        }

		// The whole root object is destroyed, not only the object this component is on.
		Destroy(transform.root.gameObject);
	}
}
