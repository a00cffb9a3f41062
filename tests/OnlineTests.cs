/*
 * Checks the game's online features (remote config, promos and their rewards, the upgrade panel,
 * sharing and rating), each inside a fresh launch from Run. Most tests create a Backend outside
 * Run, so http_proxy is already set when the game starts and is cleared only after the body
 * returns. Bodies that need the backend's address take it as a parameter, since they may capture
 * nothing. Online starts with seed 1, waits until the config reports online, then waits 2.5
 * seconds so the game reaches Home. Friend plays a second party whose requests, sent through the
 * same proxy, the game's later checks must detect.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Launch;

public class OnlineTests
{
	static GameObject Find(string path) { return GameObject.Find(path); }

	/// <summary>
	/// The text is escaped so that brackets in markers such as "[OpenURL]" match literally; the
	/// count covers everything logged so far in this launch.
	/// </summary>
	static int Count(StringWriter log, string text) { return Regex.Matches(log.ToString(), Regex.Escape(text)).Count; }

	// Opens a URL as a friend's browser would, through the backend stand-in.
	static string Friend(string proxy, string url)
	{
		// Blocks on Result, so a failed request fails the test right there.
		using (var c = new HttpClient(new HttpClientHandler { Proxy = new WebProxy(proxy) })) return c.GetStringAsync(url).Result;
	}

	static StringWriter Online(params string[] args)
	{
		// Seed 1 comes first and the caller's options follow it.
		var log = Start(new[] { "--seed", "1" }.Concat(args).ToArray());
		Until(() => EzRemoteConfig.online);
		Do("wait 2.5");
		return log;
	}

	[Fact]
	public void RemoteConfigOnlineStartsAdsCachesImagesAndOpensUpgradeOnlyOnHome()
	{
		using (new Backend()) Run(() => {
			var log = Start("--seed", "1");
			var m = GameManager.instance;
			Until(() => EzRemoteConfig.online);
			Assert.Equal("Splash", m.currentScene);
			// The config is already online here, yet no panel may open while the scene is still
			// Splash.
			Assert.Null(UnityEngine.Object.FindObjectOfType<Panel>());
			Assert.Equal(30, EzRemoteConfig.adRewardAmount);
			Assert.Contains("[Ads] initApplication", log.ToString());
			Assert.Equal(0, m.promoCount);
			// The sequence is lazy, so each Until check reads the current URLs and cache.
			var urls = EzRemoteConfig.promoImages.Concat(new[] { EzRemoteConfig.shareAppImage, EzRemoteConfig.shareScoreImage });
			Until(() => urls.All(u => EzImageLoader.GetCachedFile(u) != null));
			Assert.StartsWith(Application.persistentDataPath, EzImageLoader.GetCachedFile(EzRemoteConfig.shareAppImage));
			Do("wait 2.5");
			Assert.Equal("Home", m.currentScene);
			Assert.Null(Find("Canvas/UpgradePanel"));
			// A config that arrives on Home opens the upgrade panel.
			m.StartCoroutine(EzRemoteConfig.Init((Action)Delegate.CreateDelegate(typeof(Action), m, "OnInitConfig")));
			// The fetch goes through the backend again, so this polls frames until the panel
			// appears.
			Until(() => Find("Canvas/UpgradePanel") != null);
			Assert.Empty(Player.Errors);
		});
	}

	[Fact]
	public void RemoteConfigOfflineKeepsDefaultsAndStillStartsAds()
	{
		// There is no Backend here, so the config is expected to stay offline.
		Run(() => {
			var log = Start("--seed", "1");
			Until(() => log.ToString().Contains("[Ads] initApplication"));
			Assert.False(EzRemoteConfig.online);
			// 20 is the default, where the online config gives 30.
			Assert.Equal(20, EzRemoteConfig.adRewardAmount);
			Assert.Empty(EzRemoteConfig.promoUrls);
		});
	}

	[Fact]
	public void PromoMarksLaunchAndOpensOnReturnHome()
	{
		// b.proxy is passed in as the argument below.
		using (var b = new Backend()) Run((string proxy) => {
			var log = Online();
			var m = GameManager.instance;
			// Polls the promo reward URL, with topackage set to the MD5 of this app's id, until it
			// reports the launch as marked.
			Until(() => Friend(proxy, m.promoRewardUrl + "&topackage=" + EzCrypto.MD5(EzIds.appID)).Contains("true"));
			// These config values are changed in memory after loading, so only the Home loads that
			// follow use them.
			EzRemoteConfig.promoIds[0] = EzIds.bundleID;
			EzRemoteConfig.promoInterval = 2;
			EzRemoteConfig.promoMaxCount = 2;
			m.LoadScene("Home");
			Player.Run(0.1f);
			Until(() => Find("Canvas/PromoPanel/InnerPanel/Image").GetComponent<Image>().sprite != null);
			Do("click Canvas/PromoPanel/InnerPanel/Download");
			Assert.Contains("[OpenURL] http://share.promo.example/promo/stars", log.ToString());
			Assert.Null(Find("Canvas/PromoPanel"));
			// A second return to Home shows no panel, until promoForce is set below.
			m.LoadScene("Home");
			Player.Run(0.1f);
			Assert.Null(Find("Canvas/PromoPanel"));
			EzRemoteConfig.promoForce = true;
			m.LoadScene("Home");
			// Clicking Blank leaves the forced panel open, and the other promo's URL never opens.
			Do("wait 0.1", "click Canvas/PromoPanel/Blank");
			Assert.NotNull(Find("Canvas/PromoPanel"));
			Assert.DoesNotContain("promo/cubes", log.ToString());
			Assert.Empty(Player.Errors);
		}, b.proxy);
	}

	[Fact]
	public void PromoRewardCheckAndClaim()
	{
		using (var b = new Backend()) Run((string proxy) => {
			var log = Online("--debug");
			var m = GameManager.instance;
			// Each request to this URL plus a package name marks that package as completed for
			// this device; only cubes is marked at first.
			string mark = "http://share.promo.example/excitation?type=setComplete&uid=" + EzIds.deviceID + "&package=";
			Friend(proxy, mark + "com.example.arena.cubes");
			m.CheckPromoReward();
			// The first check fails stars once and stores cubes as claimed.
			Until(() => Count(log, "PromoReward com.example.arena.stars Failed") == 1 && EzPrefs.GetBool("com.example.arena.cubes"));
			Assert.False(EzPrefs.GetBool("com.example.arena.stars"));
			m.CheckPromoReward();
			// The second check fails stars again; cubes is not counted again, as the final
			// assertion confirms.
			Until(() => Count(log, "PromoReward com.example.arena.stars Failed") == 2);
			// Stars is still unmarked, so claiming it opens its promo URL instead.
			m.GotoPromoReward(1);
			Until(() => log.ToString().Contains("[OpenURL] http://share.promo.example/promo/stars"));
			Friend(proxy, mark + "com.example.arena.stars");
			// After the friend marks stars, the same call grants it without opening a second URL.
			m.GotoPromoReward(1);
			Until(() => EzPrefs.GetBool("com.example.arena.stars"));
			Assert.Equal(1, Count(log, "[OpenURL]"));
			m.GotoPromoReward(2);
			// Index 2 is rejected with a logged message.
			Assert.Contains("Invalid promo index: 2", log.ToString());
			Assert.Equal(1, Count(log, "PromoReward com.example.arena.cubes Succeeded"));
		}, b.proxy);
	}

	[Fact]
	public void UpgradePanelOpensUpgradeUrl()
	{
		using (new Backend()) Run(() => {
			var log = Online();
			var m = GameManager.instance;
			m.OpenUpgrade();
			// A frame runs before the panel is looked for.
			Player.Frame();
			Do("click Canvas/UpgradePanel/InnerPanel/GotoUpgrade");
			Assert.Contains("[OpenURL] http://share.promo.example/upgrade", log.ToString());
			Assert.Null(Find("Canvas/UpgradePanel"));
			// With an empty upgrade URL, OpenUpgrade shows no panel.
			EzRemoteConfig.upgradeUrl = "";
			m.OpenUpgrade();
			Player.Frame();
			Assert.Null(Find("Canvas/UpgradePanel"));
		});
	}

	[Fact]
	public void ShareAppRewardAndVirusCoins()
	{
		using (var b = new Backend()) Run((string proxy) => {
			var log = Online("--debug", "--language", "CN");
			var m = GameManager.instance;
			Until(() => EzImageLoader.GetCachedFile(EzRemoteConfig.shareAppImage) != null);
			m.ShareApp();
			// With CN the share carries the cached image, and the text runs straight into the URL.
			Assert.Contains("[Share] shareImage " + EzImageLoader.GetCachedFile(EzRemoteConfig.shareAppImage) + " " + EzRemoteConfig.shareAppText + EzRemoteConfig.shareAppUrl, log.ToString());
			Player.language = SystemLanguage.English;
			m.ShareApp();
			// After switching to English, the same call shares plain text plus a store package
			// name.
			Assert.Contains("[Share] shareText " + EzRemoteConfig.shareAppText + " " + EzRemoteConfig.shareAppUrl + " com.android.vending", log.ToString());
			m.OpenShareReward();
			m.OpenShareVirus();
			Player.Frame();
			Do("click Canvas/ShareRewardPanel/InnerPanel/ShareReward", "click Canvas/ShareVirusPanel/InnerPanel/ShareVirus");
			// Both share URLs carry the device id and app id as query parameters.
			string ids = "?id=" + EzIds.deviceID + "&package=" + EzIds.appID;
			Assert.Contains("[Share] shareText " + EzRemoteConfig.shareRewardText + " " + EzRemoteConfig.shareRewardUrl + ids, log.ToString());
			Assert.Contains("[Share] shareText " + EzRemoteConfig.shareVirusText + " " + EzRemoteConfig.shareVirusUrl + ids, log.ToString());
			int coin = m.coin;
			m.CheckShareResult();
			// Nobody has visited the links yet, so the virus gain is 0 and no skin is granted.
			Until(() => log.ToString().Contains("gain coins from virus share: 0"));
			Assert.DoesNotContain("gain skin", log.ToString());
			Friend(proxy, m.shareRewardUrl);
			Friend(proxy, m.shareVirusUrl);
			Friend(proxy, m.shareVirusUrl);
			m.CheckShareResult();
			// One reward visit and two virus visits raise coin by exactly 20 and grant the skin.
			Until(() => m.coin == coin + 20 && log.ToString().Contains("gain skin from reward share"));
			// After that, the virus check reports no remaining gains.
			Assert.Contains("\"gains\":0", Friend(proxy, m.shareVirusCheckUrl));
		}, b.proxy);
	}

	[Fact]
	public void RateVisitTimedByPauseAndResume()
	{
		using (new Backend()) Run(() => {
			var log = Online();
			var m = GameManager.instance;
			m.OpenRate();
			Player.Frame();
			Do("click Canvas/RatePanel/InnerPanel/GotoRate");
			Assert.Contains("[OpenURL] http://share.promo.example/rate", log.ToString());
			Assert.Null(Find("Canvas/RatePanel"));
			// One second away, from focus loss to resume, counts as a failed rating.
			Do("send GameManager OnApplicationFocus false", "wait 1", "send GameManager OnApplicationPause false");
			Assert.Contains("Rating failed, please try again", Screen());
			Assert.False(m.rated);
			m.GotoRate();
			// Six seconds away counts as rated.
			Do("send GameManager OnApplicationFocus false", "wait 6", "send GameManager OnApplicationPause false");
			Assert.True(m.rated);
		});
	}

	[Fact]
	public void RateOfflineGoesToGameOver()
	{
		Run(() => {
			Start("--seed", "1");
			// Without a backend, the use button click and a one-second wait leave no game-over
			// panel up.
			Do("wait 2.5", "click Canvas/SkinScrollView/UseButton", "wait 1");
			Assert.Null(Find("Canvas/GameOverPanel"));
			GameManager.instance.OpenRate();
			Player.Frame();
			// Offline, OpenRate brings up the game-over panel instead of the rate panel.
			Assert.NotNull(Find("Canvas/GameOverPanel"));
			Assert.Null(Find("Canvas/RatePanel"));
		});
	}
}
