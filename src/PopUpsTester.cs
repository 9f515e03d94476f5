/*
 * A keyboard test harness for PopUpsManager. Keys Z to N show or hide the pop-ups listed in
 * _popUpsIds, and Space flips between show mode and hide mode. Each pop-up has a
 * PopUpInterestedClass that subscribes to its change and update events while shown, and a static
 * status event for all pop-ups is logged from Start until OnDestroy.
 */
using UnityEngine;

[System.Serializable]
public class PopUpInterestedClass
{
	/// <summary>
	/// Non-null only while this object's handlers are registered with PopUpsManager;
	/// ChangePopUpWithIndex uses it as that flag.
	/// </summary>
	public string _popUpId;
	public void OnSpecificPopUpStatusChanged(bool enabled)
	{
		Debug.Log("PopUpStatusChanged from interseted class [" + _popUpId + "] to [" + enabled + "]");
	}
	
	public void OnSpecificPopUpUpdated()
	{
		Debug.Log("PopUp [" + _popUpId + "] from interested class Updated");		
	}
}

public class PopUpsTester : CachedMonoBehaviour 
{
	public string[] _popUpsIds;
	public PopUpInterestedClass[] _allInterestedClasses;
	
	public bool _mustEnable = true;
	
	private void Start()
	{
		PopUpsManager.OnPopUpStatusChanged += OnPopUpStatusChanged;
		
		// Replaces any serialized array with one fresh entry per id, each with a null _popUpId.
		// This keeps the indexes aligned with _popUpsIds.
		_allInterestedClasses = new PopUpInterestedClass[_popUpsIds.Length];
		
		for(int index = 0; index < _allInterestedClasses.Length; ++index)
		{
			_allInterestedClasses[index] = new PopUpInterestedClass();
		}
	}
	
	private void OnDestroy()
	{
		// Removes the static subscription so the handler is not invoked after this object is
		// destroyed.
		PopUpsManager.OnPopUpStatusChanged -= OnPopUpStatusChanged;
	}
	
	private void OnPopUpStatusChanged(string popupId, bool enabled)
	{
		Debug.Log("PopUpStatusChanged from general tester[" + popupId + "] to [" + enabled + "]");
	}

	private void Update () 
	{
		// The else-if chain handles one key per frame. Keys Z, X, C, V, B and N map to indexes 0
		// through 5.
		if(Input.GetKeyDown(KeyCode.Space))
		{
			_mustEnable = !_mustEnable;
		}		
		else if (Input.GetKeyDown(KeyCode.Z))
		{
			ChangePopUpWithIndex(0);
		}
		else if (Input.GetKeyDown(KeyCode.X))
		{
			ChangePopUpWithIndex(1);
		}
		else if (Input.GetKeyDown(KeyCode.C))
		{
			ChangePopUpWithIndex(2);
		}
		else if (Input.GetKeyDown(KeyCode.V))
		{
			ChangePopUpWithIndex(3);
		}
		else if (Input.GetKeyDown(KeyCode.B))
		{
			ChangePopUpWithIndex(4);
		}
		else if (Input.GetKeyDown(KeyCode.N))
		{
			ChangePopUpWithIndex(5);
		}
	}
	
	public void ChangePopUpWithIndex(int index)
	{
		// Indexes past the end of _popUpsIds are ignored. For example, with three ids, V (index 3)
		// does nothing.
		if(_popUpsIds.Length > index)
		{
			if(_mustEnable)
			{
				// Registers only once per entry, so showing the same pop-up again adds no
				// duplicate handlers.
				if(_allInterestedClasses[index]._popUpId == null)
				{
					_allInterestedClasses[index]._popUpId = _popUpsIds[index];
					
					Manager<PopUpsManager>.GetInstance().RegisterToChangeEventForPopUpWithId(_popUpsIds[index], _allInterestedClasses[index].OnSpecificPopUpStatusChanged);
					Manager<PopUpsManager>.GetInstance().RegisterToUpdateEventForPopUpWithId(_popUpsIds[index], _allInterestedClasses[index].OnSpecificPopUpUpdated);
				}
			
				Manager<PopUpsManager>.GetInstance().ShowPopUpWithId(_popUpsIds[index], false);
			}
			else
			{
				// Hides first, then unregisters and clears _popUpId, so the next show registers
				// again.
				Manager<PopUpsManager>.GetInstance().HidePopUpWithId(_popUpsIds[index]);
				
				if(_allInterestedClasses[index]._popUpId != null)
				{
					Manager<PopUpsManager>.GetInstance().UnregisterToChangeEventForPopUpWithId(_popUpsIds[index], _allInterestedClasses[index].OnSpecificPopUpStatusChanged);				
					Manager<PopUpsManager>.GetInstance().UnregisterToUpdateEventForPopUpWithId(_popUpsIds[index], _allInterestedClasses[index].OnSpecificPopUpUpdated);
				
					_allInterestedClasses[index]._popUpId = null;
				}
			}
		}
	}
}
