using UnityEngine;

/// <summary>
/// The player's social sign-in (Facebook): only whether the player is signed in is asked.
/// </summary>
public class FacebookManager : Manager<FacebookManager>
{
	public bool IsLoggedIn()
	{
		return SignInService.IsSignedIn;
	}
}
