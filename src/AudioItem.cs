using System;
using UnityEngine;

/// <summary>
/// A sound the AudioManager plays by id: its category ("MUSIC" or "SFX"), its clips and how one
/// is picked for each play, and whether it loops.
/// </summary>
[Serializable]
public class AudioItem
{
	public string id;
	public string category = AudioManager.sfxCategory;
	public AudioSubItem[] subItems;
	public SubItemPickMode pickMode = SubItemPickMode.Unique;
	public bool loop = false;

	[NonSerialized]
	private int lastPickedIndex = -1;

	public AudioSubItem PickSubItem()
	{
		if (subItems == null || subItems.Length == 0)
		{
			return null;
		}
		switch (pickMode)
		{
			case SubItemPickMode.Random:
				lastPickedIndex = UnityEngine.Random.Range(0, subItems.Length);
				break;
			case SubItemPickMode.Ordered:
				lastPickedIndex = (lastPickedIndex + 1) % subItems.Length;
				break;
			case SubItemPickMode.InverseOrdered:
				lastPickedIndex = lastPickedIndex <= 0 ? subItems.Length - 1 : lastPickedIndex - 1;
				break;
			default:
				lastPickedIndex = 0;
				break;
		}
		return subItems[lastPickedIndex];
	}
}
