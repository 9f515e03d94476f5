/*
 * Wraps the static AdNetwork for the game: StartManager subscribes to IAPManager purchases and
 * initializes the network once with adsAppId, then Update ticks the network each frame only after
 * initialization succeeded. Banners and interstitials are gated on initialization and on
 * DataManager's no-ads flag, rewarded videos on initialization alone. Network readiness changes
 * are translated into AD_FORMATS for OnAdStockChanged, and video completion is relayed through
 * OnVideoAdFinished; OnDestroy removes both subscriptions.
 */
using UnityEngine;

/// <summary>
/// The game's ads through the ad network: a banner, interstitials and rewarded videos. Once the
/// no-ads product is bought no banner or interstitial shows; rewarded videos stay.
/// </summary>
public class AdsManager : Manager<AdsManager>
{
	public delegate void VideoAdStarted();
	public static VideoAdStarted OnVideoAdStarted;
	public delegate void VideoAdFinished(bool watchedToTheEnd);
	public static VideoAdFinished OnVideoAdFinished;
	public delegate void AdStockChanged(AD_FORMATS adFormat);
	public static AdStockChanged OnAdStockChanged;

	// The game's id on the ad network.
	public string adsAppId = string.Empty;

	private bool adsInitialized = false;

	public bool AdsInitialized
	{
		get { return adsInitialized; }
	}

	public override void StartManager()
	{
		if (alreadystarted)
		{
			return;
		}
		base.StartManager();
		IAPManager.OnProductPurchased += OnProductPurchased;
		StartAdsManager(adsAppId);
	}

	public void StartAdsManager(string appId)
	{
		if (adsInitialized)
		{
			return;
		}
		// An empty or null appId keeps the adsAppId already set instead of overwriting it.
		if (!string.IsNullOrEmpty(appId))
		{
			adsAppId = appId;
		}
		AdNetwork.OnReadyChanged += OnNetworkReadyChanged;
		AdNetwork.Initialize(adsAppId);
		// Follows whatever AdNetwork reports after Initialize; while this is false, every show and
		// ready check below stays off.
		adsInitialized = AdNetwork.Initialized;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		IAPManager.OnProductPurchased -= OnProductPurchased;
		AdNetwork.OnReadyChanged -= OnNetworkReadyChanged;
	}

	void Update()
	{
		if (adsInitialized)
		{
			AdNetwork.Tick(Time.deltaTime);
		}
	}

	public void ShowBanner()
	{
		if (!adsInitialized || IsNoAdsPurchased())
		{
			return;
		}
		AdNetwork.ShowBanner();
	}

	public bool IsAdInterstitialReady()
	{
		return adsInitialized && !IsNoAdsPurchased() && AdNetwork.InterstitialReady;
	}

	public void ShowInterstitial()
	{
		if (!IsAdInterstitialReady())
		{
			return;
		}
		AdNetwork.ShowInterstitial(null);
	}

	public bool IsVideoAdReady()
	{
		return adsInitialized && AdNetwork.VideoReady;
	}

	/// <summary>
	/// Plays a rewarded video; OnVideoAdFinished tells whether it was watched to the end (false at
	/// once when no video is ready).
	/// </summary>
	public void ShowVideo()
	{
		if (!IsVideoAdReady())
		{
			// OnVideoAdStarted is not raised in this case, only the finished event with false.
			OnNetworkVideoFinished(false);
			return;
		}
		AdNetwork.ShowVideo(OnNetworkVideoFinished);
		if (OnVideoAdStarted != null)
		{
			OnVideoAdStarted();
		}
	}

	private void OnNetworkVideoFinished(bool watchedToTheEnd)
	{
		if (_mustShowDebugInfo)
		{
			Debug.Log("AdsManager: video finished, watched [" + watchedToTheEnd + "]");
		}
		if (OnVideoAdFinished != null)
		{
			OnVideoAdFinished(watchedToTheEnd);
		}
	}

	private void OnNetworkReadyChanged(AdNetworkFormat format, bool ready)
	{
		if (OnAdStockChanged == null)
		{
			return;
		}
		// Any other format, such as the banner, raises nothing.
		if (format == AdNetworkFormat.Interstitial)
		{
			OnAdStockChanged(AD_FORMATS.INTERSTITIAL);
		}
		else if (format == AdNetworkFormat.RewardedVideo)
		{
			OnAdStockChanged(AD_FORMATS.REWARDED_VIDEO);
		}
	}

	private void OnProductPurchased(PRODUCT_VALUE_TYPE productType, uint valueDelivered)
	{
		if (productType == PRODUCT_VALUE_TYPE.NO_ADS)
		{
			// Hides a banner already on screen at purchase time; later ShowBanner calls are
			// stopped by IsNoAdsPurchased.
			AdNetwork.HideBanner();
		}
	}

	private bool IsNoAdsPurchased()
	{
		DataManager dataManager = DataManager.GetDataManager();
		// With no DataManager the no-ads product counts as not bought, so ads still show.
		return dataManager != null && dataManager.IsNoAdsPurchased();
	}
}
