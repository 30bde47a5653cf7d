/*
 * Releases one ToxicGas for each entry in targetDistance, each delayTime apart, all from the
 * bomb's position. Each gas copies the bomb's attack stats and gets its entry as its travel
 * distance. The bomb destroys itself once the last gas is out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ToxicBomb : Ammo
{
	[SerializeField] private Vector3[] targetDistance;
	[SerializeField] private GameObject bullet;

	/// <summary>
	/// 炸彈初始化完成後的延遲爆發時間(秒)
	/// </summary>
	[SerializeField] private float delayTime = 0.3f;



	protected override void Fire()
	{
		IsFlying = true;
		RefreshFlyingDirection();
		
		// 爆發毒氣
		Fission();
	}
	
	protected override void Explode()
	{
		IsFlying = false;

		Destroy(gameObject);
	}

	/// <summary>
	/// 爆發
	/// </summary>
	private void Fission()
	{
		for(int i = 0; i < targetDistance.Length; i++)
		{
			// 依照 targetDistance.length 次數發射事件需要的有毒粒子
			StartCoroutine(EmitBullet(i));
		}
	}

	/// <summary>
	/// 製造有毒粒子
	/// </summary>
	/// <param name="currentIndex">當前數量</param>
	/// <returns></returns>
	public IEnumerator EmitBullet(int currentIndex)
	{
		// Entry i waits i × delayTime, so three entries at the default delay come out at 0, 0.3
		// and 0.6 seconds.
		yield return new WaitForSeconds(currentIndex*delayTime);
		Vector3 startPosition = this.transform.position;

		// 生成有毒粒子
		GameObject bulletClone = Instantiate(bullet, new Vector3(startPosition.x, startPosition.y, -9), Quaternion.identity) as GameObject;
		ToxicGas gas = bulletClone.GetComponent<ToxicGas>();
		bulletClone.name = "gas" + currentIndex;


		// 設定個別有毒粒子移動的距離
		gas.distance = new Vector2(targetDistance[currentIndex].x, targetDistance[currentIndex].y);
		gas.AttackPower = this.AttackPower;
		gas.CriticalRate = this.CriticalRate;
		gas.KnockbackDistance = this.KnockbackDistance;

		bulletClone.SetActive(true);

		// 若是陣列內容已經全部施放, 則銷毀 CharacterEffect
		if(currentIndex + 1 >= targetDistance.Length)
		{
			Explode();
		}
	}
}
