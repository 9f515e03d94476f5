// Stand-in for the FingerGestures plug-in's event types (DragGesture, ContinuousGesturePhase, FingerDownEvent,
// ScreenRaycastData): what a recognizer sends with its OnDrag / OnFingerDown messages.
using UnityEngine;

public enum ContinuousGesturePhase
{
	None,
	Started,
	Updated,
	Ended
}

/// <summary>
/// The result of a ScreenRaycaster test at a screen point.
/// </summary>
public class ScreenRaycastData
{
	public bool didHit;
	public RaycastHit2D Hit2D;

	public GameObject GameObject
	{
		get { return didHit ? Hit2D.transform.gameObject : null; }
	}
}

/// <summary>
/// Sent with OnFingerDown when a finger touches the screen.
/// </summary>
public class FingerDownEvent
{
	public Vector2 Position;
	public ScreenRaycastData Raycast = new ScreenRaycastData();
}

/// <summary>
/// Sent with OnDrag: Started once the finger has moved past the drag threshold, Updated on each move after,
/// Ended when the finger lifts. Position is the finger's screen position.
/// </summary>
public class DragGesture
{
	public ContinuousGesturePhase Phase;
	public Vector2 Position;
	public Vector2 StartPosition;
}
