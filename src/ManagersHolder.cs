/*
 * Disables its own audio listener when more than one listener is found, and about three seconds
 * after starting destroys its game object if it has no children.
 */
using UnityEngine;

public class ManagersHolder : MonoBehaviour
{
	bool checkDone = false;
	public AudioListener listener;
	float timeToCheckForLife = 3;

	private void Awake()
	{
		if( listener != null )
		{
			AudioListener[] listeners = FindObjectsOfType<AudioListener>();
			
			if( listeners.Length > 1 )
			{
				listener.enabled = false;
			}
		}
	}

	void Update ()
	{
		if( !checkDone )
		{
			timeToCheckForLife -= Time.deltaTime;
			
			if( timeToCheckForLife <= 0 )
			{
				timeToCheckForLife  =0;
				checkDone = true;
				
				if( transform.childCount == 0 )
				{
					Destroy( gameObject );
				}
			}
			
		}
	}
}
