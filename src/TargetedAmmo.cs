/*
 * Base for ammo that flies toward a given point, stored in targetPosition.
 */
using UnityEngine;

public abstract class TargetedAmmo : Ammo
{
	public Vector2 targetPosition;
}
