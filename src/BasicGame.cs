/*
 * Holds one game's entries and external resources, and merges a remote copy into the local one.
 * updateFrom rebuilds the resource list in the remote order. Resources with matching ids are
 * updated in place and kept, new ones are announced through Add, and local ones missing from the
 * remote copy are told to Remove. isDirty ends true only if a kept resource reports dirty.
 */
using System;
using System.Collections.Generic;
using Data;

[System.Serializable]
public class BasicGame : BasicData
{
	public string name;

	public List<GameEntry> entries;
	public List<ExternalResource> externalResources;

	public BasicGame()
	{
		entries = new List<GameEntry>();
		externalResources = new List<ExternalResource>();
	}

	public override void updateFrom(BasicData readOnlyRemote, bool ignoreVersion = false)
	{
		base.updateFrom(readOnlyRemote, ignoreVersion);
		// The flag is cleared after the base update, so its final value depends only on the
		// resources' flags checked at the end.
		isDirty = false;

		List<ExternalResource> tempList = new List<ExternalResource>();
		List<ExternalResource> incomming = ((BasicGame)readOnlyRemote).externalResources;
		foreach (ExternalResource value in incomming) {
			ExternalResource current = getItemFrom(value.id, externalResources);
			if (current != null) {
				current.updateFrom(value);
				// Taking the match out of the old list leaves only unmatched local resources there
				// for the removal loop. A duplicate id in the remote list finds no match the
				// second time and is added as new.
				externalResources.Remove(current);
				tempList.Add(current);
			} else {
				// The remote object itself is kept and announced, so whatever listens to OnAdded
				// starts tracking this instance.
				value.Add();
				tempList.Add(value);
			}
		}
		// Los que no esten em la lista anterior deben eliminarse
		foreach (ExternalResource value in externalResources) {
			value.Remove();
		}
		externalResources = tempList;

		foreach (ExternalResource value in tempList)
			isDirty = isDirty || value.isDirty;
	}

	protected ExternalResource getItemFrom(string id, List<ExternalResource> list) {
		return list.Find(item => item.id == id);
	}
	
	public void addEntry(GameEntry entry)
	{
		entries.Add(entry);
	}
}

[System.Serializable]
public class ExternalResource : BasicData
{
	public Action<string> OnCleanRAMMemory;
	public Action<string> OnRemove;
	public Action<string> OnEraseLocalFile;

	public static Action<ExternalResource> OnAdded;

	[NonSerialized]
	public bool loaded;

	public string URI;

	public string localURI;

	public int type;

	public override void updateFrom(BasicData readOnlyRemote, bool ignoreVersion = false)
	{
		base.updateFrom(readOnlyRemote, ignoreVersion);

		if (version != readOnlyRemote.version || URI != ((ExternalResource)readOnlyRemote).URI) {
			NotifyForEraseLocalFile();
			version = readOnlyRemote.version;
			URI = ((ExternalResource)readOnlyRemote).URI;
		}

		type = ((ExternalResource)readOnlyRemote).type;
	}

	/// <summary>
	/// Cleans the RAM memory.
	/// Libera de la RAM lo que esta cargado en el recurso, no elimina la referencia en el manager.
	/// </summary>
	public void CleanRAMMemory() {
		loaded = false;
		if (OnCleanRAMMemory != null) {
			OnCleanRAMMemory(id);
		}
	}

	/// <summary>
	/// Remove this instance.
	/// Llama al remove para eliminar la referencia del recurso en el manager.
	/// </summary>
	public void Remove() {
		if (OnRemove != null) {
			OnRemove(id);
		}
	}

	public void NotifyForEraseLocalFile() {
		loaded = false;
		if (OnEraseLocalFile != null) {
			OnEraseLocalFile(id);
		}
	}

	public void Add() {
		if (OnAdded != null) {
			OnAdded(this);
		}
	}
}
