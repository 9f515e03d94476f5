/*
 * Leaderboard pop-up that switches between a selection view and two leaderboard views, classic and
 * waves, tracked by currentLeaderboardType. Buttons set the type and call UpdateLeaderboardByType,
 * which hides the other views before showing the chosen one. Each open starts at the selection
 * view, and the close button steps back to selection before it closes the pop-up.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopScreenLeaderboard : UIScreen
{
    public UIScreenManager manager = null;

    public enum LEADERBOARD_TYPE { NONE, CLASSIC, WAVES }
    public LEADERBOARD_TYPE currentLeaderboardType = LEADERBOARD_TYPE.NONE;
    public GameObject connectHolder = null;
    public GameObject chooseLdbHolder = null;
    public GameObject classicLdbHolder = null;
    public GameObject wavesLdbHolder = null;
    /// <summary>
    /// Shared by all views: the selection view starts their animation, and either leaderboard view
    /// puts them back at their starting scale.
    /// </summary>
    public ElementScaleAC[] scaleElements = null;

    public override void Activate(ScreenChangedEventHandler screenChangeCallback)
    {
        Manager<MetaGameManager>.GetInstance().PauseGameOnPopUpIfNeeded();
        currentLeaderboardType = LEADERBOARD_TYPE.NONE;
        UpdateLeaderboardByType();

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

    void UpdateLeaderboardByType()
    {
        // connectHolder is hidden for every type and is never shown in this class.
        connectHolder.SetActive(false);

        switch(currentLeaderboardType)
        {
            case LEADERBOARD_TYPE.NONE:
                SwitchLDBClassic(false);
                SwitchLDBWave(false);
                SwitchLDBSelection(true);
                break;
            case LEADERBOARD_TYPE.CLASSIC:
                SwitchLDBWave(false);
                SwitchLDBSelection(false);
                SwitchLDBClassic(true);
                break;
            case LEADERBOARD_TYPE.WAVES:
                SwitchLDBClassic(false);
                SwitchLDBSelection(false);
                SwitchLDBWave(true);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Hiding does not touch the scale elements; only showing the selection restarts their
    /// animation.
    /// </summary>
    void SwitchLDBSelection(bool enable)
    {
        chooseLdbHolder.SetActive(enable);

        if(enable)
        {
            for (int i = 0; i < scaleElements.Length; ++i)
            {
                scaleElements[i].SwitchAnimation(true);
            }
        }
    }

    void SwitchLDBClassic(bool enable)
    {
        classicLdbHolder.SetActive(enable);

        if(enable)
        {
            for (int i = 0; i < scaleElements.Length; ++i)
            {
                scaleElements[i].SetStartingScale();
            }
        }
    }

    void SwitchLDBWave(bool enable)
    {
        wavesLdbHolder.SetActive(enable);

        if (enable)
        {
            for (int i = 0; i < scaleElements.Length; ++i)
            {
                scaleElements[i].SetStartingScale();
            }
        }
    }

    /// <summary>
    /// From a leaderboard view, close returns to the selection with a button sound; only from the
    /// selection does it hide the pop-up with the close sound.
    /// </summary>
    public void OnCloseButtonPressed()
    {
        if(currentLeaderboardType == LEADERBOARD_TYPE.NONE)
        {
            AudioManager.PlayAudioWithId("cerrarPopUp");
            Manager<PopUpsManager>.GetInstance().HidePopUpWithId(manager._uniqueScreenId);
        }
        else
        {
            AudioManager.PlayAudioWithId("boton");
            currentLeaderboardType = LEADERBOARD_TYPE.NONE;
            UpdateLeaderboardByType();
        }        
    }

    public void OnConnectButtonPressed()
    {
        // Plays a sound and nothing else; it does not change the view.
        AudioManager.PlayAudioWithId("boton");
    }

    public void OnShowScoresButtonPressed()
    {
        AudioManager.PlayAudioWithId("boton");
        currentLeaderboardType = LEADERBOARD_TYPE.CLASSIC;
        UpdateLeaderboardByType();
    }

    public void OnShowWavesButtonPressed()
    {
        AudioManager.PlayAudioWithId("boton");
        currentLeaderboardType = LEADERBOARD_TYPE.WAVES;
        UpdateLeaderboardByType();
    }
}
