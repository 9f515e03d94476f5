using System;
using UnityEngine;

/// <summary>
/// Plays a sprite sequence frame by frame on a SpriteRenderer of this object. While enabled and
/// autoUpdate is on, the first sequence advances framesPerSecond frames a second and holds its last frame.
/// </summary>
public class AnimatedSprite : MonoBehaviour
{
	[Serializable]
	public class Sequence
	{
		public Sprite[] frames = new Sprite[0];
		public float framesPerSecond = 24.0f;
		public int currentFrame = 0;
	}

	public Sequence[] sequences = new Sequence[0];
	public bool autoUpdate = true;
	public SpriteRenderer spriteRenderer;

	private float _frameTimer = 0.0f;

	void Awake()
	{
		if (spriteRenderer == null)
		{
			spriteRenderer = GetComponent<SpriteRenderer>();
		}
	}

	void Update()
	{
		if (!autoUpdate || sequences.Length == 0)
		{
			return;
		}
		Sequence sequence = sequences[0];
		if (sequence.frames.Length == 0 || sequence.framesPerSecond <= 0.0f)
		{
			return;
		}

		_frameTimer += Time.deltaTime;
		float frameTime = 1.0f / sequence.framesPerSecond;
		// At most one frame a step, so a waiting caller always sees each frame.
		if (_frameTimer >= frameTime)
		{
			_frameTimer -= frameTime;
			if (sequence.currentFrame < sequence.frames.Length - 1)
			{
				sequence.currentFrame++;
			}
			if (_frameTimer > frameTime)
			{
				_frameTimer = frameTime;
			}
		}
		if (spriteRenderer != null)
		{
			spriteRenderer.sprite = sequence.frames[Mathf.Clamp(sequence.currentFrame, 0, sequence.frames.Length - 1)];
		}
	}
}
