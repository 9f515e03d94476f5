/*
 * Shows an intro screen and then moves to screenToChangeTo. With autoControl set, Update counts
 * time while the intro runs and ends it on the first input or once introDuration passes. Otherwise
 * endOfIntro has to be called from elsewhere. Ending also starts the ads manager if it has not
 * been initialised.
 */
using UnityEngine;

public class UIScreenIntro : UIScreen {
  public string screenToChangeTo = "MainMenu";
  public float introDuration = 3f;

  public bool autoControl = false;

  private float currentDuration = 0f;

  private bool isDoingIntro = false;

  public override void Activate(UIScreenController.ScreenChangedEventHandler screenChangeCallback){
    currentDuration = 0f;
    isDoingIntro = true;
    base.Activate(screenChangeCallback);
  }

  public override void Deactivate(UIScreenController.ScreenChangedEventHandler screenChangeCallback){
    isDoingIntro = false;
    base.Deactivate(screenChangeCallback);
  }

  /// <summary>
  /// Touches count only outside the editor. anyKeyDown is true only on the frame a key or mouse
  /// button goes down.
  /// </summary>
  private bool someInput(){
  	bool screenTouched = false;
  	if(!Application.isEditor){
  		screenTouched = Input.touchCount > 0;
  	}

  	bool someButtonPressed = Input.anyKeyDown;

  	return screenTouched || someButtonPressed;
  }
  
  public void endOfIntro(){
    isDoingIntro = false;
    if(!Manager<AdsManager>.GetInstance().AdsInitialized){
      if(_mustShowDebugInfo){ Debug.Log("Starting AdsManager from IntroScreen..."); }
      Manager<AdsManager>.GetInstance().StartAdsManager("");
    }
    Manager<UIManager>.GetInstance().SwitchToScreenWithId(screenToChangeTo);
	}

  void Update(){
  	if(isDoingIntro && autoControl){
  		currentDuration += Time.deltaTime;
  		if(someInput() || currentDuration >= introDuration){
  			endOfIntro();
  		}
  	}
  }
}
