/*
 * Three notification identifiers with fixed integer values, in the pellefen.Notifications
 * namespace.
 */
namespace pellefen.Notifications
{
	public enum ERegisteredNotification
	{
		GIFT_READY = 0,
		WAVE_READY = 1,
		LIVES_READY = 2
	}
}
