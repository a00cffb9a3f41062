// Unity's part: the Splash, Home and Game scenes, built in code with the objects the scripts look up.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static class Scenes
	{
		/// <summary>
		/// Set by --debug before Register runs; Splash copies it onto the GameManager.
		/// </summary>
		public static bool debug;

		public static void Register()
		{
			// Layers come first because Prefabs.Build and the Game scene look up Food and Border
			// by name.
			Player.SetLayer("Border", 8);
			Player.SetLayer("Food", 9);
			Player.SetLayer("Sneak", 10);
			Player.SetLayer("Snake0", 20);
			Prefabs.Build();
			// Each scene is registered with the method that builds its objects.
			Player.AddScene("Splash", Splash);
			Player.AddScene("Home", Home);
			Player.AddScene("Game", Game);
		}

		/// <summary>
		/// Creates a top-level object without a RectTransform, unlike Prefabs.Child.
		/// </summary>
		static GameObject Root(string name, params System.Type[] types)
		{
			var go = new GameObject(name);
			foreach (var t in types) go.AddComponent(t);
			return go;
		}

		static void Splash()
		{
			var manager = Root("GameManager", typeof(AudioSource), typeof(GameManager)).GetComponent<GameManager>();
			manager.debug = debug;
			manager.canRevive = true;
			manager.baseCannonCount = 1;
			// These prefabs come from Prefabs.all, which Register filled through Build before any
			// scene loads.
			manager.snakePrefab = Prefabs.all["Snake"];
			manager.namePrefab = Prefabs.all["Name"];
			manager.skinItemPrefab = Prefabs.all["SkinItem"];
			manager.foodPrefabs = new[] { Prefabs.all["Food"] };
			manager.skillConfigs = new[] { Skill("SkillRush"), Skill("SkillCannon"), Skill("SkillSneak") };
			manager.snakeNamesTextEN = Resources.Load<TextAsset>("SnakeNamesEN");
			manager.snakeNamesTextCN = Resources.Load<TextAsset>("SnakeNamesCN");
			manager.snakeNamesTextCT = Resources.Load<TextAsset>("SnakeNamesCT");
			Root("BgmController", typeof(AudioSource), typeof(BgmController));
			Root("SplashController", typeof(SplashController));
		}

		static GameManager.SkillConfig Skill(string name)
		{
			var icon = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
			// Each skill icon is a 1x1 sprite named after its skill, such as SkillRushIcon, so
			// icons can be told apart by name.
			icon.name = name + "Icon";
			return new GameManager.SkillConfig { name = name, icon = icon };
		}

		static GameObject Canvas()
		{
			// Named Canvas because Panel.Open, Toast and Program.Show all find it by that name.
			return new GameObject("Canvas", typeof(RectTransform));
		}

		static void Meteorite(GameObject canvas)
		{
			var meteorite = Prefabs.Child(canvas, "Meteorite", typeof(MeteoriteController)).GetComponent<MeteoriteController>();
			meteorite.rotationSpeedMin = 10;
			meteorite.rotationSpeedMax = 30;
		}

		static void Home()
		{
			var canvas = Canvas();
			canvas.AddComponent<HomeController>();
			// FreeCoin starts inactive, so Show leaves it out until something activates it.
			Prefabs.Button(canvas, "FreeCoin").gameObject.SetActive(false);
			var title = Prefabs.Text(canvas, "Title", "SNAKE ARENA").gameObject.AddComponent<TweenMove>();
			title.offsetMode = true;
			title.position = new Vector3(0, 10, 0);
			title.loopType = iTween.LoopType.pingPong;
			Prefabs.Child(canvas, "Nickname", typeof(InputField), typeof(InputNickname));
			Prefabs.Child(canvas, "Music", typeof(Image), typeof(Button), typeof(MusicController));
			Prefabs.Child(canvas, "Sound", typeof(Image), typeof(Button), typeof(SoundController));
			Prefabs.Text(canvas, "CoinText").gameObject.AddComponent<CoinText>();
			var view = Prefabs.Child(canvas, "SkinScrollView", typeof(SkinScrollView));
			Prefabs.Child(view, "Scrollbar", typeof(Scrollbar));
			Prefabs.Text(Prefabs.Button(view, "UseButton").gameObject, "Text");
			Prefabs.Child(Prefabs.Child(view, "Viewport"), "Content").GetComponent<RectTransform>().sizeDelta = new Vector2(1000, 200);
			Meteorite(canvas);
		}

		static void Game()
		{
			// Foods takes the Food layer; Snakes and Bodies start as empty parents.
			Root("Foods").layer = LayerMask.NameToLayer("Food");
			Root("Snakes");
			Root("Bodies");
			var camera = Root("Main Camera", typeof(Camera), typeof(CameraFollow));
			// The MainCamera tag lets Camera.main find this camera.
			camera.tag = "MainCamera";
			camera.transform.position = new Vector3(0, 0, -10);
			Border();
			var canvas = Canvas();
			Prefabs.Child(canvas, "SkillButton", typeof(Image), typeof(SkillButton));
			var leaderboard = Prefabs.Child(canvas, "Leaderboard");
			var record = Prefabs.Child(leaderboard, "Record", typeof(Record));
			record.transform.localPosition = new Vector3(0, -30, 0);
			record.GetComponent<Record>().color = new[] { Color.yellow, Color.white };
			foreach (var text in new[] { "Rank", "Name", "Score" }) Prefabs.Text(record, text);
			// The Record template is inactive, so Show does not print it.
			record.SetActive(false);
			Root("GameController").AddComponent<GameController>().leaderboard = leaderboard.transform;
			Meteorite(canvas);
		}

		// The arena's edge: rings of sphere colliders just outside worldRadius, at z 0 and at the sneak depth.
		static void Border()
		{
			var border = Root("Border");
			// With ring = 45, count = ceil(2π·45/2) = ceil(141.4) = 142 spheres per ring, about
			// 1.99 apart, well under their diameter of 4, so the wall has no gaps; two depths make
			// 284 walls.
			const float radius = 2, ring = 43 + radius;
			int count = Mathf.CeilToInt(2 * Mathf.PI * ring / radius);
			foreach (var z in new[] { 0f, 10f })
				for (int i = 0; i < count; i++)
				{
					var a = 2 * Mathf.PI * i / count;
					var go = new GameObject("Wall");
					go.layer = LayerMask.NameToLayer("Border");
					go.transform.SetParent(border.transform);
					go.transform.position = new Vector3(ring * Mathf.Cos(a), ring * Mathf.Sin(a), z);
					go.AddComponent<SphereCollider>().radius = radius;
				}
		}
	}
}
