// Stand-in for the social sign-in service (the Facebook SDK's login): no one is signed in here,
// and the game has no way to sign in.
public static class SignInService
{
	public static bool IsSignedIn
	{
		get { return false; }
	}
}
