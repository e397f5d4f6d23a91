using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Test helper: a fresh engine with its own save folder for each test.
/// </summary>
public abstract class World : IDisposable
{
	protected readonly string DataFolder = Path.Combine(Path.GetTempPath(), "golf-tests-" + Guid.NewGuid().ToString("N"));

	protected World()
	{
		Application.platform = RuntimePlatform.Android;
		Scenes.ServerUrl = "http://127.0.0.1:1/";
		Restart();
	}

	/// <summary>
	/// Starts a new run of the game: every object goes, and saves are read again from the folder.
	/// </summary>
	protected void Restart()
	{
		Engine.Reset();
		Application.persistentDataPath = DataFolder;
		Scenes.Register();
		// Plugin events are static: handlers of an earlier test's objects are dropped.
		foreach (FieldInfo field in typeof(Store).Assembly.GetTypes().SelectMany(t => t.GetFields(BindingFlags.Public | BindingFlags.Static)))
		{
			if (typeof(Delegate).IsAssignableFrom(field.FieldType))
			{
				field.SetValue(null, null);
			}
		}
		AdMobAndroid.Fill = ChartBoostAndroid.Fill = FlurryAndroid.Fill = true;
		Store.ClearForTest();
	}

	/// <summary>
	/// Starts the backend stand-in on a free port with the given config document, or its own when
	/// none is given, and points the scenes at it.
	/// </summary>
	protected BackendServer StartServer(string config)
	{
		string folder = Path.Combine(DataFolder, "server");
		Directory.CreateDirectory(folder);
		File.Copy(Path.Combine(AppContext.BaseDirectory, "accounts.json"), Path.Combine(folder, "accounts.json"), true);
		File.WriteAllText(Path.Combine(folder, "config.json"), config ?? File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "config.json")));
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		BackendServer server = new BackendServer(port, folder, TimeSpan.FromMinutes(30));
		server.Start();
		servers.Add(server);
		Scenes.ServerUrl = server.Url + "/";
		return server;
	}

	private readonly List<BackendServer> servers = new List<BackendServer>();

	/// <summary>
	/// Runs frames in real time until the condition holds, for at most the given seconds, since
	/// answers over HTTP take real time.
	/// </summary>
	protected static bool RunUntil(Func<bool> condition, float seconds)
	{
		System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		double last = 0;
		while (!condition() && clock.Elapsed.TotalSeconds < seconds)
		{
			System.Threading.Thread.Sleep(2);
			double now = clock.Elapsed.TotalSeconds;
			Engine.Step((float)(now - last));
			last = now;
		}
		return condition();
	}

	/// <summary>
	/// Loads a scene as the example host builds it and runs half a second of frames, after the
	/// start menu's load when it is the preloader.
	/// </summary>
	protected static void Load(string scene)
	{
		Engine.LoadScene(scene);
		Engine.Run(scene == "Preloader" ? AsyncOperation.LoadSeconds + 0.5f : 0.5f);
	}

	protected static T Find<T>() where T : UnityEngine.Object
	{
		return (T)UnityEngine.Object.FindObjectOfType(typeof(T));
	}

	/// <summary>
	/// A new object with the given components; Awake runs once the build is done.
	/// </summary>
	protected static GameObject Make(string name, params Type[] components)
	{
		return new GameObject(name, components);
	}

	public void Dispose()
	{
		foreach (BackendServer server in servers)
		{
			server.Stop();
		}
		Engine.Reset();
		if (Directory.Exists(DataFolder))
		{
			Directory.Delete(DataFolder, true);
		}
	}
}
