using UnityEngine;

/// <summary>
/// Tweens the alpha of the tk2d sprites on its object and below it from "from" to "to".
/// </summary>
public class tk2dTweenAlpha : UITweener {
	public float from = 1f;
	public float to = 0f;

	protected override void OnUpdate(float factor, bool isFinished) {
		float alpha = Mathf.Lerp(from, to, factor);
		foreach (tk2dBaseSprite sprite in GetComponentsInChildren<tk2dBaseSprite>()) {
			Color color = sprite.color;
			color.a = alpha;
			sprite.color = color;
		}
	}
}
