/*
 * A keyboard driver for UIManager. The arrow keys step through _screenIds and switch to the
 * selected screen, and Space refreshes every active screen. Status changes for all screens are
 * logged through a static event.
 */
using UnityEngine;

public class UITester : CachedMonoBehaviour 
{	
	public string[] _screenIds;
	
	private int _currentScreenIndex = 0;
	
	private void Start()
	{
		_currentScreenIndex = 0;
		
		// Subscribed to a static event, and removed in OnDestroy.
		UIManager.OnScreenStatusChanged += ScreenStatusChanged;
	}
	
	private void OnDestroy()
	{
		UIManager.OnScreenStatusChanged -= ScreenStatusChanged;
	}
	
	private void ScreenStatusChanged(string screenId, bool enable)
	{
		Debug.Log ("UITester OnScreenStatusChanged[" + screenId + "] to [" + enable + "]");
	}
	
	/// <summary>
	/// Uses the index as already clamped by Update.
	/// </summary>
	private void ChangeScreen()
	{
		Manager<UIManager>.GetInstance().SwitchToScreenWithId(_screenIds[_currentScreenIndex]);
	}
	
	private void Update () 
	{
		if(Input.GetKeyDown(KeyCode.RightArrow))
		{
			_currentScreenIndex += 1;
			
			// Clamping keeps the index inside the array, so at either end the key requests the
			// same screen again. For example, with three ids, Right at index 2 stays at 2.
			_currentScreenIndex = Mathf.Clamp(_currentScreenIndex, 0, _screenIds.Length - 1);
			
			ChangeScreen();
		}
		
		if(Input.GetKeyDown(KeyCode.LeftArrow))
		{
			_currentScreenIndex -= 1;
			
			_currentScreenIndex = Mathf.Clamp(_currentScreenIndex, 0, _screenIds.Length - 1);
			
			ChangeScreen();
		}
		
		if(Input.GetKeyDown(KeyCode.Space))
		{
			// Space refreshes active screens without changing the current index.
			Manager<UIManager>.GetInstance().UpdateAllActiveScreens();
		}
	}
}
