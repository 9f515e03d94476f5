using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Changes an Image's colour from startColor to targetColor (the Image on this object when none
/// is set).
/// </summary>
public class ElementImageColorChangeAC : AnimatedElementController
{
	public Image targetImage;
	public Color startColor = Color.white;
	public Color targetColor = Color.white;

	protected override void ApplyAnimation(float value)
	{
		if (targetImage == null)
		{
			targetImage = GetComponent<Image>();
			if (targetImage == null)
			{
				return;
			}
		}
		targetImage.color = Color.Lerp(startColor, targetColor, value);
	}
}
