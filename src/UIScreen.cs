using UnityEngine;

/// <summary>
/// A screen or pop-up. Its UIScreenManager switches the GameObject on before Activate and off
/// after Deactivate. Overrides do their own work and then call the base, which tells the callback
/// (it may be null).
/// </summary>
public class UIScreen : UIScreenController
{
	public bool _mustShowDebugInfo = false;

	public virtual void Activate(ScreenChangedEventHandler screenChangeCallback)
	{
		if(screenChangeCallback != null)
		{
			screenChangeCallback(true);
		}
	}

	public virtual void Deactivate(ScreenChangedEventHandler screenChangeCallback)
	{
		if(screenChangeCallback != null)
		{
			screenChangeCallback(false);
		}
	}

	public virtual void UpdateScreen(ScreenUpdatedEventHandler screenUpdatedCallBack)
	{
		if(screenUpdatedCallBack != null)
		{
			screenUpdatedCallBack();
		}
	}
}
