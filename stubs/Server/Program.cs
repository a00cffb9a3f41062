// Stand-in for the game maker's backend: remote config, promo reward, share reward, share virus and images.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;

var port = args.Length > 0 ? args[0] : "8088";
var http = Listen("*") ?? Listen("127.0.0.1", "localhost");
if (http == null) { Console.Error.WriteLine("[Server] cannot listen on " + port); return 1; }
var done = new HashSet<(string, string)>();
var shared = new HashSet<string>();
var visits = new Dictionary<string, int[]>(); // total, today, gains
var png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR42mNgAAIAAAUAAen63NgAAAAASUVORK5CYII=");
Print("listening on " + port);
while (true)
{
	var c = http.GetContext();
	try
	{
		var q = c.Request.QueryString;
		var path = c.Request.Url.AbsolutePath.TrimEnd('/');
		Print($"{c.Request.HttpMethod} {c.Request.Url.PathAndQuery}");
		string id = q["id"] ?? "", uid = q["uid"], body;
		var type = "application/json";
		byte[] bytes = null;
		switch (path)
		{
			case "/config": body = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "config.json")); break;
			case "/excitation":
				if (q["type"] == "setComplete") done.Add((uid, q["package"]));
				var m = q["topackage"];
				body = m == null ? Ok() : Ok($"{{\"complete\":{(done.Any(d => d.Item1 == uid && Md5(d.Item2).Equals(m, StringComparison.OrdinalIgnoreCase)) ? "true" : "false")}}}");
				break;
			case "/sharereward": shared.Add(id); type = "text/html"; body = Page("Thanks! Your friend gets the reward."); break;
			case "/sharereward/check": body = shared.Contains(id) ? Ok() : "{\"code\":1,\"msg\":\"not shared\"}"; break;
			case "/sharevirus":
				var v = Visit(id); v[0]++; v[1]++; v[2] += 10;
				type = "text/html"; body = Page("Thanks! Your friend gets 10 coins.");
				break;
			case "/sharevirus/check": var s = Visit(id); body = Ok($"{{\"total\":{s[0]},\"today\":{s[1]},\"gains\":{s[2]}}}"); break;
			case "/sharevirus/reset": Visit(id)[2] = 0; body = Ok(); break;
			default:
				body = null;
				if (path.EndsWith(".png", StringComparison.OrdinalIgnoreCase)) { type = "image/png"; bytes = png; }
				else { type = "text/html"; body = "<html><body>ok</body></html>"; }
				break;
		}
		bytes ??= Encoding.UTF8.GetBytes(body);
		c.Response.ContentType = type == "image/png" ? type : type + "; charset=utf-8";
		c.Response.ContentLength64 = bytes.Length;
		c.Response.OutputStream.Write(bytes);
		c.Response.Close();
	}
	catch (Exception e) { Print("error " + e.Message); try { c.Response.Abort(); } catch { } }
}

HttpListener Listen(params string[] hosts)
{
	var l = new HttpListener();
	foreach (var h in hosts) l.Prefixes.Add($"http://{h}:{port}/");
	try { l.Start(); return l; } catch { l.Close(); return null; }
}
int[] Visit(string id) => visits.TryGetValue(id, out var v) ? v : visits[id] = new int[3];
static void Print(string s) { Console.WriteLine("[Server] " + s); Console.Out.Flush(); }
static string Ok(string res = null) => "{\"code\":0,\"msg\":\"ok\"" + (res == null ? "" : ",\"res\":" + res) + "}";
static string Md5(string s) => Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(s ?? "")));
static string Page(string text) => $"<html><body><h1>{text}</h1></body></html>";
