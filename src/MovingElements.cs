/*
 * Moves a UI element around a circle centred on its parent's origin while a named screen is
 * active. It follows that screen's status changes through UIManager. When it becomes active, it
 * also tells a MovingElementsScreen to act.
 */
using UnityEngine;

public class MovingElements : CachedMonoBehaviour 
{
	public float _moveRadius = 5.0f;
	public float _moveSpeed = 0.5f;
	public string _screenId;
	
	private bool _mustMove = false;
	private float _currentAngle = 0.0f;
	public bool _resetOnActivation = false;	
	
	/// <summary>
	/// Runs on every status change of _screenId and once from OnEnable. With _resetOnActivation
	/// set, the angle goes back to zero on both enable and disable.
	/// </summary>
	private void ScreenStatusChanged(bool enabled)
	{
		_mustMove = enabled;
		
		if(_resetOnActivation)
		{
			_currentAngle = 0.0f;
		}
		
		if(enabled)
		{
			// Looks up the fixed id "ScreenWithComponent", not _screenId.
			MovingElementsScreen aMovingElementsScreen = Manager<UIManager>.GetInstance().GetUIScreenForId<MovingElementsScreen>("ScreenWithComponent");
			
			if(aMovingElementsScreen != null)
			{
				aMovingElementsScreen.DoSomething();
			}
		}
	}
	
   private void OnEnable() 
	{
		Manager<UIManager>.GetInstance().RegisterToChangeEventForScreenWithId(_screenId, ScreenStatusChanged, true);
		// Starts the movement and the screen lookup as soon as the component is enabled.
		ScreenStatusChanged(true);
	}
	
   private void OnDisable() 
	{
		Manager<UIManager>.GetInstance().UnregisterToChangeEventForScreenWithId(_screenId, ScreenStatusChanged);
	}

	private void Update () 
	{
		if(_mustMove)
		{
			// The angle is in radians and grows by _moveSpeed per second. At 0.5, one lap takes
			// about 12.6 seconds, and at angle 0 the element sits at (_moveRadius, 0).
			CachedRectTransform.SetLocalPositionXY(Mathf.Cos(_currentAngle) * _moveRadius, Mathf.Sin(_currentAngle) * _moveRadius);
			_currentAngle += Time.deltaTime * _moveSpeed;
		}
	}
}
