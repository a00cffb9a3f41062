/*
 * Tests the revive and game-over flow of the Game scene and the data a finished game saves. Play
 * and Die are shared helpers that AdsTests also imports: Play launches with seed 1, starts a game
 * and lowers reviveMinTime, and Die kills the player, steps 0.05 s and returns the screen dump.
 * Whether a death offers the revive panel depends on play time against reviveMinTime and on a
 * video being available.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Launch;

public class GameOverTests
{
	/// <summary>
	/// Looks the player up again on each use; tests that hold it across Replay as p show that the
	/// same Snake object is revived.
	/// </summary>
	internal static Snake P => GameController.GetInstance().player;

	// Enters the Game scene alone and plays the given seconds, with reviveMinTime 1.
	internal static void Play(float seconds, params string[] args)
	{
		Start(args.Concat(new[] { "--seed", "1" }).ToArray());
		GameManager.instance.playerOnly = true;
		Do("wait 2.5", "click Canvas/SkinScrollView/UseButton", "wait 1");
		EzRemoteConfig.reviveMinTime = 1;
		Player.Run(seconds);
	}

	internal static string Die()
	{
		P.Die();
		Player.Run(0.05f);
		return Screen();
	}

	[Fact]
	public void RevivePanelCountsDownThenGoesOnToGameOver()
	{
		Run(() => {
			Play(1.5f);
			Assert.Contains("Canvas/RevivePanel/InnerPanel/ReliveTime/Text: \"5\"", Die());
			// A slow frame that lands 3.95 s before the end still passes the 4 s mark.
			GameObject.Find("Canvas/RevivePanel/InnerPanel/ReliveTime/Circle").GetComponent<TweenFillAmount>().onValueUpdate.Invoke(0.79f);
			var seen = new List<string>();
			// 330 frames run the countdown out; seen keeps each distinct text once, in the order
			// shown, and "5" is absent because the invoke above has already moved the display to
			// 4.
			for (int i = 0; i < 330; i++)
			{
				var text = GameObject.Find("Canvas/RevivePanel/InnerPanel/ReliveTime/Text");
				if (text != null && !seen.Contains(text.GetComponent<Text>().text)) seen.Add(text.GetComponent<Text>().text);
				Player.Frame();
			}
			Assert.Equal(new[] { "4", "3", "2", "1" }, seen.Take(4));
			var screen = Screen();
			Assert.DoesNotContain("RevivePanel", screen);
			Assert.Contains("GameOverPanel/InnerPanel/Score: \"SCORE : " + P.score + "\"", screen);
			Assert.Empty(Player.Errors);
		});
	}

	[Fact]
	public void BlankCancelsReviveAndReplayAllowsItAgain()
	{
		Run(() => {
			Play(1.5f);
			Die();
			// A click on the Blank area, outside the inner panel, gives up the revive.
			Do("click Canvas/RevivePanel/Blank");
			var screen = Screen();
			Assert.DoesNotContain("RevivePanel", screen);
			Assert.Contains("GameOverPanel", screen);
			Do("click Canvas/GameOverPanel/InnerPanel/Replay", "wait 1.5");
			// 1.5 s after Replay is past reviveMinTime 1, so the panel is offered again in the new
			// game.
			Assert.Contains("Canvas/RevivePanel: [panel]", Die());
		});
	}

	[Fact]
	public void VideoRevivesPlayerWithItsLengthScoreAndKills()
	{
		Run(() => {
			Play(1.5f);
			var p = P;
			p.kills = 2;
			// The expected kills are the literal 2 set just above, which the revived snake must
			// get back.
			var before = (p.length, p.score, 2);
			Die();
			Do("click Canvas/RevivePanel/InnerPanel/VideoRelive", "wait 0.5");
			var circle = GameObject.Find("Canvas/RevivePanel/InnerPanel/ReliveTime/Circle").GetComponent<Image>();
			var fill = circle.fillAmount;
			Player.Run(0.4f);
			// The fill must not move while the video plays, so the countdown holds; 0.2 s later
			// the reward has landed.
			Assert.Equal(fill, circle.fillAmount);
			Player.Run(0.2f);
			Assert.True(p.alive);
			Assert.Equal(before, (p.length, p.score, p.kills));
			Assert.DoesNotContain("Panel", Screen());
			// The one revive is used up: the next death ends the game.
			Assert.Contains("GameOverPanel", Die());
			Assert.Empty(Player.Errors);
		});
	}

	[Fact]
	public void SkippedVideoShowsToastThenGameOver()
	{
		Run(() => {
			Play(1.5f, "--ads", "skip");
			Die();
			Do("click Canvas/RevivePanel/InnerPanel/VideoRelive", "wait 1.5");
			var screen = Screen();
			Assert.Contains("Canvas/Toast: \"Video not loaded, Revive failed\"", screen);
			Assert.DoesNotContain("RevivePanel", screen);
			Assert.Contains("GameOverPanel", screen);
			Assert.False(P.alive);
		});
	}

	[Fact]
	public void GameOverWithoutReviveStoresScoreAndKills()
	{
		Run(() => {
			Play(0.5f, "--debug");
			// Too early: 1.5 s of play, though 4 s since launch.
			EzRemoteConfig.reviveMinTime = 3;
			P.score = 7;
			P.kills = 3;
			var screen = Die();
			Assert.DoesNotContain("RevivePanel", screen);
			Assert.Contains("InnerPanel/Score: \"SCORE : 7\"", screen);
			Assert.Contains("InnerPanel/Kills: \"KILLS : 3\"", screen);
			var m = GameManager.instance;
			Assert.Equal((7, 3, 7, 3), (m.score, m.kills, m.bestScore, m.bestKills));
			Assert.Contains("[Analytics] Rank GameOver 1", Player.Log.ToString());
		});
		// With nofill there is no video to offer, so even past reviveMinTime the death goes
		// straight to game over.
		Run(() => {
			Play(1.5f, "--ads", "nofill");
			var screen = Die();
			Assert.DoesNotContain("RevivePanel", screen);
			Assert.Contains("GameOverPanel", screen);
		});
	}

	[Fact]
	public void ReplayRespawnsFreshSnakeAndRestartsClock()
	{
		Run(() => {
			Play(0.5f);
			EzRemoteConfig.reviveMinTime = 10;
			Die();
			var p = P;
			Do("click Canvas/GameOverPanel/InnerPanel/Replay");
			Player.Frame();
			Assert.True(p.alive);
			// A fresh snake has score and kills reset, its skin's starting length, and its head
			// within 38.5 units of the origin.
			Assert.Equal((0, 0, p.skin.initLength), (p.score, p.kills, p.length));
			Assert.True(p.head.transform.position.magnitude < 38.5f);
			Assert.DoesNotContain("Panel", Screen());
			EzRemoteConfig.reviveMinTime = 1;
			// 0.5 s after Replay is under reviveMinTime 1, so the play clock was reset by Replay
			// and not carried over from the earlier game.
			Player.Run(0.5f);
			Assert.DoesNotContain("RevivePanel", Die());
		});
	}

	[Fact]
	public void PlayerDataIsKeptForTheNextLaunch()
	{
		var dir = NewFolder();
		Run((string d) => {
			Start("--seed", "1", "--data", d);
			GameManager.instance.playerOnly = true;
			Do("wait 2.5", "type Canvas/Nickname Bob");
			// 150 coins buy Skin_Red, at 0.75 for 100, leaving the 50 checked on the next launch;
			// the first Use click buys and the second starts the game.
			GameManager.instance.GainCoins(150);
			Do("drag Canvas/SkinScrollView/Scrollbar 0.75", "wait 1", "click Canvas/SkinScrollView/UseButton",
				"click Canvas/SkinScrollView/UseButton", "wait 1");
			P.score = 12;
			P.kills = 2;
			Die();
		}, dir);
		// Same data folder, so the second launch must read back the name, coins, skin, best score
		// and best kills.
		Run((string d) => {
			Start("--seed", "1", "--data", d);
			Do("wait 2.5");
			var m = GameManager.instance;
			Assert.Equal(("Bob", 50, "Skin_Red", 12, 2), (m.playerName, m.coin, m.playerSkinName, m.bestScore, m.bestKills));
			Assert.Contains("Skin_Red", m.unlockedSkins);
			Assert.Contains("Canvas/Nickname: [input] \"Bob\"", Screen());
		}, dir);
	}
}
