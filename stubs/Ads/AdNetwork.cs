// Stand-in for the ad network SDK (the game's ads came from Fyber, see src/FyberPlugin): a banner
// shown or hidden, an interstitial and a rewarded video. After Initialize each full-screen ad loads
// for LoadSeconds and is then ready; a shown one plays for its seconds of game time (Tick is called
// every frame by the game), closes, and the next one starts loading. A video that plays to its end
// reports it was watched; CloseShowingAd closes it early, unwatched.
using System;
using UnityEngine;

public enum AdNetworkFormat
{
	Banner,
	Interstitial,
	RewardedVideo
}

public static class AdNetwork
{
	public static float LoadSeconds = 1f;
	public static float InterstitialSeconds = 2f;
	public static float VideoSeconds = 5f;

	public static bool Initialized { get; private set; }
	public static bool BannerShown { get; private set; }
	public static bool InterstitialReady { get; private set; }
	public static bool VideoReady { get; private set; }

	/// <summary>Raised when an interstitial or a video becomes ready or stops being ready.</summary>
	public static event Action<AdNetworkFormat, bool> OnReadyChanged;

	private static float interstitialLoadLeft = -1f;
	private static float videoLoadLeft = -1f;
	private static bool showing = false;
	private static AdNetworkFormat showingFormat;
	private static float showingLeft;
	private static Action<bool> onShowingClosed;

	public static bool IsShowingAd
	{
		get { return showing; }
	}

	public static void Initialize(string appId)
	{
		if (Initialized)
		{
			return;
		}
		Initialized = true;
		interstitialLoadLeft = LoadSeconds;
		videoLoadLeft = LoadSeconds;
		Debug.Log("[Ads] initialized [" + appId + "], loading ads");
	}

	public static void ShowBanner()
	{
		if (Initialized && !BannerShown)
		{
			BannerShown = true;
			Debug.Log("[Ads] banner shown");
		}
	}

	public static void HideBanner()
	{
		if (BannerShown)
		{
			BannerShown = false;
			Debug.Log("[Ads] banner hidden");
		}
	}

	/// <summary>Plays the interstitial; onClosed(true) when it closes. False at once when none is ready.</summary>
	public static void ShowInterstitial(Action<bool> onClosed)
	{
		if (!InterstitialReady || showing)
		{
			if (onClosed != null)
			{
				onClosed(false);
			}
			return;
		}
		SetReady(AdNetworkFormat.Interstitial, false);
		StartShowing(AdNetworkFormat.Interstitial, InterstitialSeconds, onClosed);
	}

	/// <summary>Plays the rewarded video; onFinished(true) when watched to its end. False at once when none is ready.</summary>
	public static void ShowVideo(Action<bool> onFinished)
	{
		if (!VideoReady || showing)
		{
			if (onFinished != null)
			{
				onFinished(false);
			}
			return;
		}
		SetReady(AdNetworkFormat.RewardedVideo, false);
		StartShowing(AdNetworkFormat.RewardedVideo, VideoSeconds, onFinished);
	}

	/// <summary>The player closes the ad being shown before its end.</summary>
	public static void CloseShowingAd()
	{
		if (showing)
		{
			EndShowing(false);
		}
	}

	public static void Tick(float deltaTime)
	{
		if (!Initialized)
		{
			return;
		}
		if (showing)
		{
			showingLeft -= deltaTime;
			if (showingLeft <= 0f)
			{
				EndShowing(true);
			}
		}
		if (interstitialLoadLeft >= 0f)
		{
			interstitialLoadLeft -= deltaTime;
			if (interstitialLoadLeft < 0f)
			{
				SetReady(AdNetworkFormat.Interstitial, true);
			}
		}
		if (videoLoadLeft >= 0f)
		{
			videoLoadLeft -= deltaTime;
			if (videoLoadLeft < 0f)
			{
				SetReady(AdNetworkFormat.RewardedVideo, true);
			}
		}
	}

	/// <summary>Back to the start: not initialized, nothing loaded or shown (for tests).</summary>
	public static void Reset()
	{
		Initialized = false;
		BannerShown = false;
		InterstitialReady = false;
		VideoReady = false;
		interstitialLoadLeft = -1f;
		videoLoadLeft = -1f;
		showing = false;
		onShowingClosed = null;
		OnReadyChanged = null;
	}

	private static void StartShowing(AdNetworkFormat format, float seconds, Action<bool> onClosed)
	{
		showing = true;
		showingFormat = format;
		showingLeft = seconds;
		onShowingClosed = onClosed;
		Debug.Log("[Ads] showing " + format + " for " + seconds + " s");
	}

	private static void EndShowing(bool toTheEnd)
	{
		AdNetworkFormat format = showingFormat;
		Action<bool> onClosed = onShowingClosed;
		showing = false;
		onShowingClosed = null;
		Debug.Log("[Ads] " + format + (toTheEnd ? " played to its end" : " closed early"));
		// The next ad of this format starts loading.
		if (format == AdNetworkFormat.Interstitial)
		{
			interstitialLoadLeft = LoadSeconds;
		}
		else
		{
			videoLoadLeft = LoadSeconds;
		}
		if (onClosed != null)
		{
			onClosed(toTheEnd);
		}
	}

	private static void SetReady(AdNetworkFormat format, bool ready)
	{
		if (format == AdNetworkFormat.Interstitial)
		{
			InterstitialReady = ready;
		}
		else
		{
			VideoReady = ready;
		}
		if (OnReadyChanged != null)
		{
			OnReadyChanged(format, ready);
		}
	}
}
