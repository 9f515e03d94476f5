// Stand-in for the FingerGestures plug-in's ScreenRaycaster: finds the 2D collider under a screen point
// through its cameras (Physics2D of the engine stand-in: active, enabled colliders only).
using UnityEngine;

public class ScreenRaycaster : MonoBehaviour
{
	/// <summary>
	/// The cameras tried in order; Camera.main when none is set.
	/// </summary>
	public Camera[] Cameras;

	void Start()
	{
		FindCameras();
	}

	void FindCameras()
	{
		if ((Cameras == null || Cameras.Length == 0) && Camera.main != null)
			Cameras = new Camera[] { Camera.main };
	}

	public bool Raycast(Vector2 screenPos, out ScreenRaycastData hitData)
	{
		hitData = new ScreenRaycastData();
		FindCameras();
		if (Cameras == null)
			return false;

		for (int i = 0; i < Cameras.Length; i++)
		{
			if (Cameras[i] == null || !Cameras[i].isActiveAndEnabled)
				continue;
			Vector3 world = Cameras[i].ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, 0));
			RaycastHit2D hit = Physics2D.Raycast(new Vector2(world.x, world.y), new Vector2(0, 0));
			if (hit)
			{
				hitData.didHit = true;
				hitData.Hit2D = hit;
				return true;
			}
		}
		return false;
	}
}
