namespace Data.Remote
{
	/// <summary>
	/// ServerProvider's request for a user's data, read as BasicData (its id and version); the whole
	/// text is passed on.
	/// </summary>
	public class UserDataRequest : RemoteRequest<BasicData>
	{
	}
}
