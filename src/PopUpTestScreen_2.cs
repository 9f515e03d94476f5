/*
 * A test screen that writes a fixed PopUpTestScreen_2 message on activation, deactivation and
 * update. Each call then reaches the UIScreen base with the same callback.
 */
using UnityEngine;

public class PopUpTestScreen_2 : UIScreen
{
	public override void Activate(UIScreenController.ScreenChangedEventHandler screenChangeCallback)
	{		
		Debug.Log("Activating PopUpTestScreen_2");
		
		base.Activate(screenChangeCallback);
	}

	public override void Deactivate(UIScreenController.ScreenChangedEventHandler screenChangeCallback)
	{	
		Debug.Log("Deactivating PopUpTestScreen_2");
		
		base.Deactivate(screenChangeCallback);
	}

	public override void UpdateScreen(UIScreenController.ScreenUpdatedEventHandler screenUpdatedCallBack)
	{
		Debug.Log("Updating PopUpTestScreen_2");	
		
		base.UpdateScreen(screenUpdatedCallBack);
	}
}
