/*
 * Holds every locally known user plus the id of the last one. updateFrom merges a remote list by
 * id: known users are updated through compareAndUpdate and their dirty flags combined, and unknown
 * users are appended. Local users absent from the remote list are kept.
 */
using System.Collections.Generic;
using UnityEngine;
using Data;

[System.Serializable]
public class MultipleUsers : BasicData
{
	public string lastUserID;
	public List<User> users;

	public MultipleUsers()
	{

		users = new List<User>();
	}

	public override void updateFrom(BasicData readOnlyRemote, bool ignoreVersion=false)
	{
		base.updateFrom(readOnlyRemote, ignoreVersion);
		isDirty = false;
		foreach (User value in ((MultipleUsers)readOnlyRemote).users)
		{
			User current = getUserById(value.id);
			if (current != null)
			{
				current.compareAndUpdate(value, ignoreVersion);
				isDirty = isDirty || current.isDirty;
			}
			else
			{
				users.Add(value);
			}
		}
	}

	public User getUserById(string id)
	{
		return users.Find(item => item.id == id);
	}

	public User getUserByCredentials(string username, string pass) {
		return users.Find(item => item.userName == username && item.password == pass);
	}

	public User getLastUser()
	{
		return getUserById(lastUserID);
	}
}
