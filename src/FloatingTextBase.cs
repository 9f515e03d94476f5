using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A text (with its image) that shows at a start point, optionally waits delay seconds, then
/// floats to an end point in duration seconds and hides itself, raising OnEnded.
/// </summary>
public class FloatingTextBase : MonoBehaviour
{
	public Text myText;
	public Image myImage;
	public float duration = 1.0f;
	public float delay = 0.3f;
	// Shapes the movement (linear when it has no keys).
	public AnimationCurve curve;

	public Action<FloatingTextBase> OnEnded;

	protected bool isAnimating = false;
	protected Vector3 startPosition;
	protected Vector3 endPosition;
	protected float waitTime;
	protected float elapsedTime;

	/// <summary>
	/// Shows the element at start (world space) and floats it to end; with useDelay it first holds
	/// at start for delay seconds.
	/// </summary>
	public void startAnim(Vector3 start, Vector3 end, bool useDelay)
	{
		startPosition = start;
		endPosition = end;
		waitTime = useDelay ? delay : 0.0f;
		elapsedTime = 0.0f;
		transform.position = start;
		isAnimating = true;
		SwitchElement(true);
	}

	/// <summary>
	/// Ends a running animation at once, as if it had finished.
	/// </summary>
	public void stopAnim()
	{
		if (isAnimating)
		{
			finishAnim();
		}
	}

	/// <summary>
	/// Shows or hides the element; a running animation keeps it shown until it ends.
	/// </summary>
	protected void SwitchElement(bool enable)
	{
		gameObject.SetActive(enable || isAnimating);
	}

	protected virtual void Update()
	{
		if (!isAnimating)
		{
			return;
		}

		if (waitTime > 0.0f)
		{
			waitTime -= Time.deltaTime;
			return;
		}

		elapsedTime += Time.deltaTime;
		float time = duration > 0.0f ? Mathf.Clamp01(elapsedTime / duration) : 1.0f;
		float value = (curve == null || curve.length == 0) ? time : curve.Evaluate(time);
		transform.position = Vector3.LerpUnclamped(startPosition, endPosition, value);

		if (time >= 1.0f)
		{
			finishAnim();
		}
	}

	/// <summary>
	/// Hides the element and raises OnEnded.
	/// </summary>
	protected virtual void finishAnim()
	{
		isAnimating = false;
		SwitchElement(false);
		if (OnEnded != null)
		{
			OnEnded(this);
		}
	}
}
