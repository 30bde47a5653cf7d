/*
 * A bomb whose animation events release a volley of meteors. The first frame tagged with the
 * trigger event shows the side animation and starts one delayed coroutine per drop. The second
 * hides the main sprite, and later tags only raise the count. Each coroutine spawns a bullet
 * prefab at a fixed height behind the bomb and passes on its damage values. The last one enables a
 * fade on the side animation, and FinishFadeOut then destroys the bomb.
 */
using UnityEngine;
using System.Collections;

public class FissionBomb : Ammo 
{
	#region const string

	private const string TRIGGER_NEXT = "TriggerNext";

	#endregion

	#region SerializeField

	[SerializeField]
	private tk2dSpriteAnimator spriteAnimation;

	[SerializeField]
	private tk2dSpriteAnimator sideAnimation;

	[SerializeField]
	private int dropCount = 5;

	[SerializeField]
	private GameObject bullets;

	[SerializeField]
	private float maxDistanceX = -.5f;

	[SerializeField]
	private float minDistanceX = -4;

	#endregion

	#region private int

	/// <summary>
	/// Counts trigger-tagged frames seen so far. Only the values 0 and 1 cause any change.
	/// </summary>
	private int triggerCount;

	#endregion

	#region private float

	private float lastPositionX;

	#endregion

	#region MonoBehaviour function
	
	protected override void Awake()
	{	
		spriteAnimation.AnimationEventTriggered += TriggerAnimationEvent;
		spriteAnimation.gameObject.SetActive(true);
		sideAnimation.gameObject.SetActive(false);
		triggerCount = 0;
	}

	#endregion


	#region public function

	public void TriggerAnimationEvent(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip currentClip, int currentFrame)
	{
		if(currentClip.frames[currentFrame].eventInfo.ToUpper() == TRIGGER_NEXT.ToUpper())
		{
			if(triggerCount == 0)
			{
				sideAnimation.gameObject.SetActive(true);
				Fission();
			}
			else if(triggerCount == 1)
			{
				spriteAnimation.gameObject.SetActive(false);
			}
			
			triggerCount ++ ;
		}
	}


	#endregion

	#region override function
	
	protected override void Fire()
	{
		IsFlying = true;

		RefreshFlyingDirection();
	}
	
	protected override void Explode()
	{
		IsFlying = false;

		Destroy(gameObject);
	}

	#endregion

	#region private function

	protected void Update()
	{
		
	}

	public void FinishFadeOut()
	{
		Explode();
	}
	
	private void Fission()
	{
		// Each drop's x is chained from the one before it, starting at the bomb's position when
		// fission begins.
		lastPositionX = transform.position.x; 
		for(int i = 0; i < dropCount; i ++)
		{
			StartCoroutine(EmitBullet(i));
		}
	}

	public IEnumerator EmitBullet(float currentIndex)
	{
		// Drops are spaced 0.3 seconds apart: index 4 waits 1.2 seconds.
		yield return new WaitForSeconds(currentIndex * 0.3f);

		Vector3 startPosition = transform.position;
		startPosition.y = 3.5f;

		float maxDistanceX = -.5f;
		float minDistanceX = -3.5f;
		float offsetX = Random.Range(minDistanceX, maxDistanceX);

		// Each meteor steps back from the last one, kept by the band from 3.5 to 0.5 units behind
		// the bomb's current x: a step past its near edge lands the offset behind the bomb, one
		// past its far edge 1 to 4 behind.
		if(startPosition.x + maxDistanceX < lastPositionX + offsetX) 
		{
			lastPositionX = startPosition.x + offsetX;
		}
		else if(startPosition.x + minDistanceX > lastPositionX + offsetX)
		{
			lastPositionX = startPosition.x + offsetX + maxDistanceX ;
		}
		else
		{
			lastPositionX += offsetX;
		}

		GameObject bullet = Instantiate(bullets, new Vector3(lastPositionX, startPosition.y, transform.position.z), Quaternion.identity) as GameObject;
		
		// The bullet prefab must carry a Meteor component.
		Meteor meteor = bullet.GetComponent<Meteor>();
		// Each meteor gets a landing offset of 4 in x and 0.2 above the floor, which its own Fire
		// turns into a world spot.
		meteor.targetLocation = new Vector2(4, 0.2f);
		meteor.AttackPower = AttackPower;
		meteor.CriticalRate = CriticalRate;
		meteor.KnockbackDistance = KnockbackDistance;

		// Only the drop with the last index starts the fade, one second after it spawns. With
		// dropCount 5 that is index 4, at about 2.2 seconds.
		if(currentIndex + 1 >= dropCount)
		{
			yield return new WaitForSeconds(1);
			sideAnimation.GetComponent<tk2dTweenAlpha>().enabled=true;
		}
	}
	#endregion
}
