// Stand-in for Unity's data APIs (Resources, TextAsset, PlayerPrefs, JsonUtility, WWW).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] data;
		internal TextAsset(string name, byte[] bytes) { this.name = name; data = bytes; }
		public byte[] bytes { get { return data; } }
		public string text { get { return new StreamReader(new MemoryStream(data), Encoding.UTF8, true).ReadToEnd(); } }
	}

	public static class Resources
	{
		static readonly List<KeyValuePair<string, Object>> assets = new List<KeyValuePair<string, Object>>();
		static readonly HashSet<string> filesRead = new HashSet<string>();

		internal static void Add(string path, Object asset) { assets.Add(new KeyValuePair<string, Object>(path, asset)); }

		static void ReadFiles(string folder)
		{
			if (!filesRead.Add(folder)) return;
			// Assets are read from files in a Resources folder beside the executable, one folder
			// at a time, the first time that folder is asked for, so files added later are not
			// seen; Unity reads them from the built player's data.
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", folder);
			if (!Directory.Exists(dir)) return;
			foreach (string file in Directory.GetFiles(dir))
			{
				string name = Path.GetFileNameWithoutExtension(file);
				if (file.EndsWith(".meta")) continue;
				Add(folder.Length == 0 ? name : folder + "/" + name, new TextAsset(name, File.ReadAllBytes(file)));
			}
		}

		static string Folder(string path) { int i = path.LastIndexOf('/'); return i < 0 ? "" : path.Substring(0, i); }

		public static T Load<T>(string path) where T : Object
		{
			path = path.Trim('/');
			ReadFiles(Folder(path));
			foreach (var a in assets) if (a.Key == path && a.Value is T t && t != null) return t;
			return null;
		}

		public static T[] LoadAll<T>(string folder) where T : Object
		{
			folder = folder.Trim('/');
			ReadFiles(folder);
			var list = new List<T>();
			foreach (var a in assets) if (Folder(a.Key) == folder && a.Value is T t && t != null) list.Add(t);
			return list.ToArray();
		}
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "prefs.json"); } }

		internal static void Unload() { prefs = null; }

		static Dictionary<string, object> Prefs()
		{
			if (prefs != null) return prefs;
			prefs = new Dictionary<string, object>();
			if (!File.Exists(FilePath)) return prefs;
			using (var doc = JsonDocument.Parse(File.ReadAllText(FilePath)))
				foreach (var p in doc.RootElement.EnumerateObject())
				{
					prefs[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : (object)p.Value.GetInt32();
				}
			return prefs;
		}

		static T Get<T>(string key, T defaultValue) { return Prefs().TryGetValue(key, out object v) && v is T t ? t : defaultValue; }
		/// <summary>
		/// Every SetInt or SetString writes the whole file to disk at once, whereas Unity keeps
		/// changes in memory until Save is called or the application quits.
		/// </summary>
		static void Set(string key, object value) { Prefs()[key] = value; Save(); }

		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static bool HasKey(string key) { return Prefs().ContainsKey(key); }

		public static void Save()
		{
			var sb = new StringBuilder("{");
			foreach (var p in Prefs())
			{
				if (sb.Length > 1) sb.Append(',');
				sb.Append(JsonSerializer.Serialize(p.Key)).Append(':');
				sb.Append(p.Value is string str ? JsonSerializer.Serialize(str) : p.Value.ToString());
			}
			File.WriteAllText(FilePath, sb.Append('}').ToString());
		}
	}

	public static class JsonUtility
	{
		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json)) return null;
			object obj = Activator.CreateInstance(type, true);
			FromJsonOverwrite(json, obj);
			return obj;
		}

		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			if (string.IsNullOrEmpty(json)) return;
			JsonNode node;
			try { node = JsonNode.Parse(json); } catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
			if (!(node is JsonObject o)) throw new ArgumentException("JSON must represent an object type.");
			Fill(objectToOverwrite, o);
		}

		static void Fill(object obj, JsonObject json)
		{
			foreach (var f in Serialization.Fields(obj.GetType()))
			{
				object old = f.GetValue(obj);
				if (json.TryGetPropertyValue(f.Name, out JsonNode node))
					try { f.SetValue(obj, Read(node, f.FieldType, old)); } catch (Exception e) when (e is FormatException || e is InvalidOperationException || e is InvalidCastException || e is OverflowException) { }
				else if (old == null && IsPlainClass(f.FieldType)) f.SetValue(obj, Activator.CreateInstance(f.FieldType, true));
			}
		}

		static bool IsPlainClass(Type t) { return t.IsClass && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && !typeof(IList).IsAssignableFrom(t); }

		static object Read(JsonNode node, Type t, object old)
		{
			if (node == null || typeof(Object).IsAssignableFrom(t)) return old;
			if (node is JsonArray arr)
			{
				Type e = t.IsArray ? t.GetElementType() : t.IsGenericType ? t.GetGenericArguments()[0] : typeof(object);
				var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(e));
				foreach (var item in arr) list.Add(Read(item, e, null));
				if (!t.IsArray) return list;
				var a = Array.CreateInstance(e, list.Count);
				list.CopyTo(a, 0);
				return a;
			}
			if (node is JsonObject o)
			{
				object obj = old ?? Activator.CreateInstance(t, true);
				Fill(obj, o);
				return obj;
			}
			var v = node.AsValue();
			var kind = v.GetValueKind();
			var c = CultureInfo.InvariantCulture;
			if (t == typeof(string)) return kind == JsonValueKind.String ? v.GetValue<string>() : v.ToJsonString();
			if (t == typeof(bool)) return kind == JsonValueKind.String ? bool.Parse(v.GetValue<string>()) : kind == JsonValueKind.True || kind == JsonValueKind.Number && v.GetValue<double>() != 0;
			double d = kind == JsonValueKind.String ? double.Parse(v.GetValue<string>(), c) : v.GetValue<double>();
			if (t.IsEnum) return Enum.ToObject(t, (long)d);
			return Convert.ChangeType(d, t, c);
		}

		public static string ToJson(object obj) { return ToJson(obj, false); }
		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null) return "";
			return Write(obj, obj.GetType()).ToJsonString(new JsonSerializerOptions { WriteIndented = prettyPrint });
		}

		static JsonNode Write(object v, Type t)
		{
			if (typeof(Object).IsAssignableFrom(t)) return new JsonObject { ["instanceID"] = v is Object o && o != null ? o.GetInstanceID() : 0 };
			if (t == typeof(string)) return JsonValue.Create((string)v ?? "");
			if (t == typeof(bool)) return JsonValue.Create((bool)v);
			if (t == typeof(float)) return JsonValue.Create((float)v);
			if (t == typeof(double)) return JsonValue.Create((double)v);
			if (t.IsEnum || t.IsPrimitive) return JsonValue.Create(Convert.ToInt64(v));
			if (typeof(IList).IsAssignableFrom(t))
			{
				Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				var arr = new JsonArray();
				if (v != null) foreach (var item in (IList)v) arr.Add(Write(item, e));
				return arr;
			}
			var json = new JsonObject();
			if (v == null) v = Activator.CreateInstance(t, true);
			foreach (var f in Serialization.Fields(t)) json[f.Name] = Write(f.GetValue(v), f.FieldType);
			return json;
		}
	}

	public class WWW : CustomYieldInstruction
	{
		// http_proxy is read when the first request is made, so a run can point the game at the backend stand-in.
		static readonly HttpClient client = Client();
		static HttpClient Client()
		{
			var proxy = Environment.GetEnvironmentVariable("http_proxy");
			var handler = new HttpClientHandler { UseProxy = !string.IsNullOrEmpty(proxy) };
			if (handler.UseProxy) handler.Proxy = new System.Net.WebProxy(proxy);
			// A request that takes longer than ten seconds fails, with the exception's message as
			// error; Unity's WWW sets no such time limit.
			return new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(10) };
		}
		volatile bool done;
		byte[] data = new byte[0];
		string err = "";

		public string url { get; private set; }
		public byte[] bytes { get { return data; } }
		public string text { get { return done ? Encoding.UTF8.GetString(data) : ""; } }
		public string error { get { return done ? err : null; } }
		// A waiting coroutine waits for the reply, so a request always finishes on the frame after it was made.
		public override bool keepWaiting { get { request.Wait(); return !done; } }
		readonly Task request;

		public WWW(string url) : this(url, (byte[])null) { }
		public WWW(string url, byte[] postData) { this.url = url; request = Task.Run(() => Run(postData)); }

		async Task Run(byte[] postData)
		{
			try
			{
				HttpResponseMessage r;
				if (postData == null) r = await client.GetAsync(url);
				else
				{
					var content = new ByteArrayContent(postData);
					content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
					r = await client.PostAsync(url, content);
				}
				data = await r.Content.ReadAsByteArrayAsync();
				err = r.IsSuccessStatusCode ? "" : (int)r.StatusCode + " " + r.ReasonPhrase;
			}
			catch (Exception e) { err = e.Message; }
			done = true;
		}

	}
}
