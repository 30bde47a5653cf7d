/*
 * A Tide whose fades set the alpha of every sprite in spriteList instead of the single base
 * sprite.
 */
using UnityEngine;

public class TwinsTide : Tide
{
	[SerializeField] private tk2dBaseSprite[] spriteList;

	protected override void UpdateAlpha(float value)
	{
		if(spriteList != null)
		{
			foreach(tk2dBaseSprite sprite in spriteList)
				sprite.color = new Color(1, 1, 1, value);
		}
	}
}
