using UnityEngine;

/// <summary>
/// Shows pop-ups over the current screen, any number at a time; the screen stays active.
/// Scene layout: each pop-up is a GameObject holding a UIScreenManager (its id) and its UIScreen,
/// listed in _popUps (inactive objects cannot be found by search). Pop-ups whose UIScreen closes
/// itself point their `manager` field at that UIScreenManager. One PopUpsManager per scene, as
/// for UIManager. On start every listed pop-up is hidden.
/// </summary>
public class PopUpsManager : Manager<PopUpsManager>
{
	public delegate void PopUpStatusChangedEventHandler(string popUpId, bool enabled);
	public delegate void AnyPopUpActiveChangedEventHandler(bool anyPopUpActive);

	/// <summary>
	/// Told once for every pop-up shown (true) or hidden (false).
	/// </summary>
	public static PopUpStatusChangedEventHandler OnPopUpStatusChanged;

	/// <summary>
	/// Told when the first pop-up opens (true) and when the last one closes (false).
	/// </summary>
	public static AnyPopUpActiveChangedEventHandler OnAnyPopUpActiveChanged;

	public UIScreenManager[] _popUps = new UIScreenManager[0];

	private bool _isAnyPopUpActive = false;

	public override void StartManager()
	{
		base.StartManager();

		for(int index = 0; index < _popUps.Length; ++index)
		{
			if(_popUps[index] != null)
			{
				_popUps[index].HideIfNotShown();
			}
		}
	}

	/// <summary>
	/// Shows the pop-up; with closeOtherPopUps the others are hidden first. A pop-up already shown
	/// is only updated.
	/// </summary>
	public void ShowPopUpWithId(string popUpId, bool closeOtherPopUps = false)
	{
		UIScreenManager popUp = GetPopUpForId(popUpId);

		if(popUp == null)
		{
			return;
		}

		if(closeOtherPopUps)
		{
			for(int index = 0; index < _popUps.Length; ++index)
			{
				if(_popUps[index] != null && _popUps[index] != popUp)
				{
					SwitchPopUp(_popUps[index], false);
				}
			}
		}

		if(popUp.IsActive)
		{
			popUp.UpdateScreen();
		}
		else
		{
			SwitchPopUp(popUp, true);
		}

		CheckIfAnyPopUpActiveChanged();
	}

	/// <summary>
	/// Hides the pop-up; one that is not shown is left alone and nobody is told.
	/// </summary>
	public void HidePopUpWithId(string popUpId)
	{
		UIScreenManager popUp = GetPopUpForId(popUpId);

		if(popUp != null)
		{
			SwitchPopUp(popUp, false);
			CheckIfAnyPopUpActiveChanged();
		}
	}

	public void RegisterToChangeEventForPopUpWithId(string popUpId, UIScreenController.ScreenChangedEventHandler listener)
	{
		UIScreenManager popUp = GetPopUpForId(popUpId);

		if(popUp != null)
		{
			popUp.OnStatusChanged += listener;
		}
	}

	public void UnregisterToChangeEventForPopUpWithId(string popUpId, UIScreenController.ScreenChangedEventHandler listener)
	{
		UIScreenManager popUp = GetPopUpForId(popUpId);

		if(popUp != null)
		{
			popUp.OnStatusChanged -= listener;
		}
	}

	/// <summary>
	/// The listener is told each time this pop-up is updated (shown again while it is shown).
	/// </summary>
	public void RegisterToUpdateEventForPopUpWithId(string popUpId, UIScreenController.ScreenUpdatedEventHandler listener)
	{
		UIScreenManager popUp = GetPopUpForId(popUpId);

		if(popUp != null)
		{
			popUp.OnUpdated += listener;
		}
	}

	public void UnregisterToUpdateEventForPopUpWithId(string popUpId, UIScreenController.ScreenUpdatedEventHandler listener)
	{
		UIScreenManager popUp = GetPopUpForId(popUpId);

		if(popUp != null)
		{
			popUp.OnUpdated -= listener;
		}
	}

	private void SwitchPopUp(UIScreenManager popUp, bool enable)
	{
		if(_mustShowDebugInfo)
		{
			Debug.Log("Switching pop-up [" + popUp._uniqueScreenId + "] to [" + enable + "]");
		}

		if(popUp.Switch(enable) && OnPopUpStatusChanged != null)
		{
			OnPopUpStatusChanged(popUp._uniqueScreenId, enable);
		}
	}

	private void CheckIfAnyPopUpActiveChanged()
	{
		bool anyActive = false;

		for(int index = 0; index < _popUps.Length; ++index)
		{
			if(_popUps[index] != null && _popUps[index].IsActive)
			{
				anyActive = true;
				break;
			}
		}

		if(anyActive != _isAnyPopUpActive)
		{
			_isAnyPopUpActive = anyActive;

			if(OnAnyPopUpActiveChanged != null)
			{
				OnAnyPopUpActiveChanged(anyActive);
			}
		}
	}

	private UIScreenManager GetPopUpForId(string popUpId)
	{
		for(int index = 0; index < _popUps.Length; ++index)
		{
			if(_popUps[index] != null && _popUps[index]._uniqueScreenId == popUpId)
			{
				return _popUps[index];
			}
		}

		Debug.LogWarning("PopUpsManager has no pop-up with id [" + popUpId + "]");

		return null;
	}
}
