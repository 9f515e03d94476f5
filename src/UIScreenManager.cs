using UnityEngine;

/// <summary>
/// Names a screen or pop-up and switches it. It sits on the screen's root GameObject, the object
/// that is shown and hidden; its UIScreen is _screen, or else the UIScreen on the same object.
/// UIManager and PopUpsManager reach it through their lists and keep it in step with them:
/// the object is switched on before UIScreen.Activate runs and off after Deactivate returns.
/// </summary>
public class UIScreenManager : CachedMonoBehaviour
{
	public string _uniqueScreenId;
	public UIScreen _screen;

	/// <summary>
	/// Listeners of this screen: told true/false when it has been switched on/off.
	/// </summary>
	public UIScreenController.ScreenChangedEventHandler OnStatusChanged;

	/// <summary>
	/// Listeners of this screen: told when it has been updated.
	/// </summary>
	public UIScreenController.ScreenUpdatedEventHandler OnUpdated;

	private bool _isActive = false;

	public bool IsActive
	{
		get
		{
			return _isActive;
		}
	}

	public UIScreen GetScreen()
	{
		if(_screen == null)
		{
			_screen = GetComponent<UIScreen>();
		}

		return _screen;
	}

	/// <summary>
	/// Shows or hides the screen. Returns false, doing nothing, when it already is in that state.
	/// </summary>
	public bool Switch(bool enable)
	{
		if(enable == _isActive)
		{
			return false;
		}

		_isActive = enable;
		UIScreen screen = GetScreen();

		if(enable)
		{
			CachedGameObject.SetActive(true);

			if(screen != null)
			{
				screen.Activate(ScreenStatusChanged);
			}
			else
			{
				ScreenStatusChanged(true);
			}
		}
		else
		{
			if(screen != null)
			{
				screen.Deactivate(ScreenStatusChanged);
			}
			else
			{
				ScreenStatusChanged(false);
			}

			// Unless Deactivate itself showed the screen again.
			if(!_isActive)
			{
				CachedGameObject.SetActive(false);
			}
		}

		return true;
	}

	/// <summary>
	/// Updates the screen if it is shown.
	/// </summary>
	public void UpdateScreen()
	{
		UIScreen screen = GetScreen();

		if(_isActive && screen != null)
		{
			screen.UpdateScreen(ScreenUpdated);
		}
	}

	/// <summary>
	/// Hides the object without telling anyone, unless the screen was shown through Switch.
	/// Used by the managers when they start, so that only the screens they show are visible.
	/// </summary>
	public void HideIfNotShown()
	{
		if(!_isActive)
		{
			CachedGameObject.SetActive(false);
		}
	}

	private void ScreenStatusChanged(bool enabled)
	{
		if(OnStatusChanged != null)
		{
			OnStatusChanged(enabled);
		}
	}

	private void ScreenUpdated()
	{
		if(OnUpdated != null)
		{
			OnUpdated();
		}
	}
}
