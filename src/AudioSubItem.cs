using System;
using UnityEngine;

/// <summary>
/// One clip of an AudioItem.
/// </summary>
[Serializable]
public class AudioSubItem
{
	public AudioClip clip;
}
