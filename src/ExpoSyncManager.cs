/*
 * Extends the sync manager so a logged-in user is saved locally and then brought up to date from
 * the server. When the remote user arrives, the credentials are stored on the local record and a
 * data fetch is sent with the local version. Received data is merged and its assets updated. A
 * failed fetch or an offline login still completes when a local copy with a nonzero version
 * exists; otherwise the login fails.
 */
using System;
using UnityEngine;
using Data.Sync;

public class ExpoSyncManager : SingleServiceSyncManager<ExpoSyncManager>
{
	public Action OnUserSyncComplete;
	public ExpoUserManager localData;

	public override void StartManager()
	{
		base.StartManager();
		server.getDataMaxFailCountAllowed = 1;
	}

	protected override void OnUserReceived(RemoteUser remoteUser)
	{
		base.OnUserReceived(remoteUser);

		localData.changeCurrentuser(currentUser.id);

		// proceso que despacha eventos cuando todo lo del login finalizo. con ultimo parametro falso por defecto
		localData.currentUser.userName = loginProvider.username;
		localData.currentUser.password = loginProvider.password;
		localData.saveLocalData (false);

		if (_mustShowDebugInfo)
			Debug.Log("Getting data from remote user.");
		isGettingData = true;
		server.getUserData(currentUser.id, localData.currentUser.version, true);
	}

	protected override void OnGetDataFailed()
	{
		base.OnGetDataFailed();
		isGettingData = false;
		if (_mustShowDebugInfo)
			Debug.Log("Only local login");

		// A new User starts at version 0, so a zero version means no synced local copy exists to
		// fall back on.
		if (localData.currentUser.version != 0) {
			if (OnUserSyncComplete != null)
				OnUserSyncComplete();
		} else {
			OnLoginFail("fail");
		}
	}

	protected override void OnDataReceived(string fullData)
	{
		// An empty answer: the server has nothing newer than the local version.
		if (!string.IsNullOrEmpty(fullData)) {
			localData.mergeCurrentUserWithRemote(JsonUtility.FromJson<User>(fullData));
			localData.updateCurrentUserAssets();
		}
		isGettingData = false;
		if (OnUserSyncComplete != null)
			OnUserSyncComplete();
	}

	protected override void doOfflineLogin() {
		User targetUser = localData.getCurrentData().getUserByCredentials(loginProvider.username, loginProvider.password);
		if (targetUser == null || targetUser.version == 0) {
			OnLoginFail("fail");
		} else {
			localData.changeCurrentuser(targetUser.id);
			if (OnUserSyncComplete != null)
				OnUserSyncComplete();
		}
	}
}
