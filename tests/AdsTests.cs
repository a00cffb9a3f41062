/*
 * Checks the ad layer from outside: each test launches the game through Launch's helpers, drives
 * it with frames and clicks, and reads the captured log for [Ads] and [Analytics] lines, borrowing
 * Play and Die from GameOverTests.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static Launch;
using static GameOverTests;

public class AdsTests
{
	[Fact]
	public void RewardedVideoWithoutFillAnswersLoadFailAndIsRequestedAgainOnShow()
	{
		Run(() => {
			var log = Start("--seed", "1", "--ads", "nofill", "--debug");
			Until(() => log.ToString().Contains("[Analytics] Mobvista_RewardedVideo Load Fail"));
			// Clearing the log means the asserts below see only what ShowRewardedVideo and the
			// next frame add.
			log.GetStringBuilder().Clear();
			Assert.False(EzAds.ShowRewardedVideo(r => { }));
			Assert.Contains("[Ads] loadRewardView", log.ToString());
			Player.Frame();
			Assert.Contains("Mobvista video ad fail, error:no fill", log.ToString());
			Assert.False(EzAds.IsRewardedVideoLoaded());
			Assert.Empty(Player.Errors);
		});
	}

	[Fact]
	public void InterstitialShowsOnGameOverCadenceOrAfterTimeAndIsRequestedAgain()
	{
		Run(() => {
			Play(0);
			// With reviveMinTime 10 every death goes straight to the game-over panel, so Replay is
			// always there to click.
			EzRemoteConfig.reviveMinTime = 10;
			var log = (System.IO.StringWriter)Player.Log;
			Assert.True(EzAds.IsInterstitialLoaded());
			var shown = new List<int>();
			string Over(int n)
			{
				log.GetStringBuilder().Clear();
				Die();
				Do("click Canvas/GameOverPanel/InnerPanel/Replay", "wait 0.1");
				if (log.ToString().Contains("[Ads] showInterstitial")) shown.Add(n);
				return log.ToString();
			}
			for (int n = 1; n <= 4; n++) Over(n);
			Assert.Equal(new[] { 2, 4 }, shown);
			// A 1 s interval and a 1.5 s run make game five show by time although it is odd;
			// nofill then makes the reload fail, and game six only requests again.
			EzRemoteConfig.adShowTimeInterval = 1;
			Player.Run(1.5f);
			Player.ads = "nofill";
			Assert.Contains("[Ads] showInterstitial\n[Ads] preloadInterstitial", Over(5));
			Assert.False(EzAds.IsInterstitialLoaded());
			Assert.Contains("[Ads] preloadInterstitial", Over(6));
			EzRemoteConfig.noAds = true;
			Assert.DoesNotContain("[Ads]", Over(7));
			Assert.Equal(new[] { 2, 4, 5 }, shown);
		});
	}
}
