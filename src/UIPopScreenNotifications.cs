/*
 * Notifications offer pop-up: opening it records that notifications were offered, which stops the
 * gift pop-up from chaining to it again. Closing leaves the notifications setting off, and
 * accepting leaves it on; each check calls ChangeSettingStatus only when the setting is not yet in
 * the state that button wants. Each button also hides the pop-up.
 */
using UnityEngine;

public class UIPopScreenNotifications : UIScreen
{
    public UIScreenManager manager = null;

    public override void Activate(ScreenChangedEventHandler screenChangeCallback)
    {
        Manager<MetaGameManager>.GetInstance().PauseGameOnPopUpIfNeeded();
        DataManager.GetDataManager().SetNotificationsOfferedForTheFirstTime();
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
        // The pop-up is hidden before the setting is changed.
        if(PlayerPreferences.GetSettingStatus(PlayerPreferences.SETTINGS_TYPE.NOTIFICATIONS))
        {
            PlayerPreferences.ChangeSettingStatus(PlayerPreferences.SETTINGS_TYPE.NOTIFICATIONS);
        }
    }

    public void OnActivateNotificationsButtonPressed()
    {
        AudioManager.PlayAudioWithId("boton");
        
        // The call is skipped when notifications are already on.
        if (!PlayerPreferences.GetSettingStatus(PlayerPreferences.SETTINGS_TYPE.NOTIFICATIONS))
        {
            PlayerPreferences.ChangeSettingStatus(PlayerPreferences.SETTINGS_TYPE.NOTIFICATIONS);
        }
        Manager<PopUpsManager>.GetInstance().HidePopUpWithId(manager._uniqueScreenId);
    }
}
