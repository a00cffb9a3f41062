// Stand-in for the game's Android activity: the ad SDK (rewarded video, interstitial) and the share sheet.
namespace UnityEngine
{
	internal class Activity
	{
		internal static readonly Activity current = new Activity();
		bool videoLoaded, interstitialLoaded;

		static void Print(string tag, string name, params object[] args)
		{
			Player.Log.WriteLine("[" + tag + "] " + name + (args.Length > 0 ? " " + string.Join(" ", args) : ""));
		}

		static void Send(string bridge, string message, object arg = null)
		{
			GameObject go = GameObject.Find(bridge);
			if (go != null) go.SendMessage(message, arg);
		}

		void initApplication(string appId, string appKey, string applicationId) { Print("Ads", "initApplication", appId, appKey, applicationId); }
		void initRewardHandler(string unitId) { Print("Ads", "initRewardHandler", unitId); }
		void cleanRewardView() { Print("Ads", "cleanRewardView"); }
		bool isReady() { return videoLoaded; }

		void loadRewardView()
		{
			Print("Ads", "loadRewardView");
			if (Player.ads == "nofill") Engine.Later(0, () => Send("rewardwallBridge", "onVideoLoadFail", "no fill"));
			else Engine.Later(0, () => { videoLoaded = true; Send("rewardwallBridge", "onVideoLoadSuccess", ""); });
		}

		void showRewardView(string rewardId, string userId)
		{
			Print("Ads", "showRewardView", rewardId, userId);
			if (!videoLoaded) { Engine.Later(0, () => Send("rewardwallBridge", "onShowFail", "not ready")); return; }
			videoLoaded = false;
			string reward = Player.ads == "skip" ? "" : "{\"rewardName\":\"coins\",\"rewardAmount\":\"10\"}";
			Engine.Later(0, () => Send("rewardwallBridge", "onAdShow", ""));
			Engine.Later(1, () => Send("rewardwallBridge", "onAdClose", reward));
		}

		void initInterstitialHandler(string unitId, string category) { Print("Ads", "initInterstitialHandler", unitId, category); }

		void preloadInterstitial()
		{
			Print("Ads", "preloadInterstitial");
			if (Player.ads == "nofill") Engine.Later(0, () => Send("interstitialBridge", "onInterstitialLoadFail", "no fill"));
			else Engine.Later(0, () => { interstitialLoaded = true; Send("interstitialBridge", "onInterstitialLoadSuccess"); });
		}

		void showInterstitial()
		{
			Print("Ads", "showInterstitial");
			if (!interstitialLoaded) { Engine.Later(0, () => Send("interstitialBridge", "onInterstitialShowFail", "not ready")); return; }
			interstitialLoaded = false;
			Engine.Later(0, () => Send("interstitialBridge", "onInterstitialShowSuccess"));
			Engine.Later(1, () => Send("interstitialBridge", "onInterstitialClosed"));
		}

		void shareText(string text, string url, string packageName) { Print("Share", "shareText", text, url, packageName); }
		void shareImage(string file, string text, string packageName) { Print("Share", "shareImage", file, text, packageName); }
	}
}
