/*
 * Base tutorial controller: StartTutorial sets doingTutorial, EndTutorial clears it, and
 * ResetTutorial does nothing here.
 */
using UnityEngine;

public class UITutorialController : MonoBehaviour{
	
	public bool doingTutorial = false;
	
    public virtual void ResetTutorial() {
    }

    public virtual void StartTutorial() {
		doingTutorial = true;
    }

    public virtual void EndTutorial() {
		doingTutorial = false;
    }
}
