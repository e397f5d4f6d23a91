using System;
using System.IO;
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
		Engine.Reset();
		Application.persistentDataPath = DataFolder;
		Application.platform = RuntimePlatform.Android;
		Scenes.ServerUrl = "http://127.0.0.1:1/";
		Scenes.Register();
	}

	/// <summary>
	/// Loads a scene as the example host builds it and runs half a second of frames.
	/// </summary>
	protected static void Load(string scene)
	{
		Engine.LoadScene(scene);
		Engine.Run(0.5f);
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

	/// <summary>
	/// Starts a new run of the game: every object goes, and saves are read again from the folder.
	/// </summary>
	protected void Restart()
	{
		Engine.Reset();
		Application.persistentDataPath = DataFolder;
		Scenes.Register();
	}

	public void Dispose()
	{
		Engine.Reset();
		if (Directory.Exists(DataFolder))
		{
			Directory.Delete(DataFolder, true);
		}
	}
}
