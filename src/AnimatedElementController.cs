using UnityEngine;

/// <summary>
/// Base of the element animations: a progress from 0 to 1 over duration seconds, advanced in
/// Update with Time.deltaTime, shaped by curve (linear when it has no keys) and applied by the
/// subclass. SINGLE runs once and holds the end; LOOP restarts; PING_PONG goes there and back.
/// </summary>
public class AnimatedElementController : CachedMonoBehaviour
{
	public enum ELEMENT_ANIMATION_TYPE
	{
		SINGLE,
		LOOP,
		PING_PONG
	}

	public ELEMENT_ANIMATION_TYPE animationType = ELEMENT_ANIMATION_TYPE.SINGLE;
	public float duration = 1.0f;
	public bool autoStartOnEnable = false;
	public AnimationCurve curve;

	protected bool isAnimating = false;
	protected float elapsedTime = 0.0f;

	public bool IsAnimating
	{
		get { return isAnimating; }
	}

	protected virtual void OnEnable()
	{
		if (autoStartOnEnable)
		{
			StartAnimation();
		}
	}

	/// <summary>
	/// On: starts again from the beginning. Off: stops and puts the element back at its start.
	/// </summary>
	public void SwitchAnimation(bool enable)
	{
		if (enable)
		{
			StartAnimation();
		}
		else
		{
			ResetAnimation();
		}
	}

	public void StartAnimation()
	{
		elapsedTime = 0.0f;
		isAnimating = true;
		OnAnimationStarted();
		ApplyAnimation(EvaluateCurve(0.0f));
	}

	/// <summary>
	/// Stops without moving the element.
	/// </summary>
	public void StopAnimation()
	{
		isAnimating = false;
	}

	/// <summary>
	/// Stops and puts the element at the start of the animation.
	/// </summary>
	public void ResetAnimation()
	{
		isAnimating = false;
		elapsedTime = 0.0f;
		OnAnimationStarted();
		ApplyAnimation(EvaluateCurve(0.0f));
	}

	/// <summary>
	/// Time done over duration, 0 to 1 (a SINGLE animation stays at 1 once ended).
	/// </summary>
	public float GetAnimationProgress()
	{
		if (duration <= 0.0f)
		{
			return elapsedTime > 0.0f ? 1.0f : 0.0f;
		}
		return Mathf.Clamp01(elapsedTime / duration);
	}

	protected virtual void Update()
	{
		if (!isAnimating)
		{
			return;
		}

		elapsedTime += Time.deltaTime;
		float time = duration > 0.0f ? elapsedTime / duration : 1.0f;

		switch (animationType)
		{
			case ELEMENT_ANIMATION_TYPE.LOOP:
				time = time - Mathf.Floor(time);
				break;
			case ELEMENT_ANIMATION_TYPE.PING_PONG:
				time = Mathf.PingPong(time, 1.0f);
				break;
			default:
				if (time >= 1.0f)
				{
					time = 1.0f;
					elapsedTime = Mathf.Max(duration, 0.0001f);
					isAnimating = false;
				}
				break;
		}

		ApplyAnimation(EvaluateCurve(time));
	}

	protected float EvaluateCurve(float time)
	{
		if (curve == null || curve.length == 0)
		{
			return time;
		}
		return curve.Evaluate(time);
	}

	/// <summary>
	/// Called when the animation starts or is reset, before the first value is applied.
	/// </summary>
	protected virtual void OnAnimationStarted()
	{
	}

	/// <summary>
	/// Puts the element at value (the curve's output: 0 at the start, 1 at the end).
	/// </summary>
	protected virtual void ApplyAnimation(float value)
	{
	}
}
