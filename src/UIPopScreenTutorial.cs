/*
 * Runs the tutorial pop-up. Activate pauses the game, resets the tutorial controller and starts it
 * a set number of frames later through a named coroutine. Deactivate stops that coroutine and ends
 * the tutorial. A checkbox mirrors the stored TUTORIAL setting, and pressing it changes that
 * setting and redraws the checkbox.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIPopScreenTutorial : UIScreen
{
    public UIScreenManager manager;
    public GameObject checkBoxSelected;

    public UITutorialController controller;
    public int framesBeforeStarting = 1;


    public override void Activate(UIScreenController.ScreenChangedEventHandler screenChangeCallback)
    {
        // GAME SPECIFIC: Let the game know it should show pop-up.
        Manager<MetaGameManager>.GetInstance().PauseGameOnPopUpIfNeeded();

        RefreshCheckBox();

        if (controller != null)
        {
            controller.ResetTutorial();
        }

        // Started by name so that Deactivate can stop it the same way before the delayed start
        // fires.
        StartCoroutine("StartTutorial");

        AudioManager.PlayAudioWithId("abrirPopUp");

        base.Activate(screenChangeCallback);
    }

    IEnumerator StartTutorial()
    {
        // Each yield waits one frame. With framesBeforeStarting at 0 or below, StartTutorial runs
        // inside this Activate call, before base.Activate.
        for (int i=0; i< framesBeforeStarting; ++i)
        {
            yield return 0;
        }

        if (controller != null)
        {
            controller.StartTutorial();
        }
    }

    public override void UpdateScreen(UIScreenController.ScreenUpdatedEventHandler screenUpdatedCallBack)
	{
		base.UpdateScreen(screenUpdatedCallBack);
	}

	public override void Deactivate(UIScreenController.ScreenChangedEventHandler screenChangeCallback)
	{
        // Stopped first so that a pending delayed start cannot restart the tutorial after
        // EndTutorial.
        StopCoroutine("StartTutorial");

        if (controller != null)
        {
            controller.EndTutorial();
        }

        base.Deactivate(screenChangeCallback);
	}

    public void OnCloseButtonPressed()
    {
        AudioManager.PlayAudioWithId("cerrarPopUp");

        // GAME SPECIFIC: Behaviour on close pop-down.
        Manager<MetaGameManager>.GetInstance().UnpauseGameOnPopUpIfNeeded();

        // Remove this pop up from view.
        Manager<PopUpsManager>.GetInstance().HidePopUpWithId(this.manager._uniqueScreenId);
    }

    public void OnDontShowAgainCheckBoxPressed()
    {
        AudioManager.PlayAudioWithId("boton");

        PlayerPreferences.ChangeSettingStatus(PlayerPreferences.SETTINGS_TYPE.TUTORIAL);

        RefreshCheckBox();

    }

    private void RefreshCheckBox()
    {
        if (checkBoxSelected != null)
        {
            // The check mark is shown when the TUTORIAL setting status is false.
            checkBoxSelected.SetActive(!PlayerPreferences.GetSettingStatus(PlayerPreferences.SETTINGS_TYPE.TUTORIAL));

            // Update all active screens so that on menu screen checkbox is updated.
            Manager<UIManager>.GetInstance().UpdateAllActiveScreens();
        }
    }

}
