using UnityEngine;

/// <summary>
/// Scales the element from startScale to targetScale.
/// </summary>
public class ElementScaleAC : AnimatedElementController
{
	public Vector3 startScale = Vector3.one;
	public Vector3 targetScale = Vector3.one;

	/// <summary>
	/// Stops the animation and puts the element back at startScale.
	/// </summary>
	public void SetStartingScale()
	{
		StopAnimation();
		transform.localScale = startScale;
	}

	protected override void ApplyAnimation(float value)
	{
		transform.localScale = Vector3.LerpUnclamped(startScale, targetScale, value);
	}
}
