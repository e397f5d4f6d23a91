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
