/*
 * Gameplay tests in the Game scene: steering and camera, the three skills, food, kills and
 * corpses, computer snakes, the leaderboard, the skill button, shrinking and growth on a two-point
 * skin, name labels, and a minute of a full arena. Game launches with a seed, lets a test change
 * GameManager settings before the Use click starts play, and keeps the launch log in the static
 * log field. Inward and Snakes are shared helpers for steering and for finding every snake.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Launch;

public class GameplayTests
{
	static StringWriter log;

	static GameController Game(int seed, Action<GameManager> shape = null, bool debug = false)
	{
		log = debug ? Start("--debug", "--seed", seed.ToString()) : Start("--seed", seed.ToString());
		Do("wait 2.5");
		// shape runs once the home screen has loaded but before Use is clicked, so the changed
		// settings are in place when the game starts.
		shape?.Invoke(GameManager.instance);
		Do("click Canvas/SkinScrollView/UseButton", "wait 1");
		return GameController.GetInstance();
	}

	// Stick toward the arena's middle, so the snake stays clear of the border.
	static void Inward(Snake s)
	{
		// Each axis takes the opposite sign of its coordinate: a snake at (5, -3) gets Horizontal
		// -1 and Vertical 1; Mathf.Sign gives 1 for 0, so a zero coordinate pushes negative.
		Do("axis Horizontal " + -Mathf.Sign(s.position.x), "axis Vertical " + -Mathf.Sign(s.position.y));
	}

	static Snake[] Snakes() { return UnityEngine.Object.FindObjectsOfType<Snake>(); }

	[Fact]
	public void StickTurnsThePlayerByAtMostMaxTurnAngleAFrameAndTheCameraFollows()
	{
		Run(() => {
			var s = Game(1, m => m.playerOnly = true).player;
			Inward(s);
			// The stick direction as an angle: for (5, -3) it is atan2(1, -1), 135 degrees.
			float want = Mathf.Atan2(-Mathf.Sign(s.position.y), -Mathf.Sign(s.position.x)) * Mathf.Rad2Deg;
			Assert.Equal(0, Mathf.DeltaAngle(want, s.targetAngle), 3);
			for (int i = 0; i < 30; i++)
			{
				float before = s.angle;
				Player.Frame();
				// Each frame's turn stays within maxTurnAngle, with 1e-3 of slack for float error.
				Assert.True(Mathf.Abs(Mathf.DeltaAngle(before, s.angle)) <= s.maxTurnAngle + 1e-3f);
			}
			Assert.Equal(0, Mathf.DeltaAngle(want, s.angle), 3);
			Do("wait 2");
			var camera = Camera.main.transform.position;
			Assert.True(Vector2.Distance(camera, s.position) < 8);
			// The camera sits 10 units behind the snake on z and within 8 units of it in the
			// plane.
			Assert.Equal(s.position.z - 10, camera.z, 3);
		});
	}

	[Fact]
	public void SkillsWorkOnlyAboveTheStartingLength()
	{
		foreach (var id in new[] { 0, 1, 2 })
			Run((int skill) => {
				var s = Game(2, m => { m.playerOnly = true; m.playerSkillId = skill; m.skillConsumeInterval = 0.1f; }).player;
				Inward(s);
				Assert.Equal(GameManager.instance.playerSkill.name, s.GetComponent<Skill>().GetType().Name);
				Do("press Skill", "wait 0.5");
				Assert.False(s.IsRushing() || s.IsSneaking() || s.head.scale > 0);
				Do("release Skill");
				for (int i = 0; i < 10; i++) s.Grow(100);
				int length = s.length;
				// Ten Grow(100) calls add exactly ten segments.
				Assert.Equal(s.skin.initLength + 10, length);
				// Skill 2, the sneak, is driven by the Space key; the others by the Skill button.
				Do(skill == 2 ? "press Space" : "press Skill");
				if (skill == 1)
				{
					Assert.True(s.head.scale > s.scale);
					Assert.Equal(s.head.scale, s.head.transform.lossyScale.x);
				}
				Do("wait 0.1");
				if (skill == 0)
				{
					Assert.True(s.IsRushing());
					Assert.Equal(2 * GameManager.instance.moveSpeed, s.velocity.magnitude, 3);
					Assert.Contains("[Sound] rush", log.ToString());
				}
				if (skill == 2)
					for (Body b = s.head; b != null; b = b.nextBody) Assert.Equal(GameManager.instance.sneakZ, b.position.z);
				Do("wait 1");
				// After a second held, only skill 1 has kept its length; skills 0 and 2 have spent
				// segments.
				Assert.Equal(skill == 1, s.length == length);
				Do(skill == 2 ? "release Space" : "release Skill", "wait 1");
				Assert.False(s.IsRushing() || s.IsSneaking() || s.head.scale > 0);
				Assert.Equal(s.scale, s.head.transform.lossyScale.x);
				Assert.Equal(GameManager.instance.moveSpeed, s.velocity.magnitude, 3);
			}, id);
	}

	[Fact]
	public void FoodSpawnsAFrameUpToTheCapAndEatenFoodScoresGrowsAndIsReused()
	{
		Run(() => {
			// Food scale fixed at 1 makes each piece worth the same: the 20 pieces eaten below
			// give a score of 100 and one segment.
			var game = Game(3, m => { m.playerOnly = true; m.minFoodScale = m.maxFoodScale = 1; });
			var s = game.player;
			Inward(s);
			int count = game.foodCount;
			// The arena starts with 55 to 65 pieces; one more spawns each frame until maxFoodCount
			// is reached.
			Assert.InRange(count, 55, 65);
			Player.Frame();
			Assert.Equal(count + 1, game.foodCount);
			GameManager.instance.maxFoodCount = count + 1;
			Player.Frame();
			var foods = UnityEngine.Object.FindObjectsOfType<Food>();
			Assert.Equal(count + 1, foods.Length);
			Assert.Equal(count + 1, game.foodCount);
			var eaten = foods.Take(20).ToArray();
			// A head takes in at most ten pieces at a time.
			for (int i = 0; i < 20; i += 10)
			{
				foreach (var f in eaten.Skip(i).Take(10)) f.position = s.position;
				Do("wait 0.05");
				Assert.All(eaten.Skip(i).Take(10), f => Assert.Same(s, f.eater));
				Do("wait 0.3");
			}
			Assert.Equal(100, s.score);
			Assert.Equal(s.skin.initLength + 1, s.length);
			Do("wait 0.2");
			Assert.Empty(Food.pool);
			// Eaten pieces are reused: the pool ends empty and all 20 are active again with no
			// eater, so the total is unchanged.
			Assert.All(eaten, f => Assert.True(f.gameObject.activeSelf && f.eater == null));
			Assert.Equal(count + 1, UnityEngine.Object.FindObjectsOfType<Food>().Length);
		});
	}

	[Fact]
	public void HeadOnABodyDiesAndFeedsItsCorpseTheBodysOwnerKillsAndTheBorderKills()
	{
		Run(() => {
			// Two snakes and no spawned food, so the only Food objects later are the dead snake's
			// corpses.
			var player = Game(4, m => { m.maxSnakes = 2; m.maxFoodCount = 0; }, true).player;
			var other = Snakes().Single(x => !x.isPlayer);
			Inward(player);
			// The other head lands on the player's last segment, so it dies and the player gets
			// the kill.
			other.position = player.lastBody.position;
			Player.Frame();
			Assert.Contains("【" + other.name + "】 killed by 【" + player.name + "】", log.ToString());
			Assert.Equal(1, player.kills);
			Assert.Contains("[Sound] kill", log.ToString());
			for (int i = 0; i < 10 && !other.alive; i++) Player.Frame();
			var corpses = UnityEngine.Object.FindObjectsOfType<Food>();
			// One corpse per starting segment plus one, each with the dead snake as owner.
			Assert.Equal(other.skin.initLength + 1, corpses.Length);
			Assert.All(corpses, f => Assert.Same(other, f.owner));
			// Three corpses of scale 3 grow a segment only with corpseScale.
			foreach (var f in corpses.Take(3)) f.position = player.position;
			Do("wait 0.5");
			// Three corpses score 45, so 15 each.
			Assert.Equal(45, player.score);
			Assert.Equal(player.skin.initLength + 1, player.length);
			Assert.DoesNotContain("[Sound] dead", log.ToString());
			// y -44 lies beyond the border, so the next frame kills the player and plays the dead
			// sound.
			player.position = new Vector3(0, -44, 0);
			Player.Frame();
			Assert.False(player.alive);
			Assert.Contains("[Sound] dead", log.ToString());
		});
	}

	[Fact]
	public void ComputerSnakesHaveUniqueNamesSkinsAndSkillsChaseFoodTurnFromTheBorderFirstAndDefendAfterRepeatedEvasions()
	{
		Run(() => {
			Game(5, m => { m.baseSmartCount = 8; m.probeDistance = 6; });
			// Ordered by layer, highest first, which is the order the skill assertion below
			// expects: cannon, sneak, then rush for the rest.
			var ai = Snakes().Where(x => !x.isPlayer).OrderByDescending(x => x.gameObject.layer).ToArray();
			Assert.Equal(GameManager.instance.maxSnakes - 1, ai.Length);
			Assert.Equal(ai.Length, ai.Select(x => x.name).Distinct().Count());
			Assert.Equal(ai.Length, ai.Select(x => x.skin).Distinct().Count());
			Assert.Equal(new[] { "SkillCannon", "SkillSneak" }.Concat(Enumerable.Repeat("SkillRush", ai.Length - 2)), ai.Select(x => x.GetComponent<Skill>().GetType().Name));
			var c = ai.Select(x => x.GetComponent<AIController>()).ToArray();
			bool chased = false;
			AIController defender = null;
			for (int f = 0; f < 600 && defender == null; f++)
			{
				// Tries are taken before the frame, so the snake that turns on defendMode must
				// have had exactly 2 in the frame before.
				int[] tries = c.Select(x => x.evadeTries).ToArray();
				Player.Frame();
				chased |= c.Any(x => x.scanTarget != null);
				defender = c.FirstOrDefault(x => x.defendMode);
				if (defender != null) Assert.Equal(2, tries[Array.IndexOf(c, defender)]);
			}
			Assert.True(chased);
			Do("wait 3.1");
			Assert.False(defender.defendMode);
			// Reborn facing the border with food beside it: the snake turns for the middle, not the food.
			ai[0].Reborn(new Vector3(38, 0, 0));
			ai[0].head.angle = ai[0].targetAngle = 0;
			UnityEngine.Object.FindObjectOfType<Food>().transform.position = new Vector3(38, 2, 0);
			Do("wait 0.05");
			Assert.True(GameController.GetInstance().IsBorder(c[0].evadeTarget));
			// From x 38 and facing 0 degrees, a target angle near 180 points back toward the
			// middle.
			Assert.InRange(Mathf.DeltaAngle(ai[0].targetAngle, 180), -10, 10);
		});
	}

	[Fact]
	public void LeaderboardRanksARowPerSnakeByScoreThenKillsWithThePlayersRowInItsColour()
	{
		Run(() => {
			var game = Game(6, m => m.invincible = true);
			var player = game.player;
			Inward(player);
			Do("wait 3");
			var top = Snakes().First(x => !x.isPlayer);
			// Equal scores with one kill against none must put the computer snake first;
			// SetDirtyRecord and one frame bring the board up to date.
			top.score = player.score = 10000;
			top.kills = 1;
			player.kills = 0;
			game.SetDirtyRecord();
			Player.Frame();
			var snakes = Snakes().OrderBy(x => x.rank).ToArray();
			Assert.Equal(new[] { top, player }, snakes.Take(2));
			// Nine snakes ranked 1 to 9, with scores never rising down the list; the board holds
			// ten children.
			Assert.Equal(Enumerable.Range(1, 9), snakes.Select(x => x.rank));
			for (int i = 1; i < snakes.Length; i++) Assert.True(snakes[i - 1].score >= snakes[i].score);
			Assert.Equal(10, game.leaderboard.childCount);
			foreach (var x in snakes)
			{
				var row = game.leaderboard.Find(x.name);
				Assert.Equal(-30f * (x.rank - 1), row.localPosition.y);
				Assert.Equal(x.rank.ToString(), row.Find("Rank").GetComponent<Text>().text);
				Assert.Equal(x.score.ToString(), row.Find("Score").GetComponent<Text>().text);
				Assert.Equal(x.isPlayer ? Color.yellow : Color.white, row.Find("Name").GetComponent<Text>().color);
			}
		});
	}

	[Fact]
	public void SkillButtonShowsThePlayersSkillAtGameStart()
	{
		Run(() => {
			Game(7, m => m.playerSkillId = 1);
			Assert.Contains("Canvas/SkillButton: [image white SkillCannonIcon]", Screen());
		});
	}

	// Skin_Zebra grows at two points: a shrink must hand its growth point back to the segment before.
	[Fact]
	public void AShrinkMovesTheTailUpAndGrowthAfterItOnTwoGrowthPointsKeepsOneChain()
	{
		Run(() => {
			Start("--seed", "9");
			Do("wait 2.5");
			var m = GameManager.instance;
			m.playerOnly = true;
			m.skillConsumeInterval = 0.1f;
			m.GainCoins(1000);
			// Scrollbar 1 is the last skin, Skin_Zebra, costing 1000; the first Use click buys it
			// and the second starts the game.
			Do("drag Canvas/SkinScrollView/Scrollbar 1", "wait 1", "click Canvas/SkinScrollView/UseButton", "click Canvas/SkinScrollView/UseButton", "wait 1");
			var s = GameController.GetInstance().player;
			Assert.Equal("Skin_Zebra", s.skin.name);
			Inward(s);
			for (int i = 0; i < 3; i++) s.Grow(100);
			int grown = s.length;
			Do("press Skill");
			// Holding the skill with a 0.1 s consume interval shrinks the snake until one segment
			// is gone.
			Until(() => s.length == grown - 1);
			// The segments behind the removed one each move up one place: none lands on another.
			for (Body b = s.head.nextBody; b.nextBody != null; b = b.nextBody) Assert.True(Vector3.Distance(b.position, b.nextBody.position) > 0.1f);
			Do("release Skill");
			for (int i = 0; i < 2; i++) s.Grow(100);
			Do("wait 0.5");
			int chain = 0;
			for (Body b = s.head.nextBody; b != null; b = b.nextBody) chain++;
			// Walking nextBody from the segment after the head must count exactly length segments,
			// so the growth after the shrink left one unbroken chain.
			Assert.Equal(s.length, chain);
			Assert.Empty(Player.Errors);
		});
	}

	[Fact]
	public void NameLabelsFollowTheHeads()
	{
		Run(() => {
			Game(8);
			foreach (var s in Snakes())
			{
				var label = s.GetComponentInChildren<TextMesh>();
				Assert.Equal(s.name, label.text);
				Assert.Equal(s.position + new Vector3(0, 1.2f, 0), label.transform.position);
			}
		});
	}

	// A minute of a full arena as it is.
	[Fact]
	public void AMinuteOfAFullArenaRunsCleanComputerSnakesKeepOffTheBorderAndTheDeadAreRebornAtClearPoints()
	{
		Run(() => {
			var game = Game(3, null, true);
			var m = GameManager.instance;
			var ai = Snakes().Where(x => !x.isPlayer).ToArray();
			int reborn = 0;
			var scores = ai.Select(x => x.score).ToArray();
			// Over 3600 frames, a score lower than on the frame before marks a rebirth.
			for (int f = 0; f < 3600; f++)
			{
				Player.Frame();
				for (int i = 0; i < ai.Length; i++)
				{
					if (ai[i].score < scores[i])
					{
						reborn++;
						Assert.True(ai[i].alive && ai[i].kills == 0);
						// A reborn snake starts alive with no kills and no blocker within
						// bornDistance in the mask of its own layer.
						Assert.Empty(game.FindBlock(ai[i].position, m.bornDistance, 1 << ai[i].gameObject.layer));
					}
					scores[i] = ai[i].score;
				}
			}
			Assert.Empty(Player.Errors);
			// Between 3 and 20 rebirths in the minute, and at most one log line holding that text
			// that does not name the player.
			Assert.InRange(reborn, 3, 20);
			Assert.True(log.ToString().Split('\n').Count(l => l.Contains("撞墙") && !l.Contains(game.player.name)) <= 1);
		});
	}
}
