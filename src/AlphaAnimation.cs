using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades the element's alpha from startAlpha to targetAlpha: a CanvasGroup, else a SpriteRenderer,
/// else a UI Graphic (Image, Text) on this object.
/// </summary>
public class AlphaAnimation : AnimatedElementController
{
	public float startAlpha = 0.0f;
	public float targetAlpha = 1.0f;

	private CanvasGroup _canvasGroup;
	private SpriteRenderer _spriteRenderer;
	private Graphic _graphic;
	private bool _targetsFound = false;

	protected override void ApplyAnimation(float value)
	{
		if (!_targetsFound)
		{
			_canvasGroup = GetComponent<CanvasGroup>();
			_spriteRenderer = GetComponent<SpriteRenderer>();
			_graphic = GetComponent<Graphic>();
			_targetsFound = true;
		}

		float alpha = Mathf.LerpUnclamped(startAlpha, targetAlpha, value);
		if (_canvasGroup != null)
		{
			_canvasGroup.alpha = alpha;
		}
		else if (_spriteRenderer != null)
		{
			Color color = _spriteRenderer.color;
			color.a = alpha;
			_spriteRenderer.color = color;
		}
		else if (_graphic != null)
		{
			Color color = _graphic.color;
			color.a = alpha;
			_graphic.color = color;
		}
	}
}
