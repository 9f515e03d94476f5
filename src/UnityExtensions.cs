using UnityEngine;

/// <summary>
/// Extension methods on engine types.
/// </summary>
public static class UnityExtensions
{
	/// <summary>
	/// Sets the local x and y, keeping z.
	/// </summary>
	public static void SetLocalPositionXY(this Transform t, float x, float y)
	{
		Vector3 position = t.localPosition;
		position.x = x;
		position.y = y;
		t.localPosition = position;
	}

	/// <summary>
	/// Sets active on the object and every object under it.
	/// </summary>
	public static void ForceActivateRecursively(this GameObject gameObject, bool active)
	{
		gameObject.SetActive(active);
		Transform transform = gameObject.transform;
		for (int i = 0; i < transform.childCount; ++i)
		{
			transform.GetChild(i).gameObject.ForceActivateRecursively(active);
		}
	}

	/// <summary>
	/// True, with the clip's length, when the layer's current state plays the clip named clipName.
	/// </summary>
	public static bool GetLengthIfIsPlayingClip(this Animator animator, int layerIndex, string clipName, out float length)
	{
		length = 0.0f;
		AnimatorClipInfo[] clips = animator.GetCurrentAnimatorClipInfo(layerIndex);
		for (int i = 0; i < clips.Length; ++i)
		{
			if (clips[i].clip != null && clips[i].clip.name == clipName)
			{
				length = clips[i].clip.length;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Takes source's anchors, pivot and size (and its local rotation and scale), not its position.
	/// </summary>
	public static void CopyRectTransform(this RectTransform rectTransform, RectTransform source)
	{
		rectTransform.anchorMin = source.anchorMin;
		rectTransform.anchorMax = source.anchorMax;
		rectTransform.pivot = source.pivot;
		rectTransform.sizeDelta = source.sizeDelta;
		rectTransform.localRotation = source.localRotation;
		rectTransform.localScale = source.localScale;
	}

	public static void SetLocalRotationZ(this Transform transform, float z)
	{
		Vector3 angles = transform.localEulerAngles;
		angles.z = z;
		transform.localEulerAngles = angles;
	}
}
