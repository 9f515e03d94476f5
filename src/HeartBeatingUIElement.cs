using UnityEngine;

/// <summary>
/// A beat that repeats while on: the element grows to beatScale times its rest scale and back
/// once a duration. Switched off, it is back at its rest scale (the scale it had when first
/// started).
/// </summary>
public class HeartBeatingUIElement : AnimatedElementController
{
	public float beatScale = 1.1f;

	private bool _restScaleTaken = false;
	private Vector3 _restScale = Vector3.one;

	public HeartBeatingUIElement()
	{
		animationType = ELEMENT_ANIMATION_TYPE.LOOP;
		duration = 0.8f;
	}

	protected override void OnAnimationStarted()
	{
		if (!_restScaleTaken)
		{
			_restScale = transform.localScale;
			_restScaleTaken = true;
		}
	}

	protected override void ApplyAnimation(float value)
	{
		// 0 and 1 are the rest, the middle of the beat the largest.
		float beat = Mathf.Sin(value * Mathf.PI);
		transform.localScale = _restScale * (1.0f + (beatScale - 1.0f) * beat);
	}
}
