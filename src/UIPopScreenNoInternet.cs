/*
 * Simple no-internet pop-up that pauses the game while shown, resumes it on deactivation, and
 * hides itself through PopUpsManager when closed.
 */
using UnityEngine;

public class UIPopScreenNoInternet : UIScreen
{
    public UIScreenManager manager = null;

    public override void Activate(ScreenChangedEventHandler screenChangeCallback)
    {
        Manager<MetaGameManager>.GetInstance().PauseGameOnPopUpIfNeeded();
        AudioManager.PlayAudioWithId("abrirPopUp");
        base.Activate(screenChangeCallback);
    }

    public override void UpdateScreen(ScreenUpdatedEventHandler screenUpdatedCallBack)
    {
        base.UpdateScreen(screenUpdatedCallBack);
    }

    public override void Deactivate(ScreenChangedEventHandler screenChangeCallback)
    {
        Manager<MetaGameManager>.GetInstance().UnpauseGameOnPopUpIfNeeded();
        base.Deactivate(screenChangeCallback);
    }

    public void OnCloseButtonPressed()
    {
        AudioManager.PlayAudioWithId("cerrarPopUp");
        Manager<PopUpsManager>.GetInstance().HidePopUpWithId(manager._uniqueScreenId);
    }
}
