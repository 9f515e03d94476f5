// Stand-in for the FingerGestures plug-in's input loop, driven by the host instead of the touch screen:
// one finger. Each call sends the plug-in's messages at once (SendMessage, as the plug-in's recognizers do)
// to the GameObject of every active ScreenRaycaster, the object that holds the recognizers:
//   FingerDown: OnFingerDown(FingerDownEvent) with that raycaster's hit under the finger.
//   FingerMove: OnDrag(DragGesture) Started once the finger is DragThreshold pixels from where it went
//               down, Updated on each move after.
//   FingerUp:   OnDrag Ended (when dragging), then OnFingerUp().
// Receivers may take one drag event a frame: run a frame between calls.
using System.Collections.Generic;
using UnityEngine;

public static class FingerGestures
{
	public static float DragThreshold = 5f;

	static bool _isDown;
	static bool _isDragging;
	static Vector2 _startPosition;
	static Vector2 _position;

	public static bool IsFingerDown
	{
		get { return _isDown; }
	}

	public static Vector2 FingerPosition
	{
		get { return _position; }
	}

	public static void FingerDown(Vector2 screenPos)
	{
		_isDown = true;
		_isDragging = false;
		_startPosition = screenPos;
		_position = screenPos;

		List<ScreenRaycaster> raycasters = ActiveRaycasters();
		for (int i = 0; i < raycasters.Count; i++)
		{
			FingerDownEvent e = new FingerDownEvent();
			e.Position = screenPos;
			ScreenRaycastData hit;
			raycasters[i].Raycast(screenPos, out hit);
			e.Raycast = hit;
			raycasters[i].SendMessage("OnFingerDown", e, SendMessageOptions.DontRequireReceiver);
		}
	}

	public static void FingerMove(Vector2 screenPos)
	{
		if (!_isDown)
			return;
		_position = screenPos;
		if (!_isDragging)
		{
			float dx = screenPos.x - _startPosition.x;
			float dy = screenPos.y - _startPosition.y;
			if (dx * dx + dy * dy < DragThreshold * DragThreshold)
				return;
			_isDragging = true;
			SendDrag(ContinuousGesturePhase.Started);
		}
		else
			SendDrag(ContinuousGesturePhase.Updated);
	}

	public static void FingerUp()
	{
		if (!_isDown)
			return;
		if (_isDragging)
			SendDrag(ContinuousGesturePhase.Ended);
		_isDown = false;
		_isDragging = false;

		List<ScreenRaycaster> raycasters = ActiveRaycasters();
		for (int i = 0; i < raycasters.Count; i++)
			raycasters[i].SendMessage("OnFingerUp", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Forgets a finger held down (tests, scene changes).
	/// </summary>
	public static void Reset()
	{
		_isDown = false;
		_isDragging = false;
	}

	static void SendDrag(ContinuousGesturePhase phase)
	{
		List<ScreenRaycaster> raycasters = ActiveRaycasters();
		for (int i = 0; i < raycasters.Count; i++)
		{
			DragGesture gesture = new DragGesture();
			gesture.Phase = phase;
			gesture.Position = _position;
			gesture.StartPosition = _startPosition;
			raycasters[i].SendMessage("OnDrag", gesture, SendMessageOptions.DontRequireReceiver);
		}
	}

	static List<ScreenRaycaster> ActiveRaycasters()
	{
		ScreenRaycaster[] all = Object.FindObjectsOfType<ScreenRaycaster>();
		List<ScreenRaycaster> result = new List<ScreenRaycaster>();
		for (int i = 0; i < all.Length; i++)
		{
			if (all[i].isActiveAndEnabled)
				result.Add(all[i]);
		}
		return result;
	}
}
