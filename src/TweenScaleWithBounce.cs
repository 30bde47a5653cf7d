using UnityEngine;

/// <summary>
/// Show and hide tween of the popups: scales from `from` to `to`, bouncing at the end. With
/// reverseTween set, Reset starts it at `to` and it plays back down to `from`.
/// </summary>
public class TweenScaleWithBounce : UITweener {
	public Vector3 from = new Vector3(0.01f, 0.01f, 1f);
	public Vector3 to = Vector3.one;
	public bool reverseTween;

	public TweenScaleWithBounce() {
		method = Method.BounceOut;
		duration = 0.3f;
	}

	public override void Reset() {
		base.Reset();
		if (reverseTween) {
			direction = -1f;
			tweenFactor = 1f;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished) {
		transform.localScale = from + (to - from) * factor;
	}
}
