/*
 * A test screen for PopUpTestScreen_3 that logs its name on activate, deactivate and update. It
 * then defers to the UIScreen base implementation with the same callback.
 */
using UnityEngine;

public class PopUpTestScreen_3 : UIScreen
{
	public override void Activate(UIScreenController.ScreenChangedEventHandler screenChangeCallback)
	{		
		Debug.Log("Activating PopUpTestScreen_3");
		
		base.Activate(screenChangeCallback);
	}

	public override void Deactivate(UIScreenController.ScreenChangedEventHandler screenChangeCallback)
	{	
		Debug.Log("Deactivating PopUpTestScreen_3");
		
		base.Deactivate(screenChangeCallback);
	}

	public override void UpdateScreen(UIScreenController.ScreenUpdatedEventHandler screenUpdatedCallBack)
	{
		Debug.Log("Updating PopUpTestScreen_3");	
		
		base.UpdateScreen(screenUpdatedCallBack);
	}
}
