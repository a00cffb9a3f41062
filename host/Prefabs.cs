// Unity's part: the prefabs, built in code with the components and inspector values the scripts use.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	// Stands in for the small script on a panel button that calls the matching GameManager method.
	public class GameManagerButton : MonoBehaviour
	{
		/// <summary>
		/// Holds the name of a public GameManager method; the panel loop in Build sets it to the
		/// button's own name, such as GotoRate.
		/// </summary>
		public string method;

		void Start()
		{
			// Looks the method up by name on each click and passes Type.Missing for every
			// parameter, so optional parameters take their defaults; it is invoked on
			// GameManager.instance.
			GetComponent<Button>().onClick.AddListener(() => {
				var m = typeof(GameManager).GetMethod(method);
				m.Invoke(GameManager.instance, Array.ConvertAll(m.GetParameters(), p => Type.Missing));
			});
		}
	}

	public static class Prefabs
	{
		/// <summary>
		/// Holds every prefab made by Add, keyed by name; a second Add with the same name replaces
		/// the entry. Scenes reads Snake, Name, SkinItem and Food from here, and Build reads back
		/// the Rainbow and Zebra skins.
		/// </summary>
		public static readonly Dictionary<string, GameObject> all = new Dictionary<string, GameObject>();

		/// <summary>
		/// Creates a UI child with a RectTransform and then the given components in order;
		/// SetParent with false keeps the local position instead of the world position.
		/// </summary>
		public static GameObject Child(GameObject parent, string name, params Type[] types)
		{
			var go = new GameObject(name, typeof(RectTransform));
			go.transform.SetParent(parent.transform, false);
			foreach (var t in types) go.AddComponent(t);
			return go;
		}

		public static Button Button(GameObject parent, string name, UnityEngine.Object target = null, string method = null)
		{
			var button = Child(parent, name, typeof(Image), typeof(Button)).GetComponent<Button>();
			// Adds a persistent listener only when a target is given, so the Replay and Get
			// buttons get none here.
			if (target != null) Player.AddPersistentListener(button.onClick, target, method);
			return button;
		}

		public static Text Text(GameObject parent, string name, string text = "")
		{
			var t = Child(parent, name, typeof(Text)).GetComponent<Text>();
			t.text = text;
			return t;
		}

		/// <summary>
		/// Registers the prefab both in all and as a resource under "Prefabs/" plus its name.
		/// </summary>
		static GameObject Add(string name)
		{
			var go = Player.Prefab(name);
			all[name] = go;
			Player.AddResource("Prefabs/" + name, go);
			return go;
		}

		/// <summary>
		/// Models are not passed through Add, so they are in neither all nor the resources; they
		/// exist only as segment content or as a skin's shopPrefab.
		/// </summary>
		static GameObject Model(string name)
		{
			var go = Player.Prefab(name);
			go.AddComponent<MeshRenderer>().material = new Material(name);
			return go;
		}

		/// <summary>
		/// Builds a segment prefab from its Body or Head script pointing at the model, a sphere
		/// collider of radius 0.5 and an empty Content child.
		/// </summary>
		static T Segment<T>(string name, GameObject content) where T : Body
		{
			var go = Add(name);
			var body = go.AddComponent<T>();
			body.contentObj = content;
			go.AddComponent<SphereCollider>().radius = 0.5f;
			new GameObject("Content").transform.SetParent(go.transform, false);
			return body;
		}

		public static void Build()
		{
			var head = Segment<Head>("Head", Model("HeadModel"));
			// Only the head gets a Rigidbody and a trigger collider; the body segments keep solid
			// colliders.
			head.gameObject.AddComponent<Rigidbody>();
			head.GetComponent<SphereCollider>().isTrigger = true;
			var body = Segment<Body>("Body", Model("BodyModel"));
			var stripe = Segment<Body>("BodyStripe", Model("StripeModel"));
			var dot = Segment<Body>("BodyDot", Model("DotModel"));

			var food = Add("Food");
			food.layer = LayerMask.NameToLayer("Food");
			food.AddComponent<Food>();
			food.AddComponent<MeshRenderer>();
			food.AddComponent<SphereCollider>().isTrigger = true;

			Add("Snake").AddComponent<Snake>();
			Add("Name").AddComponent<TextMesh>();

			var item = Add("SkinItem");
			item.AddComponent<SkinItem>();
			Child(Child(item, "Skin"), "Content");
			Child(item, "SelectedBorder", typeof(Image)).SetActive(false);
			Text(Child(item, "Cost"), "Text");

			// Skins: costs 0 and up; Skin_Rainbow loops its special bodies, Skin_Zebra has special bodies.
			var skins = new[] { "Blue", "Green", "Red", "Yellow", "Purple", "Orange", "Rainbow", "Zebra", "Gold" };
			// costs is matched to skins by index and must be at least as long. initLength cycles
			// through 5, 6 and 7: Blue 5, Green 6, Red 7, Yellow 5, and Gold (i = 8) 7.
			var costs = new[] { 0, 0, 100, 200, 300, 500, 800, 1000, 2000 };
			for (int i = 0; i < skins.Length; i++)
			{
				var skin = Add("Skin_" + skins[i]).AddComponent<Skin>();
				skin.cost = costs[i];
				skin.initLength = 5 + i % 3;
				skin.headPrefab = head.gameObject;
				skin.bodyprefab = body.gameObject;
				skin.foodMaterial = new Material(skins[i]);
				skin.shopPrefab = Model("Shop_" + skins[i]);
				// Every skin starts with empty special bodies and increase indexes; Rainbow and
				// Zebra are changed after the loop.
				skin.specialBodies = new Skin.SpecialBody[0];
				skin.increaseIndexs = new int[0];
			}
			// Looked up by the names the loop gave them, so these names must appear in skins.
			var rainbow = all["Skin_Rainbow"].GetComponent<Skin>();
			rainbow.isLoop = true;
			rainbow.specialBodies = new[] { new Skin.SpecialBody { index = 0, bodyPrefab = stripe.gameObject }, new Skin.SpecialBody { index = 1, bodyPrefab = dot.gameObject } };
			var zebra = all["Skin_Zebra"].GetComponent<Skin>();
			zebra.specialBodies = new[] { new Skin.SpecialBody { index = 1, bodyPrefab = stripe.gameObject } };
			zebra.increaseIndexs = new[] { 1, 3 };
			zebra.allRotation = true;

			var gameOver = Add("GameOverPanel");
			gameOver.AddComponent<RectTransform>();
			gameOver.AddComponent<GameOverPanel>();
			var inner = Child(gameOver, "InnerPanel");
			Text(inner, "Score");
			Text(inner, "Kills");
			Button(inner, "Replay");

			var revive = Panel<RevivePanel>("RevivePanel", out inner);
			Child(inner, "ReviveTitle", typeof(ReviveTitle), typeof(Text)).GetComponent<Text>().text = "Revive?";
			// Sets up the revive countdown. The Circle tween runs its fill from 1 to 0 over 5 and
			// then calls ReliveTime.OnTweenComplete, and ReliveTime's closeEvent cancels the
			// panel. The video button can stop the countdown and close the panel.
			var time = Child(inner, "ReliveTime", typeof(ReliveTime)).GetComponent<ReliveTime>();
			Player.AddPersistentListener(time.closeEvent, revive, "Cancel");
			Text(time.gameObject, "Text");
			var circle = Child(time.gameObject, "Circle", typeof(Image), typeof(TweenFillAmount)).GetComponent<TweenFillAmount>();
			circle.from = 1;
			circle.to = 0;
			circle.time = 5;
			Player.AddPersistentListener(circle.onComplete, time, "OnTweenComplete");
			var video = Button(inner, "VideoRelive").gameObject.AddComponent<VideoRelive>();
			Player.AddPersistentListener(video.setStopEvent, time, "SetStop");
			Player.AddPersistentListener(video.closeEvent, revive, "Close");

			Panel<NotEnoughCoin>("NotEnoughCoin", out inner);
			Button(inner, "Get");

			var promo = Panel<PromoPanel>("PromoPanel", out inner);
			Child(inner, "Image", typeof(Image), typeof(WebImage));
			Button(inner, "Download", promo, "Download");

			// Lists pairs of a panel name and a button name, which the loop reads two at a time,
			// so the array needs an even length. Each button both closes its panel and calls the
			// GameManager method of its own name.
			var panels = new[] { "RatePanel", "GotoRate", "RateForRewardPanel", "GotoRate", "UpgradePanel", "GotoUpgrade",
				"ShareRewardPanel", "ShareReward", "ShareVirusPanel", "ShareVirus" };
			for (int i = 0; i < panels.Length; i += 2)
			{
				var panel = Panel<Panel>(panels[i], out inner);
				var button = Button(inner, panels[i + 1], panel, "Close");
				button.gameObject.AddComponent<GameManagerButton>().method = panels[i + 1];
			}

			// Registers the sounds under "Sounds/" plus each name.
			foreach (var sound in new[] { "kill", "dead", "rush" }) Player.AddResource("Sounds/" + sound, new AudioClip(sound));
		}

		// A panel with a blank area that may cancel it, an inner panel and a close button.
		static T Panel<T>(string name, out GameObject inner) where T : Panel
		{
			var go = Add(name);
			go.AddComponent<RectTransform>();
			var panel = go.AddComponent<T>();
			Button(go, "Blank", panel, "OnClickBlank");
			inner = Child(go, "InnerPanel");
			Button(inner, "Close", panel, "Cancel");
			return panel;
		}
	}
}
