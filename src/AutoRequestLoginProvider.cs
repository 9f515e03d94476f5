using UnityEngine;
using System.Collections;
using Data.Remote;


// Logins
public class AutoRequestLoginProvider : Data.Sync.LoginProvider
{
	public RequestQueue queue;

	[HideInInspector]
	public bool busy = false;

	public override void login()
	{
		busy = true;
		LoginRequest loginRequestInstance = queue.getComponentAttachedToGameObject<LoginRequest>("LoginRequest");

		// Hay elementos necesarios para el Queue que se definen afuera
		loginRequestInstance.id = "login_expo_"+Random.Range(0, 99999).ToString("0000");

		loginRequestInstance.username = username;
		loginRequestInstance.password = password;
		loginRequestInstance.persistAfterFailed = true;
		loginRequestInstance.initialize("http://www.test");

		loginRequestInstance.OnComplete += OnLoginSuccessfull;
		loginRequestInstance.OnFailed += OnRemoteLoginFailed;
		queue.addPriorityRequest(loginRequestInstance);
	}

	protected void OnRemoteLoginFailed(string requestId)
	{
		if (OnLoginFail != null)
		{
			OnLoginFail("failed");
		}
	}

}
