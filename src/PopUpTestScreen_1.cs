/*
 * A test screen that logs a line naming PopUpTestScreen_1 on each activate, deactivate and update.
 * It then passes the callback unchanged to the matching UIScreen base method.
 */
using UnityEngine;

public class PopUpTestScreen_1 : UIScreen
{
	public override void Activate(UIScreenController.ScreenChangedEventHandler screenChangeCallback)
	{		
		Debug.Log("Activating PopUpTestScreen_1");
		
		base.Activate(screenChangeCallback);
	}

	public override void Deactivate(UIScreenController.ScreenChangedEventHandler screenChangeCallback)
	{	
		Debug.Log("Deactivating PopUpTestScreen_1");
		
		base.Deactivate(screenChangeCallback);
	}

	public override void UpdateScreen(UIScreenController.ScreenUpdatedEventHandler screenUpdatedCallBack)
	{
		Debug.Log("Updating PopUpTestScreen_1");	
		
		base.UpdateScreen(screenUpdatedCallBack);
	}
}
