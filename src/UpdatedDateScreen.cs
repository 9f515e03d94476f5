/*
 * A screen that shows the current local time as a long time string. A coroutine refreshes it once
 * a second, only between Activate and Deactivate.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;

public class UpdatedDateScreen : UIScreen
{
	public Text _dateText;

	public override void Activate(UIScreenController.ScreenChangedEventHandler screenChangeCallback)
	{		
		if(_mustShowDebugInfo)
		{
			Debug.Log("Activating Screen[" + this.name + "]");
		}
		
		// Started by name so that Deactivate can stop it with the same string.
		StartCoroutine("UpdateTimerText");
		
		base.Activate(screenChangeCallback);
	}

	public override void Deactivate(UIScreenController.ScreenChangedEventHandler screenChangeCallback)
	{	
		if(_mustShowDebugInfo)
		{
			Debug.Log("Deactivating Screen[" + this.name + "]");
		}
		
		StopCoroutine("UpdateTimerText");
		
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
	
	/// <summary>
	/// Never ends on its own; only StopCoroutine or disabling the object halts it.
	/// </summary>
	private IEnumerator UpdateTimerText()
	{
		while(true)
		{
			_dateText.text = DateTime.Now.ToLongTimeString();
			
			yield return new WaitForSeconds(1.0f);
		}
	}
}
