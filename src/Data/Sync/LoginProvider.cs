using System;
using UnityEngine;

namespace Data.Sync
{
	/// <summary>
	/// Base of the login providers: keeps the credentials and the login state, and tells the sync manager
	/// through plain delegate fields (subclasses read and raise them).
	/// </summary>
	public class LoginProvider : MonoBehaviour
	{
		public string username;
		public string password;

		[HideInInspector]
		public string userId = string.Empty;

		[HideInInspector]
		public bool isLoggedIn = false;

		public bool allowOfflineLogin = false;

		public Action<string> OnLoginSuccessfull;
		public Action<string> OnLogoutSuccessfull;
		public Action<string> OnLoginFail;
		public Action<string> OnServerOutOfReach;

		/// <summary>
		/// Logs in with the current username and password; subclasses do the work.
		/// </summary>
		public virtual void login()
		{
		}

		public void login(string username, string password)
		{
			this.username = username;
			this.password = password;
			login();
		}

		public virtual void logout()
		{
			string lastUserId = userId;
			userId = string.Empty;
			isLoggedIn = false;
			if (OnLogoutSuccessfull != null)
			{
				OnLogoutSuccessfull(lastUserId);
			}
		}
	}
}
