/*
 * Checks start-up and scene behaviour, each case in a fresh launch from Run, with values passed in
 * as arguments because bodies capture nothing. The first test runs two launches on one shared data
 * folder, so the second sees a saved play count of 2. Other tests check language-dependent texts,
 * which scene requests take effect, and the tweens and countdown on the home and revive screens.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Launch;

public class StartTests
{
	[Fact]
	public void SplashLoadsHomeOnceAndCountsLaunches()
	{
		var dir = NewFolder();
		for (int i = 1; i <= 2; i++)
			Run((string d, int n) => {
				Start("--seed", "1", "--data", d);
				Assert.StartsWith("scene: Splash", Screen());
				// Home is reached between 1.9 and 2.1 seconds after start.
				Player.Run(1.9f);
				Assert.Equal("Splash", GameManager.instance.currentScene);
				Player.Run(0.2f);
				Assert.Equal("Home", GameManager.instance.currentScene);
				var manager = GameManager.instance;
				var bgm = BgmController.instance;
				// Reloading Splash keeps the single GameManager and BgmController, returns to Home
				// after two seconds and leaves playTimes at the launch count.
				manager.LoadScene("Splash");
				Player.Run(0.1f);
				Assert.Equal("Splash", manager.currentScene);
				Assert.Same(manager, Object.FindObjectsOfType<GameManager>().Single());
				Assert.Same(bgm, Object.FindObjectsOfType<BgmController>().Single());
				Player.Run(2);
				Assert.Equal("Home", manager.currentScene);
				Assert.Equal(n, manager.playTimes);
			}, dir, i);
	}

	[Fact]
	public void LanguagePicksTextsNamesAndReviveTitle()
	{
		// Each entry holds a language code, the start button text, the guest name prefix and one
		// expected snake name, separated by colons.
		foreach (var lang in new[] { "CN:开始:游客:贪吃王", "CT:開始:遊客:貪吃王", "EN:Start:Guest:Viper" })
			Run((string a) => {
				var p = a.Split(':');
				Start("--seed", "1", "--language", p[0]);
				Do("wait 2.5");
				Assert.Equal(p[1], GameObject.Find("Canvas/SkinScrollView/UseButton/Text").GetComponent<Text>().text);
				Assert.Matches("^" + p[2] + "\\d{5}$", GameManager.instance.playerName);
				Assert.Contains(p[3], GameManager.instance.snakeNames);
				var panel = Panel.Open("RevivePanel");
				Player.Frame();
				// The revive title is shown only in English.
				Assert.Equal(p[0] == "EN", panel.transform.Find("InnerPanel/ReviveTitle").gameObject.activeSelf);
			}, lang);
	}

	[Fact]
	public void SceneLoadsOnceAndHomeActionRunsAfterLoad()
	{
		Run(() => {
			var log = Start("--seed", "1", "--debug");
			Do("wait 2.5");
			Until(() => EzAds.IsRewardedVideoLoaded());
			var gm = GameManager.instance;
			gm.SwitchScene("Game");
			// Requested in the same frame as the switch to Game, this Home load never happens; the
			// later switch to Game, the current scene, logs no second screen either.
			gm.LoadScene("Home");
			Player.Run(1);
			gm.SwitchScene("Game");
			Player.Run(1);
			Assert.Equal("Game", gm.currentScene);
			Assert.Single(Regex.Matches(log.ToString(), "Screen Game"));
			Assert.DoesNotMatch("Screen Home", log.ToString());
			gm.targetScene = "Home";
			gm.LoadTargetScene();
			// Clearing the log keeps only what the next frames print.
			log.GetStringBuilder().Clear();
			Player.Frame();
			Assert.Equal("Home", gm.currentScene);
			// The first frame reaches Home, but the ad reload shows up only on the frame after.
			Assert.DoesNotContain("loadRewardView", log.ToString());
			Player.Frame();
			Assert.Contains("[Ads] loadRewardView", log.ToString());
		});
	}

	[Fact]
	public void MeteoriteSpinsAndTweensMoveAndRun()
	{
		Run(() => {
			Start("--seed", "1");
			while (GameManager.instance.currentScene != "Home") Player.Frame();
			var meteor = GameObject.Find("Canvas/Meteorite").transform;
			var title = GameObject.Find("Canvas/Title").transform;
			float y = title.position.y, z = meteor.eulerAngles.z;
			var ys = new float[150];
			for (int i = 0; i < ys.Length; i++) { Player.Frame(); ys[i] = title.position.y; }
			Assert.NotEqual(z, meteor.eulerAngles.z);
			// The title rises 10 units over 150 frames and is back at its start after frame 90.
			Assert.Equal(y + 10, ys.Max(), 3);
			Assert.Equal(y, ys.Skip(90).Min(), 3);
			// Played again with the lossy scale, the offset is scaled once each time.
			var tween = title.GetComponent<TweenMove>();
			tween.useLossyScale = true;
			title.localScale = new Vector3(2, 2, 2);
			for (int i = 0; i < 2; i++)
			{
				tween.Stop();
				// The title is reset to y before each play, so both peaks are measured from the
				// same base.
				title.position = new Vector3(title.position.x, y, title.position.z);
				tween.Play();
				for (int f = 0; f < 90; f++) { Player.Frame(); ys[f] = title.position.y; }
				Assert.Equal(y + 20, ys.Take(90).Max(), 3);
			}
			Panel.Open("RevivePanel");
			var circle = GameObject.Find("Canvas/RevivePanel/InnerPanel/ReliveTime/Circle").GetComponent<Image>();
			Player.Run(2.5f);
			// The circle is half full after 2.5 seconds and almost empty after 4.95, so the
			// countdown lasts about five seconds.
			Assert.Equal(0.5, circle.fillAmount, 1);
			Player.Run(2.45f);
			Assert.InRange(circle.fillAmount, 0, 0.02);
		});
	}

}
