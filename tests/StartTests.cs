using System.Linq;
using UnityEngine;
using Xunit;
using static Launch;

public class StartTests
{
	[Fact]
	public void SplashLoadsHomeOnceAndCountsLaunches()
	{
		Run(() => {
			Start();
			Assert.Equal("Splash", GameManager.instance.currentScene);
			Player.Run(1.9f);
			Assert.Equal("Splash", GameManager.instance.currentScene);
			Player.Run(0.2f);
			Assert.Equal("Home", GameManager.instance.currentScene);
			var manager = GameManager.instance;
			manager.LoadScene("Splash");
			manager.LoadScene("Game");
			Player.Run(2.5f);
			Assert.Same(manager, GameManager.instance);
			Assert.Single(Object.FindObjectsOfType<GameManager>());
			Assert.Equal("Home", manager.currentScene);
			Assert.Equal(1, manager.playTimes);
		});
	}
}
