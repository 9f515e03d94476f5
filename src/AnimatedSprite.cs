using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays sprite sequences frame by frame on a SpriteRenderer (or UI Image) of this object. While
/// enabled and autoUpdate is on, the current sequence advances framesPerSecond frames a second; a
/// sequence that does not loop holds its last frame.
/// </summary>
public class AnimatedSprite : MonoBehaviour
{
	[Serializable]
	public class Sequence
	{
		public string name;
		public Sprite[] frames = new Sprite[0];
		public float framesPerSecond = 24.0f;
		public bool loop = false;
		public int currentFrame = 0;
	}

	public Sequence[] sequences = new Sequence[0];
	public int currentSequence = 0;
	public bool autoUpdate = true;
	public SpriteRenderer spriteRenderer;
	public Image image;

	private float _frameTimer = 0.0f;

	void Awake()
	{
		if (spriteRenderer == null)
		{
			spriteRenderer = GetComponent<SpriteRenderer>();
		}
		if (image == null)
		{
			image = GetComponent<Image>();
		}
	}

	void Update()
	{
		if (!autoUpdate)
		{
			return;
		}
		Sequence sequence = GetCurrentSequence();
		if (sequence == null || sequence.frames == null || sequence.frames.Length == 0 || sequence.framesPerSecond <= 0.0f)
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
			else if (sequence.loop)
			{
				sequence.currentFrame = 0;
			}
			if (_frameTimer > frameTime)
			{
				_frameTimer = frameTime;
			}
		}
		ShowCurrentFrame();
	}

	private Sequence GetCurrentSequence()
	{
		if (sequences == null || currentSequence < 0 || currentSequence >= sequences.Length)
		{
			return null;
		}
		return sequences[currentSequence];
	}

	private void ShowCurrentFrame()
	{
		Sequence sequence = GetCurrentSequence();
		if (sequence == null || sequence.frames == null || sequence.frames.Length == 0)
		{
			return;
		}
		int frame = Mathf.Clamp(sequence.currentFrame, 0, sequence.frames.Length - 1);
		if (spriteRenderer != null)
		{
			spriteRenderer.sprite = sequence.frames[frame];
		}
		else if (image != null)
		{
			image.sprite = sequence.frames[frame];
		}
	}
}
