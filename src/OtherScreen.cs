/*
 * A screen that counts lives and writes the count into a Text label. The label is refreshed on
 * Activate and UpdateScreen. AddLives and RemoveLives refresh it only when _updateOnChange is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class OtherScreen : UIScreen
{
	public bool _updateOnChange = false;
	public int _lives = 0;
	public Text _remainingLivesText;

	public override void Activate(UIScreenController.ScreenChangedEventHandler screenChangeCallback)
	{		
		if(_mustShowDebugInfo)
		{
			Debug.Log("Activating Screen[" + this.name + "]");
		}
		
		// Refreshing before base.Activate means the label is current when the screen appears.
		UpdateLives();
		
		base.Activate(screenChangeCallback);
	}

	public override void Deactivate(UIScreenController.ScreenChangedEventHandler screenChangeCallback)
	{	
		if(_mustShowDebugInfo)
		{
			Debug.Log("Dectivating Screen[" + this.name + "]");
		}
		
		base.Deactivate(screenChangeCallback);
	}

	public override void UpdateScreen(UIScreenController.ScreenUpdatedEventHandler screenUpdatedCallBack)
	{
		if(_mustShowDebugInfo)
		{
			Debug.Log("Updating Screen[" + this.name + "]");
		}	
		
		UpdateLives();
		
		base.UpdateScreen(screenUpdatedCallBack);
	}
	
	private void UpdateLives()
	{
		_remainingLivesText.text = _lives.ToString();
	}
	
	/// <summary>
	/// With _updateOnChange off, the label lags behind. For example, at 2 lives, AddLives makes 3,
	/// but the text still shows "2" until the next UpdateScreen or Activate.
	/// </summary>
	public void AddLives()
	{
		_lives += 1;
		
		if(_updateOnChange)
		{
			UpdateLives();
		}
	}
	
	/// <summary>
	/// There is no lower bound, so calling this at 0 lives gives -1, and the label shows "-1".
	/// </summary>
	public void RemoveLives()
	{
		_lives -= 1;
		
		if(_updateOnChange)
		{
			UpdateLives();
		}
	}
}
