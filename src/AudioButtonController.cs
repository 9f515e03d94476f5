/*
 * A UI button that cycles the music and sound-effect preferences through four combinations and
 * shows which of them are on. UpdateButton reads both flags from PlayerPreferences, derives
 * currentState from them and refreshes the images. ChangeToNextState changes settings according to
 * currentState and then calls UpdateButton, so the state must be set by an earlier UpdateButton
 * call. Until then currentState is NOT_SETTED, no case matches, and a press only plays the click,
 * logs and refreshes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class AudioButtonController : MonoBehaviour
{
    public Image musicImage;
    public Image sfxImage;
    public Image noAudioImage;

    /// <summary>
    /// Cached copies of the two preferences, set only in UpdateButton and used by
    /// UpdateButtonSprite to pick the images.
    /// </summary>
    private bool isMusicEnabled;
    private bool isSFXEnabled;

    // EDITING WITH SFX/MUSIC ENABLED STATES
    public enum BUTTON_AUDIO_STATES
    {
        NONE,
        ONLY_SFX,
        ONLY_MUSIC,
        ALL,
        NOT_SETTED // must be the last one
    };

    /// <summary>
    /// Starts as NOT_SETTED so ChangeToNextState changes nothing until UpdateButton has read the
    /// real preferences.
    /// </summary>
    private BUTTON_AUDIO_STATES currentState = BUTTON_AUDIO_STATES.NOT_SETTED;

    public void UpdateButton()
    {
        // The preferences are the source of truth; currentState is rebuilt from them each time
        // instead of being advanced locally.
        isMusicEnabled = Manager<PlayerPreferences>.GetInstance().GetSettingOfTypeStatus(PlayerPreferences.SETTINGS_TYPE.MUSIC);
        isSFXEnabled = Manager<PlayerPreferences>.GetInstance().GetSettingOfTypeStatus(PlayerPreferences.SETTINGS_TYPE.SFX);

        if (isMusicEnabled)
        {
            // Is speaker on?
            if (isSFXEnabled)
            {
                currentState = BUTTON_AUDIO_STATES.ALL;
            }
            else
            {
                currentState = BUTTON_AUDIO_STATES.ONLY_MUSIC;
            }
        }
        else if (isSFXEnabled)
        {
            // Only speaker on
            if (isMusicEnabled)
            {
                currentState = BUTTON_AUDIO_STATES.ALL;
            }
            else
            {
                currentState = BUTTON_AUDIO_STATES.ONLY_SFX;
            }
        }
        else
        {
            // Speaker off, Music off
            currentState = BUTTON_AUDIO_STATES.NONE;
        }

        UpdateButtonSprite();
    }

    /// <summary>
    /// Works from the two flags rather than currentState, so with both on the music and sfx images
    /// show together, and noAudioImage appears only when both are off.
    /// </summary>
    private void UpdateButtonSprite()
    {
        musicImage.gameObject.SetActive(isMusicEnabled);
        sfxImage.gameObject.SetActive(isSFXEnabled);
        noAudioImage.gameObject.SetActive(!isMusicEnabled && !isSFXEnabled);
    }

    // Called by the UI button
    public void ChangeToNextState()
    {
        AudioManager.PlayAudioWithId("boton", null, default(Vector3));
        // Each case reads the state as it was before the press; the case comments give the
        // transition each branch is meant to make.
        switch (currentState)
        {
            case BUTTON_AUDIO_STATES.ALL:
                // Speaker on Music on -> Speaker on Music off
                Manager<PlayerPreferences>.GetInstance().ChangeSetting(PlayerPreferences.SETTINGS_TYPE.MUSIC);
                break;
            case BUTTON_AUDIO_STATES.ONLY_SFX:
                //Speaker on Music off -> Speaker off Music on
                Manager<PlayerPreferences>.GetInstance().ChangeSetting(PlayerPreferences.SETTINGS_TYPE.SFX);
                Manager<PlayerPreferences>.GetInstance().ChangeSetting(PlayerPreferences.SETTINGS_TYPE.MUSIC);
                // Runs only in the two branches that turn music back on, so the menu track
                // restarts once music is enabled again.
                Manager<MetaGameManager>.GetInstance().PlayMainMenuMusic();
                break;
            case BUTTON_AUDIO_STATES.ONLY_MUSIC:
                // Speaker off Music on -> Speaker off Music off
                Manager<PlayerPreferences>.GetInstance().ChangeSetting(PlayerPreferences.SETTINGS_TYPE.MUSIC);
                break;
            case BUTTON_AUDIO_STATES.NONE:
                // Speaker off Music off -> Speaker on Music on
                Manager<PlayerPreferences>.GetInstance().ChangeSetting(PlayerPreferences.SETTINGS_TYPE.SFX);
                Manager<PlayerPreferences>.GetInstance().ChangeSetting(PlayerPreferences.SETTINGS_TYPE.MUSIC);
                Manager<MetaGameManager>.GetInstance().PlayMainMenuMusic();
                break;
        }

        // Logs the state from before this press, because currentState is only refreshed by the
        // UpdateButton call below.
        Manager<AnalyticsManager>.GetInstance().RegisterWithParameters("Audio", new KeyValuePair<string, string>("preference", currentState.ToString()));

        // Re-reads the preferences so currentState and the images match the settings just changed.
        UpdateButton();
    }
}
