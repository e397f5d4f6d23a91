// Stand-ins for the AdMob, Chartboost and Flurry ad plugins for Android (and Flurry's iOS event
// hub), and for Flurry's analytics, which prints each session change and event. No network is
// reached: a fetch fills unless a test sets Fill to false, a shown ad is printed and closed on
// later frames, and every event arrives on a later frame, never inside the call that asked.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AdMobAndroid
{
	public static bool Fill = true;

	/// <summary>
	/// Empty here, so the publisher id is ignored; the real plugin starts the AdMob SDK with it.
	/// </summary>
	public static void init(string publisherId)
	{
	}

	public static void requestInterstital(string publisherId)
	{
		Engine.Post(() =>
		{
			if (Fill)
			{
				AdMobAndroidManager.Raise(AdMobAndroidManager.interstitialReceivedAdEvent);
			}
			else if (AdMobAndroidManager.interstitialFailedToReceiveAdEvent != null)
			{
				// The reason is always "No fill" here, where the real plugin passes the SDK's
				// error text.
				AdMobAndroidManager.interstitialFailedToReceiveAdEvent("No fill");
			}
		});
	}

	/// <summary>
	/// Shows even when no interstitial was received, unlike the real plugin, which shows only a
	/// loaded ad.
	/// </summary>
	public static void displayInterstital()
	{
		Console.WriteLine("[ad] AdMob interstitial shown");
		Engine.Post(() =>
		{
			AdMobAndroidManager.Raise(AdMobAndroidManager.interstitialPresentingScreenEvent);
			Engine.Post(() => AdMobAndroidManager.Raise(AdMobAndroidManager.interstitialDismissingScreenEvent));
		});
	}
}

public static class AdMobAndroidManager
{
	public static Action dismissingScreenEvent;
	public static Action<string> failedToReceiveAdEvent;
	public static Action leavingApplicationEvent;
	public static Action presentingScreenEvent;
	public static Action receivedAdEvent;
	public static Action interstitialDismissingScreenEvent;
	public static Action<string> interstitialFailedToReceiveAdEvent;
	public static Action interstitialLeavingApplicationEvent;
	public static Action interstitialPresentingScreenEvent;
	public static Action interstitialReceivedAdEvent;

	internal static void Raise(Action action)
	{
		if (action != null)
		{
			action();
		}
	}
}

public static class ChartBoostAndroid
{
	public static bool Fill = true;

	/// <summary>
	/// Empty here: the app id, signature and first-session flag are ignored, while the real plugin
	/// starts the Chartboost SDK.
	/// </summary>
	public static void init(string appId, string appSignature, bool shouldRequestInterstitialsInFirstSession)
	{
	}

	public static void onStart()
	{
	}

	public static void cacheInterstitial(string location)
	{
		Engine.Post(() =>
		{
			Action<string> handler = Fill ? ChartBoostAndroidManager.didCacheInterstitialEvent : ChartBoostAndroidManager.didFailToLoadInterstitialEvent;
			if (handler != null)
			{
				handler(location);
			}
		});
	}

	public static void showInterstitial(string location)
	{
		Console.WriteLine("[ad] Chartboost interstitial shown");
		Engine.Post(() =>
		{
			if (ChartBoostAndroidManager.didShowInterstitialEvent != null)
			{
				ChartBoostAndroidManager.didShowInterstitialEvent(location);
			}
			Engine.Post(() =>
			{
				if (ChartBoostAndroidManager.didFinishInterstitialEvent != null)
				{
					ChartBoostAndroidManager.didFinishInterstitialEvent("close");
				}
			});
		});
	}
}

public static class ChartBoostAndroidManager
{
	public static Action<string> didCacheInterstitialEvent;
	public static Action<string> didFailToLoadInterstitialEvent;
	public static Action<string> didShowInterstitialEvent;
	public static Action<string> didFinishInterstitialEvent;
	public static Action didFailToLoadMoreAppsEvent;
	public static Action didCacheMoreAppsEvent;
	public static Action<string> didFinishMoreAppsEvent;
	public static Action didCloseMoreAppsEvent;
	public static Action didShowMoreAppsEvent;
}

public enum FlurryAdPlacement
{
	BANNER_TOP,
	BANNER_BOTTOM,
	INTERSTITIAL_GAME_BOARD
}

public static class FlurryAndroid
{
	public static bool Fill = true;

	/// <summary>Every analytics line printed so far, for tests to read.</summary>
	public static readonly List<string> Logged = new List<string>();

	private static void Log(string line)
	{
		Logged.Add(line);
		Console.WriteLine("[analytics] " + line);
	}

	/// <summary>
	/// Only logs a line; the key is ignored, while real Flurry starts its session with it.
	/// </summary>
	public static void onStartSession(string apiKey)
	{
		Log("session start");
	}

	public static void onEndSession()
	{
		Log("session end");
	}

	public static void logEvent(string eventName, bool isTimed)
	{
		Log(eventName + (isTimed ? " (timed)" : string.Empty));
	}

	public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed)
	{
		Log(eventName + (isTimed ? " (timed)" : string.Empty) + " " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)));
	}

	public static void endTimedEvent(string eventName)
	{
		Log(eventName + " ended");
	}

	public static void fetchAdsForSpace(string adSpace, FlurryAdPlacement adSize)
	{
		Engine.Post(() =>
		{
			Action<string> handler = Fill ? FlurryAndroidManager.spaceDidReceiveAdEvent : FlurryAndroidManager.spaceDidFailToReceiveAdEvent;
			if (handler != null)
			{
				handler(adSpace);
			}
		});
	}

	/// <summary>With Fill off the ad never renders and no event comes back.</summary>
	public static void displayAd(string adSpace, FlurryAdPlacement adSize, long timeout)
	{
		if (!Fill)
		{
			return;
		}
		Console.WriteLine("[ad] Flurry interstitial shown: " + adSpace);
		Engine.Post(() => Engine.Post(() =>
		{
			if (FlurryAndroidManager.onAdClosedEvent != null)
			{
				FlurryAndroidManager.onAdClosedEvent(adSpace);
			}
		}));
	}
}

public static class FlurryAndroidManager
{
	public static Action<string> adAvailableForSpaceEvent;
	public static Action<string> adNotAvailableForSpaceEvent;
	public static Action<string> onAdClosedEvent;
	public static Action<string> onApplicationExitEvent;
	public static Action<string> onRenderFailedEvent;
	public static Action<string> spaceDidFailToReceiveAdEvent;
	public static Action<string> spaceDidReceiveAdEvent;
}

public static class FlurryManager
{
	public static Action<string> spaceDidDismissEvent;
	public static Action<string> spaceWillLeaveApplicationEvent;
	public static Action<string> spaceDidFailToRenderEvent;
	public static Action<string> spaceDidReceiveAdEvent;
	public static Action<string> spaceDidFailToReceiveAdEvent;
}
