/*
 * Runs a code-redeem pop-up with two offers: a refill of all lives, or infinite lives for two
 * days. The refill and infinite buttons set isRedeemingRefillCode and open a redeemer sub-panel.
 * Each edit of the code starts DoCodeCheck, which checks the code against the GUID data manager
 * for the chosen offer and shows the redeem button only when it is valid. Redeeming marks the code
 * as used, grants the reward, closes the panel and pop-up, and refreshes every active screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPopScreenGMIAPs : UIScreen
{
    public UIScreenManager manager = null;
    public GameObject redeemerSubPopUp = null;
    public Text currentCode = null;
    public GameObject redeemCodeButton = null;
    public InputField codeInput = null;
    public Text redeemText = null;
    public string refillText = "Save money and get a code to refill your lives.";
    public string infiniteText = "Save money to get infinite lives for two days.";

    bool isRedeemingRefillCode = false;
    bool isRedeemerOpen = false;

    /// <summary>
    /// The store-opened flag and the "GM_IAPStoreOpened" analytics event are only set on the first
    /// open; the same flag is read and set by the IAP store pop-up, so whichever store opens first
    /// records the event.
    /// </summary>
    public override void Activate(ScreenChangedEventHandler screenChangeCallback)
    {
        Manager<MetaGameManager>.GetInstance().PauseGameOnPopUpIfNeeded();
        SwitchRedeemer(false);
        if(!DataManager.GetDataManager().GetIAPStoreOpenedBefore())
        {
            DataManager.GetDataManager().SetIAPOpened();
            Manager<AnalyticsManager>.GetInstance().RegisterWithParameters("GM_IAPStoreOpened", new KeyValuePair<string, string>("session", Manager<SessionManager>.GetInstance().GetSessionNumber().ToString()));
        }
        AudioManager.PlayAudioWithId("abrirPopUp");
        base.Activate(screenChangeCallback);
    }

    public override void UpdateScreen(ScreenUpdatedEventHandler screenUpdatedCallBack)
    {
        base.UpdateScreen(screenUpdatedCallBack);
    }

    public override void Deactivate(ScreenChangedEventHandler screenChangeCallback)
    {
        // Stopping by name ends every DoCodeCheck still waiting on its frames, so none of them can
        // toggle the button after the pop-up is gone.
        StopCoroutine("DoCodeCheck");
        Manager<MetaGameManager>.GetInstance().UnpauseGameOnPopUpIfNeeded();
        base.Deactivate(screenChangeCallback);
    }

    /// <summary>
    /// Both fields are cleared on open and on close, so a code typed for one offer is never carried
    /// over to the other.
    /// </summary>
    public void SwitchRedeemer(bool enable)
    {
        currentCode.text = string.Empty;
        codeInput.text = string.Empty;

        isRedeemerOpen = enable;
        redeemerSubPopUp.SetActive(enable);
        if(enable)
        {
            SwitchRedeemButton(false);
        }
    }

    /// <summary>
    /// With the button hidden, the hint text shown depends on isRedeemingRefillCode, so that flag
    /// must be set before the redeemer opens, as the refill and infinite handlers do.
    /// </summary>
    public void SwitchRedeemButton(bool enable)
    {
        redeemCodeButton.SetActive(enable);

        if(!enable)
        {
            if(isRedeemingRefillCode)
            {
                redeemText.text = refillText;
            }
            else
            {
                redeemText.text = infiniteText;
            }
        }

        redeemText.gameObject.SetActive(!enable);
    }

    /// <summary>
    /// Closes in two steps: the first press only leaves the redeemer, and a second press hides the
    /// whole pop-up.
    /// </summary>
    public void OnCloseButtonPressed()
    {
        AudioManager.PlayAudioWithId("cerrarPopUp");
        if (isRedeemerOpen)
        {
            SwitchRedeemer(false);
        }
        else
        {
            Manager<PopUpsManager>.GetInstance().HidePopUpWithId(manager._uniqueScreenId);
        }
    }

    public void OnRefillButtonPressed()
    {
        AudioManager.PlayAudioWithId("boton");
        isRedeemingRefillCode = true;
        SwitchRedeemer(true);
    }

    public void OnInfiniteButtonPressed()
    {
        AudioManager.PlayAudioWithId("boton");
        isRedeemingRefillCode = false;
        SwitchRedeemer(true);
    }

    public void OnCloseRedeemerPressed()
    {
        AudioManager.PlayAudioWithId("cerrarPopUp");
        SwitchRedeemer(false);
    }

    /// <summary>
    /// The code is marked as used before the reward is granted.
    /// </summary>
    public void OnRedeemCode()
    {
        if(isRedeemingRefillCode)
        {
            Manager<Data.LocalDataManager<GUIDData>>.GetCastedInstance<GUIDDataManager>().markGUIDAsUsedForLivesAmount(currentCode.text);
            Manager<LivesManager>.GetInstance().fillAllLives();
        }
        else
        {
            Manager<Data.LocalDataManager<GUIDData>>.GetCastedInstance<GUIDDataManager>().markGUIDAsUsedForInfiniteLives(currentCode.text);
            // 2 * 24 * 60 * 60 = 172800 seconds.
            uint secondsToAdd = 2 * 24 * 60 * 60; //TWO DAYS
            Manager<LivesManager>.GetInstance().activateInfiniteLives(secondsToAdd);
        }

        // SwitchRedeemer(false) clears isRedeemerOpen first, so OnCloseButtonPressed takes its
        // hide branch and closes the whole pop-up instead of just the panel.
        SwitchRedeemer(false);
        OnCloseButtonPressed();
        Manager<UIManager>.GetInstance().UpdateAllActiveScreens();
    }

    public void OnCodeChanged()
    {
        // A new coroutine starts on every edit, so several can be pending at once; each ends by
        // setting the button, and the last to finish decides what is shown.
        StartCoroutine("DoCodeCheck");
    }

    /// <summary>
    /// Waits two frames before reading currentCode.text, not codeInput.text, then checks it against
    /// the offer that is open.
    /// </summary>
    IEnumerator DoCodeCheck()
    {
        yield return 0;
        yield return 0;
        bool valid = false;
        if (isRedeemingRefillCode)
        {
            valid = Manager<Data.LocalDataManager<GUIDData>>.GetCastedInstance<GUIDDataManager>().isValidGUIDForLivesAmount(currentCode.text);
        }
        else
        {
            valid = Manager<Data.LocalDataManager<GUIDData>>.GetCastedInstance<GUIDDataManager>().isValidGUIDForInfiniteLives(currentCode.text);
        }
        
        SwitchRedeemButton(valid);
    }
}
