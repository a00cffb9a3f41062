// The example that does Unity's part: starts the game, runs the player loop and takes typed commands.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static class Program
	{
		/// <summary>
		/// Reads commands until the input ends or a quit command arrives, and always returns 0.
		/// </summary>
		public static int Main(string[] args)
		{
			Start(args);
			string line;
			while ((line = Console.ReadLine()) != null && Run(line)) { }
			return 0;
		}

		// --seed N, --debug, --language EN|CN|CT, --data DIR, --ads fill|nofill|skip; then loads Splash.
		public static void Start(params string[] args)
		{
			for (int i = 0; i < args.Length; i++)
			{
				// A missing value reads as empty: --language then falls to English, while --seed
				// fails in int.Parse.
				string next = i + 1 < args.Length ? args[i + 1] : "";
				switch (args[i])
				{
					case "--seed": Player.Seed(int.Parse(next)); i++; break;
					case "--debug": Scenes.debug = true; break;
					case "--language":
						// Any value other than CN or CT, EN included, gives English.
						Player.language = next == "CN" ? SystemLanguage.ChineseSimplified : next == "CT" ? SystemLanguage.ChineseTraditional : SystemLanguage.English;
						i++;
						break;
					case "--data": Player.dataPath = Path.GetFullPath(next); i++; break;
					case "--ads": Player.ads = next; i++; break;
					default: throw new ArgumentException("unknown option " + args[i]);
				}
			}
			// Options are read first, so --debug and --seed are already set when the scenes are
			// registered and Splash loads.
			Scenes.Register();
			Player.LoadScene("Splash");
		}

		// One typed command; every input command takes one frame. Returns false on quit.
		public static bool Run(string line)
		{
			// Splits into at most three pieces, so the last keeps its inner spaces: "type
			// Canvas/Nickname Big Snake" gives arg Canvas/Nickname and rest "Big Snake".
			var words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) return true;
			string arg = words.Length > 1 ? words[1] : "", rest = words.Length > 2 ? words[2] : "";
			switch (words[0])
			{
				case "quit": return false;
				// wait and show return without the extra frame, and an unknown command is only
				// logged, also without a frame.
				case "wait": Player.Run(float.Parse(arg, CultureInfo.InvariantCulture)); return true;
				case "show": Show(); return true;
				case "axis": Player.SetAxis(arg, float.Parse(rest, CultureInfo.InvariantCulture)); break;
				// Only Space is treated as a key; any other name is a button.
				case "press": if (arg == "Space") Player.PressKey(KeyCode.Space); else Player.PressButton(arg); break;
				case "release": if (arg == "Space") Player.ReleaseKey(KeyCode.Space); else Player.ReleaseButton(arg); break;
				case "click":
					var button = Component<Button>(arg);
					// A missing or non-interactable button is skipped, but the frame still runs.
					if (button != null && button.interactable) button.onClick.Invoke();
					break;
				case "type":
					var input = Component<InputField>(arg);
					if (input == null) break;
					input.text = rest;
					input.onEndEdit.Invoke(rest);
					break;
				case "drag":
					var bar = Component<Scrollbar>(arg);
					if (bar == null) break;
					// The drag messages go to the scrollbar and to each parent, so a scroll view
					// above it sees the drag begin and end around the value change.
					Upwards(bar.transform, "OnBeginDrag");
					bar.value = float.Parse(rest, CultureInfo.InvariantCulture);
					Upwards(bar.transform, "OnEndDrag");
					break;
				case "send":
					var target = Find(arg);
					var parts = rest.Split(new[] { ' ' }, 2);
					// The argument is parsed by Value; with no argument, SendMessage receives
					// null.
					if (target != null) target.SendMessage(parts[0], parts.Length > 1 ? Value(parts[1]) : null);
					break;
				default: Player.Log.WriteLine("[Host] unknown command: " + line); return true;
			}
			Player.Frame();
			return true;
		}

		/// <summary>
		/// Tries int first, then float, then bool, and otherwise keeps the string: "3" gives int 3,
		/// "2.5" a float, "True" a bool and "abc" the text.
		/// </summary>
		static object Value(string text)
		{
			int i;
			float f;
			bool b;
			if (int.TryParse(text, out i)) return i;
			if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) return f;
			if (bool.TryParse(text, out b)) return b;
			return text;
		}

		static GameObject Find(string path)
		{
			var go = GameObject.Find(path);
			if (go == null) Player.Log.WriteLine("[Host] not found: " + path);
			return go;
		}

		static T Component<T>(string path) where T : Component
		{
			var go = Find(path);
			return go == null ? null : go.GetComponent<T>();
		}

		static void Upwards(Transform t, string message)
		{
			// DontRequireReceiver lets objects without the handler pass silently.
			for (; t != null; t = t.parent) t.gameObject.SendMessage(message, null, SendMessageOptions.DontRequireReceiver);
		}

		// The screen as text: the scene, then each active UI element and panel by path.
		public static void Show()
		{
			Player.Log.WriteLine("scene: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
			var canvas = GameObject.Find("Canvas");
			if (canvas != null) Show(canvas.transform, "Canvas");
		}

		/// <summary>
		/// Walks the tree depth-first. An inactive object ends its whole branch, since its children
		/// are inactive in the hierarchy too. A line is printed only when some tag applies, for
		/// example Canvas/Title: "SNAKE ARENA".
		/// </summary>
		static void Show(Transform t, string path)
		{
			var go = t.gameObject;
			if (!go.activeInHierarchy) return;
			string line = "";
			if (go.GetComponent<Panel>() != null) line += " [panel]";
			if (go.GetComponent<SkinItem>() is SkinItem item && item.skin != null) line += " [skin " + item.skin.name + (item.selected ? ", selected" : "") + "]";
			if (go.GetComponent<Button>() != null) line += " [button]";
			// An InputField's own text takes the place of a Text on the same object.
			if (go.GetComponent<InputField>() is InputField input) line += " [input] \"" + input.text + "\"";
			else if (go.GetComponent<Text>() is Text text) line += " \"" + text.text + "\"";
			if (go.GetComponent<Scrollbar>() is Scrollbar bar) line += " [scrollbar " + bar.value.ToString("0.00", CultureInfo.InvariantCulture) + "]";
			// The fill is shown only below 1, for example on the revive circle, and the sprite
			// name only when it is not empty.
			if (go.GetComponent<Image>() is Image image)
				line += " [image " + Name(image.color) + (image.fillAmount < 1 ? " fill " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture) : "")
					+ (image.sprite != null && image.sprite.name != "" ? " " + image.sprite.name : "") + "]";
			if (line != "") Player.Log.WriteLine(path + ":" + line);
			foreach (Transform child in t) Show(child, path + "/" + child.name);
		}

		static string Name(Color c)
		{
			// Any color other than exact white or black prints as Unity's RGBA string.
			return c == Color.white ? "white" : c == Color.black ? "black" : c.ToString();
		}
	}
}
