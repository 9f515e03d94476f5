using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif


public abstract class Manager : CachedMonoBehaviour
{
	public bool _mustAutoStart = true;
	public bool _mustShowDebugInfo = false;
	public bool _mustPersistSceneChange = false;
	protected bool alreadystarted = false;
	[HideInInspector]
	public bool isThisManagerValid = true;
	
	protected Manager() : base()
	{
	}

	public virtual void StartManager()
	{
		alreadystarted = true;
	}
}
