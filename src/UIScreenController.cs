using UnityEngine;

/// <summary>
/// Base of every screen and pop-up; holds the callback types the managers hand to them.
/// </summary>
public class UIScreenController : CachedMonoBehaviour
{
	/// <summary>
	/// Told when a screen has finished switching on (true) or off (false).
	/// </summary>
	public delegate void ScreenChangedEventHandler(bool enabled);

	/// <summary>
	/// Told when a screen has finished an update.
	/// </summary>
	public delegate void ScreenUpdatedEventHandler();
}
