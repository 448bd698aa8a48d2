using UnityEngine;

/// <summary>
/// A coin of the taxes effect: flies to its target, then is gone.
/// </summary>
public class ObjectFlyController : MonoBehaviour {
	public void StartMoving(RectTransform target) {
		GoTweenConfig config = new GoTweenConfig()
			.addTweenProperty(new PositionTweenProperty(target.position))
			.onComplete(tween => Destroy(gameObject));
		Go.to(transform, 0.5f, config);
	}
}
