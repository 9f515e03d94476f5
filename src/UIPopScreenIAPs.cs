/*
 * Drives the in-app purchase store pop-up, which shows one of three layouts: a timed no-ads promo,
 * a currency-only store once no-ads is owned, or the full store. UpdateIAPStore picks the layout
 * from IAPManager state on activation, on every screen update, when the promo ends, and after a
 * no-ads purchase. Purchase buttons only forward product ids to IAPManager; results come back
 * through the OnProductPurchased event, which updates the layout and logs analytics. The three
 * IAPManager events are subscribed in Activate and removed in Deactivate, so a closed pop-up gets
 * no callbacks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPopScreenIAPs : UIScreen
{
    public UIScreenManager manager = null;

    public GameObject noAdsAndCurrencyHolder = null;
    public GameObject restorePurchasesButton = null;
    public Text noAdsPrice = null;
    public Text currencyPrice = null;
    public Text currencyValue = null;
    public GameObject noAdsPromoHolder = null;
    public Text noAdsPromoPrice = null;
    public Text promoTimer = null;
    public GameObject onlyCurrencyHolder = null;
    public Text onlyCurrencyPrice = null;
    public Text onlyCurrencyValue = null;

    public string noAdsStoreProductId = "NoAds";
    public string currencyStoreProductId = "SoftCurrency";

    public override void Activate(ScreenChangedEventHandler screenChangeCallback)
    {
        Manager<MetaGameManager>.GetInstance().PauseGameOnPopUpIfNeeded();
        // Counted on every open, unlike the analytics event below, which is sent only the first
        // time either store pop-up opens.
        IAPManager.GetIAPManager().AddIAPPopUpShowed();
        UpdateIAPStore();
        IAPManager.OnPromoEnded += OnPromoEnded;
        IAPManager.OnPromoCooldownChanged += OnPromoCooldownChanged;
        IAPManager.OnProductPurchased += OnProductPurchased;

        if (!DataManager.GetDataManager().GetIAPStoreOpenedBefore())
        {
            DataManager.GetDataManager().SetIAPOpened();
            Manager<AnalyticsManager>.GetInstance().RegisterWithParameters("IAPStoreOpened", new KeyValuePair<string, string>("session", Manager<SessionManager>.GetInstance().GetSessionNumber().ToString()));
        }

        AudioManager.PlayAudioWithId("abrirPopUp");
        base.Activate(screenChangeCallback);
    }

    public override void UpdateScreen(ScreenUpdatedEventHandler screenUpdatedCallBack)
    {
        UpdateIAPStore();
        base.UpdateScreen(screenUpdatedCallBack);
    }

    public override void Deactivate(ScreenChangedEventHandler screenChangeCallback)
    {
        Manager<MetaGameManager>.GetInstance().UnpauseGameOnPopUpIfNeeded();
        IAPManager.OnPromoEnded -= OnPromoEnded;
        IAPManager.OnPromoCooldownChanged -= OnPromoCooldownChanged;
        IAPManager.OnProductPurchased -= OnProductPurchased;
        base.Deactivate(screenChangeCallback);
    }

    /// <summary>
    /// Precedence is promo, then owned no-ads, then full store, so an active promo is shown even if
    /// no-ads is already owned. Each branch disables the other two holders before enabling its own,
    /// so only one layout is visible.
    /// </summary>
    void UpdateIAPStore()
    {
        if(IAPManager.GetIAPManager().IsPromoActive())
        {
            // Fills the countdown at once instead of waiting for the next cooldown event.
            OnPromoCooldownChanged();
            SwitchFullStore(false);
            SwitchOnlyCurrency(false);
            SwitchNoAdsPromo(true);
        }
        else if(IAPManager.GetIAPManager().HasPurchasedProductWithId(noAdsStoreProductId))
        {
            SwitchFullStore(false);
            SwitchNoAdsPromo(false);
            SwitchOnlyCurrency(true);
        }
        else
        {
            SwitchOnlyCurrency(false);
            SwitchNoAdsPromo(false);
            SwitchFullStore(true);
        }
    }

    /// <summary>
    /// Prices and values are read from IAPManager only when enabling; disabling blanks the texts so
    /// a hidden layout keeps no stale price.
    /// </summary>
    void SwitchFullStore(bool enable)
    {
        if(enable)
        {
            currencyPrice.text = IAPManager.GetIAPManager().GetCurrentPriceString(currencyStoreProductId);
            noAdsPrice.text = IAPManager.GetIAPManager().GetCurrentPriceString(noAdsStoreProductId);
            currencyValue.text = IAPManager.GetIAPManager().GetCurrentValue(currencyStoreProductId).ToString();
            // Shown full store or not, the restore button is only ever hidden in this class.
            restorePurchasesButton.SetActive(false);
        }
        else
        {
            currencyPrice.text = string.Empty;
            noAdsPrice.text = string.Empty;
            currencyValue.text = string.Empty;
        }

        noAdsAndCurrencyHolder.SetActive(enable);
    }

    void SwitchNoAdsPromo(bool enable)
    {
        if(enable)
        {
            noAdsPromoPrice.text = IAPManager.GetIAPManager().GetCurrentPriceString(noAdsStoreProductId);
        }
        else
        {
            noAdsPromoPrice.text = string.Empty;
        }

        noAdsPromoHolder.SetActive(enable);
    }

    void SwitchOnlyCurrency(bool enable)
    {
        if (enable)
        {
            onlyCurrencyPrice.text = IAPManager.GetIAPManager().GetCurrentPriceString(currencyStoreProductId);
            onlyCurrencyValue.text = IAPManager.GetIAPManager().GetCurrentValue(currencyStoreProductId).ToString();
        }
        else
        {
            onlyCurrencyPrice.text = string.Empty;
            onlyCurrencyValue.text = string.Empty;
        }

        onlyCurrencyHolder.SetActive(enable);
    }

    void OnPromoEnded()
    {
        UpdateIAPStore();
    }

    void OnPromoCooldownChanged()
    {
        // Remaining promo time is measured from SessionManager's current time and formatted as
        // days, hours, minutes and seconds.
        System.TimeSpan t = IAPManager.GetIAPManager().GetTimeTillPromoEnd(SessionManager.GetNow());
        promoTimer.text = Utils.GetTimeSpanToDHMSString(t);
    }

    /// <summary>
    /// The "promo" parameter is read when the event is logged, after the layout refresh for no-ads.
    /// Other product types are ignored.
    /// </summary>
    void OnProductPurchased(PRODUCT_VALUE_TYPE productType, uint valueDelivered)
    {
        if(productType == PRODUCT_VALUE_TYPE.NO_ADS)
        {
            UpdateIAPStore();
            Manager<AnalyticsManager>.GetInstance().RegisterWithParameters("IAP", new KeyValuePair<string, string>("product", "noAds"), new KeyValuePair<string, string>("place", "popUp"), new KeyValuePair<string, string>("promo", IAPManager.GetIAPManager().IsPromoActive() ? "yes" : "no"), new KeyValuePair<string, string>("session", Manager<SessionManager>.GetInstance().GetSessionNumber().ToString()));
        }

        if(productType == PRODUCT_VALUE_TYPE.SOFT_CURRENCY)
        {
            Manager<AnalyticsManager>.GetInstance().RegisterWithParameters("IAP", new KeyValuePair<string, string>("product", "softCurrency"), new KeyValuePair<string, string>("place", "popUp"), new KeyValuePair<string, string>("promo", IAPManager.GetIAPManager().IsPromoActive() ? "yes" : "no"), new KeyValuePair<string, string>("session", Manager<SessionManager>.GetInstance().GetSessionNumber().ToString()));
        }
    }

    public void OnCloseButtonPressed()
    {
        AudioManager.PlayAudioWithId("cerrarPopUp");
        Manager<PopUpsManager>.GetInstance().HidePopUpWithId(manager._uniqueScreenId);
    }

    public void OnRestoreButtonPressed()
    {
        AudioManager.PlayAudioWithId("boton");
        // Restored products would come back through the OnProductPurchased handler while the
        // pop-up is open.
        IAPManager.GetIAPManager().RestorePurchases();
    }

    public void OnBuyNoAdsButtonPressed()
    {
        AudioManager.PlayAudioWithId("boton");
        IAPManager.GetIAPManager().BuyProductWithId(noAdsStoreProductId);
    }

    public void OnBuyCurrencyButtonPressed()
    {
        AudioManager.PlayAudioWithId("boton");
        IAPManager.GetIAPManager().BuyProductWithId(currencyStoreProductId);
    }
}
