using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each launch runs in a fresh load of the engine, the game and the host, as a new start of the program.
public static class Launch
{
	class Fresh : AssemblyLoadContext
	{
		public Fresh() : base(true) { }
		protected override Assembly Load(AssemblyName name)
		{
			var path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
			return name.Name.StartsWith("xunit") || name.Name.StartsWith("System") || !File.Exists(path) ? null : LoadFromAssemblyPath(path);
		}
	}

	// Runs a test body (a lambda that captures nothing) in a fresh launch; args reach the body.
	public static void Run(Delegate body, params object[] args)
	{
		var context = new Fresh();
		try
		{
			var module = context.LoadFromAssemblyPath(typeof(Launch).Assembly.Location).ManifestModule;
			var method = module.ResolveMethod(body.Method.MetadataToken);
			var target = method.IsStatic ? null : Activator.CreateInstance(method.DeclaringType, true);
			method.Invoke(target, args);
		}
		catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
		finally { context.Unload(); }
	}

	public static string NewFolder()
	{
		var dir = Path.Combine(Path.GetTempPath(), "snake-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	// Inside a body: starts the game with the host's options and returns what it prints.
	public static StringWriter Start(params string[] args)
	{
		var log = new StringWriter();
		Player.Log = log;
		Player.dataPath = NewFolder();
		Host.Program.Start(args);
		return log;
	}

	public static void Do(params string[] commands)
	{
		foreach (var c in commands) Host.Program.Run(c);
	}

	// Runs frames (at most ten simulated seconds) until done holds.
	public static void Until(Func<bool> done)
	{
		for (int i = 0; i < 600 && !done(); i++) Player.Frame();
		Assert.True(done());
	}

	public static string Screen()
	{
		var before = Player.Log;
		Player.Log = new StringWriter();
		Host.Program.Show();
		var screen = Player.Log.ToString();
		Player.Log = before;
		return screen;
	}

	// The backend stand-in on a free port; the game reaches it through http_proxy until it is disposed.
	public sealed class Backend : IDisposable
	{
		readonly Process process;
		public readonly string proxy;

		public Backend()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			process = Process.Start(new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Server.dll") + "\" " + port) { RedirectStandardOutput = true });
			process.OutputDataReceived += (s, e) => { };
			process.BeginOutputReadLine();
			proxy = "http://127.0.0.1:" + port;
			for (int i = 0; i < 100; i++)
			{
				try { using (new TcpClient("127.0.0.1", port)) break; }
				catch (SocketException) { System.Threading.Thread.Sleep(100); }
			}
			Environment.SetEnvironmentVariable("http_proxy", proxy);
		}

		public void Dispose()
		{
			Environment.SetEnvironmentVariable("http_proxy", null);
			process.Kill();
			process.WaitForExit();
		}
	}
}
