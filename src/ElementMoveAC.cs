using UnityEngine;

/// <summary>
/// Moves the element in world space from originPosition to destinyPosition.
/// </summary>
public class ElementMoveAC : AnimatedElementController
{
	public Vector3 originPosition;
	public Vector3 destinyPosition;

	public void SetStartAndEndPositions(Vector3 start, Vector3 end)
	{
		originPosition = start;
		destinyPosition = end;
	}

	protected override void ApplyAnimation(float value)
	{
		transform.position = Vector3.LerpUnclamped(originPosition, destinyPosition, value);
	}
}
