/*
 * Loads remote settings once into the static fields, whose initial values are the defaults. Init
 * copies the current statics into a Config, overlays the JSON on it and copies the result back.
 * The callback runs in every case, whether the download fails, the JSON is invalid or all goes
 * well.
 */
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

public static class EzRemoteConfig {
	private const string url = "http://share.promo.example/config";

	/// <summary>
	/// Set true only after a download and parse that both succeed.
	/// </summary>
	public static bool online = false;
	public static bool noAds = false, adUseMobvista = true, promoForce = false;
	public static int adRewardAmount = 20, adShowFirst = 2, adShowInterval = 2, reviveMaxCount = 1, promoInterval = 3, promoMaxCount = 1;
	public static float adShowTimeInterval = 180, reviveMinTime = 10, rateMinTime = 8;
	public static string rateUrl = "", upgradeUrl = "", shareAppText = "", shareAppUrl = "", shareAppImage = "", shareScoreImage = "",
		shareRewardUrl = "", shareRewardText = "", shareVirusUrl = "", shareVirusText = "";
	public static string[] promoIds = new string[0], promoUrls = new string[0], promoImages = new string[0];

	// Same names as the static fields above (all but online); they are copied by name.
	[Serializable]
	private class Config {
		public bool noAds, adUseMobvista, promoForce;
		public int adRewardAmount, adShowFirst, adShowInterval, reviveMaxCount, promoInterval, promoMaxCount;
		public float adShowTimeInterval, reviveMinTime, rateMinTime;
		public string rateUrl, upgradeUrl, shareAppText, shareAppUrl, shareAppImage, shareScoreImage,
			shareRewardUrl, shareRewardText, shareVirusUrl, shareVirusText;
		public string[] promoIds, promoUrls, promoImages;
	}

	public static IEnumerator Init(Action callback) {
		WWW www = new WWW(url);
		yield return www;
		if (string.IsNullOrEmpty(www.error)) {
			try {
				Config config = new Config();
				Copy(config, true);
				// JsonUtility.FromJsonOverwrite leaves fields that are absent from the JSON
				// unchanged. For example, {"reviveMaxCount":3} sets reviveMaxCount to 3 while
				// adRewardAmount stays 20.
				JsonUtility.FromJsonOverwrite(www.text, config);
				Copy(config, false);
				online = true;
			} catch (Exception e) {
				Debug.LogWarning("Remote config invalid: " + e.Message);
			}
		} else {
			Debug.LogWarning("Remote config offline: " + www.error);
		}
		if (callback != null) {
			callback();
		}
	}

	private static void Copy(Config config, bool toConfig) {
		foreach (FieldInfo f in typeof(Config).GetFields()) {
			// Finds the public static field of the same name. A Config field with no such static
			// gives null here, and the exception that follows is caught in Init.
			FieldInfo s = typeof(EzRemoteConfig).GetField(f.Name);
			if (toConfig) {
				f.SetValue(config, s.GetValue(null));
			} else {
				// JSON nulls keep the current value.
				s.SetValue(null, f.GetValue(config) ?? s.GetValue(null));
			}
		}
	}
}
