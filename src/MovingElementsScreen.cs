/*
 * A screen whose overrides only add optional debug logging before the UIScreen base behaviour
 * runs. Its DoSomething is called by MovingElements, which looks this screen up by id each time
 * its own screen becomes enabled.
 */
using UnityEngine;

public class MovingElementsScreen : UIScreen
{
	public override void Activate(UIScreenController.ScreenChangedEventHandler screenChangeCallback)
	{		
		if(_mustShowDebugInfo)
		{
			Debug.Log("Activating Screen[" + this.name + "]");
		}
		
		base.Activate(screenChangeCallback);
	}

	public override void Deactivate(UIScreenController.ScreenChangedEventHandler screenChangeCallback)
	{	
		if(_mustShowDebugInfo)
		{
			Debug.Log("Deactivating Screen[" + this.name + "]");
		}
		
		base.Deactivate(screenChangeCallback);
	}

	public override void UpdateScreen(UIScreenController.ScreenUpdatedEventHandler screenUpdatedCallBack)
	{
		if(_mustShowDebugInfo)
		{
			Debug.Log("Updating Screen[" + this.name + "]");
		}	
		
		base.UpdateScreen(screenUpdatedCallBack);
	}
	
	public void DoSomething()
	{
		Debug.Log("Doing something because a moving element was activated");
	}
}
