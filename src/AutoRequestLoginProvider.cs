/*
 * Sends the provider's stored username and password as a priority login request through a shared
 * queue, and turns the outcome into login state and events. login sets busy and wires three
 * handlers. On success the returned user id is copied and isLoggedIn is set; on failure the flag
 * is cleared and either the out-of-reach event or the login-fail event is raised.
 */
using UnityEngine;
using System.Collections;
using Data.Remote;


// Logins
public class AutoRequestLoginProvider : Data.Sync.LoginProvider
{
	public RequestQueue queue;

	[HideInInspector]
	public bool busy = false;

	protected LoginRequest loginRequestInstance;

	public override void login()
	{
		busy = true;
		loginRequestInstance = queue.getComponentAttachedToGameObject<LoginRequest>("LoginRequest");

		// Hay elementos necesarios para el Queue que se definen afuera
		loginRequestInstance.id = "login_expo_"+Random.Range(0, 99999).ToString("0000");

		loginRequestInstance.username = username;
		loginRequestInstance.password = password;
		loginRequestInstance.persistAfterFailed = true;
		loginRequestInstance.initialize("http://www.test");

		loginRequestInstance.OnComplete += OnRemoteLoginComplete;
		loginRequestInstance.OnComplete += OnLoginSuccessfull;
		loginRequestInstance.OnFailed += OnRemoteLoginFailed;
		queue.addPriorityRequest(loginRequestInstance);
	}

	// Runs before OnLoginSuccessfull, which reads userId and isLoggedIn.
	protected void OnRemoteLoginComplete(string requestId)
	{
		busy = false;
		userId = loginRequestInstance.data.userId;
		isLoggedIn = true;
	}

	protected void OnRemoteLoginFailed(string requestId)
	{
		busy = false;
		isLoggedIn = false;
		if (loginRequestInstance.serverOutOfReach)
		{
			if (OnServerOutOfReach != null)
			{
				OnServerOutOfReach("out of reach");
			}
		}
		else if (OnLoginFail != null)
		{
			OnLoginFail("failed");
		}
	}

}
