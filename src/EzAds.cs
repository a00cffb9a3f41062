/*
 * Wraps one rewarded video and one interstitial ad. Initialize always stores rewardAmount. Only
 * when useMobvista is true does it start the SDK, create the two callback objects and request one
 * ad of each kind. Otherwise both callback fields stay null, so every check below returns false
 * and every request or show does nothing.
 */
using System;
using UnityEngine;
using AssemblyCSharpMVpass;

public static class EzAds {
	private const string appId = "YOUR_MOBVISTA_APP_ID";
	private const string apiKey = "YOUR_MOBVISTA_API_KEY";

	public static int rewardAmount;

	private static RewardVideoCallback rewardVideo;
	private static InterstitialCallback interstitial;

	public static void Initialize(int rewardAmount, bool useMobvista) {
		EzAds.rewardAmount = rewardAmount;
		if (!useMobvista) {
			return;
		}
		MVUnity.InitMVSDKInUnity(appId, apiKey, Application.identifier);
		rewardVideo = new GameObject("RewardVideoCallback").AddComponent<RewardVideoCallback>();
		interstitial = new GameObject("InterstitialCallback").AddComponent<InterstitialCallback>();
		RequestRewardedVideo();
		RequestInterstitial();
	}

	public static bool IsRewardedVideoLoaded() {
		return rewardVideo != null && rewardVideo.IsAdLoaded;
	}

	public static void RequestRewardedVideo() {
		if (rewardVideo != null) {
			rewardVideo.RequestAd();
		}
	}

	public static bool ShowRewardedVideo(Action<int> onRewarded, Action onCanceled = null) {
		// Returns false before the ad SDK is set up, and otherwise whatever ShowAd reports.
		return rewardVideo != null && rewardVideo.ShowAd(onRewarded, onCanceled);
	}

	public static bool IsInterstitialLoaded() {
		return interstitial != null && interstitial.IsAdLoaded;
	}

	public static void RequestInterstitial() {
		if (interstitial != null) {
			interstitial.RequestAd();
		}
	}

	public static void ShowInterstitial() {
		if (interstitial != null) {
			interstitial.ShowAd();
		}
	}
}
