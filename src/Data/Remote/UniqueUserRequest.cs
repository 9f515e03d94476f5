using Data.Sync;

namespace Data.Remote
{
	/// <summary>
	/// ServerProvider's request for a user (a concrete class: Unity adds no generic components).
	/// </summary>
	public class UniqueUserRequest : RemoteRequest<RemoteUser>
	{
	}
}
