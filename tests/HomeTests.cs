/*
 * Tests the home screen: the nickname, the music and sound toggles, the coin counter, free coins
 * from a rewarded video, and the skin shop. Home launches with the given arguments and waits 2.5 s
 * for the screen; Text reads a label's text and throws if no object has that path. Tests of saved
 * data launch twice with the same data folder.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Launch;

public class HomeTests
{
	static void Home(params string[] args)
	{
		Start(args);
		Do("wait 2.5");
	}

	static string Text(string path) => GameObject.Find(path).GetComponent<Text>().text;

	[Fact]
	public void NicknameShowsGuestNameAndSavesTypedName()
	{
		var dir = NewFolder();
		Run((string d) => {
			Home("--seed", "1", "--data", d);
			var field = GameObject.Find("Canvas/Nickname").GetComponent<InputField>();
			// A first launch makes a Guest name of five digits and stores it under PlayerName
			// straight away.
			Assert.Matches("^Guest\\d{5}$", field.text);
			Assert.Equal(field.text, PlayerPrefs.GetString("PlayerName"));
			Do("type Canvas/Nickname NewName");
			Assert.Equal("NewName", GameManager.instance.playerName);
		}, dir);
		Run((string d) => {
			Home("--seed", "1", "--data", d);
			Assert.Equal("NewName", GameObject.Find("Canvas/Nickname").GetComponent<InputField>().text);
		}, dir);
	}

	[Fact]
	public void MusicButtonMutesBgm()
	{
		Run(() => {
			Home("--seed", "1");
			var audio = BgmController.instance.GetComponent<AudioSource>();
			Do("click Canvas/Music");
			Assert.True(audio.mute);
			// A muted button shows a black image, an active one white.
			Assert.Contains("Canvas/Music: [button] [image black]", Screen());
			Do("click Canvas/Music");
			Assert.False(audio.mute);
			Assert.Contains("Canvas/Music: [button] [image white]", Screen());
		});
	}

	[Fact]
	public void SoundButtonSilencesAndRepeatsAreSpaced()
	{
		Run(() => {
			var log = Start("--seed", "1");
			Do("wait 2.5", "click Canvas/Sound");
			Assert.Contains("Canvas/Sound: [button] [image black]", Screen());
			GameManager.instance.PlaySound("kill");
			Do("click Canvas/Sound");
			Assert.Contains("Canvas/Sound: [button] [image white]", Screen());
			// Nothing was logged while sound was off.
			Assert.DoesNotContain("[Sound]", log.ToString());
			GameManager.instance.PlaySound("kill");
			GameManager.instance.PlaySound("kill");
			// Two calls in the same instant log once; after 0.1 s a third plays.
			Assert.Single(Regex.Matches(log.ToString(), "\\[Sound\\] kill"));
			Player.Run(0.1f);
			GameManager.instance.PlaySound("kill");
			Assert.Equal(2, Regex.Matches(log.ToString(), "\\[Sound\\] kill").Count);
		});
	}

	[Fact]
	public void CoinCounterEasesToTotal()
	{
		Run(() => {
			Home("--seed", "1");
			GameManager.instance.GainCoins(100);
			Player.Run(0.25f);
			// The counter eases: it is partway after 0.25 s and exactly 100 after 5 s.
			Assert.InRange(int.Parse(Text("Canvas/CoinText")), 1, 99);
			Player.Run(5);
			Assert.Equal("100", Text("Canvas/CoinText"));
		});
	}

	[Fact]
	public void FreeCoinPlaysVideoOrToastsWhenNone()
	{
		Run(() => {
			var log = Start("--seed", "1");
			Do("wait 2.5");
			Until(() => GameObject.Find("Canvas/FreeCoin") != null);
			Do("click Canvas/FreeCoin", "wait 0.9");
			Assert.Contains("[Ads] showRewardView", log.ToString());
			// The reward lands between 0.9 s and 1.1 s after the click.
			Assert.Equal(0, GameManager.instance.coin);
			Do("wait 0.2");
			Assert.Equal(EzAds.rewardAmount, GameManager.instance.coin);
		});
		Run(() => {
			Home("--seed", "1", "--ads", "nofill", "--language", "CN");
			Until(() => GameObject.Find("rewardwallBridge") != null);
			Player.Run(0.5f);
			var free = GameObject.Find("Canvas").transform.Find("FreeCoin");
			// Without a video the button stays hidden; invoking its onClick directly still shows
			// the CN toast.
			Assert.False(free.gameObject.activeSelf);
			free.GetComponent<Button>().onClick.Invoke();
			Assert.Equal("视频未加载", Text("Canvas/Toast"));
		});
		// A skipped video credits nothing.
		Run(() => {
			Home("--seed", "1", "--ads", "skip");
			Until(() => GameObject.Find("Canvas/FreeCoin") != null);
			Do("click Canvas/FreeCoin", "wait 1.1");
			Assert.Equal(0, GameManager.instance.coin);
			Assert.Equal("Video not loaded", Text("Canvas/Toast"));
		});
	}

	[Fact]
	public void SkinShopSnapsAndStartsWithSelectedSkin()
	{
		Run(() => {
			Home("--seed", "1");
			// Each match fills just one of the two groups, so joining both gives skin names in
			// shop order, each followed by Owned or its cost.
			Assert.Equal("Blue,Owned,Gold,2000,Green,Owned,Orange,500,Purple,300,Rainbow,800,Red,100,Yellow,200,Zebra,1000",
				string.Join(",", Regex.Matches(Screen(), "skin Skin_(\\w+)|Cost/Text: \"(\\w+)\"").Select(m => m.Groups[1].Value + m.Groups[2].Value)));
			Assert.True(PlayerPrefs.GetInt("Skin_Green") > 0);
			Do("drag Canvas/SkinScrollView/Scrollbar 0.7", "wait 1");
			// Nine skins give stops 0.125 apart, so 0.7 snaps to 0.75, stop 6, Skin_Red; it costs
			// 100 and so shows Buy.
			Assert.Contains("[scrollbar 0.75]", Screen());
			Assert.Equal("Buy", Text("Canvas/SkinScrollView/UseButton/Text"));
			Do("drag Canvas/SkinScrollView/Scrollbar 0.3", "wait 1");
			Assert.Contains("[scrollbar 0.25]", Screen());
			// 0.25 is stop 2, the owned Skin_Green, so Use saves it and starts the Game scene.
			Do("click Canvas/SkinScrollView/UseButton", "wait 1");
			Assert.Equal("Skin_Green", PlayerPrefs.GetString("PlayerSkin"));
			Assert.Equal("Game", GameManager.instance.currentScene);
			Assert.Equal("Skin_Green", GameController.GetInstance().player.skin.name);
		});
	}

	[Fact]
	public void SkinShopBuysOrAsksForCoins()
	{
		Run(() => {
			Home("--seed", "1");
			// The Get button below needs a loaded video.
			Until(() => EzAds.IsRewardedVideoLoaded());
			GameManager.instance.GainCoins(100);
			Do("drag Canvas/SkinScrollView/Scrollbar 0.75", "wait 1", "click Canvas/SkinScrollView/UseButton");
			// 100 coins buy Skin_Red at 100, leaving 0, and the button turns to Start.
			Assert.Equal(0, GameManager.instance.coin);
			Assert.True(GameManager.instance.IsSkinUnlocked("Skin_Red"));
			Assert.Equal("Skin_Red", GameManager.instance.playerSkinName);
			Assert.Equal("Start", Text("Canvas/SkinScrollView/UseButton/Text"));
			Do("drag Canvas/SkinScrollView/Scrollbar 0.875", "wait 1", "click Canvas/SkinScrollView/UseButton");
			// 0.875 is Skin_Yellow at 200, which 0 coins can't buy, so the NotEnoughCoin panel
			// opens; Get plays a video, which closes the panel and credits rewardAmount.
			Assert.False(GameManager.instance.IsSkinUnlocked("Skin_Yellow"));
			Assert.NotNull(GameObject.Find("Canvas/NotEnoughCoin"));
			Do("click Canvas/NotEnoughCoin/InnerPanel/Get", "wait 1.1");
			Assert.Null(GameObject.Find("Canvas/NotEnoughCoin"));
			Assert.Equal(EzAds.rewardAmount, GameManager.instance.coin);
		});
	}
}
