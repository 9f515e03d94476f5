using UnityEngine;

/// <summary>
/// Shows one screen at a time (SwitchScreenById can add or remove one more).
/// Scene layout: each screen is a GameObject holding a UIScreenManager (its id) and its UIScreen;
/// screens may start inactive. The scene lists them in _screens, because inactive objects cannot
/// be found by search and do not wake to register themselves. A scene whose screens are switched
/// needs its own UIManager (keep _mustPersistSceneChange off: a kept one would still list the
/// screens of the scene it came from). On start every listed screen is hidden and
/// _startingScreenId, if set, is shown.
/// </summary>
public class UIManager : Manager<UIManager>
{
	public delegate void ScreenStatusChangedEventHandler(string screenId, bool enabled);

	/// <summary>
	/// Told once for every screen shown (true) or hidden (false).
	/// </summary>
	public static ScreenStatusChangedEventHandler OnScreenStatusChanged;

	public UIScreenManager[] _screens = new UIScreenManager[0];
	public string _startingScreenId = "";

	public override void StartManager()
	{
		base.StartManager();

		for(int index = 0; index < _screens.Length; ++index)
		{
			if(_screens[index] != null)
			{
				_screens[index].HideIfNotShown();
			}
		}

		if(!string.IsNullOrEmpty(_startingScreenId))
		{
			SwitchToScreenWithId(_startingScreenId);
		}
	}

	/// <summary>
	/// Hides every other shown screen, then shows this one. If it is already shown it is only
	/// updated.
	/// </summary>
	public void SwitchToScreenWithId(string screenId)
	{
		UIScreenManager target = GetScreenManagerForId(screenId);

		if(target == null)
		{
			return;
		}

		if(target.IsActive)
		{
			target.UpdateScreen();
			return;
		}

		for(int index = 0; index < _screens.Length; ++index)
		{
			if(_screens[index] != null && _screens[index] != target)
			{
				SwitchScreen(_screens[index], false);
			}
		}

		SwitchScreen(target, true);
	}

	/// <summary>
	/// Shows or hides this screen alone, leaving the others as they are.
	/// </summary>
	public void SwitchScreenById(string screenId, bool enable)
	{
		UIScreenManager target = GetScreenManagerForId(screenId);

		if(target != null)
		{
			SwitchScreen(target, enable);
		}
	}

	public T GetUIScreenForId<T>(string screenId) where T : UIScreen
	{
		UIScreenManager target = GetScreenManagerForId(screenId);

		if(target == null)
		{
			return null;
		}

		return target.GetScreen() as T;
	}

	public void UpdateAllActiveScreens()
	{
		for(int index = 0; index < _screens.Length; ++index)
		{
			if(_screens[index] != null && _screens[index].IsActive)
			{
				_screens[index].UpdateScreen();
			}
		}
	}

	/// <summary>
	/// The listener is told true/false each time this screen is shown/hidden. The last argument is
	/// not used: callers pass true and nothing shows what it meant.
	/// </summary>
	public void RegisterToChangeEventForScreenWithId(string screenId, UIScreenController.ScreenChangedEventHandler listener, bool flag)
	{
		UIScreenManager target = GetScreenManagerForId(screenId);

		if(target != null)
		{
			target.OnStatusChanged += listener;
		}
	}

	public void UnregisterToChangeEventForScreenWithId(string screenId, UIScreenController.ScreenChangedEventHandler listener)
	{
		UIScreenManager target = GetScreenManagerForId(screenId);

		if(target != null)
		{
			target.OnStatusChanged -= listener;
		}
	}

	private void SwitchScreen(UIScreenManager screen, bool enable)
	{
		if(_mustShowDebugInfo)
		{
			Debug.Log("Switching screen [" + screen._uniqueScreenId + "] to [" + enable + "]");
		}

		if(screen.Switch(enable) && OnScreenStatusChanged != null)
		{
			OnScreenStatusChanged(screen._uniqueScreenId, enable);
		}
	}

	private UIScreenManager GetScreenManagerForId(string screenId)
	{
		for(int index = 0; index < _screens.Length; ++index)
		{
			if(_screens[index] != null && _screens[index]._uniqueScreenId == screenId)
			{
				return _screens[index];
			}
		}

		Debug.LogWarning("UIManager has no screen with id [" + screenId + "]");

		return null;
	}
}
