using System;
using UnityEngine;
using Data.Sync;

namespace Data.Remote
{
	/// <summary>
	/// The server's user and data calls, sent through queue:
	///   GET {serverURL}/users/{userId}[?customId=..]   the user, as RemoteUser
	///   GET {serverURL}/users/{userId}/data?version=N  the user's data (User JSON) when newer than N,
	///                                                  else no content (raised as "")
	/// </summary>
	public class ServerProvider : MonoBehaviour
	{
		public string serverURL = "http://www.test";

		public RequestQueue queue;

		// Failed data requests (in a row) before OnGetDataFailed.
		public int getDataMaxFailCountAllowed = 3;

		public Action<RemoteUser> OnUserReceived;
		public Action<string> OnDataReceived;
		public Action<string> OnDataUpdated;
		public Action OnGetDataFailed;

		protected UniqueUserRequest userRequest;
		protected UserDataRequest dataRequest;
		protected bool fullDataAsked;

		public void getUniqueUser(string userId, string customId)
		{
			userRequest = queue.getComponentAttachedToGameObject<UniqueUserRequest>("GetUniqueUser");
			userRequest.id = "user_" + userId;
			// Once logged in, the user is asked for until the server answers.
			userRequest.persistAfterFailed = true;
			string path = serverURL + "/users/" + Uri.EscapeDataString(userId);
			if (!string.IsNullOrEmpty(customId))
			{
				path += "?customId=" + Uri.EscapeDataString(customId);
			}
			userRequest.initialize(path);
			userRequest.OnComplete += OnUserRequestComplete;
			userRequest.OnFailed += OnUserRequestFailed;
			queue.addRequest(userRequest);
		}

		public void getUserData(string userId, int version, bool fullData)
		{
			fullDataAsked = fullData;
			dataRequest = queue.getComponentAttachedToGameObject<UserDataRequest>("GetUserData");
			dataRequest.id = "data_" + userId;
			dataRequest.initialize(serverURL + "/users/" + Uri.EscapeDataString(userId) + "/data?version=" + version);
			dataRequest.OnComplete += OnDataRequestComplete;
			dataRequest.OnFailed += OnDataRequestFailed;
			queue.addRequest(dataRequest);
		}

		public void stopAndRemoveCurrentRequests()
		{
			if (userRequest != null)
			{
				queue.removeRequest(userRequest);
			}
			if (dataRequest != null)
			{
				queue.removeRequest(dataRequest);
			}
		}

		protected void OnUserRequestComplete(string requestId)
		{
			if (OnUserReceived != null)
			{
				OnUserReceived(userRequest.data);
			}
		}

		protected void OnUserRequestFailed(string requestId)
		{
			Debug.LogWarning("Could not get the user (" + requestId + ").");
		}

		protected void OnDataRequestComplete(string requestId)
		{
			Action<string> target = fullDataAsked ? OnDataReceived : OnDataUpdated;
			if (target != null)
			{
				target(dataRequest.answer);
			}
		}

		protected void OnDataRequestFailed(string requestId)
		{
			if (dataRequest.failCount < getDataMaxFailCountAllowed)
			{
				queue.addRequest(dataRequest);
			}
			else if (OnGetDataFailed != null)
			{
				OnGetDataFailed();
			}
		}
	}
}
